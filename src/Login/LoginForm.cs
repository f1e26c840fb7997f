namespace Login
{
    using System;
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Articles;

    /// <summary>
    /// Asks for the user name and password and activates the licence with them. OK comes back
    /// only after an activation succeeded, and only then are the two stored in the settings; a
    /// refusal shows the server's answer and keeps the dialog open.
    /// </summary>
    public class LoginForm : Form
    {
        private readonly TextBox userNameTextBox = new TextBox();
        private readonly TextBox passwordTextBox = new TextBox { UseSystemPasswordChar = true };
        private readonly Label statusLabel = new Label { AutoSize = false, ForeColor = Color.Firebrick };
        private readonly Button loginButton = new Button { Text = "OK" };
        private readonly Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public LoginForm()
        {
            Text = App2.ResourceStrings.LoginMenuTitle();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 150);

            Controls.Add(new Label { Text = "User name", Location = new Point(12, 15), AutoSize = true });
            userNameTextBox.SetBounds(100, 12, 208, 23);
            Controls.Add(userNameTextBox);
            Controls.Add(new Label { Text = "Password", Location = new Point(12, 47), AutoSize = true });
            passwordTextBox.SetBounds(100, 44, 208, 23);
            Controls.Add(passwordTextBox);
            statusLabel.SetBounds(12, 76, 296, 30);
            Controls.Add(statusLabel);
            loginButton.SetBounds(152, 112, 75, 27);
            loginButton.Click += loginButton_Click;
            Controls.Add(loginButton);
            cancelButton.SetBounds(233, 112, 75, 27);
            Controls.Add(cancelButton);
            AcceptButton = loginButton;
            CancelButton = cancelButton;

            userNameTextBox.Text = Brisato.Settings.Default.UserName;
            passwordTextBox.Text = Brisato.Settings.Default.Password;
        }

        /// <summary>
        /// The activation runs off the UI thread, so the dialog stays responsive while the licence
        /// server is asked.
        /// </summary>
        private async void loginButton_Click(object sender, EventArgs e)
        {
            string userName = userNameTextBox.Text.Trim();
            string password = passwordTextBox.Text;
            loginButton.Enabled = false;
            statusLabel.Text = string.Empty;
            string answer = null;
            bool activated = await Task.Run(() =>
            {
                LicenseManager.Instance.LicenseKey = userName;
                LicenseManager.Instance.ProductCode = password;
                return LicenseManager.Instance.TryActivate(out answer);
            });
            if (IsDisposed)
            {
                return;
            }
            loginButton.Enabled = true;
            if (activated)
            {
                Brisato.Settings.Default.UserName = userName;
                Brisato.Settings.Default.Password = password;
                Brisato.Settings.Default.Save();
                DialogResult = DialogResult.OK;
                return;
            }
            statusLabel.Text = string.IsNullOrEmpty(answer) ? "The licence server did not answer." : answer;
        }
    }
}
