/*
 * Defines a CheckBox drawn with FlatStyle.Flat, whose FlatAppearance colors are white when checked
 * and pale yellows on hover and press.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Theme;

public class FlatCheckBox : CheckBox
{
	/// <summary>
	/// The three default colors are copied into FlatAppearance by the constructor.
	/// </summary>
	private Color checkedBackColor = Color.White;

	private Color mouseOverBackColor = Color.FromArgb(255, 255, 240);

	private Color mouseDownBackColor = Color.FromArgb(255, 255, 220);

	private IContainer components = null;

	public FlatCheckBox()
	{
		InitializeComponent();
		// FlatStyle is set before the FlatAppearance colors, because those colors are only used by
		// the flat style.
		FlatStyle = FlatStyle.Flat;
		base.FlatAppearance.CheckedBackColor = checkedBackColor;
		base.FlatAppearance.MouseOverBackColor = mouseOverBackColor;
		base.FlatAppearance.MouseDownBackColor = mouseDownBackColor;
	}

	protected override void Dispose(bool disposing)
	{
		bool flag = disposing && components != null;
		if (flag)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		SuspendLayout();
		ResumeLayout(false);
	}
}
