using System;
using System.IO;
using System.Net;
using System.Text;

namespace Articles
{
    /// <summary>
    /// The licence of this copy, checked with the licence server that the LicenseServerUrl setting
    /// names. It starts in trial (Restricted: 2 accounts) and stays there: the grant a real
    /// licence server sends can't be checked here, so every answer, and every failure to get
    /// one, is taken as a refusal.
    /// </summary>
    public class LicenseManager
    {
        /// <summary>
        /// How long a request to the licence server may take, in milliseconds.
        /// </summary>
        private const int ServerTimeout = 5000;

        private static readonly LicenseManager instance = new LicenseManager();

        public TransferState tracker = new TransferState();

        private string message = string.Empty;

        private LicenseManager()
        {
            tracker.ApplyState(PhaseKind.Restricted);
        }

        public static LicenseManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The user name the licence is asked for with.
        /// </summary>
        public string LicenseKey { get; set; } = string.Empty;

        /// <summary>
        /// The password that goes with LicenseKey.
        /// </summary>
        public string ProductCode { get; set; } = string.Empty;

        public bool IsTrial
        {
            get { return tracker.GetCurrentState() != PhaseKind.Licensed; }
        }

        public string StatusMessage
        {
            get { return tracker.GetCurrentState().ToString(); }
        }

        /// <summary>
        /// The licence server's address, opened as the help page.
        /// </summary>
        public string Notice
        {
            get { return Brisato.Settings.Default.LicenseServerUrl; }
        }

        /// <summary>
        /// What the licence server answered last; empty when it never answered.
        /// </summary>
        public string Message()
        {
            return message;
        }

        /// <summary>
        /// Asks the licence server to activate LicenseKey with ProductCode; x is its answer. Never
        /// waits longer than ServerTimeout for it.
        /// </summary>
        public bool TryActivate(out string x)
        {
            string date;
            Ask("activate", "key=" + Uri.EscapeDataString(LicenseKey) + "&code=" + Uri.EscapeDataString(ProductCode), out x, out date);
            message = x;
            // No answer can be checked as a grant (see above): the licence stays in trial.
            tracker.ApplyState(PhaseKind.Restricted);
            return false;
        }

        /// <summary>
        /// Sends a request to path under the licence server's address, a POST of form when form is
        /// given. Returns false when no answer came; an answer that refuses (an HTTP error status)
        /// is still an answer, with its body and Date header.
        /// </summary>
        internal static bool Ask(string path, string form, out string body, out string date)
        {
            body = string.Empty;
            date = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(Brisato.Settings.Default.LicenseServerUrl), path));
                request.Proxy = null;
                request.Timeout = ServerTimeout;
                request.ReadWriteTimeout = ServerTimeout;
                if (form != null)
                {
                    byte[] content = Encoding.UTF8.GetBytes(form);
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(content, 0, content.Length);
                    }
                }
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse)
                {
                    response = (HttpWebResponse)ex.Response;
                }
                using (response)
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    date = response.Headers[HttpResponseHeader.Date];
                    body = reader.ReadToEnd();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
