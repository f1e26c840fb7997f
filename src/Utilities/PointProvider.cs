/*
 * Parameterless callback that supplies a Point value.
 */
using System.Drawing;

namespace Utilities
{
    public delegate Point PointProvider();
}
