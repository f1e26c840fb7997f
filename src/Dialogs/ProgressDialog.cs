using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dialogs
{
	/// <summary>
	/// A small window with a status line and a progress bar for long exports. Every member but
	/// SetStatus may be called from a worker thread; calls after the window has closed do nothing.
	/// Closing the window is how the user cancels: the caller listens to FormClosed.
	/// </summary>
	public class ProgressDialog : Form
	{
		private Label statusLabel;

		private ProgressBar progressBar;

		public ProgressDialog()
		{
			statusLabel = new Label();
			progressBar = new ProgressBar();
			SuspendLayout();
			statusLabel.AutoEllipsis = true;
			statusLabel.Location = new Point(12, 12);
			statusLabel.Size = new Size(336, 20);
			progressBar.Location = new Point(12, 40);
			progressBar.Size = new Size(336, 20);
			progressBar.Style = ProgressBarStyle.Marquee;
			ClientSize = new Size(360, 74);
			Controls.Add(statusLabel);
			Controls.Add(progressBar);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			ResumeLayout(false);
		}

		public void SetStatus(string caption, string message)
		{
			RunOnUiThread(delegate
			{
				Text = caption;
				statusLabel.Text = message;
			});
		}

		/// <summary>
		/// Switches the bar from its waiting animation to steps, one for each of max items.
		/// </summary>
		public void BeginProgress(int max)
		{
			RunOnUiThread(delegate
			{
				progressBar.Style = ProgressBarStyle.Continuous;
				progressBar.Minimum = 0;
				progressBar.Maximum = max;
				progressBar.Value = 0;
			});
		}

		public void Advance()
		{
			RunOnUiThread(delegate
			{
				if (progressBar.Value < progressBar.Maximum)
				{
					progressBar.Value++;
				}
			});
		}

		public void CloseDialog()
		{
			RunOnUiThread(Close);
		}

		private void RunOnUiThread(MethodInvoker action)
		{
			if (IsDisposed)
			{
				return;
			}
			if (!InvokeRequired)
			{
				action();
				return;
			}
			try
			{
				Invoke(action);
			}
			catch (InvalidOperationException)
			{
				// The window closed (and its handle went) between the check and the call.
			}
		}
	}
}
