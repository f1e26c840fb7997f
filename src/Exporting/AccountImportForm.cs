/*
 * Turns a typed list of accounts, one per line, into crawl jobs for the main form's chat view. For
 * each job the user also picks content kinds and one range: everything, a date span or a count.
 * Three range headers each carry their own options panel in Tag. Choosing a header moves its panel
 * into a shared slot and collapses the other headers. On import the input is validated, stored
 * plus new accounts are checked against the LicenseManager tracker, CreateSettings builds one
 * CrawlSettings per account and ticked kind, and the form returns to the default tab. SetStatus
 * and the cancel button restore the idle state of the import button and loading picture.
 */
using Brisato;
using Brisato.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Components;
using App.Designers;
using App.Layouts;
using App.Networking;
using App.Printing;
using Articles;
using Dialogs;
using Login;
using Theme;

namespace Exporting
{
    public class AccountImportForm : TransparentUserControl
    {
        /// <summary>
        /// Hosting main form: its ChatView receives the built jobs, and ShowDefaultTab is called
        /// after an import or a cancel.
        /// </summary>
        private MainForm mainForm;
        /// <summary>
        /// Cache of the three range headers, null until GetSectionHeaders fills it on first use.
        /// </summary>
        private List<SectionHeader> puis;
        private IContainer components;
        private CueTextBox accountsTextBox;
        private CheckBox subscriptionCheckBox;
        private CheckBox serviceCheckBox;
        private CheckBox otherCheckBox;
        private HighlightStyleProvider importButton;
        private MessageTextBox accountsHintLabel;
        private HeaderLabel accountsHeader;
        private HeaderLabel optionsHeader;
        private HeaderLabel rangeHeader;
        private CheckIndicatorHost countIndicator;
        private CheckIndicatorHost dateIndicator;
        private CheckIndicatorHost allIndicator;
        private FlowLayoutPanel rangePanel;
        private CheckableStyleProvider cancelButton;
        private PictureBox loadingPicture;
        private MessageTextBox statusLabel;
        private CueTextBox countTextBox;
        private TransparentUserControl countPanel;
        private TransparentUserControl allPanel;
        private MessageTextBox allHintLabel;
        private TransparentUserControl datePanel;
        private Label dateSeparatorLabel;
        private DateTimePicker startDatePicker;
        private DateTimePicker endDatePicker;
        private IconTextButton recentButton;
        private LinkLabel lastMonthLink;
        private LinkLabel lastWeekLink;
        private LinkLabel lastYearLink;
        private Label countUnitLabel;
        private Label countLabel;
        private MessageTextBox noteLabel;
        private PictureBox noteIcon;
        private CheckBox allAccountsCheckBox;
        private MessageTextBox secondNoteLabel;
        private MessageTextBox otherHintLabel;

        public AccountImportForm(MainForm c)
        {
            InitializeComponent();
            mainForm = c;
            allIndicator.indicator.Title = App2.ResourceStrings.AllRangeTitle();
            dateIndicator.indicator.Title = App2.ResourceStrings.DateRangeTitle();
            countIndicator.indicator.Title = App2.ResourceStrings.CountRangeTitle();
            allIndicator.indicator.Title = App2.ResourceStrings.AllRangeTitle();
            dateIndicator.indicator.Title = App2.ResourceStrings.DateRangeTitle();
            countIndicator.indicator.Title = App2.ResourceStrings.CountRangeTitle();
            // Each header's Tag holds the panel it reveals; OnSectionStateChanged and
            // CollapseOthers read it back as a TransparentUserControl.
            allIndicator.indicator.Tag = allPanel;
            dateIndicator.indicator.Tag = datePanel;
            countIndicator.indicator.Tag = countPanel;
            allIndicator.indicator.StateChanged += OnSectionStateChanged;
            dateIndicator.indicator.StateChanged += OnSectionStateChanged;
            countIndicator.indicator.StateChanged += OnSectionStateChanged;
            // Runs after the StateChanged handlers are attached, so any state change this call
            // raises goes through OnSectionStateChanged.
            countIndicator.Checked(true);
        }

        /// <summary>
        /// Returns the form to idle by hiding the loading picture and re-enabling import; when c is
        /// true the status is cleared, otherwise m is shown.
        /// </summary>
        public void SetStatus(bool c, string m = "")
        {
            loadingPicture.Visible = false;
            importButton.Enabled = true;
            if (c)
            {
                statusLabel.Text = App2.ResourceStrings.EmptyText();
            }
            else
            {
                statusLabel.Text = m;
            }
        }

