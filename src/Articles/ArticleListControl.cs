/*
 * Shows records of type Gzh from the main SQLite store in a grid, one row per record, with a
 * toolbar for refresh and search and a context menu for deletion. The constructor builds the
 * columns, opens the main DataStore and calls ReloadRows. ReloadRows clears the grid, queries the
 * records, writes a summary that also uses a scalar read from the log database, and hands each
 * record to AddRowAsync. Each row keeps its Gzh in Tag, and FindRow matches rows on biz, so biz
 * serves as the row identity for skipping duplicates and for RefreshRowCells. Deletion does the
 * database work inside Task.Run and routes every grid and menu change through InvokeSafely.
 */
namespace Articles
{
    using App.Components;
    using App.Designers;
    using App.Layouts;
    using App.Printing;
    using App2;
    using Dialogs;
    using Brisato.Entities;
    using Login;
    using Theme;
    using Utilities2;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.SQLite;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    internal class ArticleListControl : UserControl
    {
        private MainForm mainForm;
        private ImageCache imageCache;
        /// <summary>
        /// Connection to the main database, used by ReloadRows on the UI thread and by the delete
        /// task inside Task.Run.
        /// </summary>
        private DataStore dataStore;
        /// <summary>
        /// Last row handled by Grid_SelectionChanged, so repeated selection events for the same row
        /// are ignored.
        /// </summary>
        private DataGridViewRow selectedRow;
        private IContainer components;
        private ThemedDataGrid grid;
        private TableLayoutPanel layoutPanel;
        private TransparentUserControl toolbarPanel;
        private CueTextBox searchTextBox;
        private IconTextButton searchButton;
        private MessageTextBox summaryLabel;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem deleteMenuItem;
        private ToolStripMenuItem secondMenuItem;
        private IconTextButton recentButton;
        private ToolStripMenuItem thirdMenuItem;
        private IconTextButton refreshButton;

        public ArticleListControl(MainForm owner)
        {
            // Must run first: the lines below override some designer values, such as row height 26
            // becoming 35 and the toolbar colour becoming 249,249,249.
            InitializeComponent();
            mainForm = owner;
            imageCache = new ImageCache(true);
            toolbarPanel.BackColor = Color.FromArgb(249, 249, 249);
            ImageExtensions.ConfigureGrid(grid);
            grid.CellBorderStyle = DataGridViewCellBorderStyle.None;
            grid.RowTemplate.Height = 35;
            // Column order matters: AddRowAsync passes values in this order (image, account,
            // article_num, cont_num, top_article_num, read_num, lastUpdate), and RefreshRowCells
            // writes cells 2 to 6 by index.
            grid.Columns.Add(new DataGridViewImageColumn
            {
                ImageLayout = DataGridViewImageCellLayout.Zoom,
                MinimumWidth = 10,
                Name = ResourceStrings.afhw(),
                HeaderText = ResourceStrings.afav(),
                Width = 60
            });
            // Fill weights only apply while Grid_SizeChanged briefly switches to Fill mode; the
            // weights sum to 112, so for example the account column gets 40/112, about 36% of the
            // width.
            grid.Columns[0].FillWeight = 10f;
            int column = grid.Columns.Add(ResourceStrings.afhx(), ResourceStrings.afhy());
            grid.Columns[column].Width = 200;
            grid.Columns[column].FillWeight = 40f;
            column = grid.Columns.Add(ResourceStrings.afhz(), ResourceStrings.afia());
            grid.Columns[column].Width = 80;
            grid.Columns[column].FillWeight = 10f;
            column = grid.Columns.Add(ResourceStrings.afib(), ResourceStrings.afic());
            grid.Columns[column].Width = 100;
            grid.Columns[column].FillWeight = 12f;
            column = grid.Columns.Add(ResourceStrings.afid(), ResourceStrings.afie());
            grid.Columns[column].Width = 80;
            grid.Columns[column].FillWeight = 10f;
            column = grid.Columns.Add(ResourceStrings.afif(), ResourceStrings.afig());
            grid.Columns[column].Width = 80;
            grid.Columns[column].FillWeight = 10f;
            column = grid.Columns.Add(ResourceStrings.afih(), ResourceStrings.afii());
            grid.Columns[column].Width = 160;
            grid.Columns[column].FillWeight = 20f;
            grid.RowHeadersVisible = false;
            grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            grid.SizeChanged += new EventHandler(Grid_SizeChanged);
            grid.ContextMenuStrip = contextMenu;
            // Created before ReloadRows, which queries through it.
            dataStore = new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance);
            ReloadRows();
        }

