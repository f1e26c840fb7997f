/*
 * Draws a small vertical separator: a 2x11 child control whose BackColor, set through
 * SeparatorColor, is the visible line. OnResize keeps the line vertically centered within the
 * padding.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Theme;

namespace App.Layouts;

public class SeparatorPanel : TransparentUserControl
{
	private TransparentUserControl line = new TransparentUserControl();

	public Color SeparatorColor
	{
		get
		{
			Color result = ((Control)(object)line).BackColor;
			return result;
		}
		set
		{
			((Control)(object)line).BackColor = value;
		}
	}

	public SeparatorPanel()
	{
		((Control)(object)line).BackColor = Color.LightGray;
		((Control)(object)line).Size = new Size(2, 11);
		AutoSize = true;
		BackColor = Color.Transparent;
		Controls.Add((Control)(object)line);
		Padding = new Padding(5, 2, 5, 2);
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		Padding padding = Padding;
		int top = padding.Top;
		int height = Height;
		padding = Padding;
		// The line is centered in the height left after padding. Integer division drops half a
		// pixel. For example, Height 24: 2 + (24 - 4 - 11) / 2 = 6.
		int y = top + (height - padding.Vertical - ((Control)(object)line).Height) / 2;
		Control obj = (Control)(object)line;
		padding = Padding;
		obj.Location = new Point(padding.Left, y);
	}
}
