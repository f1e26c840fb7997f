/*
 * Shows the stored accounts (Gzh rows from the main SQLite store) in a left grid and pages each
 * account's articles in a right grid, with search, column sorting, file export, crawl requests and
 * deletion. Selecting an account row sets currentAccount and currentBiz, resets the sort, reads
 * contentCount from the log store and loads page 1. Refresh, header clicks and searches also go
 * back to page 1, while the next and previous buttons move currentPage and reload it. LoadPage and
 * OnSearchClick set TotalRecords before calling UpdatePageInfo, because that setter recalculates
 * the pageCount the buttons and labels read. Exports and deletions run on Task.Run workers and
 * return to the UI thread through ImageExtensions.InvokeSafely. A shared close handler on the
 * progress dialog sets exportCancelled, which ExportContent checks between articles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Components;
using App.Designers;
using App.Layouts;
using App.Printing;
using Dialogs;
using Brisato.Entities;
using Login;
using Relay;
using Theme;
using CredentialValidator = Utilities2.CredentialValidator;
using ResourceStrings = App2.ResourceStrings;

namespace Articles;

/// <summary>
/// Rows in accountGrid carry a Gzh in their Tag, or a plain string for names added by
/// AddAccountNames; the selection, export and delete handlers test the Tag's type to tell the two
/// apart.
/// </summary>
internal class ArticleListControl2 : UserControl
{
	private MainForm mainForm;

	private ImageCache imageCache;

	/// <summary>
	/// Keyed by biz. AddAccountRowAsync uses it to reject an account that is already listed, and
	/// account deletion removes entries from it.
	/// </summary>
	internal Dictionary<string, Gzh> accountsByBiz = new Dictionary<string, Gzh>();

	/// <summary>
	/// Main store for accounts and articles; the log store is opened anew wherever it is needed.
	/// </summary>
	private DataStore dataStore;

	private string currentBiz = ResourceStrings.afav();

	/// <summary>
	/// Count read from the log store for the current account. UpdatePageInfo shows it beside
	/// TotalRecords and enables continueButton only while TotalRecords is larger.
	/// </summary>
	private int contentCount;

	/// <summary>
	/// Null whenever the selected account row has no Gzh in its Tag, or after that account is
	/// deleted.
	/// </summary>
	private Gzh currentAccount;

	/// <summary>
	/// Row handled by the last selection change; a selection event that lands on this same row is
	/// ignored.
	/// </summary>
	private DataGridViewRow lastSelectedRow;

	private SortOrder sortOrder;

	/// <summary>
	/// sortColumn and sortDirection are joined into the order clause by LoadPage, and they are
	/// reset to these defaults on every account change.
	/// </summary>
	private string sortColumn = ResourceStrings.afov();

	private string sortDirection = ResourceStrings.afow();

	// The wrapped text of the last search, kept for its later pages; null when no search is shown.
	private string searchText;

	/// <summary>
	/// Derived by the TotalRecords and PageSize setters and never set directly.
	/// </summary>
	private int pageCount;

	private int currentPage = 1;

	private int pageSize = 20;

	private int totalRecords;

	/// <summary>
	/// Set by OnProgressDialogClosed and read between articles by ExportContent.
	/// </summary>
	private bool exportCancelled;

	private DialogResult dialogResult = DialogResult.OK;

	private IContainer components;

	private TableLayoutPanel tableLayoutPanel;

	private TransparentUserControl toolbarPanel;

	private CueTextBox searchTextBox;

	private IconTextButton nextPageButton;

	private IconTextButton previousPageButton;

	private IconTextButton refreshButton;

	private IconTextButton searchButton;

	private ContextMenuStrip accountMenu;

	private ToolStripMenuItem crawlMenuItem;

	private ToolStripMenuItem continueCrawlMenuItem;

	private ToolStripMenuItem crawlNewMenuItem;

	private SplitContainer splitContainer;

	private ThemedDataGrid accountGrid;

	private DataGridViewImageColumn logoColumn;

	private DataGridViewTextBoxColumn accountColumn;

	private IconTextButton exportButton;

	private MessageTextBox countLabel;

	private ToolTip toolTip;

	private MessageTextBox pageLabel;

	private ThemedDataGrid articleGrid;

	private ContextMenuStrip exportMenu;

	private ToolStripMenuItem exportCsvMenuItem;

	private ToolStripMenuItem exportHtmlMenuItem;

	private ToolStripMenuItem exportOtherMenuItem;

	private ToolStripMenuItem exportTextMenuItem;

	private ToolStripSeparator exportSeparator;

	private ToolStripMenuItem deleteAccountMenuItem;

	private IconTextButton continueButton;

	private ToolStripMenuItem deleteArticlesMenuItem;

	public ArticleListControl2(MainForm c)
	{
		// Must run first, because every designer field used below is created inside it.
		InitializeComponent();
		mainForm = c;
		imageCache = new ImageCache(true);
		toolbarPanel.BackColor = Color.FromArgb(249, 249, 249);
		refreshButton.Click += OnRefreshClick;
		// The log store is not kept here; OnAccountSelectionChanged, ExportContent and the delete
		// handlers each open their own.
		dataStore = new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance);
		previousPageButton.UseDisabledImage = true;
		nextPageButton.UseDisabledImage = true;
		ImageExtensions.ConfigureGrid(articleGrid);
		articleGrid.RowTemplate.Height = 26;
		articleGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
		accountGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
		accountGrid.RowTemplate.Height = 35;
		// The eleven columns are added in the same order as the eleven-value arrays that LoadPage
		// and OnSearchClick put into each row, so adding, removing or reordering a column must
		// change those arrays too.
		int num = articleGrid.Columns.Add(ResourceStrings.afov(), ResourceStrings.afav());
		articleGrid.Columns[num].Width = 50;
		articleGrid.Columns[num].FillWeight = 8f;
		num = articleGrid.Columns.Add(ResourceStrings.afhx(), ResourceStrings.afdz());
		articleGrid.Columns[num].Width = 50;
		articleGrid.Columns[num].FillWeight = 60f;
		num = articleGrid.Columns.Add(ResourceStrings.afif(), ResourceStrings.afig());
		articleGrid.Columns[num].Width = 75;
		articleGrid.Columns[num].FillWeight = 10f;
		num = articleGrid.Columns.Add(ResourceStrings.afox(), ResourceStrings.afoy());
		articleGrid.Columns[num].Width = 75;
		articleGrid.Columns[num].FillWeight = 10f;
		num = articleGrid.Columns.Add(ResourceStrings.afoz(), ResourceStrings.afpa());
		articleGrid.Columns[num].Width = 75;
		articleGrid.Columns[num].FillWeight = 10f;
		num = articleGrid.Columns.Add(ResourceStrings.afpb(), ResourceStrings.afpc());
		articleGrid.Columns[num].Width = 75;
		articleGrid.Columns[num].FillWeight = 10f;
		num = articleGrid.Columns.Add(ResourceStrings.afpd(), ResourceStrings.afpe());
		articleGrid.Columns[num].Width = 75;
		articleGrid.Columns[num].FillWeight = 10f;
		num = articleGrid.Columns.Add(ResourceStrings.afpf(), ResourceStrings.afpg());
		articleGrid.Columns[num].Width = 75;
		articleGrid.Columns[num].FillWeight = 10f;
		num = articleGrid.Columns.Add(ResourceStrings.afph(), ResourceStrings.afpi());
		articleGrid.Columns[num].Width = 100;
		articleGrid.Columns[num].FillWeight = 13f;
		num = articleGrid.Columns.Add(ResourceStrings.afpj(), ResourceStrings.afpk());
		articleGrid.Columns[num].Width = 110;
		articleGrid.Columns[num].FillWeight = 15f;
		num = articleGrid.Columns.Add(ResourceStrings.afpl(), ResourceStrings.afeb());
		articleGrid.Columns[num].Width = 110;
		articleGrid.Columns[num].FillWeight = 15f;
		// With auto-generation off, only the DataPropertyName values set below link columns to
		// Article fields; OnHeaderMouseClick stores them as the sort column.
		articleGrid.AutoGenerateColumns = false;
		articleGrid.Columns[0].DataPropertyName = ResourceStrings.afpm();
		articleGrid.Columns[1].DataPropertyName = ResourceStrings.afhx();
		articleGrid.Columns[2].DataPropertyName = ResourceStrings.afif();
		articleGrid.Columns[3].DataPropertyName = ResourceStrings.afox();
		articleGrid.Columns[4].DataPropertyName = ResourceStrings.afoz();
		articleGrid.Columns[5].DataPropertyName = ResourceStrings.afpb();
		articleGrid.Columns[6].DataPropertyName = ResourceStrings.afpd();
		articleGrid.Columns[7].DataPropertyName = ResourceStrings.afpf();
		articleGrid.Columns[8].DataPropertyName = ResourceStrings.afph();
		articleGrid.Columns[9].DataPropertyName = ResourceStrings.afpj();
		articleGrid.Columns[10].DataPropertyName = ResourceStrings.afpl();
		articleGrid.RowHeadersVisible = false;
		articleGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
		// Header clicks reload from the store through OnHeaderMouseClick instead of sorting the
		// rows already shown.
		articleGrid.CustomSortEnabled = false;
		articleGrid.ColumnHeaderMouseClick += OnHeaderMouseClick;
		articleGrid.CellContentDoubleClick += OnArticleCellDoubleClick;
		accountGrid.ContextMenuStrip = accountMenu;
		articleGrid.SizeChanged += OnArticleGridSizeChanged;
		exportButton.Enabled = false;
		continueButton.Enabled = false;
		// It is an async void call, so the constructor returns before any logo finishes loading
		// and before the first account is selected.
		ReloadAccountsAsync();
	}

	/// <summary>
	/// Rebuilds the account list from the afij query. Because each logo load is awaited inside the
	/// loop, rows are added one at a time in query order, and the first row is selected only once
	/// every logo has loaded.
	/// </summary>
	public async void ReloadAccountsAsync()
	{
		accountGrid.Rows.Clear();
		IEnumerable<Gzh> enumerable = dataStore.Query<Gzh>(ResourceStrings.afij());
		foreach (Gzh item in enumerable)
		{
			// Logos starting with agkl are fetched through imageCache; any other value gets the
			// LoadBitmap100 image.
			if (item.logo.StartsWith(ResourceStrings.agkl()))
			{
				ImageResource imageResource = await imageCache.LoadAsync(item.logo, false);
				int num = accountGrid.Rows.Add(new object[2]
				{
					imageResource.Image,
					item.account
				});
				accountGrid.Rows[num].Tag = item;
			}
			else
			{
				int num2 = accountGrid.Rows.Add(new object[2]
				{
					ImageResources.LoadBitmap100(),
					item.account
				});
				accountGrid.Rows[num2].Tag = item;
			}
			// When two accounts share a biz, the later one replaces the earlier one here, but both
			// still get a grid row.
			accountsByBiz[item.biz] = item;
		}
		// Selection is cleared before the handler is attached, so the clearing itself does not
		// trigger a page load. Selecting row 0 afterwards fires the handler and loads that
		// account's first page.
		accountGrid.ClearSelection();
		accountGrid.SelectionChanged += OnAccountSelectionChanged;
		if (accountGrid.Rows.Count > 0)
		{
			accountGrid.Rows[0].Selected = true;
		}
	}

	private void OnArticleGridSizeChanged(object sender, EventArgs e)
	{
		// Switching to Fill spreads the columns across the new width by their FillWeight, and
		// switching back to None keeps those widths while letting the user resize them. The hover
		// underline in OnArticleCellMouseEnter is shown only in this None state.
		articleGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
		articleGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
	}

	private void OnRefreshClick(object sender, EventArgs e)
	{
		// Clearing searchText makes LoadPage show the account's sorted list instead of the last
		// search.
		searchText = null;
		LoadPage(1);
	}

	public async void AddAccountRowAsync(Gzh _gzh)
	{
		// The biz is registered before the logo await, so a second call for the same account made
		// during that await returns here instead of adding a duplicate row.
		if (accountsByBiz.ContainsKey(_gzh.biz))
		{
			return;
		}
		accountsByBiz[_gzh.biz] = _gzh;
		if (_gzh.logo.StartsWith(ResourceStrings.agkl()))
		{
			ImageResource imageResource = await imageCache.LoadAsync(_gzh.logo, false);
			int num = accountGrid.Rows.Add(new object[2]
			{
				imageResource.Image,
				_gzh.account
			});
			accountGrid.Rows[num].Tag = _gzh;
		}
		else
		{
			int num2 = accountGrid.Rows.Add(new object[2]
			{
				ImageResources.LoadBitmap100(),
				_gzh.account
			});
			accountGrid.Rows[num2].Tag = _gzh;
		}
		// When this is the only row, the account becomes current without a selection event.
		// Setting lastSelectedRow makes a later selection of that row count as no change, so no
		// page load follows.
		if (accountGrid.Rows.Count == 1)
		{
			exportButton.Enabled = true;
			lastSelectedRow = accountGrid.Rows[0];
			currentBiz = _gzh.biz;
			currentAccount = _gzh;
		}
	}

	/// <summary>
	/// Adds a placeholder row for each name not already shown, comparing with the second cell of
	/// the existing rows. Those rows hold the bare name as their Tag, so selecting one disables
	/// export and clears the counts, and the delete handlers skip it.
	/// </summary>
	public void AddAccountNames(List<string> accountNames)
	{
		List<string> list = new List<string>();
		foreach (DataGridViewRow item in (IEnumerable)accountGrid.Rows)
		{
			string text = item.Cells[1].Value.ToString();
			// Names for which CredentialValidator.adau returns true are left out of the comparison
			// list.
			if (!CredentialValidator.adau(text))
			{
				list.Add(text);
			}
		}
		foreach (string item2 in accountNames)
		{
			if (!list.Contains(item2))
			{
				int num = accountGrid.Rows.Add(new object[2]
				{
					ImageResources.LoadBitmap100(),
					item2
				});
				accountGrid.Rows[num].Tag = item2;
			}
		}
	}

	public void AddArticleInfos(List<Dictionary<string, string>> _listArticleInfos)
	{
		if (_listArticleInfos != null)
		{
			_ = _listArticleInfos.Count;
		}
	}

	private void OnAccountSelectionChanged(object sender, EventArgs e)
	{
		DataGridViewRow dataGridViewRow = null;
		// With full-row selection SelectedRows is normally filled; the cell fallback covers a
		// selection made of cells only.
		if (accountGrid.SelectedRows.Count > 0)
		{
			dataGridViewRow = accountGrid.SelectedRows[0];
		}
		else if (accountGrid.SelectedCells.Count > 0)
		{
			dataGridViewRow = accountGrid.SelectedCells[0].OwningRow;
		}
		if (dataGridViewRow == null || lastSelectedRow == dataGridViewRow)
		{
			return;
		}
		lastSelectedRow = dataGridViewRow;
		Gzh gzh = dataGridViewRow.Tag as Gzh;
		// A new account starts with the default sort, and the loop below clears the sort arrow
		// from every header.
		sortColumn = ResourceStrings.afov();
		sortDirection = ResourceStrings.afow();
		foreach (DataGridViewColumn column in articleGrid.Columns)
		{
			column.HeaderCell.SortGlyphDirection = SortOrder.None;
		}
		exportButton.Enabled = gzh != null;
		continueButton.Enabled = gzh != null;
		if (gzh != null)
		{
			currentBiz = gzh.biz;
			currentAccount = gzh;
			DataStore logStore = new DataStore(Database.LogConnectionString(), SQLiteFactory.Instance);
			// contentCount comes from the log store while the article pages come from the main
			// store. The two are compared in UpdatePageInfo.
			contentCount = logStore.ExecuteScalar<int>(ResourceStrings.afpn(), currentAccount.biz);
			searchText = null;
			LoadPage(1);
		}
		else
		{
			// The else branch handles placeholder rows without a Gzh: the counts are zeroed and
			// the labels redrawn, but articleGrid keeps whatever rows it showed before.
			currentAccount = null;
			contentCount = 0;
			TotalRecords = 0;
			CurrentPage = 1;
			UpdatePageInfo();
		}
	}

	private SortOrder CurrentSortOrder
	{
		get
		{
			return sortOrder;
		}
		set
		{
			sortOrder = value;
		}
	}

	protected void OnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
	{
		if (e.ColumnIndex < 0)
		{
			return;
		}
		DataGridViewColumn dataGridViewColumn = articleGrid.Columns[e.ColumnIndex];
		// Clicking a different column resets the order, so its first click always sorts
		// descending.
		if (sortColumn != dataGridViewColumn.DataPropertyName)
		{
			CurrentSortOrder = SortOrder.None;
		}
		sortColumn = dataGridViewColumn.DataPropertyName;
		// Repeated clicks on one column alternate. For example, the first click gives Descending
		// with afpo, the second Ascending with afow, and the third Descending again.
		switch (CurrentSortOrder)
		{
		case SortOrder.None:
		case SortOrder.Ascending:
			CurrentSortOrder = SortOrder.Descending;
			sortDirection = ResourceStrings.afpo();
			break;
		case SortOrder.Descending:
			CurrentSortOrder = SortOrder.Ascending;
			sortDirection = ResourceStrings.afow();
			break;
		}
		dataGridViewColumn.HeaderCell.SortGlyphDirection = CurrentSortOrder;
		searchText = null;
		LoadPage(1);
	}

	/// <summary>
	/// The order clause is built from sortColumn and sortDirection. sortColumn only ever holds the
	/// default or a column's DataPropertyName, never user text. With no current account, the
	/// unfiltered query is used. While a search is shown, its query gives the page, unsorted.
	/// </summary>
	private void LoadPage(int curPage)
	{
		Utilities2.PagedResult<Article> page = null;
		string text = sortColumn + ResourceStrings.afen() + sortDirection;
		if (searchText != null)
		{
			page = ((currentAccount == null) ? dataStore.Page<Article>(curPage, PageSize, ResourceStrings.afqa(), searchText) : dataStore.Page<Article>(curPage, PageSize, ResourceStrings.afpz(), currentAccount.biz, searchText));
		}
		else
		{
			page = ((currentAccount == null) ? dataStore.Page<Article>(curPage, PageSize, ResourceStrings.afpq() + text) : dataStore.Page<Article>(curPage, PageSize, ResourceStrings.afpp() + text, currentAccount.biz));
		}
		// TotalRecords must be set before UpdatePageInfo, because its setter recalculates the
		// pageCount that the page buttons and label read.
		TotalRecords = (int)page.acvq();
		CurrentPage = (int)page.acvo();
		UpdatePageInfo();
		// The grid is emptied only after the query has returned, so a failed query leaves the
		// previous page in place.
		articleGrid.Rows.Clear();
		using (IEnumerator<Article> enumerator = page.acvs().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Article current = enumerator.Current;
				int index = articleGrid.Rows.Add(new object[11]
				{
					current.id,
					current.title,
					current.read_num,
					current.old_like_num,
					current.like_num,
					current.comment_num,
					current.share_num,
					current.collect_num,
					current.location,
					current.publicTime,
					current.author
				});
				articleGrid.Rows[index].Tag = current;
			}
		}
	}

	[DefaultValue(1)]
	[Category("自定义属性")]
	[Description("当前显示的页数")]
	public int CurrentPage
	{
		get
		{
			return currentPage;
		}
		set
		{
			currentPage = value;
		}
	}

	[Description("每页显示的记录数")]
	[DefaultValue(20)]
	[Category("自定义属性")]
	public int PageSize
	{
		get
		{
			return pageSize;
		}
		set
		{
			// Values of 1 or less become 20. For example, setting 0 or 1 stores 20, while 2 is
			// kept.
			if (value <= 1)
			{
				value = 20;
			}
			pageSize = value;
			pageCount = CalculatePageCount(totalRecords, pageSize);
		}
	}

	[Description("要分页的总记录数")]
	[Category("自定义属性")]
	public int TotalRecords
	{
		get
		{
			return totalRecords;
		}
		set
		{
			totalRecords = value;
			pageCount = CalculatePageCount(totalRecords, pageSize);
		}
	}

	private void OnPageChanged(object sender, EventArgs e)
	{
		try
		{
			// Any failure while loading the page is reported in a message box and not rethrown, so
			// the current page number has already moved when the reload fails.
			LoadPage(CurrentPage);
		}
		catch (Exception)
		{
			MessageBox.Show(ResourceStrings.afpr());
		}
	}

	/// <summary>
	/// Computes the number of pages from the text of the quotient. A quotient whose text has no
	/// afps is converted directly. Otherwise the text is split on the afpt pattern, and a non-empty
	/// second part rounds the first part up by one. Zero records give a quotient of 0.
	/// </summary>
	protected int CalculatePageCount(int _count, int _size)
	{
		int num = 0;
		double num2 = Convert.ToDouble(_count) / Convert.ToDouble(_size);
		string text = num2.ToString();
		if (text.IndexOf(ResourceStrings.afps()) < 0)
		{
			return Convert.ToInt32(text);
		}
		string[] array = Regex.Split(text, ResourceStrings.afpt(), RegexOptions.IgnoreCase);
		if (!string.IsNullOrEmpty(array[1].ToString()))
		{
			num = Convert.ToInt32(array[0]) + 1;
		}
		return num;
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	protected void UpdatePageInfo()
	{
		// Previous is enabled only above page 1 and next only below pageCount. For example, page 1
		// of 3 enables only next, and page 3 of 3 enables only previous.
		int num = pageCount;
		int text = currentPage;
		if (!base.DesignMode)
		{
			if (previousPageButton != null)
			{
				previousPageButton.Enabled = text > 1;
			}
			if (nextPageButton != null)
			{
				nextPageButton.Enabled = text < num;
			}
		}
		pageLabel.Text = string.Format(ResourceStrings.afpu(), text, num);
		countLabel.Text = string.Format(ResourceStrings.afpv(), TotalRecords, contentCount);
		// For example, 50 listed records against a contentCount of 30 enables continueButton,
		// while 30 against 30 disables it.
		continueButton.Enabled = TotalRecords > contentCount;
	}

	private void OnNextPageClick(object sender, EventArgs e)
	{
		int num = currentPage;
		try
		{
			// Clamped to pageCount, so on the last page a click reloads that same page. For
			// example, page 3 of 3 stays 3.
			int num2 = Convert.ToInt32(num) + 1;
			if (num2 >= pageCount)
			{
				num2 = pageCount;
			}
			currentPage = num2;
			OnPageChanged(sender, e);
		}
		catch (Exception)
		{
		}
	}

	private void OnPreviousPageClick(object sender, EventArgs e)
	{
		int num = currentPage;
		try
		{
			// Clamped at 1, so on the first page a click reloads page 1.
			int num2 = Convert.ToInt32(num) - 1;
			if (num2 <= 0)
			{
				num2 = 1;
			}
			currentPage = num2;
			OnPageChanged(sender, e);
		}
		catch (Exception)
		{
		}
	}

	private void OnExportButtonClick(object sender, EventArgs e)
	{
		// Opens the export menu just below the button, offset by 5 pixels.
		exportMenu.Show(exportButton, new Point(0, exportButton.Height + 5));
	}

	private void OnExportCsvClick(object sender, EventArgs e)
	{
		if (currentAccount == null)
		{
			return;
		}
		ProgressDialog progressDialog = new ProgressDialog();
		progressDialog.SetStatus(ResourceStrings.afpw(), ResourceStrings.afpx());
		progressDialog.StartPosition = FormStartPosition.CenterScreen;
		progressDialog.FormClosed += OnProgressDialogClosed;
		progressDialog.TopMost = true;
		progressDialog.Show();
		exportCancelled = false;
		exportButton.Enabled = false;
		// The CSV file is written on a worker thread. Dialogs and the export button are touched
		// only through InvokeSafely. ExportContent is the only reader of exportCancelled, so this
		// export runs until every article is written.
		Task.Run(delegate
		{
			try
			{
				// An account with no articles in the main store gets a message and no file.
				if (dataStore.ExecuteScalar<int>(ResourceStrings.anzl(), currentAccount.biz) == 0)
				{
					progressDialog.CloseDialog();
					ImageExtensions.InvokeSafely(this, delegate
					{
						MessageDialog.ShowMessage(this, ResourceStrings.anzu() + currentAccount.account + ResourceStrings.anzv(), ResourceStrings.afez(), ResourceStrings.afav(), true, ResourceStrings.afav());
					});
				}
				else
				{
					// The file is named after the account plus the current time in the anzn
					// format, and it goes into the anzm folder under AuxDatabasePath, which is
					// created if missing.
					string path = Path.Combine(Database.AuxDatabasePath, ResourceStrings.anzm(), currentAccount.account + DateTime.Now.ToString(ResourceStrings.anzn()) + ResourceStrings.anzo());
					string directoryName = Path.GetDirectoryName(path);
					if (!Directory.Exists(directoryName))
					{
						Directory.CreateDirectory(directoryName);
					}
					using (StreamWriter streamWriter = new StreamWriter(path, append: false, Encoding.UTF8))
					{
						CsvWriter csvWriter = new CsvWriter();
						// The thirteen header cells line up by position with the thirteen values
						// written for each article below, so the two lists must change together.
						csvWriter.WriteRow(streamWriter, new List<string>
						{
							ResourceStrings.afdz(),
							ResourceStrings.afeb(),
							ResourceStrings.afpk(),
							ResourceStrings.afpi(),
							ResourceStrings.anzp(),
							ResourceStrings.afoy(),
							ResourceStrings.afpa(),
							ResourceStrings.afpe(),
							ResourceStrings.afpc(),
							ResourceStrings.anzq(),
							ResourceStrings.anzr(),
							ResourceStrings.anzs(),
							ResourceStrings.afoo()
						});
						foreach (Article item in dataStore.Query<Article>(ResourceStrings.anzt(), currentAccount.biz))
						{
							csvWriter.WriteRow(streamWriter, new List<string>
							{
								item.title,
								item.account,
								item.publicTime.ToString(),
								item.location,
								item.read_num.ToString(),
								item.old_like_num.ToString(),
								item.like_num.ToString(),
								item.share_num.ToString(),
								item.comment_num.ToString(),
								item.copyright_stat.ToString(),
								item.idx.ToString(),
								item.summary,
								item.content_url
							});
						}
					}
					// The finished file is opened through affe once the writer has been disposed
					// and the file closed.
					Process.Start(ResourceStrings.affe(), path);
				}
			}
			catch (Exception error)
			{
				ImageExtensions.InvokeSafely(this, delegate
				{
					MessageDialog.ShowMessage(this, error.Message, ResourceStrings.anzw(), ResourceStrings.afav(), true, ResourceStrings.afav());
				});
			}
			finally
			{
				// Unsubscribing before the final CloseDialog keeps that close from setting
				// exportCancelled and dialogResult as though the user had cancelled.
				progressDialog.FormClosed -= OnProgressDialogClosed;
				progressDialog.CloseDialog();
			}
			// Re-enables the button after both success and error, since the catch block does not
			// rethrow.
			ImageExtensions.InvokeSafely(this, delegate
			{
				exportButton.Enabled = true;
			});
		});
	}

	/// <summary>
	/// Shared by every export's progress dialog. Closing the dialog sets the flag that stops the
	/// loop in ExportContent before its next article.
	/// </summary>
	private void OnProgressDialogClosed(object sender, FormClosedEventArgs e)
	{
		dialogResult = DialogResult.Abort;
		exportCancelled = true;
	}

	private void OnArticleCellDoubleClick(object sender, DataGridViewCellEventArgs e)
	{
		if (e.RowIndex < 0)
		{
			return;
		}
		// The Tag holds the Article set in LoadPage or OnSearchClick; its content_url is opened
		// through affe.
		Article article = (Article)articleGrid.Rows[e.RowIndex].Tag;
		Process.Start(ResourceStrings.affe(), article.content_url);
	}

	private void OnSearchKeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			OnSearchClick(null, null);
		}
	}

	/// <summary>
	/// Searches with the text wrapped in afpy on both sides, then always shows page 1. The result
	/// ignores the current sort; the next/previous buttons page through it until a refresh, sort
	/// or account change shows the account's articles again.
	/// </summary>
	private void OnSearchClick(object sender, EventArgs e)
	{
		string text = searchTextBox.Text;
		if (CredentialValidator.adau(text))
		{
			return;
		}
		text = ResourceStrings.afpy() + text + ResourceStrings.afpy();
		searchText = text;
		Utilities2.PagedResult<Article> page = null;
		page = ((currentAccount == null) ? dataStore.Page<Article>(1L, PageSize, ResourceStrings.afqa(), text) : dataStore.Page<Article>(1L, PageSize, ResourceStrings.afpz(), currentAccount.biz, text));
		TotalRecords = (int)page.acvq();
		CurrentPage = (int)page.acvo();
		UpdatePageInfo();
		articleGrid.Rows.Clear();
		using (IEnumerator<Article> enumerator = page.acvs().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Article current = enumerator.Current;
				int index = articleGrid.Rows.Add(new object[11]
				{
					current.id,
					current.title,
					current.read_num,
					current.old_like_num,
					current.like_num,
					current.comment_num,
					current.share_num,
					current.collect_num,
					current.location,
					current.publicTime,
					current.author
				});
				articleGrid.Rows[index].Tag = current;
			}
		}
	}

	private void OnArticleCellMouseEnter(object sender, DataGridViewCellEventArgs e)
	{
		if (e.RowIndex >= 0 && articleGrid.AutoSizeColumnsMode != DataGridViewAutoSizeColumnsMode.Fill && articleGrid.Columns[e.ColumnIndex].DataPropertyName == ResourceStrings.afhx())
		{
			Font defaultFont = articleGrid.DefaultCellStyle.Font;
			articleGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.Font = new Font(defaultFont, FontStyle.Underline);
		}
	}

	private void OnArticleCellMouseLeave(object sender, DataGridViewCellEventArgs e)
	{
		if (e.RowIndex >= 0 && articleGrid.AutoSizeColumnsMode != DataGridViewAutoSizeColumnsMode.Fill && articleGrid.Columns[e.ColumnIndex].DataPropertyName == ResourceStrings.afhx())
		{
			Font defaultFont = articleGrid.DefaultCellStyle.Font;
			articleGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.Font = new Font(defaultFont, FontStyle.Regular);
		}
	}

	/// <summary>
	/// Runs one export job on a worker thread. It counts the account's rows in the log store, sets
	/// the progress range to that count, and passes each ArticleContent from the anzx query to
	/// onExported2File. The button is disabled while the job runs and re-enabled when it ends.
	/// </summary>
	private void ExportContent(Gzh _gzh, Action<ArticleContent> onExported2File, IconTextButton _btnExport, string _exportPath)
	{
		if (_gzh == null)
		{
			return;
		}
		exportCancelled = false;
		_btnExport.Enabled = false;
		ProgressDialog progressDialog = new ProgressDialog();
		progressDialog.SetStatus(ResourceStrings.afpw(), ResourceStrings.afpx());
		progressDialog.StartPosition = FormStartPosition.CenterScreen;
		progressDialog.FormClosed += OnProgressDialogClosed;
		progressDialog.TopMost = true;
		progressDialog.Show();
		Task.Run(delegate
		{
			try
			{
				DataStore logStore = new DataStore(Database.LogConnectionString(), SQLiteFactory.Instance);
				// The progress total comes from the afpn count, so if the anzx query returns a
				// different number of rows, the progress bar will not match.
				int num = logStore.ExecuteScalar<int>(ResourceStrings.afpn(), _gzh.biz);
				if (num == 0)
				{
					progressDialog.CloseDialog();
					ImageExtensions.InvokeSafely(this, delegate
					{
						MessageDialog.ShowMessage(this, ResourceStrings.anzu() + _gzh.account + ResourceStrings.anzy(), ResourceStrings.afez(), ResourceStrings.afav(), true, ResourceStrings.afav());
					});
				}
				else
				{
					progressDialog.BeginProgress(num);
					foreach (ArticleContent item in logStore.Query<ArticleContent>(ResourceStrings.anzx(), _gzh.biz))
					{
						// Cancellation is checked before each article, so one already handed to
						// the callback is always finished.
						if (exportCancelled)
						{
							break;
						}
						// An exception from the callback ends the whole loop and is shown in a
						// message dialog. The HTML callback catches its own errors, while the text
						// callback does not.
						onExported2File(item);
						progressDialog.Advance();
					}
					// The output folder is opened only when that setting is on, and also after a
					// cancelled run.
					if (Brisato.Settings.Default.AutoOpenDirAfterExport)
					{
						Process.Start(ResourceStrings.affe(), _exportPath);
					}
				}
			}
			catch (Exception error)
			{
				ImageExtensions.InvokeSafely(this, delegate
				{
					MessageDialog.ShowMessage(this, error.Message, ResourceStrings.anzw(), ResourceStrings.afav(), true, ResourceStrings.afav());
				});
			}
			finally
			{
				progressDialog.FormClosed -= OnProgressDialogClosed;
				progressDialog.CloseDialog();
			}
			ImageExtensions.InvokeSafely(this, delegate
			{
				_btnExport.Enabled = true;
			});
		});
	}

	private void OnExportHtmlClick(object sender, EventArgs e)
	{
		if (currentAccount == null)
		{
			return;
		}
		string outputDirectory = Path.Combine(Database.AuxDatabasePath, ResourceStrings.afqb());
		if (!Directory.Exists(outputDirectory))
		{
			Directory.CreateDirectory(outputDirectory);
		}
		// Writes one file per article. The path is built by BuildFileName, its last segment is
		// cleaned and shortened by ShortenFilePath, and the file's own folder is created because
		// the formatted name may place it below outputDirectory.
		Action<ArticleContent> _onExported2File = delegate(ArticleContent data)
		{
			string contents = MessageTemplates.FillTemplate(data.content, data.title, data.content_url, data.account, data.publicTime);
			string text = Path.Combine(outputDirectory, BuildFileName(data) + ResourceStrings.afhm());
			try
			{
				text = ShortenFilePath(text);
				string directoryName = Path.GetDirectoryName(text);
				if (!Directory.Exists(directoryName))
				{
					Directory.CreateDirectory(directoryName);
				}
				File.WriteAllText(text, contents, Encoding.UTF8);
			}
			catch (Exception error)
			{
				// A failed file is only logged to the console, so the rest of the export carries
				// on.
				Console.WriteLine(ResourceStrings.anzz() + text + ResourceStrings.aoaa() + error.Message);
			}
		};
		ExportContent(currentAccount, _onExported2File, exportButton, outputDirectory);
	}

	private string BuildFileName(ArticleContent content)
	{
		// Only the first line of the title is used, after afqc has been replaced by afav.
		string title = content.title.Replace(ResourceStrings.afqc(), ResourceStrings.afav()).Split('\n')[0];
		return FileNaming.Format(Brisato.Settings.Default.FilenameFormate, title, content.account, content.publicTime);
	}

	private void OnExportTextClick(object sender, EventArgs e)
	{
		if (currentAccount == null)
		{
			return;
		}
		string outputDirectory = Path.Combine(Database.AuxDatabasePath, ResourceStrings.afqd());
		if (!Directory.Exists(outputDirectory))
		{
			Directory.CreateDirectory(outputDirectory);
		}
		// Same steps as the HTML callback using BuildSummary, but a failure here is not caught and
		// stops the export.
		Action<ArticleContent> _onExported2File = delegate(ArticleContent data)
		{
			string contents = MessageTemplates.BuildSummary(data.content, data.title, data.content_url, data.account, data.publicTime);
			string text = ShortenFilePath(Path.Combine(outputDirectory, BuildFileName(data) + ResourceStrings.ahto()));
			string directoryName = Path.GetDirectoryName(text);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			File.WriteAllText(text, contents, Encoding.UTF8);
		};
		ExportContent(currentAccount, _onExported2File, exportButton, outputDirectory);
	}

	private void OnExportOtherClick(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Returns afav for null or empty input. Otherwise every character that is invalid in a file
	/// name is replaced with afbf.
	/// </summary>
	public static string SanitizeFileName(string p)
	{
		if (string.IsNullOrEmpty(p))
		{
			return ResourceStrings.afav();
		}
		char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
		foreach (char c in invalidFileNameChars)
		{
			p = p.Replace(c.ToString(), ResourceStrings.afbf());
		}
		return p;
	}

	public static string ShortenFilePath(string m)
	{
		if (string.IsNullOrWhiteSpace(m))
		{
			return m;
		}
		// Only the name part is cleaned, so the folders and the extension pass through unchanged.
		string directoryName = Path.GetDirectoryName(m) ?? ResourceStrings.afav();
		string text = Path.GetFileNameWithoutExtension(m);
		string extension = Path.GetExtension(m);
		// The invalid characters are escaped, so that Regex metacharacters among them are matched
		// literally inside the afqe pattern.
		string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
		string pattern = string.Format(ResourceStrings.afqe(), invalidChars);
		text = Regex.Replace(text, pattern, ResourceStrings.afbf());
		// The limit applies to the whole path. For example, a 200-character folder, an
		// 80-character name and a 5-character extension give 286. The allowed length is 250 - 200
		// - 5 - 1 = 44, where the 1 is the separator, so the result is exactly 250 characters.
		if (Path.Combine(directoryName, text + extension).Length > 250)
		{
			int num = 250 - directoryName.Length - extension.Length - 1;
			// When the folder and extension alone leave no room, the name is kept whole and the
			// path stays over 250.
			if (num > 0)
			{
				text = text.Substring(0, Math.Min(text.Length, num));
			}
		}
		return Path.Combine(directoryName, text + extension);
	}

	public static string TrimPathLength(string a_0)
	{
		// Paths of up to 260 characters are returned unchanged.
		if (a_0.Length > 260)
		{
			string directoryName = Path.GetDirectoryName(a_0);
			string text = Path.GetFileNameWithoutExtension(a_0);
			string extension = Path.GetExtension(a_0);
			// Removes one character at a time from the name until the path is shorter than 260.
			// For example, a 262-character path loses three characters and ends at 259.
			do
			{
				text = text.Substring(0, text.Length - 1);
			}
			while (Path.Combine(directoryName, text + extension).Length >= 260);
			a_0 = Path.Combine(directoryName, text + extension);
		}
		return a_0;
	}

	/// <summary>
	/// The three crawl handlers build the same settings for the current account and differ only in
	/// which of the links, audio and video flags is true; here it is video. The settings are then
	/// passed to mainForm.ChatView.dwt.
	/// </summary>
	private void OnCrawlClick(object sender, EventArgs e)
	{
		if (currentAccount != null)
		{
			CrawlSettings settings = new CrawlSettings();
			settings.OutputPath = currentAccount.account;
			settings.ShowLinks(false);
			settings.ShowAudio(false);
			settings.ShowVideos(true);
			settings.Filter(CodeKind.Default);
			mainForm.ChatView.dwt(settings);
		}
	}

	/// <summary>
	/// This variant sets audio. continueButton also calls it, with null arguments.
	/// </summary>
	private void OnContinueCrawlClick(object sender, EventArgs e)
	{
		if (currentAccount != null)
		{
			CrawlSettings settings = new CrawlSettings();
			settings.OutputPath = currentAccount.account;
			settings.ShowLinks(false);
			settings.ShowAudio(true);
			settings.ShowVideos(false);
			settings.Filter(CodeKind.Default);
			mainForm.ChatView.dwt(settings);
		}
	}

	/// <summary>
	/// This variant sets links.
	/// </summary>
	private void OnCrawlNewClick(object sender, EventArgs e)
	{
		if (currentAccount != null)
		{
			CrawlSettings settings = new CrawlSettings();
			settings.OutputPath = currentAccount.account;
			settings.ShowLinks(true);
			settings.ShowAudio(false);
			settings.ShowVideos(false);
			settings.Filter(CodeKind.Default);
			mainForm.ChatView.dwt(settings);
		}
	}

	private void OnDeleteAccountClick(object sender, EventArgs e)
	{
		// The confirmation shows the count of all selected rows, including placeholder rows that
		// are then skipped.
		if (accountGrid.SelectedRows.Count <= 0 || MessageBox.Show(string.Format(ResourceStrings.afim(), accountGrid.SelectedRows.Count), ResourceStrings.afin(), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
		{
			return;
		}
		// The selected rows are copied on the UI thread, because the worker must not read the
		// grid.
		List<DataGridViewRow> list = new List<DataGridViewRow>();
		foreach (DataGridViewRow selectedRow in accountGrid.SelectedRows)
		{
			if (selectedRow.Tag is Gzh)
			{
				list.Add(selectedRow);
			}
		}
		deleteAccountMenuItem.Enabled = false;
		// Each account is removed in three steps: its Gzh row by id, its articles in the main
		// store by biz, and its log-store entries by biz.
		Task.Run(delegate
		{
			try
			{
				DataStore logStore = new DataStore(Database.LogConnectionString(), SQLiteFactory.Instance);
				foreach (DataGridViewRow grid in list)
				{
					Gzh gzh = grid.Tag as Gzh;
					if (gzh != null)
					{
						dataStore.Delete<Gzh>(gzh.id);
						dataStore.Delete<Article>(ResourceStrings.aoab(), gzh.biz);
						logStore.Execute(ResourceStrings.anyb(), gzh.biz);
					}
				}
				// The grid and accountsByBiz change only on the UI thread, and only after every
				// database delete has succeeded.
				ImageExtensions.InvokeSafely(this, delegate
				{
					foreach (DataGridViewRow item in list)
					{
						Gzh removedGzh = (Gzh)item.Tag;
						accountsByBiz.Remove(removedGzh.biz);
						// Clearing currentAccount keeps the export and crawl handlers from acting
						// on a deleted account.
						if (currentAccount == removedGzh)
						{
							currentAccount = null;
						}
						accountGrid.Rows.Remove(item);
					}
				});
			}
			catch (Exception error)
			{
				ImageExtensions.InvokeSafely(this, delegate
				{
					MessageDialog.ShowMessage(this, error.Message, ResourceStrings.affc(), ResourceStrings.afav(), true, ResourceStrings.afav());
				});
			}
			finally
			{
				// Runs after both success and failure, so the menu item is always re-enabled.
				ImageExtensions.InvokeSafely(this, OnAccountsDeleted);
			}
		});
	}

	/// <summary>
	/// Runs the continue crawl for the current account, then switches mainForm to its default tab.
	/// The finally block re-enables the button even if either call throws.
	/// </summary>
	private void OnContinueButtonClick(object sender, EventArgs e)
	{
		continueButton.Enabled = false;
		try
		{
			OnContinueCrawlClick(null, null);
			mainForm.ShowDefaultTab();
		}
		finally
		{
			continueButton.Enabled = true;
		}
	}

	/// <summary>
	/// Same flow as account deletion, but the accounts and their grid rows stay. Only the articles
	/// in the main store (aoac) and the log entries (anyb) are removed for each selected biz.
	/// </summary>
	private void OnDeleteArticlesClick(object sender, EventArgs e)
	{
		if (accountGrid.SelectedRows.Count <= 0 || MessageBox.Show(string.Format(ResourceStrings.afqf(), accountGrid.SelectedRows.Count), ResourceStrings.afin(), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
		{
			return;
		}
		List<DataGridViewRow> list = new List<DataGridViewRow>();
		foreach (DataGridViewRow selectedRow in accountGrid.SelectedRows)
		{
			if (selectedRow.Tag is Gzh)
			{
				list.Add(selectedRow);
			}
		}
		deleteArticlesMenuItem.Enabled = false;
		Task.Run(delegate
		{
			try
			{
				DataStore logStore = new DataStore(Database.LogConnectionString(), SQLiteFactory.Instance);
				foreach (DataGridViewRow grid in list)
				{
					Gzh gzh = grid.Tag as Gzh;
					if (gzh != null)
					{
						dataStore.Execute(ResourceStrings.aoac(), gzh.biz);
						logStore.Execute(ResourceStrings.anyb(), gzh.biz);
					}
				}
			}
			catch (Exception error)
			{
				ImageExtensions.InvokeSafely(this, delegate
				{
					MessageDialog.ShowMessage(this, error.Message, ResourceStrings.affc(), ResourceStrings.afav(), true, ResourceStrings.afav());
				});
			}
			finally
			{
				ImageExtensions.InvokeSafely(this, OnArticlesDeleted);
			}
		});
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the designer layout. A split container holds accountGrid in a left panel fixed at 200
	/// pixels and, on the right, a table with a 45-pixel toolbar row above articleGrid. The toolbar
	/// buttons, the search key handler and both context menus are also wired here.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
		DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
		DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
		DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
		DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
		DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
		tableLayoutPanel = new TableLayoutPanel();
		articleGrid = new ThemedDataGrid();
		toolbarPanel = new TransparentUserControl();
		countLabel = new MessageTextBox();
		searchTextBox = new CueTextBox();
		searchButton = new IconTextButton();
		exportButton = new IconTextButton();
		continueButton = new IconTextButton();
		refreshButton = new IconTextButton();
		nextPageButton = new IconTextButton();
		pageLabel = new MessageTextBox();
		previousPageButton = new IconTextButton();
		accountMenu = new ContextMenuStrip(components);
		crawlMenuItem = new ToolStripMenuItem();
		continueCrawlMenuItem = new ToolStripMenuItem();
		crawlNewMenuItem = new ToolStripMenuItem();
		deleteAccountMenuItem = new ToolStripMenuItem();
		deleteArticlesMenuItem = new ToolStripMenuItem();
		splitContainer = new SplitContainer();
		accountGrid = new ThemedDataGrid();
		logoColumn = new DataGridViewImageColumn();
		accountColumn = new DataGridViewTextBoxColumn();
		toolTip = new ToolTip(components);
		exportMenu = new ContextMenuStrip(components);
		exportCsvMenuItem = new ToolStripMenuItem();
		exportSeparator = new ToolStripSeparator();
		exportHtmlMenuItem = new ToolStripMenuItem();
		exportTextMenuItem = new ToolStripMenuItem();
		exportOtherMenuItem = new ToolStripMenuItem();
		tableLayoutPanel.SuspendLayout();
		((ISupportInitialize)articleGrid).BeginInit();
		toolbarPanel.SuspendLayout();
		((ISupportInitialize)countLabel).BeginInit();
		((ISupportInitialize)pageLabel).BeginInit();
		accountMenu.SuspendLayout();
		((ISupportInitialize)splitContainer).BeginInit();
		splitContainer.Panel1.SuspendLayout();
		splitContainer.Panel2.SuspendLayout();
		splitContainer.SuspendLayout();
		((ISupportInitialize)accountGrid).BeginInit();
		exportMenu.SuspendLayout();
		SuspendLayout();
		tableLayoutPanel.ColumnCount = 1;
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanel.Controls.Add(articleGrid, 0, 1);
		tableLayoutPanel.Controls.Add(toolbarPanel, 0, 0);
		tableLayoutPanel.Dock = DockStyle.Fill;
		tableLayoutPanel.Location = new Point(0, 0);
		tableLayoutPanel.Name = ResourceStrings.affh();
		tableLayoutPanel.RowCount = 2;
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 45f));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		tableLayoutPanel.Size = new Size(808, 473);
		tableLayoutPanel.TabIndex = 1;
		articleGrid.AllowUserToAddRows = false;
		articleGrid.AllowUserToResizeRows = false;
		dataGridViewCellStyle.BackColor = Color.FromArgb(250, 250, 250);
		dataGridViewCellStyle.ForeColor = Color.FromArgb(51, 51, 51);
		dataGridViewCellStyle.SelectionBackColor = Color.FromArgb(250, 250, 250);
		dataGridViewCellStyle.SelectionForeColor = Color.FromArgb(51, 51, 51);
		articleGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle;
		articleGrid.BackgroundColor = Color.White;
		articleGrid.BorderStyle = BorderStyle.None;
		articleGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
		dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
		dataGridViewCellStyle2.BackColor = SystemColors.Control;
		dataGridViewCellStyle2.Font = new Font(ResourceStrings.afff(), 9f);
		dataGridViewCellStyle2.ForeColor = Color.FromArgb(51, 51, 51);
		dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
		dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
		dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
		articleGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
		articleGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
		dataGridViewCellStyle3.BackColor = Color.White;
		dataGridViewCellStyle3.Font = new Font(ResourceStrings.afff(), 9f);
		dataGridViewCellStyle3.ForeColor = Color.FromArgb(51, 51, 51);
		dataGridViewCellStyle3.Padding = new Padding(5, 2, 2, 2);
		dataGridViewCellStyle3.SelectionBackColor = Color.White;
		dataGridViewCellStyle3.SelectionForeColor = Color.FromArgb(51, 51, 51);
		dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
		articleGrid.DefaultCellStyle = dataGridViewCellStyle3;
		articleGrid.Dock = DockStyle.Fill;
		articleGrid.Location = new Point(3, 48);
		articleGrid.Name = ResourceStrings.afqg();
		articleGrid.RowHeadersVisible = false;
		articleGrid.RowHeadersWidth = 82;
		articleGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
		articleGrid.RowTemplate.Height = 26;
		articleGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		articleGrid.Size = new Size(802, 422);
		articleGrid.TabIndex = 1;
		articleGrid.CellMouseEnter += OnArticleCellMouseEnter;
		articleGrid.CellMouseLeave += OnArticleCellMouseLeave;
		toolbarPanel.BackColor = Color.FromArgb(239, 239, 235);
		toolbarPanel.Controls.Add(countLabel);
		toolbarPanel.Controls.Add(searchTextBox);
		toolbarPanel.Controls.Add(searchButton);
		toolbarPanel.Controls.Add(exportButton);
		toolbarPanel.Controls.Add(continueButton);
		toolbarPanel.Controls.Add(refreshButton);
		toolbarPanel.Controls.Add(nextPageButton);
		toolbarPanel.Controls.Add(pageLabel);
		toolbarPanel.Controls.Add(previousPageButton);
		toolbarPanel.Dock = DockStyle.Top;
		toolbarPanel.Location = new Point(3, 3);
		toolbarPanel.SetLayoutIndex(0);
		toolbarPanel.Name = ResourceStrings.affi();
		toolbarPanel.Padding = new Padding(6);
		toolbarPanel.Size = new Size(802, 39);
		toolbarPanel.TabIndex = 0;
		countLabel.AutoSize = false;
		countLabel.aqlg = new BorderSettings(false, Color.Yellow, 3, 0, 0);
		countLabel.Dock = DockStyle.Right;
		countLabel.Location = new Point(449, 6);
		countLabel.Name = ResourceStrings.afit();
		countLabel.Size = new Size(215, 27);
		countLabel.TabIndex = 90;
		countLabel.Text = ResourceStrings.afqh();
		((HtmlLabel)countLabel).aqjx = LabelAlignment.Center;
		searchTextBox.SetCueText(ResourceStrings.afiq());
		searchTextBox.SetCueColor(Color.FromArgb(160, 160, 160));
		searchTextBox.Dock = DockStyle.Right;
		searchTextBox.Font = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		searchTextBox.ForeColor = Color.FromArgb(160, 160, 160);
		searchTextBox.SetLines(new string[1] { ResourceStrings.afiq() });
		searchTextBox.Location = new Point(664, 6);
		searchTextBox.MaximumSize = new Size(1920, 29);
		searchTextBox.SetMaxLength(32767);
		searchTextBox.MinimumSize = new Size(20, 29);
		searchTextBox.Name = ResourceStrings.afir();
		searchTextBox.SetScrollBars(ScrollBars.None);
		searchTextBox.SetSelectionStart(0);
		searchTextBox.Size = new Size(100, 29);
		searchTextBox.TabIndex = 83;
		searchTextBox.Text = ResourceStrings.afiq();
		searchTextBox.AddKeyDown(OnSearchKeyDown);
		searchButton.BackgroundImageLayout = ImageLayout.Stretch;
		((RoundedPanel)searchButton).BorderColor = Color.Empty;
		((GradientButton)searchButton).InnerBorderColor = Color.Empty;
		((GradientButton)searchButton).BorderColor2 = Color.Empty;
		searchButton.EnabledColor = Color.FromArgb(51, 51, 51);
		((RoundedPanel)searchButton).CornerRadius = 3;
		searchButton.SetDialogResultValue(DialogResult.None);
		searchButton.DialogResult = DialogResult.None;
		searchButton.Dock = DockStyle.Right;
		searchButton.Font = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		((RoundedPanel)searchButton).GradientBottomColor = Color.Empty;
		((RoundedPanel)searchButton).GradientTopColor = Color.Empty;
		searchButton.Icon = ImageResources.LoadBitmap159();
		searchButton.IconPadding = 0;
		searchButton.SetDefaultValue(false);
		searchButton.Location = new Point(764, 6);
		searchButton.Margin = new Padding(3, 0, 3, 0);
		searchButton.SetLayoutIndex(0);
		searchButton.Name = ResourceStrings.afis();
		searchButton.HoverBottomColor = Color.FromArgb(245, 245, 245);
		((RoundedPanel)searchButton).RoundBottomCorners = true;
		((RoundedPanel)searchButton).RoundLeftCorners = true;
		((RoundedPanel)searchButton).RoundRightCorners = true;
		((RoundedPanel)searchButton).RoundTopCorners = true;
		((RoundedPanel)searchButton).PressedBottomColor = Color.FromArgb(249, 249, 249);
		((RoundedPanel)searchButton).PressedTopColor = Color.FromArgb(231, 231, 231);
		searchButton.Size = new Size(32, 27);
		searchButton.TabIndex = 88;
		searchButton.Title = ResourceStrings.afav();
		searchButton.IsPressed(false);
		toolTip.SetToolTip(searchButton, ResourceStrings.afqi());
		searchButton.Click += OnSearchClick;
		exportButton.AutoSize = true;
		exportButton.BackgroundImageLayout = ImageLayout.Stretch;
		((RoundedPanel)exportButton).BorderColor = Color.Empty;
		((GradientButton)exportButton).InnerBorderColor = Color.Empty;
		((GradientButton)exportButton).BorderColor2 = Color.Empty;
		exportButton.EnabledColor = Color.FromArgb(51, 51, 51);
		((RoundedPanel)exportButton).CornerRadius = 3;
		exportButton.SetDialogResultValue(DialogResult.None);
		exportButton.DialogResult = DialogResult.None;
		exportButton.Dock = DockStyle.Left;
		exportButton.Font = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		((RoundedPanel)exportButton).GradientBottomColor = Color.Empty;
		((RoundedPanel)exportButton).GradientTopColor = Color.Empty;
		exportButton.Icon = ImageResources.LoadBitmap113();
		exportButton.IconPadding = 0;
		exportButton.SetDefaultValue(false);
		exportButton.Location = new Point(247, 6);
		exportButton.Margin = new Padding(10, 0, 3, 0);
		exportButton.SetLayoutIndex(0);
		exportButton.Name = ResourceStrings.afqj();
		exportButton.HoverBottomColor = Color.FromArgb(245, 245, 245);
		((RoundedPanel)exportButton).RoundBottomCorners = true;
		((RoundedPanel)exportButton).RoundLeftCorners = true;
		((RoundedPanel)exportButton).RoundRightCorners = true;
		((RoundedPanel)exportButton).RoundTopCorners = true;
		((RoundedPanel)exportButton).PressedBottomColor = Color.FromArgb(249, 249, 249);
		((RoundedPanel)exportButton).PressedTopColor = Color.FromArgb(231, 231, 231);
		exportButton.UseDisabledImage = true;
		exportButton.Size = new Size(69, 27);
		exportButton.TabIndex = 89;
		exportButton.Title = ResourceStrings.afqk();
		exportButton.IsPressed(false);
		toolTip.SetToolTip(exportButton, ResourceStrings.afql());
		exportButton.Click += OnExportButtonClick;
		continueButton.AutoSize = true;
		continueButton.BackgroundImageLayout = ImageLayout.Stretch;
		((RoundedPanel)continueButton).BorderColor = Color.Empty;
		((GradientButton)continueButton).InnerBorderColor = Color.Empty;
		((GradientButton)continueButton).BorderColor2 = Color.Empty;
		continueButton.EnabledColor = Color.FromArgb(51, 51, 51);
		((RoundedPanel)continueButton).CornerRadius = 3;
		continueButton.SetDialogResultValue(DialogResult.None);
		continueButton.DialogResult = DialogResult.None;
		continueButton.Dock = DockStyle.Left;
		continueButton.Enabled = false;
		continueButton.Font = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		((RoundedPanel)continueButton).GradientBottomColor = Color.Empty;
		((RoundedPanel)continueButton).GradientTopColor = Color.Empty;
		continueButton.Icon = ImageResources.LoadBitmap118();
		continueButton.IconPadding = 0;
		continueButton.SetDefaultValue(false);
		continueButton.Location = new Point(146, 6);
		continueButton.Margin = new Padding(3, 0, 3, 0);
		continueButton.SetLayoutIndex(0);
		continueButton.Name = ResourceStrings.afqm();
		continueButton.HoverBottomColor = Color.FromArgb(245, 245, 245);
		((RoundedPanel)continueButton).RoundBottomCorners = true;
		((RoundedPanel)continueButton).RoundLeftCorners = true;
		((RoundedPanel)continueButton).RoundRightCorners = true;
		((RoundedPanel)continueButton).RoundTopCorners = true;
		((RoundedPanel)continueButton).PressedBottomColor = Color.FromArgb(249, 249, 249);
		((RoundedPanel)continueButton).PressedTopColor = Color.FromArgb(231, 231, 231);
		continueButton.UseDisabledImage = true;
		continueButton.Size = new Size(101, 27);
		continueButton.TabIndex = 91;
		continueButton.Title = ResourceStrings.afqn();
		continueButton.IsPressed(false);
		toolTip.SetToolTip(continueButton, ResourceStrings.afqo());
		continueButton.Click += OnContinueButtonClick;
		refreshButton.BackgroundImageLayout = ImageLayout.Stretch;
		((RoundedPanel)refreshButton).BorderColor = Color.Empty;
		((GradientButton)refreshButton).InnerBorderColor = Color.Empty;
		((GradientButton)refreshButton).BorderColor2 = Color.Empty;
		refreshButton.EnabledColor = Color.FromArgb(51, 51, 51);
		((RoundedPanel)refreshButton).CornerRadius = 3;
		refreshButton.SetDialogResultValue(DialogResult.None);
		refreshButton.DialogResult = DialogResult.None;
		refreshButton.Dock = DockStyle.Left;
		refreshButton.Font = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		((RoundedPanel)refreshButton).GradientBottomColor = Color.Empty;
		((RoundedPanel)refreshButton).GradientTopColor = Color.Empty;
		refreshButton.Icon = ImageResources.LoadBitmap153();
		refreshButton.IconPadding = 0;
		refreshButton.SetDefaultValue(false);
		refreshButton.Location = new Point(114, 6);
		refreshButton.Margin = new Padding(3, 0, 3, 0);
		refreshButton.SetLayoutIndex(0);
		refreshButton.Name = ResourceStrings.afqp();
		refreshButton.HoverBottomColor = Color.FromArgb(245, 245, 245);
		((RoundedPanel)refreshButton).RoundBottomCorners = true;
		((RoundedPanel)refreshButton).RoundLeftCorners = true;
		((RoundedPanel)refreshButton).RoundRightCorners = true;
		((RoundedPanel)refreshButton).RoundTopCorners = true;
		((RoundedPanel)refreshButton).PressedBottomColor = Color.FromArgb(249, 249, 249);
		((RoundedPanel)refreshButton).PressedTopColor = Color.FromArgb(231, 231, 231);
		refreshButton.Size = new Size(32, 27);
		refreshButton.TabIndex = 86;
		refreshButton.Title = ResourceStrings.afav();
		refreshButton.IsPressed(false);
		toolTip.SetToolTip(refreshButton, ResourceStrings.afqq());
		nextPageButton.BackgroundImageLayout = ImageLayout.Stretch;
		((RoundedPanel)nextPageButton).BorderColor = Color.Empty;
		((GradientButton)nextPageButton).InnerBorderColor = Color.Empty;
		((GradientButton)nextPageButton).BorderColor2 = Color.Empty;
		nextPageButton.EnabledColor = Color.FromArgb(51, 51, 51);
		((RoundedPanel)nextPageButton).CornerRadius = 3;
		nextPageButton.SetDialogResultValue(DialogResult.None);
		nextPageButton.DialogResult = DialogResult.None;
		nextPageButton.Dock = DockStyle.Left;
		nextPageButton.Font = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		((RoundedPanel)nextPageButton).GradientBottomColor = Color.Empty;
		((RoundedPanel)nextPageButton).GradientTopColor = Color.Empty;
		nextPageButton.Icon = ImageResources.LoadBitmap28();
		nextPageButton.IconPadding = 0;
		nextPageButton.SetDefaultValue(false);
		nextPageButton.Location = new Point(82, 6);
		nextPageButton.Margin = new Padding(3, 0, 3, 0);
		nextPageButton.SetLayoutIndex(0);
		nextPageButton.Name = ResourceStrings.afqr();
		nextPageButton.HoverBottomColor = Color.FromArgb(245, 245, 245);
		((RoundedPanel)nextPageButton).RoundBottomCorners = true;
		((RoundedPanel)nextPageButton).RoundLeftCorners = true;
		((RoundedPanel)nextPageButton).RoundRightCorners = true;
		((RoundedPanel)nextPageButton).RoundTopCorners = true;
		((RoundedPanel)nextPageButton).PressedBottomColor = Color.FromArgb(249, 249, 249);
		((RoundedPanel)nextPageButton).PressedTopColor = Color.FromArgb(231, 231, 231);
		nextPageButton.Size = new Size(32, 27);
		nextPageButton.TabIndex = 85;
		nextPageButton.Title = ResourceStrings.afav();
		nextPageButton.IsPressed(false);
		toolTip.SetToolTip(nextPageButton, ResourceStrings.afqs());
		nextPageButton.Click += OnNextPageClick;
		pageLabel.AutoSize = false;
		pageLabel.aqlg = new BorderSettings(false, Color.Yellow, 3, 0, 0);
		pageLabel.Dock = DockStyle.Left;
		((HtmlLabel)pageLabel).aqjw = LabelSizing.Fixed;
		pageLabel.Location = new Point(38, 6);
		pageLabel.Name = ResourceStrings.afqt();
		pageLabel.Size = new Size(44, 27);
		pageLabel.TabIndex = 90;
		pageLabel.Text = ResourceStrings.afqu();
		((HtmlLabel)pageLabel).aqjx = LabelAlignment.Center;
		previousPageButton.BackgroundImageLayout = ImageLayout.Stretch;
		((RoundedPanel)previousPageButton).BorderColor = Color.Empty;
		((GradientButton)previousPageButton).InnerBorderColor = Color.Empty;
		((GradientButton)previousPageButton).BorderColor2 = Color.Empty;
		previousPageButton.EnabledColor = Color.FromArgb(51, 51, 51);
		((RoundedPanel)previousPageButton).CornerRadius = 3;
		previousPageButton.SetDialogResultValue(DialogResult.None);
		previousPageButton.DialogResult = DialogResult.None;
		previousPageButton.Dock = DockStyle.Left;
		previousPageButton.Font = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		((RoundedPanel)previousPageButton).GradientBottomColor = Color.Empty;
		((RoundedPanel)previousPageButton).GradientTopColor = Color.Empty;
		previousPageButton.Icon = ImageResources.LoadBitmap26();
		previousPageButton.IconPadding = 0;
		previousPageButton.SetDefaultValue(false);
		previousPageButton.Location = new Point(6, 6);
		previousPageButton.Margin = new Padding(3, 0, 3, 0);
		previousPageButton.SetLayoutIndex(0);
		previousPageButton.Name = ResourceStrings.afqv();
		previousPageButton.HoverBottomColor = Color.FromArgb(245, 245, 245);
		((RoundedPanel)previousPageButton).RoundBottomCorners = true;
		((RoundedPanel)previousPageButton).RoundLeftCorners = true;
		((RoundedPanel)previousPageButton).RoundRightCorners = true;
		((RoundedPanel)previousPageButton).RoundTopCorners = true;
		((RoundedPanel)previousPageButton).PressedBottomColor = Color.FromArgb(249, 249, 249);
		((RoundedPanel)previousPageButton).PressedTopColor = Color.FromArgb(231, 231, 231);
		previousPageButton.Size = new Size(32, 27);
		previousPageButton.TabIndex = 84;
		previousPageButton.Title = ResourceStrings.afav();
		previousPageButton.IsPressed(false);
		toolTip.SetToolTip(previousPageButton, ResourceStrings.afqw());
		previousPageButton.Click += OnPreviousPageClick;
		accountMenu.ImageScalingSize = new Size(20, 20);
		accountMenu.Items.AddRange(new ToolStripItem[5] { crawlMenuItem, continueCrawlMenuItem, crawlNewMenuItem, deleteAccountMenuItem, deleteArticlesMenuItem });
		accountMenu.Name = ResourceStrings.afft();
		accountMenu.Size = new Size(153, 134);
		crawlMenuItem.CheckOnClick = true;
		crawlMenuItem.Image = ImageResources.LoadBitmap108();
		crawlMenuItem.Name = ResourceStrings.afqx();
		crawlMenuItem.Size = new Size(152, 26);
		crawlMenuItem.Text = ResourceStrings.afqy();
		crawlMenuItem.Click += OnCrawlClick;
		continueCrawlMenuItem.Image = ImageResources.LoadBitmap108();
		continueCrawlMenuItem.Name = ResourceStrings.afqz();
		continueCrawlMenuItem.Size = new Size(152, 26);
		continueCrawlMenuItem.Text = ResourceStrings.afqn();
		continueCrawlMenuItem.Click += OnContinueCrawlClick;
		crawlNewMenuItem.Image = ImageResources.LoadBitmap108();
		crawlNewMenuItem.Name = ResourceStrings.afra();
		crawlNewMenuItem.Size = new Size(152, 26);
		crawlNewMenuItem.Text = ResourceStrings.afrb();
		crawlNewMenuItem.Click += OnCrawlNewClick;
		deleteAccountMenuItem.Image = ImageResources.LoadBitmap106();
		deleteAccountMenuItem.Name = ResourceStrings.afiw();
		deleteAccountMenuItem.Size = new Size(152, 26);
		deleteAccountMenuItem.Text = ResourceStrings.afix();
		deleteAccountMenuItem.Click += OnDeleteAccountClick;
		deleteArticlesMenuItem.Image = ImageResources.LoadBitmap106();
		deleteArticlesMenuItem.Name = ResourceStrings.afrc();
		deleteArticlesMenuItem.Size = new Size(152, 26);
		deleteArticlesMenuItem.Text = ResourceStrings.afrd();
		deleteArticlesMenuItem.Click += OnDeleteArticlesClick;
		splitContainer.Dock = DockStyle.Fill;
		splitContainer.FixedPanel = FixedPanel.Panel1;
		splitContainer.Location = new Point(0, 0);
		splitContainer.Name = ResourceStrings.afre();
		splitContainer.Panel1.Controls.Add(accountGrid);
		splitContainer.Panel2.Controls.Add(tableLayoutPanel);
		splitContainer.Size = new Size(1012, 473);
		splitContainer.SplitterDistance = 200;
		splitContainer.TabIndex = 2;
		accountGrid.AllowUserToAddRows = false;
		accountGrid.AllowUserToResizeRows = false;
		dataGridViewCellStyle4.BackColor = Color.FromArgb(250, 250, 250);
		dataGridViewCellStyle4.ForeColor = Color.FromArgb(51, 51, 51);
		dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
		dataGridViewCellStyle4.SelectionForeColor = Color.White;
		accountGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
		accountGrid.BackgroundColor = Color.White;
		accountGrid.BorderStyle = BorderStyle.None;
		accountGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
		accountGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
		dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleLeft;
		dataGridViewCellStyle5.BackColor = SystemColors.Control;
		dataGridViewCellStyle5.Font = new Font(ResourceStrings.afff(), 8.25f);
		dataGridViewCellStyle5.ForeColor = Color.FromArgb(51, 51, 51);
		dataGridViewCellStyle5.SelectionBackColor = SystemColors.Highlight;
		dataGridViewCellStyle5.SelectionForeColor = SystemColors.HighlightText;
		dataGridViewCellStyle5.WrapMode = DataGridViewTriState.True;
		accountGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
		accountGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		accountGrid.Columns.AddRange(logoColumn, accountColumn);
		dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleLeft;
		dataGridViewCellStyle6.BackColor = Color.White;
		dataGridViewCellStyle6.Font = new Font(ResourceStrings.afff(), 8.25f);
		dataGridViewCellStyle6.ForeColor = Color.FromArgb(51, 51, 51);
		dataGridViewCellStyle6.Padding = new Padding(5, 2, 2, 2);
		dataGridViewCellStyle6.SelectionBackColor = SystemColors.Highlight;
		dataGridViewCellStyle6.SelectionForeColor = Color.White;
		dataGridViewCellStyle6.WrapMode = DataGridViewTriState.False;
		accountGrid.DefaultCellStyle = dataGridViewCellStyle6;
		accountGrid.Dock = DockStyle.Fill;
		accountGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
		accountGrid.Location = new Point(0, 0);
		accountGrid.Name = ResourceStrings.affg();
		accountGrid.RowHeadersVisible = false;
		accountGrid.RowHeadersWidth = 82;
		accountGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
		accountGrid.RowTemplate.Height = 40;
		accountGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		accountGrid.Size = new Size(200, 473);
		accountGrid.TabIndex = 16;
		logoColumn.HeaderText = ResourceStrings.afav();
		logoColumn.ImageLayout = DataGridViewImageCellLayout.Zoom;
		logoColumn.MinimumWidth = 10;
		logoColumn.Name = ResourceStrings.afhw();
		logoColumn.Width = 60;
		accountColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		accountColumn.HeaderText = ResourceStrings.afhy();
		accountColumn.MinimumWidth = 10;
		accountColumn.Name = ResourceStrings.aflr();
		toolTip.BackColor = Color.White;
		exportMenu.ImageScalingSize = new Size(20, 20);
		exportMenu.Items.AddRange(new ToolStripItem[4] { exportCsvMenuItem, exportSeparator, exportHtmlMenuItem, exportTextMenuItem });
		exportMenu.Name = ResourceStrings.afft();
		exportMenu.Size = new Size(155, 88);
		exportCsvMenuItem.CheckOnClick = true;
		exportCsvMenuItem.Image = ImageResources.LoadBitmap112();
		exportCsvMenuItem.Name = ResourceStrings.afrf();
		exportCsvMenuItem.Size = new Size(154, 26);
		exportCsvMenuItem.Text = ResourceStrings.afrg();
		exportCsvMenuItem.Click += OnExportCsvClick;
		exportSeparator.Name = ResourceStrings.afrh();
		exportSeparator.Size = new Size(151, 6);
		exportHtmlMenuItem.Image = ImageResources.LoadBitmap113();
		exportHtmlMenuItem.Name = ResourceStrings.afri();
		exportHtmlMenuItem.Size = new Size(154, 26);
		exportHtmlMenuItem.Text = ResourceStrings.afrj();
		exportHtmlMenuItem.Click += OnExportHtmlClick;
		exportTextMenuItem.Image = ImageResources.LoadBitmap113();
		exportTextMenuItem.Name = ResourceStrings.afrk();
		exportTextMenuItem.Size = new Size(154, 26);
		exportTextMenuItem.Text = ResourceStrings.afrl();
		exportTextMenuItem.Click += OnExportTextClick;
		exportOtherMenuItem.Image = ImageResources.LoadBitmap113();
		exportOtherMenuItem.Name = ResourceStrings.afrm();
		exportOtherMenuItem.Size = new Size(154, 26);
		exportOtherMenuItem.Text = ResourceStrings.afrn();
		exportOtherMenuItem.Click += OnExportOtherClick;
		base.AutoScaleDimensions = new SizeF(6f, 12f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.Controls.Add(splitContainer);
		base.Name = ResourceStrings.afro();
		base.Size = new Size(1012, 473);
		tableLayoutPanel.ResumeLayout(performLayout: false);
		((ISupportInitialize)articleGrid).EndInit();
		toolbarPanel.ResumeLayout(performLayout: false);
		toolbarPanel.PerformLayout();
		((ISupportInitialize)countLabel).EndInit();
		((ISupportInitialize)pageLabel).EndInit();
		accountMenu.ResumeLayout(performLayout: false);
		splitContainer.Panel1.ResumeLayout(performLayout: false);
		splitContainer.Panel2.ResumeLayout(performLayout: false);
		((ISupportInitialize)splitContainer).EndInit();
		splitContainer.ResumeLayout(performLayout: false);
		((ISupportInitialize)accountGrid).EndInit();
		exportMenu.ResumeLayout(performLayout: false);
		ResumeLayout(performLayout: false);
	}

	/// <summary>
	/// Called on the UI thread after the account deletion ends, whether or not it failed. It
	/// re-enables the menu item and reloads the settings view when one exists.
	/// </summary>
	private void OnAccountsDeleted()
	{
		deleteAccountMenuItem.Enabled = true;
		mainForm.settingsView?.ReloadRows();
	}

	/// <summary>
	/// Counterpart of OnAccountsDeleted for article deletion.
	/// </summary>
	private void OnArticlesDeleted()
	{
		deleteArticlesMenuItem.Enabled = true;
		mainForm.settingsView?.ReloadRows();
	}
}
