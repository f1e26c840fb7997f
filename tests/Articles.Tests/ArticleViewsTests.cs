using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using App2;
using Articles;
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
    }
}
