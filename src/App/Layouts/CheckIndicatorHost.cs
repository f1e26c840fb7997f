/*
 * Wraps a SectionHeader indicator inside a one-pixel transparent padding. Checked reads and writes
 * the indicator through a GradientButton cast, and SetChecked goes through SetExpandedSilently.
 */
using System.Drawing;
using System.Windows.Forms;
using Dialogs;
using App.Components;
using Theme;

namespace App.Layouts;

public class CheckIndicatorHost : TransparentUserControl
{
	public SectionHeader indicator = new SectionHeader();

	public bool Checked()
	{
		bool result = ((GradientButton)indicator).Checked;
		return result;
	}

	public void Checked(bool value)
	{
		((GradientButton)indicator).Checked = value;
	}

	public CheckIndicatorHost()
	{
		indicator.Location = new Point(1, 1);
		// Takes two pixels off the height to make room for the one-pixel top and bottom padding.
		indicator.Height -= 2;
		AutoSize = true;
		BackColor = Color.Transparent;
		Controls.Add((Control)indicator);
		Padding = new Padding(1, 1, 1, 1);
	}

	/// <summary>
	/// Unlike the Checked(bool) overload, this goes through SetExpandedSilently and not through the
	/// Checked setter.
	/// </summary>
	public void SetChecked(bool value)
	{
		indicator.SetExpandedSilently(value);
	}
}
