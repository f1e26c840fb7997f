using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App2;
using Articles;
using Brisato.Entities;
using Login;
using Xunit;

namespace Articles.Tests
{
    [Collection("Database.RootDirectory")]
    public class ArticleViewsTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "articles-views-" + Guid.NewGuid().ToString("N"));
        private readonly string previousRoot = Database.RootDirectory;
        private readonly string previousFormat = Brisato.Settings.Default.FilenameFormate;

        public ArticleViewsTests()
        {
            Directory.CreateDirectory(root);
            Database.RootDirectory = root;
            Database.Initialize();
        }

        public void Dispose()
        {
            Brisato.Settings.Default.FilenameFormate = previousFormat;
            Database.RootDirectory = previousRoot;
            Directory.Delete(root, true);
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Runs action and pumps messages until done, answering OK to every modal dialog shown
        /// meanwhile; returns their captions.
        /// </summary>
        private static List<string> AcceptDialogsWhile(Action action, Func<bool> done)
        {
            List<string> shown = new List<string>();
            using (Timer accept = new Timer { Interval = 100 })
            {
                accept.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        shown.Add(box.Text);
                        box.DialogResult = DialogResult.OK;
                    }
                };
                accept.Start();
                action();
                for (int i = 0; i < 250 && !done(); i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
            }
            return shown;
        }

        [Fact]
        public void FileNameFormatPagePreviewsTwoTokensAndSaveStoresTheFormat()
        {
            using (Form form = new Form())
            {
                FileNameFormatControl page = new FileNameFormatControl();
                form.Controls.Add(page);
                form.Show();
                TextBox format = Field<TextBox>(page, "txtFilenameFormate");
                Button save = Field<Button>(page, "buttonFilenameFormateSave");

                format.Text = "";
                format.ContextMenuStrip.Items[1].PerformClick();
                format.AppendText(" - ");
                format.ContextMenuStrip.Items[0].PerformClick();
                save.PerformClick();

                Assert.Equal(ResourceStrings.PreviewSender() + " - " + ResourceStrings.PreviewTitle() + ".html", Field<Label>(page, "lblFilenameFormatePreview").Text);
                Assert.Equal("{account} - {title}", Brisato.Settings.Default.FilenameFormate);
                Assert.False(save.Enabled);
            }
        }

        [Fact]
        public void ExportFileNameFollowsTheFormatWithTheTitlesFirstLineCleaned()
        {
            using (MainForm mainForm = new MainForm())
            {
                ArticleListControl2 view = mainForm.historyView;
                Brisato.Settings.Default.FilenameFormate = "{account} - {title}";
                ArticleContent content = new ArticleContent { account = "acc", title = "a/b\nsecond line", publicTime = DateTime.Now };

                string name = (string)typeof(ArticleListControl2).GetMethod("BuildFileName", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { content });

                Assert.Equal("acc - a" + TextUtilities.SanitizeFileName("/") + "b", name);
                Assert.DoesNotContain("/", name);
            }
        }

        [Fact]
        public void CrawlMenuOfAnAccountQueuesItsListJobOnTheTaskPage()
        {
            using (MainForm mainForm = new MainForm())
            {
                mainForm.historyView.AddAccountRowAsync(new Gzh { id = 1, biz = "b1", account = "acc", logo = "" });

                Field<ToolStripMenuItem>(mainForm.historyView, "crawlMenuItem").PerformClick();

                CrawlSettings queued = TaskPageTests.Tasks(mainForm).Single().Settings;
                Assert.Equal(new object[] { "acc", true, false, false, CodeKind.Default }, new object[] { queued.OutputPath, queued.ShowVideos, queued.ShowAudio, queued.ShowLinks, queued.Filter });

                // A name-only row has no account, so the menu queues nothing for the one before it.
                mainForm.historyView.AddAccountNames(new List<string> { "other" });
                Field<DataGridView>(mainForm.historyView, "accountGrid").Rows[1].Selected = true;
                Field<ToolStripMenuItem>(mainForm.historyView, "crawlMenuItem").PerformClick();

                Assert.Single(TaskPageTests.Tasks(mainForm));
            }
        }

        [Fact]
        public void DeletingAnAccountRemovesItsRowFromTheMainFileAndTheGrid()
        {
            DataStore main = new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance);
            Gzh gzh = new Gzh { biz = "b1", account = "acc", logo = "", lastUpdate = DateTime.Now };
            main.Insert(gzh);
            using (MainForm mainForm = new MainForm())
            {
                ArticleListControl2 view = mainForm.historyView;
                view.AddAccountRowAsync(gzh);
                DataGridView accounts = Field<DataGridView>(view, "accountGrid");
                accounts.Rows[0].Selected = true;
                ToolStripMenuItem delete = Field<ToolStripMenuItem>(view, "deleteAccountMenuItem");

                List<string> shown = AcceptDialogsWhile(delegate { delete.PerformClick(); }, () => delete.Enabled);

                Assert.Equal(new[] { ResourceStrings.afin() }, shown);
                Assert.Equal(0, main.ExecuteScalar<int>("SELECT COUNT(*) FROM Gzh"));
                Assert.Equal(0, accounts.Rows.Count);

                view.AddAccountRowAsync(gzh);
                Assert.Equal(1, accounts.Rows.Count);
            }
        }

        [Fact]
        public void CsvExportOfAnAccountWithoutArticlesGivesItsMessageAndWritesNoFile()
        {
            using (MainForm mainForm = new MainForm())
            {
                ArticleListControl2 view = mainForm.historyView;
                view.AddAccountRowAsync(new Gzh { id = 1, biz = "b1", account = "acc", logo = "" });
                Control export = Field<Control>(view, "exportButton");

                List<string> shown = AcceptDialogsWhile(delegate { Field<ToolStripMenuItem>(view, "exportCsvMenuItem").PerformClick(); }, () => export.Enabled);

                Assert.Equal(new[] { ResourceStrings.afez() }, shown);
                Assert.Empty(Directory.GetFiles(Database.AuxDatabasePath, "*", SearchOption.AllDirectories));
            }
        }
    }
}
