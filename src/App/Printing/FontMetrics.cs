/*
 * Holds one font's measured metrics. TextImageRenderer reads them to size text bitmaps and to
 * place strikeout and underline lines relative to BaselineOffset.
 */
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Reflection.Emit;
using System.Runtime.ConstrainedExecution;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Layout;
using App.Layouts;

namespace App.Printing
{
	internal class FontMetrics
	{
		/// <summary>
		/// When nonzero, the offsets and thicknesses of point-font lines are scaled by DpiY /
		/// FixedDpi instead of DpiY / BaseDpiY.
		/// </summary>
		internal static int FixedDpi;

		internal float EmHeight;

		internal float FontSize;

		internal int TextHeight;

		internal float BaselineOffset;

		internal int StrikeoutOffset;

		internal int StrikeoutThickness;

		internal int UnderlineOffset;

		internal int UnderlineThickness;

		internal int LineSpacing;

		internal int Ascent;

		internal int Descent;

		internal int ExternalLeading;
	}
}
