/*
 * Event data types for printing: PageInfo holds one name string, PageInfoEventArgs carries a
 * PageInfo, and PageLayoutEventArgs holds layout settings that receivers can change through
 * setters. PageInfo and PageInfoEventArgs have internal constructors, so only this assembly
 * creates them.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing.Design;
using App2;

namespace App.Printing
{
	public class PageInfo
	{
		/// <summary>
		/// Single backing value behind Name, GetUrl and Address, so SetName changes what all three
		/// return.
		/// </summary>
		private string name;

		public string Name()
		{
			return name;
		}
		public void SetName(string value)
		{
			name = value;
		}
		/// <summary>
		/// The name is the link's address; AccountImportForm reads it under this name.
		/// </summary>
		public string GetUrl()
		{
			return name;
		}
		/// <summary>
		/// The same address, as ExportOptionsPanel reads it.
		/// </summary>
		public string Address()
		{
			return name;
		}
		internal PageInfo()
		{
		}
	}
	public class PageInfoEventArgs : EventArgs
	{
		private PageInfo page;

		public PageInfo Page()
		{
			return page;
		}
		public void SetPage(PageInfo value)
		{
			page = value;
		}
		internal PageInfoEventArgs(PageInfo pp)
		{
			page = pp;
		}
	}
	public class PageLayoutEventArgs : EventArgs
	{
		/// <summary>
		/// Starts as a resource text rather than null, so a title exists even if SetTitle is never
		/// called.
		/// </summary>
		private string title =
				ResourceStrings.afav();
		private Image backgroundImage;
		/// <summary>
		/// Visibility alone defaults to true; copies start at 0, while margins, image and paper
		/// size stay default until set.
		/// </summary>
		private bool isVisible = true;
		private ShapeKind template;
		private SizeF paperSize;
		private int copies;
		private Margins margins;

		public string Title()
		{
			return title;
		}
		public void SetTitle(string value)
		{
			title = value;
		}
		public Image BackgroundImage()
		{
			return backgroundImage;
		}
		public void SetBackgroundImage(Image value)
		{
			backgroundImage = value;
		}
		public bool IsVisible()
		{
			return isVisible;
		}
		public void SetIsVisible(bool value)
		{
			isVisible = value;
		}
		public ShapeKind Template()
		{
			return template;
		}
		public void SetTemplate(ShapeKind value)
		{
			template = value;
		}
		public SizeF PaperSize()
		{
			return paperSize;
		}
		public void SetPaperSize(SizeF value)
		{
			paperSize = value;
		}
		public int Copies()
		{
			return copies;
		}
		public void SetCopies(int value)
		{
			copies = value;
		}
		public Margins Margins()
		{
			return margins;
		}
		public void SetMargins(Margins value)
		{
			margins = value;
		}
	}
}
