/*
 * Carries a text bitmap from TextImageRenderer.AddToNode to a BlurRenderer, together with its DPI
 * cache key and the label's renderer.
 */
using System.ComponentModel.Design.Serialization;
using System.Drawing;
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
	internal class CachedItem
	{
		public Bitmap Image;

		public TextImageRenderer Renderer;

		/// <summary>
		/// Integer DpiY, a separator string, then integer DpiX.
		/// </summary>
		public string CacheKey;

		public HtmlLabel Context;
	}
}