        private void OnImportClick(object c, EventArgs m)
        {
            statusLabel.Text = App2.ResourceStrings.EmptyText();
            string[] accounts = accountsTextBox.GetLines();
            // A blank account list is accepted only with the all-accounts box ticked; then the
            // loop below finds no lines and an empty job list is passed on.
            if (!allAccountsCheckBox.Checked && Utilities2.CredentialValidator.IsBlank(accountsTextBox.Text))
            {
                statusLabel.Text = App2.ResourceStrings.NoAccountsMessage();
                return;
            }
            // At least one content kind must be ticked, because each ticked kind yields one job
            // per account.
            if (!otherCheckBox.Checked && !serviceCheckBox.Checked && !subscriptionCheckBox.Checked)
            {
                statusLabel.Text = App2.ResourceStrings.NoOptionSelectedMessage();
                return;
            }
            // Accounts already in the main SQLite database seed the set, so the limit below counts
            // stored and new accounts together, and a name that is already stored adds nothing.
            DataStore store = new DataStore(Database.MainConnectionString(), System.Data.SQLite.SQLiteFactory.Instance);
            HashSet<string> puiIdExisting = store.Fetch<Gzh>(App2.ResourceStrings.SelectAccountsQuery()).ConvertAll(dto => dto.account).ToHashSet();
            List<string> parsedAccounts = new List<string>();

            for (int i = 0; i < accounts.Length; i++)
            {
                string item = accounts[i];
                if (!Utilities2.CredentialValidator.IsBlank(item))
                {
                    puiIdExisting.Add(item.Trim());
                    // Example: limit 10, 8 accounts stored, three new lines. The set grows to 9,
                    // 10, then 11, so the third line fails. Since this return comes before any job
                    // is built, nothing at all is queued.
                    if (puiIdExisting.Count > Articles.LicenseManager.Instance.tracker.AccountLimit())
                    {
                        statusLabel.Text = App2.ResourceStrings.LimitMessagePrefix() + Articles.LicenseManager.Instance.StatusMessage + App2.ResourceStrings.LimitMessageMiddle() + string.Format(App2.ResourceStrings.AccountLimitFormat(), Articles.LicenseManager.Instance.tracker.AccountLimit()) + App2.ResourceStrings.LimitMessageContact() + Articles.LicenseManager.Instance.Message() + App2.ResourceStrings.AccountLimitSuffix();
                        return;
                    }

                    // Second cap: the MaximumAccountAdded setting may not exceed twice the account
                    // limit. It does not depend on the current line, but it is tested once for
                    // each non-blank line.
                    int puiMaxChatLimit = Articles.LicenseManager.Instance.tracker.AccountLimit() * 2;
                    if (Brisato.Settings.Default.MaximumAccountAdded > puiMaxChatLimit)
                    {
                        statusLabel.Text = App2.ResourceStrings.LimitMessagePrefix() + Articles.LicenseManager.Instance.StatusMessage + App2.ResourceStrings.LimitMessageMiddle() + string.Format(App2.ResourceStrings.TotalLimitFormat(), puiMaxChatLimit) + App2.ResourceStrings.LimitMessageContact() + Articles.LicenseManager.Instance.Message() + App2.ResourceStrings.TotalLimitSuffix();
                        return;
                    }
                    // The list keeps repeats: a line typed twice counts once toward the limit but
                    // is queued twice.
                    parsedAccounts.Add(item.Trim());
                }
            }

            // Builds one job per account and ticked kind, account by account. Two accounts with
            // subscription and service ticked give four jobs.
            List<CrawlSettings> jobs = new List<CrawlSettings>();
            foreach (string item in parsedAccounts)
            {
                if (subscriptionCheckBox.Checked)
                {
                    jobs.Add(CreateSettings(item, AccountKind.Subscription));
                }
                if (serviceCheckBox.Checked)
                {
                    jobs.Add(CreateSettings(item, AccountKind.Service));
                }
                if (otherCheckBox.Checked)
                {
                    jobs.Add(CreateSettings(item, AccountKind.Other));
                }
            }
            // Reached only when every check above passed.
            mainForm.ChatView.AddJobs(jobs);
            mainForm.ShowDefaultTab();
        }

        /// <summary>
        /// OutputPath takes the account text. Each kind turns on exactly one of links, audio and
        /// videos. For the range, the all header wins, then the date header, and count is the
        /// fallback when neither is checked. Dates and count are read from the controls at call
        /// time.
        /// </summary>
        private CrawlSettings CreateSettings(string c, AccountKind m)
        {
            CrawlSettings settings = new CrawlSettings();
            settings.OutputPath = c;
            switch (m)
            {
                case AccountKind.Subscription:
                    settings.ShowLinks(false); settings.ShowAudio(false); settings.ShowVideos(true);
                    break;
                case AccountKind.Service:
                    settings.ShowLinks(false); settings.ShowAudio(true); settings.ShowVideos(false);
                    break;
                case AccountKind.Other:
                    settings.ShowLinks(true); settings.ShowAudio(false); settings.ShowVideos(false);
                    break;
            }
            if (((GradientButton)allIndicator.indicator).Checked)
            {
                settings.Filter(CodeKind.All);
            }
            else if (((GradientButton)dateIndicator.indicator).Checked)
            {
                settings.Filter(CodeKind.DateRange);
                settings.StartDate = startDatePicker.Value;
                settings.EndDate = endDatePicker.Value;
            }
            else
            {
                settings.Filter(CodeKind.Count);
                settings.BatchSize(Utilities2.CredentialValidator.ParseInt(countTextBox.Text));
            }
            // Image output follows the all-accounts box, which also relaxes the blank-list check
            // in OnImportClick.
            settings.ShowImages(allAccountsCheckBox.Checked);
            return settings;
        }

