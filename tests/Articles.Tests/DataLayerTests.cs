using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Articles;
using Brisato.Entities;
using Login;
using Xunit;

namespace Articles.Tests
{
    // Database.RootDirectory is shared by every test that touches files or settings.
    [Collection("Database.RootDirectory")]
    public class DataLayerTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "articles-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string previousRoot = Database.RootDirectory;

        public DataLayerTests()
        {
            Directory.CreateDirectory(root);
            Database.RootDirectory = root;
        }

        public void Dispose()
        {
            Database.RootDirectory = previousRoot;
            Directory.Delete(root, true);
        }

        [Fact]
        public void InitializeMakesBothFilesWithTheirTablesAndKeepsRowsOnASecondRun()
        {
            Database.Initialize();

            DataStore main = new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance);
            DataStore log = new DataStore(Database.LogConnectionString(), SQLiteFactory.Instance);
            Assert.Equal(new[] { "Article", "Gzh" }, main.GetTableNames().OrderBy(n => n));
            Assert.Equal(new[] { "ArticleContent" }, log.GetTableNames());
            main.Insert(new Gzh { biz = "b1", account = "one", logo = "", lastUpdate = DateTime.Now });
            log.Insert(new ArticleContent { id = 7, biz = "b1", account = "one", title = "t", content = "<p>x</p>", publicTime = DateTime.Now, insertTime = DateTime.Now });

            Database.Initialize();

            Assert.Equal("one", main.Fetch<Gzh>("SELECT * FROM Gzh").Single().account);
            Assert.Equal("<p>x</p>", log.Query<ArticleContent>("SELECT * FROM ArticleContent WHERE id=@0", 7).Single().content);
        }

        [Fact]
        public void DataStoreInsertsPagesUpdatesNamedColumnsAndDeletesBySql()
        {
            Database.Initialize();
            DataStore store = new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance);
            var start = new DateTime(2024, 1, 1, 8, 0, 0);
            for (int i = 0; i < 5; i++)
            {
                var article = new Article { biz = i < 4 ? "b1" : "b2", account = "one", messageId = 100 + i, title = "t" + i, publicTime = start.AddDays(i), read_num = i };
                store.Insert(article);
                Assert.Equal(i + 1, article.id);
            }

            var page = store.Page<Article>(2, 3, "SELECT * FROM Article WHERE biz=@0 ORDER BY publicTime DESC", "b1");
            Assert.Equal(4, page.acvq());
            Assert.Equal(2, page.acvo());
            Assert.Equal(new[] { "t0" }, page.acvs().Select(a => a.title));
            Assert.Equal(start, page.acvs()[0].publicTime);

            Article changed = store.Query<Article>("SELECT * FROM Article WHERE id=@0", 2).Single();
            changed.read_num = 500;
            changed.read_crawled = true;
            changed.title = "not written";
            Assert.Equal(1, store.Update(changed, new[] { "read_num", "read_crawled" }));
            Article stored = store.Fetch<Article>("SELECT * FROM Article WHERE id=@0", 2).Single();
            Assert.Equal(500, stored.read_num);
            Assert.True(stored.read_crawled);
            Assert.Equal("t1", stored.title);

            Assert.Equal(4, store.Delete<Article>("WHERE biz=@0", "b1"));
            Assert.Equal(1, store.ExecuteScalar<int>("SELECT COUNT(*) FROM Article"));
        }

        [Fact]
        public void SettingsSavedAndLoadedAgainKeepTheirValues()
        {
            Database.Initialize();
            var settings = new Brisato.Settings { UserName = "user", Password = "secret", FilenameFormate = "{title}", AutoOpenDirAfterExport = false, TimeoutPage = 12, LicenseServerUrl = "http://127.0.0.1:1/" };
            settings.Save();

            Brisato.Settings loaded = Brisato.Settings.Load();

            Assert.Equal(new object[] { "user", "secret", "{title}", false, 12, "http://127.0.0.1:1/" },
                new object[] { loaded.UserName, loaded.Password, loaded.FilenameFormate, loaded.AutoOpenDirAfterExport, loaded.TimeoutPage, loaded.LicenseServerUrl });
        }
    }
}
