/*
 * Callback receiving a Size; because Size is a struct, the handler gets its own copy.
 */
using System.Drawing;

namespace App.Xml
{
    public delegate void SizeHandler(Size size);
}