        /// <summary>
        /// Runs on any state change of a range header. It shows that header's panel and moves it to
        /// allPanel's spot, so the three panels share one slot.
        /// </summary>
        private void OnSectionStateChanged(object c, EventArgs m)
        {
            SectionHeader pui = c as SectionHeader;
            if (pui != null)
            {
                TransparentUserControl panel = pui.Tag as TransparentUserControl;
                panel.Visible = true;
                panel.Location = allPanel.Location;
                // With Ctrl held, the other sections are left alone, so several panels can be
                // visible at once, stacked at the same location.
                if ((ModifierKeys & Keys.Control) != Keys.Control)
                {
                    CollapseOthers(pui);
                }
            }
        }

        /// <summary>
        /// Collapses every header except c through SetExpandedSilently and hides each one's tagged
        /// panel.
        /// </summary>
        private void CollapseOthers(SectionHeader c)
        {
            foreach (SectionHeader item in GetSectionHeaders())
            {
                if (c != item)
                {
                    item.SetExpandedSilently(false);
                    (item.Tag as TransparentUserControl).Visible = false;
                }
            }
        }

        /// <summary>
        /// Builds the list on first call and returns the same instance afterwards.
        /// </summary>
        private List<SectionHeader> GetSectionHeaders()
        {
            if (puis == null)
            {
                puis = new List<SectionHeader>();
                puis.Add(allIndicator.indicator);
                puis.Add(countIndicator.indicator);
                puis.Add(dateIndicator.indicator);
            }
            return puis;
        }

        /// <summary>
        /// Restores the idle controls, cancels the runtime only if it reports busy, and returns to
        /// the default tab either way.
        /// </summary>
        private void OnCancelClick(object c, EventArgs m)
        {
            loadingPicture.Visible = false;
            importButton.Enabled = true;
            if (AppRuntime.Current.IsBusy())
            {
                AppRuntime.Current.Cancel();
            }
            mainForm.ShowDefaultTab();
        }

        /// <summary>
        /// Opens a picker over the recent items. On OK the selection replaces the account box text,
        /// joined with the resource line separator. Any exception is shown in the status box
        /// instead of being thrown.
        /// </summary>
        private void OnRecentClick(object c, EventArgs m)
        {
            try
            {
                int nums = ItemPickerDialog.RecentItems.Count;
                ItemPickerDialog picker = new ItemPickerDialog(ItemPickerDialog.RecentItems);
                if (picker.ShowDialog() == DialogResult.OK)
                {
                    accountsTextBox.Text = string.Join(App2.ResourceStrings.LineSeparator(), picker.GetSelectedItems());
                }
            }
            catch (Exception ex)
            {
                statusLabel.Text = ex.Message;
            }
        }

        private void OnLastWeekClicked(object c, LinkLabelLinkClickedEventArgs m)
        {
            // Date drops the time, so the range runs from midnight seven days back to midnight
            // today.
            startDatePicker.Value = DateTime.Now.Date.AddDays(-7);
            endDatePicker.Value = DateTime.Now.Date;
        }

        private void OnLastMonthClicked(object c, LinkLabelLinkClickedEventArgs m)
        {
            // AddMonths keeps the day number where the earlier month has it and otherwise clamps:
            // day 31 becomes day 30 of a 30-day month.
            startDatePicker.Value = DateTime.Now.Date.AddMonths(-1);
            endDatePicker.Value = DateTime.Now.Date;
        }

        private void OnLastYearClicked(object c, LinkLabelLinkClickedEventArgs m)
        {
            startDatePicker.Value = DateTime.Now.Date.AddYears(-1);
            endDatePicker.Value = DateTime.Now.Date;
        }

        private void OnStatusLinkClicked(object c, PageInfoEventArgs m)
        {
            // Starts the configured browser path with the clicked page's URL as its argument.
            System.Diagnostics.Process.Start(App2.ResourceStrings.BrowserPath(), m.Page().GetUrl());
        }

