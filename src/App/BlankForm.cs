/*
 * Borderless form with no content of its own; its load handler only passes the event on to the
 * base form.
 */
#region namespace imports

using System;
using System.Windows.Forms;
using App.Layouts;

#endregion // namespace imports

namespace App
{
	namespace Components
	{
		public class BlankForm : BorderlessForm
		{
			public BlankForm()
			{
			}

			protected override void OnLoad(EventArgs e)
			{
				base.OnLoad(e);
			}

			#region Component Designer generated code
			
			private void InitializeComponent()
			{
				this.SuspendLayout();
				this.ClientSize = new System.Drawing.Size(284, 262);
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				this.Name = App2.ResourceStrings.BlankFormName();
				this.ResumeLayout(false);
			}

			#endregion
		}
	}
}
