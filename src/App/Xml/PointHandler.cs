/*
 * Callback receiving a Point; because Point is a struct, the handler gets its own copy.
 */
using System.Drawing;

namespace App.Xml
{
    public delegate void PointHandler(Point point);
}
