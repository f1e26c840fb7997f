/*
 * Panel whose scroll position stays put when a child gains focus, and which callers can set
 * directly.
 */
namespace App.Layouts
{
	using System.Drawing;
	using System.Windows.Forms;

	public class ScrollablePanel : Theme.TransparentUserControl
	{

		protected override Point ScrollToControl(Control activeControl)
		{
			// Returning the current location means focusing a child never scrolls the panel.
			Rectangle displayRectangle = this.DisplayRectangle;
			Point location = displayRectangle.Location;
			return location;
		}

		public void SetScrollPosition(Point position)
		{
			this.SetDisplayRectLocation(position.X, position.Y);
			// Brings the scrollbars in line with the display location just set.
			this.AdjustFormScrollbars(true);
		}

	}
}