        /// <summary>
        /// Only swaps the note text; the box's effect on the import is read later, in OnImportClick
        /// and CreateSettings.
        /// </summary>
        private void OnAllAccountsCheckedChanged(object c, EventArgs m)
        {
            if (allAccountsCheckBox.Checked)
            {
                noteLabel.Text = App2.ResourceStrings.AllAccountsNote();
            }
            else
            {
                noteLabel.Text = App2.ResourceStrings.DefaultNote();
            }
        }

        /// <summary>
        /// Disposes the components container when called from Dispose() and components is set, then
        /// lets the base class release the controls.
        /// </summary>
        protected override void Dispose(bool c)
        {
            if (c && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(c);
        }

        /// <summary>
        /// Creates and places the controls. Subscription and service start ticked and other does
        /// not. The all header starts checked with its panel visible, while the date and count
        /// panels start hidden. The handlers for import, cancel, recent, the date links, status
        /// links and the all-accounts box are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            accountsTextBox = new CueTextBox();
            subscriptionCheckBox = new CheckBox();
            serviceCheckBox = new CheckBox();
            otherCheckBox = new CheckBox();
            importButton = new HighlightStyleProvider();
            accountsHintLabel = new MessageTextBox();
            accountsHeader = new HeaderLabel();
            optionsHeader = new HeaderLabel();
            rangeHeader = new HeaderLabel();
            countIndicator = new CheckIndicatorHost();
            dateIndicator = new CheckIndicatorHost();
            allIndicator = new CheckIndicatorHost();
            rangePanel = new FlowLayoutPanel();
            cancelButton = new CheckableStyleProvider();
            statusLabel = new MessageTextBox();
            countTextBox = new CueTextBox();
            countPanel = new TransparentUserControl();
            countUnitLabel = new Label();
            countLabel = new Label();
            allPanel = new TransparentUserControl();
            allHintLabel = new MessageTextBox();
            datePanel = new TransparentUserControl();
            lastYearLink = new LinkLabel();
            lastMonthLink = new LinkLabel();
            lastWeekLink = new LinkLabel();
            dateSeparatorLabel = new Label();
            startDatePicker = new DateTimePicker();
            endDatePicker = new DateTimePicker();
            loadingPicture = new PictureBox();
            recentButton = new IconTextButton();
            noteLabel = new MessageTextBox();
            noteIcon = new PictureBox();
            allAccountsCheckBox = new CheckBox();
            secondNoteLabel = new MessageTextBox();
            otherHintLabel = new MessageTextBox();
            ((ISupportInitialize)accountsHintLabel).BeginInit();
            rangePanel.SuspendLayout();
            ((ISupportInitialize)statusLabel).BeginInit();
            countPanel.SuspendLayout();
            allPanel.SuspendLayout();
            ((ISupportInitialize)allHintLabel).BeginInit();
            datePanel.SuspendLayout();
            ((ISupportInitialize)loadingPicture).BeginInit();
            ((ISupportInitialize)noteLabel).BeginInit();
            ((ISupportInitialize)noteIcon).BeginInit();
            ((ISupportInitialize)secondNoteLabel).BeginInit();
            ((ISupportInitialize)otherHintLabel).BeginInit();
            SuspendLayout();
            // 
            // accountsTextBox
            // 
            accountsTextBox.SetCueText(App2.ResourceStrings.AccountsCueText());
            accountsTextBox.SetCueColor(Color.FromArgb(160, 160, 160));
            accountsTextBox.ForeColor = SystemColors.WindowText;
            accountsTextBox.SetLines(new string[] { App2.ResourceStrings.AccountsDefaultText() });
            accountsTextBox.Location = new Point(38, 68);
            accountsTextBox.SetMaxLength(32767);
            accountsTextBox.Multiline = true;
            accountsTextBox.Name = App2.ResourceStrings.AccountsBoxName();
            accountsTextBox.SetScrollBars(ScrollBars.None);
            accountsTextBox.SetSelectionStart(0);
            accountsTextBox.Size = new Size(489, 93);
            accountsTextBox.TabIndex = 12;
            accountsTextBox.Text = App2.ResourceStrings.AccountsDefaultText();
            // 
            // subscriptionCheckBox
            // 
            subscriptionCheckBox.AutoSize = true;
            subscriptionCheckBox.Checked = true;
            subscriptionCheckBox.CheckState = CheckState.Checked;
            subscriptionCheckBox.Font = new Font(App2.ResourceStrings.DefaultFontName(), 9f);
            subscriptionCheckBox.Location = new Point(44, 261);
            subscriptionCheckBox.Name = App2.ResourceStrings.SubscriptionCheckBoxName();
            subscriptionCheckBox.Size = new Size(78, 19);
            subscriptionCheckBox.TabIndex = 9;
            subscriptionCheckBox.Text = App2.ResourceStrings.SubscriptionCheckBoxText();
            subscriptionCheckBox.UseVisualStyleBackColor = true;
            // 
            // serviceCheckBox
            // 
            serviceCheckBox.AutoSize = true;
            serviceCheckBox.Checked = true;
            serviceCheckBox.CheckState = CheckState.Checked;
            serviceCheckBox.Font = new Font(App2.ResourceStrings.DefaultFontName(), 9f);
            serviceCheckBox.Location = new Point(44, 291);
            serviceCheckBox.Name = App2.ResourceStrings.ServiceCheckBoxName();
            serviceCheckBox.Size = new Size(78, 19);
            serviceCheckBox.TabIndex = 10;
            serviceCheckBox.Text = App2.ResourceStrings.ServiceCheckBoxText();
            serviceCheckBox.UseVisualStyleBackColor = true;
            // 
            // otherCheckBox
            // 
            otherCheckBox.AutoSize = true;
            otherCheckBox.Font = new Font(App2.ResourceStrings.DefaultFontName(), 9f);
            otherCheckBox.Location = new Point(44, 322);
            otherCheckBox.Name = App2.ResourceStrings.OtherCheckBoxName();
            otherCheckBox.Size = new Size(78, 19);
            otherCheckBox.TabIndex = 11;
            otherCheckBox.Text = App2.ResourceStrings.OtherCheckBoxText();
            otherCheckBox.UseVisualStyleBackColor = true;
            // 
            // importButton
            // 
            importButton.Mode = ButtonStyle.Default;
            importButton.Cursor = Cursors.Hand;
            importButton.Location = new Point(38, 543);
            importButton.Name = App2.ResourceStrings.ImportButtonName();
            importButton.Size = new Size(85, 33);
            importButton.TabIndex = 13;
            importButton.Text = App2.ResourceStrings.ImportButtonText();
            importButton.UseVisualStyleBackColor = false;
            importButton.Click += OnImportClick;
            // 
            // accountsHintLabel
            // 
            accountsHintLabel.Border = new BorderSettings(false, Color.Yellow, 3, 0, 0);
            accountsHintLabel.ForeColor = Color.DimGray;
            accountsHintLabel.Location = new Point(43, 174);
            accountsHintLabel.Name = App2.ResourceStrings.AccountsHintName();
            accountsHintLabel.Size = new Size(476, 18);
            accountsHintLabel.TabIndex = 16;
            accountsHintLabel.Text = App2.ResourceStrings.AccountsHintText();
            // 
            // accountsHeader
            // 
            accountsHeader.ForeColor = Color.FromArgb(0, 192, 192);
            accountsHeader.Location = new Point(20, 37);
            accountsHeader.Name = App2.ResourceStrings.AccountsHeaderName();
            accountsHeader.Size = new Size(144, 23);
            accountsHeader.TabIndex = 17;
            accountsHeader.Header = App2.ResourceStrings.AccountsHeaderText();
            // 
            // optionsHeader
            // 
            optionsHeader.Font = new Font(App2.ResourceStrings.DefaultFontName(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            optionsHeader.Location = new Point(20, 222);
            optionsHeader.Name = App2.ResourceStrings.OptionsHeaderName();
            optionsHeader.Size = new Size(127, 23);
            optionsHeader.TabIndex = 18;
            optionsHeader.Header = App2.ResourceStrings.OptionsHeaderText();
            // 
            // rangeHeader
            // 
            rangeHeader.Font = new Font(App2.ResourceStrings.DefaultFontName(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rangeHeader.Location = new Point(20, 367);
            rangeHeader.Name = App2.ResourceStrings.RangeHeaderName();
            rangeHeader.Size = new Size(127, 23);
            rangeHeader.TabIndex = 18;
            rangeHeader.Header = App2.ResourceStrings.RangeHeaderText();
            // 
            // countIndicator
            // 
            countIndicator.AutoSize = true;
            countIndicator.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            countIndicator.Checked(false);
            countIndicator.Location = new Point(101, 3);
            countIndicator.SetLayoutIndex(0);
            countIndicator.Name = App2.ResourceStrings.CountIndicatorName();
            countIndicator.Padding = new Padding(1);
            countIndicator.Size = new Size(43, 29);
            countIndicator.TabIndex = 164;
            // 
            // dateIndicator
            // 
            dateIndicator.AutoSize = true;
            dateIndicator.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            dateIndicator.Checked(false);
            dateIndicator.Location = new Point(52, 3);
            dateIndicator.SetLayoutIndex(0);
            dateIndicator.Name = App2.ResourceStrings.DateIndicatorName();
            dateIndicator.Padding = new Padding(1);
            dateIndicator.Size = new Size(43, 29);
            dateIndicator.TabIndex = 163;
            // 
            // allIndicator
            // 
            allIndicator.AutoSize = true;
            allIndicator.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            allIndicator.Checked(true);
            allIndicator.Location = new Point(3, 3);
            allIndicator.SetLayoutIndex(0);
            allIndicator.Name = App2.ResourceStrings.AllIndicatorName();
            allIndicator.Padding = new Padding(1);
            allIndicator.Size = new Size(43, 29);
            allIndicator.TabIndex = 162;
            // 
            // rangePanel
            // 
            rangePanel.Controls.Add(allIndicator);
            rangePanel.Controls.Add(dateIndicator);
            rangePanel.Controls.Add(countIndicator);
            rangePanel.Location = new Point(38, 410);
            rangePanel.Name = App2.ResourceStrings.RangePanelName();
            rangePanel.Size = new Size(216, 34);
            rangePanel.TabIndex = 165;
            // 
            // cancelButton
            // 
            ((GeckoButtonBase)cancelButton).Mode = ButtonStyle.Default;
            cancelButton.Cursor = Cursors.Hand;
            cancelButton.Location = new Point(155, 543);
            cancelButton.Name = App2.ResourceStrings.CancelButtonName();
            cancelButton.Size = new Size(59, 33);
            cancelButton.TabIndex = 168;
            cancelButton.Text = App2.ResourceStrings.CancelButtonText();
            cancelButton.UseVisualStyleBackColor = false;
            cancelButton.Click += OnCancelClick;
            // 
            // statusLabel
            // 
            statusLabel.Border = new BorderSettings(false, Color.Yellow, 3, 0, 0);
            statusLabel.Location = new Point(40, 623);
            statusLabel.Name = App2.ResourceStrings.StatusBoxName();
            statusLabel.Size = new Size(4, 0);
            statusLabel.TabIndex = 169;
            statusLabel.AddLinkClicked(new ChangeHandler(OnStatusLinkClicked));
            // 
            // countTextBox
            // 
            countTextBox.SetCueText(App2.ResourceStrings.EmptyText());
            countTextBox.SetCueColor(Color.FromArgb(160, 160, 160));
            countTextBox.ForeColor = SystemColors.WindowText;
            countTextBox.SetLines(new string[] { App2.ResourceStrings.CountDefaultText() });
            countTextBox.Location = new Point(63, 7);
            countTextBox.MaximumSize = new Size(1920, 29);
            countTextBox.SetMaxLength(32767);
            countTextBox.Name = App2.ResourceStrings.CountBoxName();
            countTextBox.SetScrollBars(ScrollBars.None);
            countTextBox.SetSelectionStart(0);
            countTextBox.Size = new Size(59, 29);
            countTextBox.TabIndex = 170;
            countTextBox.Text = App2.ResourceStrings.CountDefaultText();
            // 
            // countPanel
            // 
            countPanel.Controls.Add(countUnitLabel);
            countPanel.Controls.Add(countLabel);
            countPanel.Controls.Add(countTextBox);
            countPanel.Location = new Point(457, 459);
            countPanel.SetLayoutIndex(0);
            countPanel.Name = App2.ResourceStrings.CountPanelName();
            countPanel.Size = new Size(250, 41);
            countPanel.TabIndex = 171;
            countPanel.Visible = false;
            // 
            // countUnitLabel
            // 
            countUnitLabel.AutoSize = true;
            countUnitLabel.Location = new Point(131, 13);
            countUnitLabel.Name = App2.ResourceStrings.CountUnitLabelName();
            countUnitLabel.Size = new Size(20, 13);
            countUnitLabel.TabIndex = 173;
            countUnitLabel.Text = App2.ResourceStrings.CountUnitLabelText();
            // 
            // countLabel
            // 
            countLabel.AutoSize = true;
            countLabel.Location = new Point(9, 15);
            countLabel.Name = App2.ResourceStrings.CountLabelName();
            countLabel.Size = new Size(46, 13);
            countLabel.TabIndex = 173;
            countLabel.Text = App2.ResourceStrings.CountLabelText();
            // 
            // allPanel
            // 
            allPanel.Controls.Add(allHintLabel);
            allPanel.Location = new Point(38, 459);
            allPanel.SetLayoutIndex(0);
            allPanel.Name = App2.ResourceStrings.AllPanelName();
            allPanel.Size = new Size(401, 41);
            allPanel.TabIndex = 171;
            // 
            // allHintLabel
            // 
            allHintLabel.Border = new BorderSettings(false, Color.Yellow, 3, 0, 0);
            allHintLabel.ForeColor = Color.DimGray;
            allHintLabel.Location = new Point(4, 12);
            allHintLabel.Name = App2.ResourceStrings.AllHintName();
            allHintLabel.Size = new Size(113, 18);
            allHintLabel.TabIndex = 16;
            allHintLabel.Text = App2.ResourceStrings.AllHintText();
            // 
            // datePanel
            // 
            datePanel.Controls.Add(lastYearLink);
            datePanel.Controls.Add(lastMonthLink);
            datePanel.Controls.Add(lastWeekLink);
            datePanel.Controls.Add(dateSeparatorLabel);
            datePanel.Controls.Add(startDatePicker);
            datePanel.Controls.Add(endDatePicker);
            datePanel.Location = new Point(397, 397);
            datePanel.SetLayoutIndex(0);
            datePanel.Name = App2.ResourceStrings.DatePanelName();
            datePanel.Size = new Size(529, 45);
            datePanel.TabIndex = 171;
            datePanel.Visible = false;
            // 
            // lastYearLink
            // 
            lastYearLink.AutoSize = true;
            lastYearLink.Location = new Point(439, 17);
            lastYearLink.Name = App2.ResourceStrings.LastYearLinkName();
            lastYearLink.Size = new Size(46, 13);
            lastYearLink.TabIndex = 173;
            lastYearLink.TabStop = true;
            lastYearLink.Text = App2.ResourceStrings.LastYearLinkText();
            lastYearLink.LinkClicked += OnLastYearClicked;
            // 
            // lastMonthLink
            // 
            lastMonthLink.AutoSize = true;
            lastMonthLink.Location = new Point(378, 17);
            lastMonthLink.Name = App2.ResourceStrings.LastMonthLinkName();
            lastMonthLink.Size = new Size(46, 13);
            lastMonthLink.TabIndex = 173;
            lastMonthLink.TabStop = true;
            lastMonthLink.Text = App2.ResourceStrings.LastMonthLinkText();
            lastMonthLink.LinkClicked += OnLastMonthClicked;
            // 
            // lastWeekLink
            // 
            lastWeekLink.AutoSize = true;
            lastWeekLink.Location = new Point(318, 17);
            lastWeekLink.Name = App2.ResourceStrings.LastWeekLinkName();
            lastWeekLink.Size = new Size(46, 13);
            lastWeekLink.TabIndex = 173;
            lastWeekLink.TabStop = true;
            lastWeekLink.Text = App2.ResourceStrings.LastWeekLinkText();
            lastWeekLink.LinkClicked += OnLastWeekClicked;
            // 
            // dateSeparatorLabel
            // 
            dateSeparatorLabel.AutoSize = true;
            dateSeparatorLabel.Location = new Point(138, 17);
            dateSeparatorLabel.Name = App2.ResourceStrings.DateSeparatorName();
            dateSeparatorLabel.Size = new Size(20, 13);
            dateSeparatorLabel.TabIndex = 172;
            dateSeparatorLabel.Text = App2.ResourceStrings.DateSeparatorText();
            // 
            // startDatePicker
            // 
            startDatePicker.Font = new Font(App2.ResourceStrings.DefaultFontName(), 9.75f);
            startDatePicker.Location = new Point(6, 11);
            startDatePicker.Name = App2.ResourceStrings.StartDateName();
            startDatePicker.Size = new Size(126, 25);
            startDatePicker.TabIndex = 166;
            // 
            // endDatePicker
            // 
            endDatePicker.Font = new Font(App2.ResourceStrings.DefaultFontName(), 9.75f);
            endDatePicker.Location = new Point(168, 11);
            endDatePicker.Name = App2.ResourceStrings.EndDateName();
            endDatePicker.Size = new Size(124, 25);
            endDatePicker.TabIndex = 166;
            // 
            // loadingPicture
            // 
            loadingPicture.Image = ImageResources.LoadBitmap164();
            loadingPicture.Location = new Point(265, 550);
            loadingPicture.Name = App2.ResourceStrings.LoadingImageName();
            loadingPicture.Size = new Size(22, 20);
            loadingPicture.SizeMode = PictureBoxSizeMode.StretchImage;
            loadingPicture.TabIndex = 5;
            loadingPicture.TabStop = false;
            loadingPicture.Visible = false;
            // 
            // recentButton
            // 
            recentButton.EnabledColor = Color.Black;
            recentButton.SetDialogResultValue(DialogResult.None);
            recentButton.DialogResult = DialogResult.None;
            recentButton.Font = new Font(App2.ResourceStrings.DefaultFontName(), 9f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            recentButton.Icon = ImageResources.LoadBitmap46();
            recentButton.IconSize = 16;
            recentButton.SetDefaultValue(false);
            recentButton.Location = new Point(421, 37);
            recentButton.Margin = new Padding(3, 0, 3, 0);
            recentButton.SetLayoutIndex(0);
            recentButton.Name = App2.ResourceStrings.RecentButtonName();
            recentButton.HoverBottomColor = Color.FromArgb(245, 245, 245);
            ((RoundedPanel)recentButton).PressedBottomColor = Color.FromArgb(249, 249, 249);
            ((RoundedPanel)recentButton).PressedTopColor = Color.FromArgb(231, 231, 231);
            recentButton.Size = new Size(110, 28);
            recentButton.TabIndex = 172;
            recentButton.Title = App2.ResourceStrings.RecentButtonTitle();
            recentButton.IsPressed(false);
            recentButton.Click += OnRecentClick;
            // 
            // noteLabel
            // 
            noteLabel.Border = new BorderSettings(false, Color.Yellow, 3, 0, 0);
            noteLabel.ForeColor = Color.DimGray;
            noteLabel.Location = new Point(56, 603);
            noteLabel.Name = App2.ResourceStrings.NoteLabelName();
            noteLabel.Size = new Size(508, 18);
            noteLabel.TabIndex = 16;
            noteLabel.Text = App2.ResourceStrings.DefaultNote();
            // 
            // noteIcon
            // 
            noteIcon.Image = ImageResources.LoadBitmap78();
            noteIcon.Location = new Point(34, 603);
            noteIcon.Name = App2.ResourceStrings.NoteIconName();
            noteIcon.Size = new Size(16, 16);
            noteIcon.TabIndex = 173;
            noteIcon.TabStop = false;
            // 
            // allAccountsCheckBox
            // 
            allAccountsCheckBox.AutoSize = true;
            allAccountsCheckBox.Font = new Font(App2.ResourceStrings.AlternateFontName(), 9f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            allAccountsCheckBox.Location = new Point(36, 635);
            allAccountsCheckBox.Name = App2.ResourceStrings.AllAccountsCheckBoxName();
            allAccountsCheckBox.Size = new Size(219, 21);
            allAccountsCheckBox.TabIndex = 10;
            allAccountsCheckBox.Text = App2.ResourceStrings.AllAccountsCheckBoxText();
            allAccountsCheckBox.UseVisualStyleBackColor = true;
            allAccountsCheckBox.CheckedChanged += OnAllAccountsCheckedChanged;
            // 
            // secondNoteLabel
            // 
            secondNoteLabel.Border = new BorderSettings(false, Color.Yellow, 3, 0, 0);
            secondNoteLabel.ForeColor = Color.DimGray;
            secondNoteLabel.Location = new Point(56, 603);
            secondNoteLabel.Name = App2.ResourceStrings.SecondNoteLabelName();
            secondNoteLabel.Size = new Size(508, 18);
            secondNoteLabel.TabIndex = 16;
            secondNoteLabel.Text = App2.ResourceStrings.DefaultNote();
            // 
            // otherHintLabel
            // 
            otherHintLabel.Border = new BorderSettings(false, Color.Yellow, 3, 0, 0);
            otherHintLabel.ForeColor = Color.DimGray;
            otherHintLabel.Location = new Point(141, 320);
            otherHintLabel.Name = App2.ResourceStrings.OtherHintName();
            otherHintLabel.Size = new Size(234, 18);
            otherHintLabel.TabIndex = 16;
            otherHintLabel.Text = App2.ResourceStrings.OtherHintText();
            // 
            // AccountImportForm
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(noteIcon);
            Controls.Add(recentButton);
            Controls.Add(datePanel);
            Controls.Add(allPanel);
            Controls.Add(countPanel);
            Controls.Add(statusLabel);
            Controls.Add(loadingPicture);
            Controls.Add(cancelButton);
            Controls.Add(rangePanel);
            Controls.Add(rangeHeader);
            Controls.Add(optionsHeader);
            Controls.Add(accountsHeader);
            Controls.Add(noteLabel);
            Controls.Add(otherHintLabel);
            Controls.Add(accountsHintLabel);
            Controls.Add(importButton);
            Controls.Add(accountsTextBox);
            Controls.Add(subscriptionCheckBox);
            Controls.Add(allAccountsCheckBox);
            Controls.Add(serviceCheckBox);
            Controls.Add(otherCheckBox);
            Name = App2.ResourceStrings.ControlName();
            Size = new Size(638, 709);
            ((ISupportInitialize)accountsHintLabel).EndInit();
            rangePanel.ResumeLayout(false);
            rangePanel.PerformLayout();
            ((ISupportInitialize)statusLabel).EndInit();
            countPanel.ResumeLayout(false);
            countPanel.PerformLayout();
            allPanel.ResumeLayout(false);
            allPanel.PerformLayout();
            ((ISupportInitialize)allHintLabel).EndInit();
            datePanel.ResumeLayout(false);
            datePanel.PerformLayout();
            ((ISupportInitialize)loadingPicture).EndInit();
            ((ISupportInitialize)noteLabel).EndInit();
            ((ISupportInitialize)noteIcon).EndInit();
            ((ISupportInitialize)secondNoteLabel).EndInit();
            ((ISupportInitialize)otherHintLabel).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Content kinds for a job; CreateSettings maps each one to exactly one of videos, audio
        /// and links.
        /// </summary>
        private enum AccountKind
        {
            Subscription,
            Service,
            Other
        }
    }
}
