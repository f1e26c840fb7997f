namespace Articles
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Dialogs;
    using Theme;

    /// <summary>
    /// The task page, shown at start: the crawl jobs handed over by the import page and the
    /// article views, each with its state, and the log of the running jobs.
    /// </summary>
    internal class ChatControl : UserControl
    {
        internal const string StateWaiting = "Waiting for the account's session";

        private readonly MainForm mainForm;
        private readonly List<CrawlTask> tasks = new List<CrawlTask>();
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
        }

        internal IList<CrawlTask> Tasks
        {
            get { return tasks; }
        }

        /// <summary>
        /// Called once by MainForm's timer after the window has loaded.
        /// </summary>
        public void StartLoading()
        {
        }

        public void AddJobs(List<CrawlSettings> jobs)
        {
            foreach (CrawlSettings settings in jobs)
            {
                dwt(settings);
            }
        }

        /// <summary>
        /// Queues one job; it waits until a session of its account has been captured.
        /// </summary>
        public void dwt(CrawlSettings settings)
        {
            CrawlTask task = new CrawlTask();
            task.Settings = settings;
            task.Item = new ListViewItem(new string[] { settings.OutputPath, KindText(settings), StateWaiting });
            tasks.Add(task);
            jobList.Items.Add(task.Item);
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
            task.Item.SubItems[2].Text = state;
        }

        internal void AppendLog(string line)
        {
            logTextBox.AppendText(DateTime.Now.ToString("HH:mm:ss") + " " + line + Environment.NewLine);
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            OpenContacts?.Invoke();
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
        /// A queued job: its settings, its row on the page and its state.
        /// </summary>
        internal class CrawlTask
        {
            public CrawlSettings Settings;
            public ListViewItem Item;
            public string State = StateWaiting;
        }
    }
}
