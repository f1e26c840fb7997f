// The stand-in carries its own copy of the hidden strings, so it is referenced under an alias.
extern alias weixin;

using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Articles;
using Brisato;
using Brisato.Entities;
using Login;
using Relay;
using Xunit;

namespace Articles.Tests
{
    // Database.RootDirectory and Settings.Default are shared by every test that touches files or settings.
    [Collection("Database.RootDirectory")]
    public class CrawlTests
    {
        private const string Biz = "MzA4NjAwMDAwMQ==";
        private const string AccountName = "Sample Weekly";

        /// <summary>
        /// Starts the WeChat stand-in on a free loopback port with its own data file and points
        /// the crawl at it.
        /// </summary>
        private static weixin::WeixinServer.WeixinServer StartStandIn()
        {
            string root = Path.Combine(Path.GetTempPath(), "articles-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Database.RootDirectory = root;
            Database.Initialize();
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new weixin::WeixinServer.WeixinServer(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt")));
            server.Start(port);
            Settings.Default.WeixinServerUrl = "http://127.0.0.1:" + port;
            return server;
        }

        // The session as the history page's request carries it.
        private static WeixinSession Session(string key)
        {
            return new WeixinSession("https://mp.weixin.qq.com/mp/profile_ext?action=home&__biz=" + Biz + "&scene=124&uin=MTIzNDU2Nzg5&key=" + key + "&devicetype=iOS12.2&version=17000c2b&lang=zh_CN&pass_ticket=cHQ0&wx_header=1#wechat_redirect")
            {
                wap_sid2 = "CPrmpPkBEog",
                gzh = AccountName,
                appmsg_token = "1040_token"
            };
        }

        // A job of one kind, as the import page makes it.
        private static CrawlSettings Kind(bool list, bool reads)
        {
            CrawlSettings settings = new CrawlSettings();
            settings.OutputPath = AccountName;
            settings.ShowLinks(reads); settings.ShowAudio(false); settings.ShowVideos(list);
            settings.Filter(CodeKind.All);
            return settings;
        }

        // The task page runs each job on a worker thread; Start returns when the job is done.
        private static List<string> Run(ArticleCrawlJob job)
        {
            var events = new List<string>();
            job.OnFinished = (s, message) => events.Add("finished " + message);
            job.OnSessionExpired = (s, session) => events.Add("expired");
            job.OnAccountInvalid = (s, session) => events.Add("invalid");
            Thread worker = new Thread(job.Start);
            worker.Start();
            Assert.True(worker.Join(TimeSpan.FromSeconds(60)), "the crawl job did not end");
            return events;
        }

        [Fact]
        public void ListJobStoresBothPagesOnceAndReadCountJobFillsTheirCounts()
        {
            string root = Database.RootDirectory;
            weixin::WeixinServer.WeixinServer server = StartStandIn();
            try
            {
                DataStore store = new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance);

                Assert.Empty(Run(new ArticleCrawlJob(Kind(true, false), Session("k3y-5a11-01"))));
                List<Article> rows = store.Fetch<Article>("SELECT * FROM Article ORDER BY publicTime DESC, idx");
                // Six messages in pages of five: the second page holds the oldest message.
                Assert.Equal(new[] { "Week in review", "Letters", "Notes on tea", "Reading list", "Bread at home", "Winter walks", "New year notes", "A short follow-up" }, rows.Select(a => a.title));
                Assert.All(rows, a => Assert.Equal(AccountName, a.account));
                Assert.Equal(2650000101L, rows.Last().messageId);
                Assert.Equal(2, rows.Last().idx);
                Assert.Equal(new DateTime(2024, 1, 1), rows.Last().publicTime.ToUniversalTime().Date);

                Run(new ArticleCrawlJob(Kind(true, false), Session("k3y-5a11-01")));
                Assert.Equal(8, store.ExecuteScalar<long>("SELECT COUNT(*) FROM Article"));

                Assert.Empty(Run(new ArticleCrawlJob(Kind(false, true), Session("k3y-5a11-01"))));
                Article bread = store.Fetch<Article>("SELECT * FROM Article WHERE title=@0", "Bread at home").Single();
                Assert.Equal(new[] { 310, 12, 8, 4 }, new[] { bread.read_num, bread.like_num, bread.share_num, bread.collect_num });
                Assert.All(store.Fetch<Article>("SELECT * FROM Article"), a => Assert.True(a.read_crawled && a.read_num > 0));
            }
            finally
            {
                server.Stop();
                Settings.Default.WeixinServerUrl = string.Empty;
                Database.RootDirectory = root;
            }
        }

        [Fact]
        public void ListJobThatAlsoAsksForBodiesStoresEachBodyInTheSecondFile()
        {
            string root = Database.RootDirectory;
            weixin::WeixinServer.WeixinServer server = StartStandIn();
            try
            {
                CrawlSettings settings = Kind(true, false);
                settings.ShowAudio(true);
                Run(new ArticleCrawlJob(settings, Session("k3y-5a11-01")));

                DataStore contents = new DataStore(Database.LogConnectionString(), SQLiteFactory.Instance);
                Assert.Equal(8, contents.ExecuteScalar<long>("SELECT COUNT(*) FROM ArticleContent"));
                ArticleContent bread = contents.Fetch<ArticleContent>("SELECT * FROM ArticleContent WHERE title=@0", "Bread at home").Single();
                Assert.Equal("<p>Flour, water, salt, yeast.</p>", bread.content);
                DataStore store = new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance);
                Assert.All(store.Fetch<Article>("SELECT * FROM Article"), a => Assert.True(a.content_crawled));
            }
            finally
            {
                server.Stop();
                Settings.Default.WeixinServerUrl = string.Empty;
                Database.RootDirectory = root;
            }
        }

        [Fact]
        public void DateRangeListJobPagesBackToTheStartDateAndStopsThere()
        {
            string root = Database.RootDirectory;
            weixin::WeixinServer.WeixinServer server = StartStandIn();
            try
            {
                DataStore store = new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance);
                CrawlSettings settings = Kind(true, false);
                settings.Filter(CodeKind.DateRange);

                // The first page reaches back to 2 January, before the start: no second page.
                settings.StartDate = new DateTime(2024, 1, 3);
                settings.EndDate = new DateTime(2024, 1, 6);
                Run(new ArticleCrawlJob(settings, Session("k3y-5a11-01")));
                Assert.Equal(6, store.ExecuteScalar<long>("SELECT COUNT(*) FROM Article"));

                // A range older than the first page is reached on the second.
                settings.StartDate = new DateTime(2024, 1, 1);
                settings.EndDate = new DateTime(2024, 1, 2);
                Run(new ArticleCrawlJob(settings, Session("k3y-5a11-01")));
                Assert.Equal(8, store.ExecuteScalar<long>("SELECT COUNT(*) FROM Article"));
            }
            finally
            {
                server.Stop();
                Settings.Default.WeixinServerUrl = string.Empty;
                Database.RootDirectory = root;
            }
        }

        [Fact]
        public void UnknownSessionCallsOnSessionExpired()
        {
            string root = Database.RootDirectory;
            weixin::WeixinServer.WeixinServer server = StartStandIn();
            try
            {
                Assert.Equal(new[] { "expired" }, Run(new ArticleCrawlJob(Kind(true, false), Session("not-a-session"))));
                Assert.Equal(0, new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance).ExecuteScalar<long>("SELECT COUNT(*) FROM Article"));
            }
            finally
            {
                server.Stop();
                Settings.Default.WeixinServerUrl = string.Empty;
                Database.RootDirectory = root;
            }
        }
    }
}
