/*
 * Base user control with a transparent background and a 9.75-point font from the resource font
 * family; the designer treats it as a container for child controls.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Theme
{
	[Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
	public class TransparentUserControl : UserControl
	{
		[DefaultValue(typeof(Color), "Transparent")]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		[DefaultValue(typeof(Font), "Segoe UI, 9.75pt")]
		public override Font Font
		{
			get { return base.Font; }
			set { base.Font = value; }
		}

		/// <summary>
		/// Children keep their sizes when this control is scaled.
		/// </summary>
		protected override bool ScaleChildren
		{
			get { return false; }
		}

		public TransparentUserControl() : base()
		{
			base.BackColor = Color.Transparent;
			base.Font = new Font(App2.ResourceStrings.DefaultFontFamily(), 9.75f, FontStyle.Regular);
		}

		/// <summary>
		/// The designer code's name for setting TabIndex.
		/// </summary>
		public void SetLayoutIndex(int value)
		{
			TabIndex = value;
		}
	}
}