        public void ReloadRows()
        {
            grid.Rows.Clear();
            List<Gzh> gzhs = dataStore.Query<Gzh>(ResourceStrings.afij()).ToList();
            // A separate store for the log database, opened anew on each reload, supplies the
            // second number in the summary.
            DataStore logStore = new DataStore(Database.LogConnectionString(), SQLiteFactory.Instance);
            int msgCount = logStore.ExecuteScalar<int>(ResourceStrings.afik());
            summaryLabel.Text = string.Format(ResourceStrings.afil(), gzhs.Count, msgCount);
            foreach (Gzh gzh in gzhs)
            {
                // AddRowAsync is async void and not awaited, so rows whose logo must be loaded
                // appear after their image arrives; row order can differ from query order, and
                // rows may still be arriving when this method returns.
                AddRowAsync(gzh);
            }
        }

        public async void AddRowAsync(Gzh gzh)
        {
            // Skips records whose biz already has a row.
            if (FindRow(gzh) == null)
            {
                // Logos starting with this prefix load through the image cache; any other value
                // gets a built-in bitmap.
                if (gzh.logo.StartsWith(ResourceStrings.agkl()))
                {
                    ImageResource logo = await imageCache.LoadAsync(gzh.logo, false);
                    int index = grid.Rows.Add(logo.Image, gzh.account, gzh.article_num, gzh.cont_num, gzh.top_article_num, gzh.read_num, gzh.lastUpdate);
                    // FindRow, search and delete all read the record back from Tag.
                    grid.Rows[index].Tag = gzh;
                }
                else
                {
                    int index = grid.Rows.Add(ImageResources.LoadBitmap100(), gzh.account, gzh.article_num, gzh.cont_num, gzh.top_article_num, gzh.read_num, gzh.lastUpdate);
                    grid.Rows[index].Tag = gzh;
                }
            }
        }

        private void Grid_SizeChanged(object sender, EventArgs e)
        {
            // Switching to Fill and then back to None sizes the columns once by FillWeight for the
            // new width, then leaves them fixed until the next size change.
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        }

        public void RefreshRowCells(Gzh gzh)
        {
            // Wrapped in InvokeSafely, like the delete task's grid changes; if no row has this
            // biz, nothing changes.
            ImageExtensions.InvokeSafely(this, (MethodInvoker)delegate
            {
                DataGridViewRow row = FindRow(gzh);
                if (row != null)
                {
                    row.Cells[2].Value = gzh.article_num;
                    row.Cells[3].Value = gzh.cont_num;
                    row.Cells[4].Value = gzh.top_article_num;
                    row.Cells[5].Value = gzh.read_num;
                    row.Cells[6].Value = gzh.lastUpdate;
                }
            });
        }

