namespace Articles
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using App.Model;
    using App.Networking;
    using Brisato.Entities;
    using Dialogs;
    using Login;
    using Relay;
    using Theme;

    /// <summary>
    /// The task page, shown at start: it starts the capture proxy, turns the WeChat client's
    /// history-page requests into sessions, and runs the queued crawl jobs of an account once a
    /// session of that account is captured, with each job's state and the log of the jobs.
    /// </summary>
    internal class ChatControl : UserControl
    {
        internal const string StateWaiting = "Waiting for the account's session";
        internal const string StateRunning = "Running";
        internal const string StateDone = "Done";
        internal const string StateExpired = "Session expired: waiting for a new capture";
        internal const string StateInvalid = "Failed: the account is invalid";
        internal const string StateCancelled = "Cancelled";

        private static readonly Regex NicknamePattern = new Regex("nickname = \"([^\"]*)\"");
        private static readonly Regex TokenPattern = new Regex("appmsg_token = \"([^\"]*)\"");
        private static readonly Regex HeadImagePattern = new Regex("headimg = \"([^\"]*)\"");

        private readonly MainForm mainForm;
        private readonly List<CrawlTask> tasks = new List<CrawlTask>();
        private readonly Dictionary<string, WeixinSession> sessions = new Dictionary<string, WeixinSession>();
        private TransparentUserControl toolbarPanel;
        private IconTextButton addButton;
        private Label statusLabel;
        private ListView jobList;
        private TextBox logTextBox;

        /// <summary>
        /// Set by MainForm: swaps the body panel over to the import page.
        /// </summary>
        public Action OpenContacts;

        public ChatControl(MainForm owner)
        {
            mainForm = owner;
            InitializeComponent();
            AppRuntime.Current = this;
        }

        /// <summary>
        /// Called once by MainForm's timer after the window has loaded: starts the capture proxy
        /// and watches the requests that pass through it.
        /// </summary>
        public void StartLoading()
        {
            AppRuntime.RequestHeadersAvailable += OnRequestHeaders;
            if (ProxyHost.TryStart())
            {
                statusLabel.Text = "Capture proxy listening on 127.0.0.1:7778. Open the account's history page in WeChat.";
            }
            else
            {
                statusLabel.Text = "The capture proxy did not start.";
                MessageDialog.ShowMessage(this, "Port 7778 is taken by another program, so the capture proxy did not start.", "Capture proxy", string.Empty, true, string.Empty);
            }
        }

        /// <summary>
        /// Queues the import page's jobs. Their accounts join the recent items the import page
        /// offers, and count towards the total the trial lets one add.
        /// </summary>
        public void AddJobs(List<CrawlSettings> jobs)
        {
            List<string> accounts = jobs.Select(j => j.OutputPath).Distinct().ToList();
            foreach (string account in accounts)
            {
                if (!ItemPickerDialog.RecentItems.Contains(account))
                {
                    ItemPickerDialog.RecentItems.Add(account);
                }
            }
            if (accounts.Count > 0)
            {
                Brisato.Settings.Default.MaximumAccountAdded += accounts.Count;
            }
            foreach (CrawlSettings settings in jobs)
            {
                dwt(settings);
            }
        }

        /// <summary>
        /// Queues one job; it runs at once when a session of its account is at hand, and waits for
        /// one otherwise.
        /// </summary>
        public void dwt(CrawlSettings settings)
        {
            CrawlTask task = new CrawlTask();
            task.Settings = settings;
            task.Item = new ListViewItem(new string[] { settings.OutputPath, KindText(settings), StateWaiting });
            lock (tasks)
            {
                tasks.Add(task);
            }
            jobList.Items.Add(task.Item);
            WeixinSession session;
            lock (sessions)
            {
                sessions.TryGetValue(settings.OutputPath ?? string.Empty, out session);
            }
            if (session != null)
            {
                RunWaitingJobs(session);
            }
        }

        /// <summary>
        /// True while a crawl job runs.
        /// </summary>
        public bool IsBusy()
        {
            lock (tasks)
            {
                return tasks.Any(t => t.State == StateRunning);
            }
        }

        /// <summary>
        /// Stops the running jobs and drops the waiting ones.
        /// </summary>
        public void Cancel()
        {
            List<CrawlTask> stopped;
            lock (tasks)
            {
                stopped = tasks.Where(t => t.State == StateRunning || t.State == StateWaiting || t.State == StateExpired).ToList();
            }
            foreach (CrawlTask task in stopped)
            {
                if (task.Job != null)
                {
                    task.Job.Stop();
                }
                SetState(task, StateCancelled);
            }
        }

        /// <summary>
        /// The same as Cancel, under the name ExportOptionsPanel calls.
        /// </summary>
        public void Stop()
        {
            Cancel();
        }

        /// <summary>
        /// A history-page request of the WeChat client (…/mp/profile_ext?…__biz=…&amp;uin=…&amp;key=…&amp;pass_ticket=…
        /// with the wap_sid2 cookie) becomes the account's session; any other request is left alone.
        /// </summary>
        private void OnRequestHeaders(ProxySession proxySession)
        {
            Relay.HttpRequest request = proxySession.Request.GetHeaders();
            string url = request.Path;
            if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                url = "https://" + request["Host"] + url;
            }
            string wapSid2 = CookieValue(request["Cookie"], "wap_sid2");
            WeixinSession session = new WeixinSession(url);
            session.wap_sid2 = wapSid2;
            if (url.IndexOf("/mp/profile_ext", StringComparison.OrdinalIgnoreCase) < 0
                || session.GetQuery("__biz") == string.Empty || session.GetQuery("uin") == string.Empty
                || session.GetQuery("key") == string.Empty || session.GetQuery("pass_ticket") == string.Empty
                || string.IsNullOrEmpty(wapSid2))
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(delegate { Capture(session, url, request["Cookie"]); });
        }

        /// <summary>
        /// Reads the account's name and appmsg_token from its history page, stores or updates its
        /// Gzh row, shows it in both account lists and runs the jobs that wait for it.
        /// </summary>
        internal void Capture(WeixinSession session, string url, string cookie)
        {
            HttpRequestSettings page = new HttpRequestSettings();
            page.Identifier = url;
            page.StringParameters["Cookie"] = cookie;
            ResponseData response = CrawlJobBase.SendRequest(page, true, 10);
            string html = response.ContentType2 ?? string.Empty;
            Match nickname = NicknamePattern.Match(html);
            if (!nickname.Success)
            {
                Log("The history page of " + session.GetQuery("__biz") + " gave no account name (" + (int)response.StatusCode + ").");
                return;
            }
            session.gzh = nickname.Groups[1].Value;
            session.appmsg_token = TokenPattern.Match(html).Groups[1].Value;
            Gzh gzh = StoreAccount(session, HeadImagePattern.Match(html).Groups[1].Value);
            lock (sessions)
            {
                sessions[session.gzh] = session;
            }
            Log("Captured the session of " + session.gzh + ".");
            UpdateLists(gzh);
            RunWaitingJobs(session);
        }

        private static Gzh StoreAccount(WeixinSession session, string logo)
        {
            DataStore store = new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance);
            string biz = session.GetQuery("__biz");
            Gzh gzh = store.Fetch<Gzh>("SELECT * FROM Gzh WHERE biz=@0", biz).FirstOrDefault();
            if (gzh == null)
            {
                gzh = new Gzh();
                gzh.biz = biz;
                gzh.account = session.gzh;
                gzh.logo = logo;
                gzh.lastUpdate = DateTime.Now;
                store.Insert(gzh);
            }
            else
            {
                gzh.account = session.gzh;
                gzh.logo = logo;
                gzh.lastUpdate = DateTime.Now;
                store.Update(gzh, new string[] { "account", "logo", "lastUpdate" });
            }
            return gzh;
        }

        private void UpdateLists(Gzh gzh)
        {
            OnUiThread(delegate
            {
                mainForm.historyView?.AddAccountRowAsync(gzh);
                mainForm.settingsView?.AddRowAsync(gzh);
                mainForm.settingsView?.RefreshRowCells(gzh);
            });
        }

        /// <summary>
        /// Runs, one after another on a worker thread, the jobs of the session's account that wait
        /// for a session; a job whose session expired resumes with the new one.
        /// </summary>
        private void RunWaitingJobs(WeixinSession session)
        {
            List<CrawlTask> waiting;
            lock (tasks)
            {
                waiting = tasks.Where(t => t.Settings.OutputPath == session.gzh && (t.State == StateWaiting || t.State == StateExpired)).ToList();
                foreach (CrawlTask task in waiting)
                {
                    task.State = StateRunning;
                }
            }
            if (waiting.Count == 0)
            {
                return;
            }
            Thread worker = new Thread(delegate()
            {
                foreach (CrawlTask task in waiting)
                {
                    RunJob(task, session);
                }
            });
            worker.IsBackground = true;
            worker.Start();
        }

        private void RunJob(CrawlTask task, WeixinSession session)
        {
            SetState(task, StateRunning);
            try
            {
                if (task.Job == null)
                {
                    task.Job = new ArticleCrawlJob(task.Settings, session);
                    task.Job.SetLogHandler((level, text) => Log(task.Settings.OutputPath + ": " + text));
                    task.Job.OnFinished = (settings, message) => Log(settings.OutputPath + ": " + message);
                    task.Job.OnSessionExpired = (settings, expired) => SetState(task, StateExpired);
                    task.Job.OnAccountInvalid = (settings, invalid) => SetState(task, StateInvalid);
                }
                else
                {
                    task.Job.LoadSession(session);
                }
                task.Job.Start();
                if (task.State == StateRunning)
                {
                    SetState(task, StateDone);
                }
            }
            catch (Exception error)
            {
                SetState(task, "Failed: " + error.Message);
            }
            DataStore store = new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance);
            Gzh gzh = store.Fetch<Gzh>("SELECT * FROM Gzh WHERE biz=@0", session.GetQuery("__biz")).FirstOrDefault();
            if (gzh != null)
            {
                mainForm.settingsView?.RefreshRowCells(gzh);
            }
        }

        private static string CookieValue(string cookie, string name)
        {
            foreach (string part in (cookie ?? string.Empty).Split(';'))
            {
                int equals = part.IndexOf('=');
                if (equals > 0 && part.Substring(0, equals).Trim() == name)
                {
                    return part.Substring(equals + 1).Trim();
                }
            }
            return null;
        }

        private static string KindText(CrawlSettings settings)
        {
            List<string> kinds = new List<string>();
            if (settings.ShowVideos)
            {
                kinds.Add("article list");
            }
            if (settings.ShowAudio)
            {
                kinds.Add("bodies");
            }
            if (settings.ShowLinks)
            {
                kinds.Add("read counts");
            }
            return string.Join(", ", kinds.ToArray());
        }

        internal void SetState(CrawlTask task, string state)
        {
            task.State = state;
            OnUiThread(delegate { task.Item.SubItems[2].Text = state; });
        }

        internal void Log(string line)
        {
            OnUiThread(delegate { logTextBox.AppendText(DateTime.Now.ToString("HH:mm:ss") + " " + line + Environment.NewLine); });
        }

        private void OnUiThread(MethodInvoker action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            OpenContacts?.Invoke();
        }

        protected override void Dispose(bool disposing)
        {
            AppRuntime.RequestHeadersAvailable -= OnRequestHeaders;
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            toolbarPanel = new TransparentUserControl();
            addButton = new IconTextButton();
            statusLabel = new Label();
            jobList = new ListView();
            logTextBox = new TextBox();
            toolbarPanel.SuspendLayout();
            SuspendLayout();
            toolbarPanel.BackColor = Color.FromArgb(249, 249, 249);
            toolbarPanel.Controls.Add(statusLabel);
            toolbarPanel.Controls.Add(addButton);
            toolbarPanel.Dock = DockStyle.Top;
            toolbarPanel.Padding = new Padding(6);
            toolbarPanel.Size = new Size(736, 45);
            toolbarPanel.SetLayoutIndex(0);
            addButton.Dock = DockStyle.Left;
            addButton.Font = new Font(FontFamily.GenericSansSerif, 9.75f);
            addButton.Icon = ImageResources.LoadBitmap113();
            addButton.IconSize = 16;
            addButton.Size = new Size(150, 33);
            addButton.Title = "Add accounts";
            addButton.Click += new EventHandler(OnAddClick);
            statusLabel.Dock = DockStyle.Fill;
            statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            statusLabel.Padding = new Padding(12, 0, 0, 0);
            jobList.Dock = DockStyle.Fill;
            jobList.View = View.Details;
            jobList.FullRowSelect = true;
            jobList.HideSelection = false;
            jobList.Columns.Add("Account", 220);
            jobList.Columns.Add("Crawl", 200);
            jobList.Columns.Add("State", 300);
            logTextBox.Dock = DockStyle.Bottom;
            logTextBox.Multiline = true;
            logTextBox.ReadOnly = true;
            logTextBox.ScrollBars = ScrollBars.Vertical;
            logTextBox.Size = new Size(736, 180);
            Controls.Add(jobList);
            Controls.Add(logTextBox);
            Controls.Add(toolbarPanel);
            Size = new Size(742, 473);
            toolbarPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// A queued job: its settings, its row on the page, its state and, once it ran, its crawl.
        /// </summary>
        internal class CrawlTask
        {
            public CrawlSettings Settings;
            public ListViewItem Item;
            public string State = StateWaiting;
            public ArticleCrawlJob Job;
        }
    }
}
