/*
 * Supplies event-argument carriers that hand a socket, a message, a certificate check, a
 * confirmation, a printing message or a block of received bytes to handlers, together with a modal
 * text prompt dialog and an FTP fetcher. Most carriers are fixed at construction, while
 * CertificateValidationEventArgs, ConfirmEventArgs and DataReceivedEventArgs expose values a
 * handler can write for the raiser to read back. FtpFetcher.Download turns the FTP URL of a
 * RequestContext into a System.Net.FtpWebRequest, copies the reply or an error text into a
 * GrowableBuffer, and returns a Relay.HttpResponse describing that body, so the caller receives
 * FTP results in HTTP form.
 */
using System;
using System.ComponentModel;
namespace App.Networking
{
    /// <summary>
    /// Pairs a RequestContext with a raw socket; both references are stored as given, with no null
    /// check.
    /// </summary>
    public class SocketEventArgs : EventArgs
    {
        private readonly System.Net.Sockets.Socket socket;
        private readonly RequestContext connection;
        [System.Runtime.CompilerServices.SpecialName]
        public System.Net.Sockets.Socket Socket()
        {
            return socket;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public RequestContext Connection()
        {
            return connection;
        }
        internal SocketEventArgs(RequestContext connection, System.Net.Sockets.Socket socket)
        {
            this.connection = connection;
            this.socket = socket;
        }
    }
    public class TextEventArgs : EventArgs
    {
        private readonly string message;
        internal TextEventArgs(string message)
        {
            this.message = message;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string Message()
        {
            return message;
        }
    }
    /// <summary>
    /// Carries the inputs of one certificate check to a handler and takes its verdict back through
    /// SetResult; until SetResult is called, Result returns the default ErrorKind value.
    /// </summary>
    public class CertificateValidationEventArgs : EventArgs
    {
        private readonly System.Security.Cryptography.X509Certificates.X509Certificate certificate;
        private readonly string host;
        private readonly RequestContext connection;
        private readonly System.Security.Cryptography.X509Certificates.X509Chain chain;
        private readonly System.Net.Security.SslPolicyErrors sslErrors;
        private ErrorKind result;
        internal CertificateValidationEventArgs(RequestContext connection, string host, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslErrors)
        {
            this.connection = connection;
            this.host = host;
            this.certificate = certificate;
            this.chain = chain;
            this.sslErrors = sslErrors;
        }
        /// <summary>
        /// Reads through connection with no null check, so it throws NullReferenceException when
        /// the args were built with a null RequestContext.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int ConnectionId()
        {
            return connection.aqhs;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string Host()
        {
            return host;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public RequestContext Connection()
        {
            return connection;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public System.Security.Cryptography.X509Certificates.X509Chain Chain()
        {
            return chain;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public System.Net.Security.SslPolicyErrors SslErrors()
        {
            return sslErrors;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public ErrorKind Result()
        {
            return result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetResult(ErrorKind value)
        {
            result = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public System.Security.Cryptography.X509Certificates.X509Certificate Certificate()
        {
            return certificate;
        }
    }
    /// <summary>
    /// Derives from CancelEventArgs, so a handler can set Cancel beside Confirmed and Silent; the
    /// constructor routes both values through the public setters.
    /// </summary>
    public class ConfirmEventArgs : CancelEventArgs
    {
        private bool confirmed;
        private bool silent;
        [System.Runtime.CompilerServices.SpecialName]
        public bool Confirmed()
        {
            return confirmed;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Confirmed(bool value)
        {
            confirmed = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool Silent()
        {
            return silent;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Silent(bool value)
        {
            silent = value;
        }
        public ConfirmEventArgs(bool confirmed, bool silent)
        {
            Confirmed(confirmed);
            Silent(silent);
        }
    }
    /// <summary>
    /// The setter is private, so the WebSocketMessage is fixed at construction and handlers can
    /// only read it.
    /// </summary>
    public class ValueEventArgs : EventArgs
    {
        private App.Printing.WebSocketMessage value;
        [System.Runtime.CompilerServices.SpecialName]
        public App.Printing.WebSocketMessage Value()
        {
            return value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void Value(App.Printing.WebSocketMessage newValue)
        {
            value = newValue;
        }
        public ValueEventArgs(App.Printing.WebSocketMessage value)
        {
            Value(value);
        }
    }
    /// <summary>
    /// Length says how many leading bytes of Data belong to this event; the constructor keeps the
    /// raiser's array reference instead of copying it.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        private readonly byte[] data;
        private readonly int length;
        private readonly RequestContext connection;
        /// <summary>
        /// Starts false and changes only through the public setter.
        /// </summary>
        private bool handled;
        [System.Runtime.CompilerServices.SpecialName]
        public bool Handled()
        {
            return handled;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Handled(bool value)
        {
            handled = value;
        }
        internal DataReceivedEventArgs(RequestContext connection, byte[] data, int length)
        {
            this.data = data;
            this.length = length;
            this.connection = connection;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public RequestContext Connection()
        {
            return connection;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public byte[] Data()
        {
            return data;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public int Length()
        {
            return length;
        }
    }
    /// <summary>
    /// A modal dialog with a read-only prompt, an icon and one text box; the constructor is
    /// private, so the static Prompt overloads are the only way to show it.
    /// </summary>
    public class InputBox : System.Windows.Forms.Form
    {
        internal System.Windows.Forms.RichTextBox promptBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.PictureBox iconBox;
        private System.Windows.Forms.Button cancelButton;
        internal System.Windows.Forms.TextBox inputBox;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Returns defaultValue unchanged when the dialog ends with anything but OK.
        /// </summary>
        [Tag("Get a string value from the user.")]
        public static string Prompt(string title, string prompt, string defaultValue)
        {
            return Prompt(title, prompt, defaultValue, false, InputBoxMode.Standard);
        }
        /// <summary>
        /// With nullOnCancel true, any result other than OK returns null instead of defaultValue.
        /// </summary>
        [Tag("Get a string value from the user.")]
        public static string Prompt(string title, string prompt, string defaultValue, bool nullOnCancel)
        {
            return Prompt(title, prompt, defaultValue, nullOnCancel, InputBoxMode.Standard);
        }
        /// <summary>
        /// Blocks until the dialog closes. Only DialogResult.OK takes the typed text; the cancel
        /// button yields DialogResult.No, and closing the window yields Cancel, so both keep
        /// defaultValue. The text is copied out before the form is disposed, and CenterScreen
        /// overrides the Manual start position set in InitializeComponent.
        /// </summary>
        public static string Prompt(string title, string prompt, string defaultValue, bool nullOnCancel, InputBoxMode mode)
        {
            InputBox form = new InputBox();
            form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            form.Text = title;
            form.promptBox.Text = prompt;
            form.inputBox.Text = defaultValue;
            System.Windows.Forms.DialogResult result = form.ShowDialog();
            if (System.Windows.Forms.DialogResult.OK == result) defaultValue = form.inputBox.Text;
            form.Dispose();
            if (nullOnCancel && System.Windows.Forms.DialogResult.OK != result) return null;
            return defaultValue;
        }
        private InputBox()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// The designer container is disposed only on the Dispose() path, not from a finalizer,
        /// before Form releases the window and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds and lays out the controls. Tab order starts at the input box, then OK and Cancel;
        /// AcceptButton and CancelButton make Enter and Esc click those buttons, whose DialogResult
        /// values OK and No close the modal dialog. The icon images come from the form's embedded
        /// resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputBox));
            this.cancelButton = new System.Windows.Forms.Button();
            this.promptBox = new System.Windows.Forms.RichTextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.iconBox = new System.Windows.Forms.PictureBox();
            this.inputBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.iconBox)).BeginInit();
            this.SuspendLayout();
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.No;
            this.cancelButton.Location = new System.Drawing.Point(301, 88);
            this.cancelButton.Name = App2.ResourceStrings.agut();
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = App2.ResourceStrings.aguu();
            this.promptBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.promptBox.BackColor = System.Drawing.SystemColors.Control;
            this.promptBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.promptBox.Location = new System.Drawing.Point(48, 11);
            this.promptBox.Name = App2.ResourceStrings.aguv();
            this.promptBox.ReadOnly = true;
            this.promptBox.Size = new System.Drawing.Size(336, 37);
            this.promptBox.TabIndex = 3;
            this.promptBox.Text = App2.ResourceStrings.aguw();
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(220, 88);
            this.okButton.Name = App2.ResourceStrings.agux();
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = App2.ResourceStrings.aguy();
            this.iconBox.Image = (System.Drawing.Image)resources.GetObject(App2.ResourceStrings.aguz());
            this.iconBox.Location = new System.Drawing.Point(8, 10);
            this.iconBox.Name = App2.ResourceStrings.agva();
            this.iconBox.Size = new System.Drawing.Size(32, 32);
            this.iconBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.iconBox.TabIndex = 7;
            this.iconBox.TabStop = false;
            this.inputBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.inputBox.Location = new System.Drawing.Point(48, 56);
            this.inputBox.Name = App2.ResourceStrings.agvb();
            this.inputBox.Size = new System.Drawing.Size(328, 21);
            this.inputBox.TabIndex = 0;
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(392, 120);
            this.Controls.Add(this.inputBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.promptBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.iconBox);
            this.Font = new System.Drawing.Font(App2.ResourceStrings.agvc(), 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = (System.Drawing.Icon)resources.GetObject(App2.ResourceStrings.aftb());
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 100);
            this.Name = App2.ResourceStrings.agvd();
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = App2.ResourceStrings.agve();
            ((System.ComponentModel.ISupportInitialize)(this.iconBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Accepted by the five-argument Prompt overload.
        /// </summary>
        public enum InputBoxMode
        {
            Standard = 0,
            Secondary = 1,
            Tertiary = 2,
        }
    }
    internal class FtpFetcher
    {
        /// <summary>
        /// Throws ArgumentException before any network work when the HttpUtil.gny check on
        /// session.gem fails or buffer is null. On each return path response is assigned and buffer
        /// holds the body it describes.
        /// </summary>
        internal static void Download(RequestContext session, GrowableBuffer buffer, out Relay.HttpResponse response)
        {
            string url, userInfo, userName, password;
            if (false == HttpUtil.gny(session.gem))
            {
                throw new System.ArgumentException(App2.ResourceStrings.agvf());
            }
            if (buffer == null)
            {
                throw new System.ArgumentException(App2.ResourceStrings.agvg());
            }
            url = session.aqho;
            System.Net.FtpWebRequest request = (System.Net.FtpWebRequest)System.Net.WebRequest.Create(url);
            // BypassCache sends every call to the server instead of answering from a cached copy.
            request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
            // A URL ending with the agvh() token gets method agvi(); any other gets agvj(), whose
            // transfer mode is text when session.gen holds the agvk() key and otherwise follows
            // the agvl() feature flag, binary by default.
            if (url.EndsWith(App2.ResourceStrings.agvh()))
            {
                request.Method = App2.ResourceStrings.agvi();
            }
            else
            {
                request.Method = App2.ResourceStrings.agvj();
                if (session.gen.ContainsKey(App2.ResourceStrings.agvk()))
                {
                    request.UseBinary = false;
                }
                else
                {
                    request.UseBinary = Diagnostics2.FeatureFlags.Get(App2.ResourceStrings.agvl(), true);
                }
            }
            // Credentials are taken from the first source present: URL user info, then the agvm()
            // header holding the agvn() token, then the agvo() entry of session.gen. For URL user
            // info, the part before '@' passes through HttpUtil.goo and is split at ':', and the
            // password is empty when no afbi() token is present.
            if (false == string.IsNullOrEmpty(session.gem.fbt().aqgx))
            {
                userInfo = HttpUtil.gny(session.gem.fbt().aqgx, '@');
                userInfo = HttpUtil.goo(userInfo);
                userName = HttpUtil.gny(userInfo, ':');
                password = userInfo.Contains(App2.ResourceStrings.afbi()) ? HttpUtil.gnz(userInfo, ':') : string.Empty;
                request.Credentials = new System.Net.NetworkCredential(userName, password);
            }
            else if (session.gem.fbt().ContainsNameWithToken(App2.ResourceStrings.agvm(), App2.ResourceStrings.agvn()))
            {
                // Skips the first six characters of the header value, Base64-decodes the rest as
                // UTF-8 and splits it at ':'; a value that is not valid Base64 throws
                // FormatException out of Download.
                userInfo = session.gem.fbt()[App2.ResourceStrings.agvm()].Substring(6);
                userInfo = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(userInfo));
                userName = HttpUtil.gny(userInfo, ':');
                password = HttpUtil.gnz(userInfo, ':');
                request.Credentials = new System.Net.NetworkCredential(userName, password);
            }
            else if (session.gen.ContainsKey(App2.ResourceStrings.agvo()) && session.gen[App2.ResourceStrings.agvo()].Contains(App2.ResourceStrings.afbi()))
            {
                userName = HttpUtil.gny(session.gen[App2.ResourceStrings.agvo()], ':');
                password = HttpUtil.gnz(session.gen[App2.ResourceStrings.agvo()], ':');
                request.Credentials = new System.Net.NetworkCredential(userName, password);
            }
            else if (Diagnostics2.FeatureFlags.Get(App2.ResourceStrings.agvp(), false))
            {
                // With no credentials and the agvp() flag on, the server is never contacted: a 401
                // reply is returned with a body padded to 512 characters and an agvs() header
                // built around session.aqhq. With the flag off, the request goes out with no
                // credentials set here.
                byte[] message = System.Text.Encoding.UTF8.GetBytes(App2.ResourceStrings.agvq().PadRight(512, ' '));
                buffer.Write(message, 0, message.Length);
                response = new Relay.HttpResponse();
                response.SetStatus2(401, App2.ResourceStrings.agvr());
                response.Add(App2.ResourceStrings.aftl(), buffer.Length.ToString());
                response.Add(App2.ResourceStrings.agvs(), App2.ResourceStrings.agvt() + session.aqhq + App2.ResourceStrings.afbn());
                return;
            }
            // Passive mode follows the agvu() flag and defaults to on; a null Proxy sends the
            // request directly without any default proxy.
            request.UsePassive = Diagnostics2.FeatureFlags.Get(App2.ResourceStrings.agvu(), true);
            request.Proxy = null;
            System.Net.FtpWebResponse ftpResponse;
            try
            {
                ftpResponse = (System.Net.FtpWebResponse)request.GetResponse();
            }
            catch (System.Net.WebException ex)
            {
                // ex.Response is null when no FTP reply came back, and ex.Message then becomes the
                // error text.
                System.Net.FtpWebResponse errorResponse = (System.Net.FtpWebResponse)ex.Response;
                byte[] errorBytes;
                if (errorResponse != null)
                {
                    // NotLoggedIn is reported as 401 with the same headers as the no-credentials
                    // case; every other failure ends as 504 after this block.
                    if (System.Net.FtpStatusCode.NotLoggedIn == errorResponse.StatusCode)
                    {
                        errorBytes = System.Text.Encoding.UTF8.GetBytes(App2.ResourceStrings.agvv().PadRight(512, ' '));
                        buffer.Write(errorBytes, 0, errorBytes.Length);
                        response = new Relay.HttpResponse();
                        response.SetStatus2(401, App2.ResourceStrings.agvr());
                        response.Add(App2.ResourceStrings.aftl(), buffer.Length.ToString());
                        response.Add(App2.ResourceStrings.agvs(), App2.ResourceStrings.agvt() + session.aqhq + App2.ResourceStrings.afbn());
                        return;
                    }
                    else
                    {
                        // The third format argument is 512 spaces of padding.
                        errorBytes = System.Text.Encoding.UTF8.GetBytes(string.Format(App2.ResourceStrings.agvw(), App2.ResourceStrings.agvx(), errorResponse.StatusDescription, string.Empty.PadRight(512, ' ')));
                        buffer.Write(errorBytes, 0, errorBytes.Length);
                    }
                }
                else
                {
                    errorBytes = System.Text.Encoding.UTF8.GetBytes(string.Format(App2.ResourceStrings.agvw(), App2.ResourceStrings.agvx(), ex.Message, string.Empty.PadRight(512, ' ')));
                    buffer.Write(errorBytes, 0, errorBytes.Length);
                }
                response = new Relay.HttpResponse();
                response.SetStatus2(504, App2.ResourceStrings.agvy());
                response.Add(App2.ResourceStrings.aftl(), buffer.Length.ToString());
                return;
            }
            byte[] chunk;
            int read;
            System.IO.Stream stream = ftpResponse.GetResponseStream();
            // Copies the reply in 8 KB blocks until Read returns 0; a 20,000-byte file takes reads
            // of 8192, 8192 and 3616 bytes before the final zero.
            chunk = new byte[8192];
            read = stream.Read(chunk, 0, 8192);
            while (read > 0)
            {
                buffer.Write(chunk, 0, read);
                read = stream.Read(chunk, 0, 8192);
            }
            // The aftl() header carries buffer.Length, read after the copy so it counts every byte
            // written; the FTP status description passes through HttpUtil.gof into the agvz()
            // header, and ftpResponse is closed only after that.
            response = new Relay.HttpResponse();
            response.SetStatus2(200, App2.ResourceStrings.aguy());
            response.Add(App2.ResourceStrings.agjx(), System.DateTime.UtcNow.ToString(App2.ResourceStrings.agjy()));
            response.Add(App2.ResourceStrings.agvz(), HttpUtil.gof(ftpResponse.StatusDescription));
            response.Add(App2.ResourceStrings.aftl(), buffer.Length.ToString());
            ftpResponse.Close();
        }
    }
}