        private DataGridViewRow FindRow(Gzh sg)
        {
            foreach (DataGridViewRow row in grid.Rows)
            {
                // Compares biz rather than object identity, so a new Gzh instance with the same
                // biz finds the existing row; the first match wins.
                if ((row.Tag as Gzh).biz == sg.biz)
                {
                    return row;
                }
            }
            return null;
        }

        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter reuses the click handler; it ignores its sender and arguments, so null is
                // passed for both.
                SearchButton_Click(null, null);
            }
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            string name = searchTextBox.Text;
            // When CredentialValidator.adau returns true for the text, nothing is searched and the
            // current selection stays.
            if (CredentialValidator.adau(name))
            {
                return;
            }
            grid.ClearSelection();
            // Only the first row whose account matches by CredentialValidator.adav is selected;
            // the loop stops there.
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (CredentialValidator.adav((row.Tag as Gzh).account, name))
                {
                    row.Selected = true;
                    break;
                }
            }
        }

        private void Grid_SelectionChanged(object sender, EventArgs e)
        {
            DataGridViewRow dr = null;
            // Uses the selected row if there is one, otherwise the row owning the first selected
            // cell.
            if (grid.SelectedRows.Count > 0)
            {
                dr = grid.SelectedRows[0];
            }
            else if (grid.SelectedCells.Count > 0)
            {
                dr = grid.SelectedCells[0].OwningRow;
            }
            if (dr != null && selectedRow != dr)
            {
                selectedRow = dr;
                _ = dr.Tag;
            }
        }

        private void DeleteMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing is deleted unless rows are selected and the user confirms with OK; the
            // message shows the selected row count.
            if (grid.SelectedRows.Count > 0 && MessageBox.Show(string.Format(ResourceStrings.afim(), grid.SelectedRows.Count), ResourceStrings.afin(), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
            {
                // Rows are copied into a list so the task never enumerates the grid's live
                // selection.
                List<DataGridViewRow> remove_rows = new List<DataGridViewRow>();
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    if (row.Tag is Gzh)
                    {
                        remove_rows.Add(row);
                    }
                }
                // Kept disabled until OnDeleteCompleted, so a second delete cannot start while one
                // is running.
                deleteMenuItem.Enabled = false;
                Task.Run((Action)delegate
                {
                    try
                    {
                        DataStore logStore = new DataStore(Database.LogConnectionString(), SQLiteFactory.Instance);
                        foreach (DataGridViewRow row2 in remove_rows)
                        {
                            Gzh gzh = row2.Tag as Gzh;
                            if (gzh != null)
                            {
                                // Each record is deleted from the main store by id, then the log
                                // statement runs with its biz. If any step throws, earlier
                                // deletions stay, the grid keeps all the rows, and the error is
                                // shown.
                                dataStore.Delete<Gzh>(gzh.id);
                                logStore.Execute(ResourceStrings.anyb(), gzh.biz);
                            }
                        }
                        ImageExtensions.InvokeSafely(this, (MethodInvoker)delegate
                        {
                            foreach (DataGridViewRow row3 in remove_rows)
                            {
                                grid.Rows.Remove(row3);
                            }
                        });
                    }
                    catch (Exception error)
                    {
                        ImageExtensions.InvokeSafely(this, (MethodInvoker)delegate
                        {
                            MessageDialog.ShowMessage(this, error.Message, ResourceStrings.affc(), ResourceStrings.afav(), true, ResourceStrings.afav());
                        });
                    }
                    finally
                    {
                        // Runs after success or failure, so the menu item is always re-enabled.
                        ImageExtensions.InvokeSafely(this, (MethodInvoker)delegate
                        {
                            OnDeleteCompleted();
                        });
                    }
                });
            }
        }

        private void RecentButton_Click(object sender, EventArgs e)
        {
            try
            {
                int p = ItemPickerDialog.RecentItems.Count;
                // Opens the picker modally over the shared RecentItems list; the designer sets
                // this button hidden. Any exception is shown in a message dialog.
                new ItemPickerDialog(ItemPickerDialog.RecentItems).ShowDialog();
            }
            catch (Exception error)
            {
                MessageDialog.ShowMessage(this, error.Message, ResourceStrings.affc(), ResourceStrings.afav(), true, ResourceStrings.afav());
            }
        }

        private void ThirdMenuItem_Click(object sender, EventArgs e)
        {
            if (grid.SelectedRows.Count > 0)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    Gzh gzh = row.Tag as Gzh;
                }
            }
        }

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            // ReloadRows clears the grid first, so every record is added again rather than skipped
            // as a duplicate.
            ReloadRows();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu, which is disposed with this control.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a table with a 45-pixel toolbar row and a grid filling the rest; the
        /// constructor later adjusts the grid and toolbar.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            DataGridViewCellStyle alternatingStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            grid = new ThemedDataGrid();
            layoutPanel = new TableLayoutPanel();
            toolbarPanel = new TransparentUserControl();
            recentButton = new IconTextButton();
            searchTextBox = new CueTextBox();
            searchButton = new IconTextButton();
            summaryLabel = new MessageTextBox();
            refreshButton = new IconTextButton();
            contextMenu = new ContextMenuStrip(components);
            deleteMenuItem = new ToolStripMenuItem();
            secondMenuItem = new ToolStripMenuItem();
            thirdMenuItem = new ToolStripMenuItem();
            ((ISupportInitialize)grid).BeginInit();
            layoutPanel.SuspendLayout();
            toolbarPanel.SuspendLayout();
            ((ISupportInitialize)summaryLabel).BeginInit();
            contextMenu.SuspendLayout();
            SuspendLayout();
            grid.AllowUserToAddRows = false;
            grid.AllowUserToResizeRows = false;
            alternatingStyle.BackColor = Color.FromArgb(250, 250, 250);
            alternatingStyle.ForeColor = Color.FromArgb(51, 51, 51);
            alternatingStyle.SelectionBackColor = Color.FromArgb(250, 250, 250);
            alternatingStyle.SelectionForeColor = Color.FromArgb(51, 51, 51);
            grid.AlternatingRowsDefaultCellStyle = alternatingStyle;
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.None;
            grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font(ResourceStrings.afff(), 9.75f);
            headerStyle.ForeColor = Color.FromArgb(51, 51, 51);
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            grid.ColumnHeadersDefaultCellStyle = headerStyle;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = Color.White;
            cellStyle.Font = new Font(ResourceStrings.afff(), 9.75f);
            cellStyle.ForeColor = Color.FromArgb(51, 51, 51);
            cellStyle.Padding = new Padding(5, 2, 2, 2);
            cellStyle.SelectionBackColor = Color.White;
            cellStyle.SelectionForeColor = Color.FromArgb(51, 51, 51);
            cellStyle.WrapMode = DataGridViewTriState.False;
            grid.DefaultCellStyle = cellStyle;
            grid.Dock = DockStyle.Fill;
            grid.Location = new Point(3, 48);
            grid.Name = ResourceStrings.affg();
            grid.RowHeadersVisible = false;
            grid.RowHeadersWidth = 82;
            grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            grid.RowTemplate.Height = 26;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.Size = new Size(736, 422);
            grid.TabIndex = 0;
            layoutPanel.ColumnCount = 1;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            layoutPanel.Controls.Add(toolbarPanel, 0, 0);
            layoutPanel.Controls.Add(grid, 0, 1);
            layoutPanel.Dock = DockStyle.Fill;
            layoutPanel.Location = new Point(0, 0);
            layoutPanel.Name = ResourceStrings.affh();
            layoutPanel.RowCount = 2;
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 45f));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            layoutPanel.Size = new Size(742, 473);
            layoutPanel.TabIndex = 1;
            toolbarPanel.BackColor = Color.FromArgb(239, 239, 235);
            toolbarPanel.Controls.Add(recentButton);
            toolbarPanel.Controls.Add(searchTextBox);
            toolbarPanel.Controls.Add(searchButton);
            toolbarPanel.Controls.Add(summaryLabel);
            toolbarPanel.Controls.Add(refreshButton);
            toolbarPanel.Dock = DockStyle.Top;
            toolbarPanel.Location = new Point(3, 3);
            toolbarPanel.SetLayoutIndex(0);
            toolbarPanel.Name = ResourceStrings.affi();
            toolbarPanel.Padding = new Padding(6);
            toolbarPanel.Size = new Size(736, 39);
            toolbarPanel.TabIndex = 1;
            recentButton.AutoSize = true;
            recentButton.BackgroundImageLayout = ImageLayout.Stretch;
            recentButton.BorderColor = Color.Empty;
            recentButton.InnerBorderColor = Color.Empty;
            recentButton.BorderColor2 = Color.Empty;
            recentButton.EnabledColor = Color.FromArgb(51, 51, 51);
            recentButton.CornerRadius = 3;
            recentButton.SetDialogResultValue(DialogResult.None);
            recentButton.DialogResult = DialogResult.None;
            recentButton.Dock = DockStyle.Right;
            recentButton.Font = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            ((RoundedPanel)recentButton).GradientBottomColor = Color.Empty;
            ((RoundedPanel)recentButton).GradientTopColor = Color.Empty;
            recentButton.Icon = null;
            recentButton.IconPadding = 0;
            recentButton.SetDefaultValue(false);
            recentButton.Location = new Point(451, 6);
            recentButton.Margin = new Padding(3, 0, 3, 0);
            recentButton.SetLayoutIndex(0);
            recentButton.Name = ResourceStrings.afio();
            recentButton.HoverBottomColor = Color.FromArgb(245, 245, 245);
            recentButton.RoundBottomCorners = true;
            recentButton.RoundLeftCorners = true;
            recentButton.RoundRightCorners = true;
            recentButton.RoundTopCorners = true;
            recentButton.PressedBottomColor = Color.FromArgb(249, 249, 249);
            recentButton.PressedTopColor = Color.FromArgb(231, 231, 231);
            recentButton.Size = new Size(97, 27);
            recentButton.TabIndex = 91;
            recentButton.Title = ResourceStrings.afip();
            recentButton.IsPressed(false);
            recentButton.Visible = false;
            recentButton.Click += new EventHandler(RecentButton_Click);
            searchTextBox.SetCueText(ResourceStrings.afiq());
            searchTextBox.SetCueColor(Color.FromArgb(160, 160, 160));
            searchTextBox.Dock = DockStyle.Right;
            searchTextBox.Font = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            searchTextBox.ForeColor = Color.FromArgb(160, 160, 160);
            searchTextBox.SetLines(new string[1] { ResourceStrings.afiq() });
            searchTextBox.Location = new Point(548, 6);
            searchTextBox.MaximumSize = new Size(1920, 29);
            searchTextBox.SetMaxLength(32767);
            searchTextBox.MinimumSize = new Size(20, 29);
            searchTextBox.Name = ResourceStrings.afir();
            searchTextBox.SetScrollBars(ScrollBars.None);
            searchTextBox.SetSelectionStart(0);
            searchTextBox.Size = new Size(150, 29);
            searchTextBox.TabIndex = 83;
            searchTextBox.Text = ResourceStrings.afiq();
            searchTextBox.AddKeyDown(new KeyEventHandler(SearchTextBox_KeyDown));
            searchButton.BackgroundImageLayout = ImageLayout.Stretch;
            searchButton.BorderColor = Color.Empty;
            searchButton.InnerBorderColor = Color.Empty;
            searchButton.BorderColor2 = Color.Empty;
            searchButton.EnabledColor = Color.FromArgb(51, 51, 51);
            searchButton.CornerRadius = 3;
            searchButton.SetDialogResultValue(DialogResult.None);
            searchButton.DialogResult = DialogResult.None;
            searchButton.Dock = DockStyle.Right;
            searchButton.Font = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            ((RoundedPanel)searchButton).GradientBottomColor = Color.Empty;
            ((RoundedPanel)searchButton).GradientTopColor = Color.Empty;
            searchButton.Icon = ImageResources.LoadBitmap159();
            searchButton.IconPadding = 0;
            searchButton.SetDefaultValue(false);
            searchButton.Location = new Point(698, 6);
            searchButton.Margin = new Padding(3, 0, 3, 0);
            searchButton.SetLayoutIndex(0);
            searchButton.Name = ResourceStrings.afis();
            searchButton.HoverBottomColor = Color.FromArgb(245, 245, 245);
            searchButton.RoundBottomCorners = true;
            searchButton.RoundLeftCorners = true;
            searchButton.RoundRightCorners = true;
            searchButton.RoundTopCorners = true;
            searchButton.PressedBottomColor = Color.FromArgb(249, 249, 249);
            searchButton.PressedTopColor = Color.FromArgb(231, 231, 231);
            searchButton.Size = new Size(32, 27);
            searchButton.TabIndex = 88;
            searchButton.Title = ResourceStrings.afav();
            searchButton.IsPressed(false);
            searchButton.Click += new EventHandler(SearchButton_Click);
            summaryLabel.AutoSize = false;
            summaryLabel.aqlg = new BorderSettings(false, Color.Yellow, 3, 0, 0);
            summaryLabel.Dock = DockStyle.Left;
            summaryLabel.Location = new Point(35, 6);
            summaryLabel.Name = ResourceStrings.afit();
            summaryLabel.Size = new Size(250, 27);
            summaryLabel.TabIndex = 90;
            summaryLabel.Text = ResourceStrings.afiu();
            ((HtmlLabel)summaryLabel).aqjx = LabelAlignment.Center;
            refreshButton.AutoSize = true;
            refreshButton.BackgroundImageLayout = ImageLayout.Stretch;
            refreshButton.BorderColor = Color.Empty;
            refreshButton.InnerBorderColor = Color.Empty;
            refreshButton.BorderColor2 = Color.Empty;
            refreshButton.EnabledColor = Color.FromArgb(51, 51, 51);
            refreshButton.CornerRadius = 3;
            refreshButton.SetDialogResultValue(DialogResult.None);
            refreshButton.DialogResult = DialogResult.None;
            refreshButton.Dock = DockStyle.Left;
            refreshButton.Font = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            ((RoundedPanel)refreshButton).GradientBottomColor = Color.Empty;
            ((RoundedPanel)refreshButton).GradientTopColor = Color.Empty;
            refreshButton.Icon = ImageResources.LoadBitmap153();
            refreshButton.IconPadding = 0;
            refreshButton.SetDefaultValue(false);
            refreshButton.Location = new Point(6, 6);
            refreshButton.Margin = new Padding(3, 0, 3, 0);
            refreshButton.SetLayoutIndex(0);
            refreshButton.Name = ResourceStrings.afiv();
            refreshButton.HoverBottomColor = Color.FromArgb(245, 245, 245);
            refreshButton.RoundBottomCorners = true;
            refreshButton.RoundLeftCorners = true;
            refreshButton.RoundRightCorners = true;
            refreshButton.RoundTopCorners = true;
            refreshButton.PressedBottomColor = Color.FromArgb(249, 249, 249);
            refreshButton.PressedTopColor = Color.FromArgb(231, 231, 231);
            refreshButton.Size = new Size(29, 27);
            refreshButton.TabIndex = 92;
            refreshButton.Title = ResourceStrings.afav();
            refreshButton.IsPressed(false);
            refreshButton.Click += new EventHandler(RefreshButton_Click);
            contextMenu.ImageScalingSize = new Size(20, 20);
            contextMenu.Items.AddRange(new ToolStripItem[3] { deleteMenuItem, secondMenuItem, thirdMenuItem });
            contextMenu.Name = ResourceStrings.afft();
            contextMenu.Size = new Size(153, 82);
            deleteMenuItem.Image = ImageResources.LoadBitmap106();
            deleteMenuItem.Name = ResourceStrings.afiw();
            deleteMenuItem.Size = new Size(152, 26);
            deleteMenuItem.Text = ResourceStrings.afix();
            deleteMenuItem.Click += new EventHandler(DeleteMenuItem_Click);
            secondMenuItem.Image = ImageResources.LoadBitmap113();
            secondMenuItem.Name = ResourceStrings.afiy();
            secondMenuItem.Size = new Size(152, 26);
            secondMenuItem.Text = ResourceStrings.afiz();
            thirdMenuItem.Image = ImageResources.LoadBitmap108();
            thirdMenuItem.Name = ResourceStrings.afja();
            thirdMenuItem.Size = new Size(152, 26);
            thirdMenuItem.Text = ResourceStrings.afjb();
            thirdMenuItem.Click += new EventHandler(ThirdMenuItem_Click);
            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(layoutPanel);
            Name = ResourceStrings.afjc();
            Size = new Size(742, 473);
            ((ISupportInitialize)grid).EndInit();
            layoutPanel.ResumeLayout(false);
            toolbarPanel.ResumeLayout(false);
            toolbarPanel.PerformLayout();
            ((ISupportInitialize)summaryLabel).EndInit();
            contextMenu.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Runs on the UI thread through InvokeSafely; if the main form has no history view, only
        /// the menu item is re-enabled.
        /// </summary>
        private void OnDeleteCompleted()
        {
            deleteMenuItem.Enabled = true;
            mainForm.historyView?.ReloadAccountsAsync();
        }
    }
}
