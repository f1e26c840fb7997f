/*
 * Parameterless callback that supplies a Size value.
 */
using System.Drawing;

namespace Utilities
{
    public delegate Size SizeProvider();
}
