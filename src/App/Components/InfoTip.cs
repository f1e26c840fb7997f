/*
 * Shows a tip in a rounded panel with a white-to-pale-yellow gradient. The only child is a
 * TipLabel docked to fill the padded area. TipText and SetTipFont pass straight through to that
 * label.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using App.Layouts;
using App.Printing;

namespace App.Components;

public class InfoTip : RoundedPanel
{
	/// <summary>
	/// Created in InitializeComponent and docked to fill. Its Text is the tip content.
	/// </summary>
	private TipLabel tipLabel;

	/// <summary>
	/// The text to appear in the tip.
	/// </summary>
	/// <value>
	/// "&lt;p&gt;&lt;b&gt;Header&lt;/b&gt;&lt;br&gt;Description&lt;/p&gt;"
	/// </value>
	[Category("Gecko")]
	[Description("The text to appear in the tip.")]
	[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
	[DefaultValue("<p><b>Header</b><br>Description</p>")]
	public string TipText
	{
		get
		{
			string result = ((Control)(object)tipLabel).Text;
			return result;
		}
		set
		{
			((Control)(object)tipLabel).Text = value;
		}
	}

	public void SetTipFont(Font font)
	{
		((Control)(object)tipLabel).Font = font;
	}

	private IContainer components = null;

	public InfoTip()
	{
		InitializeComponent();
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

	/// <summary>
	/// The 6-pixel padding insets the docked label from the panel's border. The BeginInit/EndInit
	/// calls bracket the label's setup.
	/// </summary>
	private void InitializeComponent()
	{
		tipLabel = new TipLabel();
		((ISupportInitialize)tipLabel).BeginInit();
		SuspendLayout();
		((Control)(object)tipLabel).AutoSize = false;
		tipLabel.aqlg = new BorderSettings(false, Color.Yellow, 3, 0, 0);
		((Control)(object)tipLabel).Dock = DockStyle.Fill;
		((Control)(object)tipLabel).ForeColor = Color.FromArgb(45, 88, 10);
		((Control)(object)tipLabel).Location = new Point(6, 6);
		((Control)(object)tipLabel).Name = App2.ResourceStrings.apkq();
		((Control)(object)tipLabel).Size = new Size(390, 88);
		((Control)(object)tipLabel).TabIndex = 37;
		((Control)(object)tipLabel).Text = App2.ResourceStrings.aolq();
		BackColor = SystemColors.Control;
		BorderColor = Color.LightGray;
		Controls.Add((Control)(object)tipLabel);
		GradientBottomColor = Color.FromArgb(255, 255, 220);
		GradientTopColor = Color.White;
		Name = App2.ResourceStrings.apkr();
		Padding = new Padding(6);
		Size = new Size(402, 100);
		((ISupportInitialize)tipLabel).EndInit();
		ResumeLayout(false);
	}
}
