extern alias weixin;

using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using App.Layouts;
using App.Networking;
using Brisato;
using Brisato.Entities;
using Exporting;
using Login;
using Xunit;

namespace Articles.Tests
{
    [Collection("Database.RootDirectory")]
    public class TaskPageTests
    {
        private const string Biz = "MzA4NjAwMDAwMQ==";

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        // The jobs queued on the task page.
        internal static List<ChatControl.CrawlTask> Tasks(MainForm form)
        {
            return Field<List<ChatControl.CrawlTask>>(form.ChatView, "tasks");
        }

        // MainForm as Program.Main makes it: the splash first, then the form, shown until its timer
        // has started the task page.
        private static MainForm OpenMainForm(string root)
        {
            Database.RootDirectory = root;
            Program.SplashForm = new SplashScreen();
            Program.SplashForm.Show();
            MainForm form = new MainForm();
            form.Show();
            WaitFor(() => AppRuntime.Engine != null || Field<Timer>(form, "trialTimer").Enabled == false, 10);
            return form;
        }

        private static void WaitFor(Func<bool> done, int seconds)
        {
            DateTime giveUp = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < giveUp)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        private static string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "articles-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            return root;
        }

        private static void Import(MainForm form, string names)
        {
            AccountImportForm page = form.ContactsView;
            Field<CheckBox>(page, "serviceCheckBox").Checked = false;
            Field<CheckBox>(page, "subscriptionCheckBox").Checked = true;
            Field<CheckIndicatorHost>(page, "allIndicator").Checked(true);
            Field<CueTextBox>(page, "accountsTextBox").Text = names;
            typeof(AccountImportForm).GetMethod("OnImportClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void MainFormOpensOnTheTaskPageKeepsToTheTrialLimitAndOnExitSavesAndStopsTheProxy()
        {
            string before = Database.RootDirectory;
            string root = NewRoot();
            MainForm form = OpenMainForm(root);
            try
            {
                Assert.True(form.ChatView.Visible && form.ChatView.Parent != null);
                Assert.NotNull(form.historyView);
                Assert.NotNull(form.settingsView);
                Assert.Equal(2, Directory.GetFiles(Path.GetDirectoryName(new SQLiteConnectionStringBuilder(Database.MainConnectionString()).DataSource), "*.db").Length);

                Import(form, "one\ntwo\nthree");
                Assert.Empty(Tasks(form));

                Import(form, "one\ntwo");
                Assert.Equal(new[] { "one", "two" }, Tasks(form).Select(t => t.Settings.OutputPath));
                Assert.All(Tasks(form), t => Assert.Equal(ChatControl.StateWaiting, t.State));

                Assert.NotNull(AppRuntime.Engine);
                form.Close();
                Assert.Null(AppRuntime.Engine);
                Assert.Single(Directory.GetFiles(Database.AppDirectory(), "Settings*"));
            }
            finally
            {
                form.Close();
                form.Dispose();
                Database.RootDirectory = before;
            }
        }

        [Fact]
        public void CapturedHistoryPageStoresTheAccountAndRunsItsWaitingJob()
        {
            string before = Database.RootDirectory;
            string root = NewRoot();
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new weixin::WeixinServer.WeixinServer(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt")));
            server.Start(port);
            Settings.Default.WeixinServerUrl = "http://127.0.0.1:" + port;
            MainForm form = OpenMainForm(root);
            try
            {
                Assert.NotNull(AppRuntime.Engine);
                Import(form, "Sample Weekly");
                DataStore store = new DataStore(Database.MainConnectionString(), SQLiteFactory.Instance);

                Send("http://mp.weixin.qq.com/mp/profile_ext?action=getmsg&__biz=" + Biz + "&uin=MTIz&key=k3y-5a11-01&pass_ticket=cHQ0", "wap_sid2=CPrm");
                Send("http://mp.weixin.qq.com/mp/profile_ext?action=home&__biz=" + Biz + "&uin=MTIz&key=k3y-5a11-01", "wap_sid2=CPrm");
                WaitFor(() => false, 2);
                Assert.Empty(store.Fetch<Gzh>("SELECT * FROM Gzh"));
                Assert.Equal(ChatControl.StateWaiting, Tasks(form).Single().State);

                Send("http://mp.weixin.qq.com/mp/profile_ext?action=home&__biz=" + Biz + "&uin=MTIz&key=k3y-5a11-01&pass_ticket=cHQ0", "pgv_pvid=1; wap_sid2=CPrm");
                WaitFor(() => Tasks(form).Single().State == ChatControl.StateDone, 60);

                Gzh gzh = store.Fetch<Gzh>("SELECT * FROM Gzh").Single();
                Assert.Equal(new[] { Biz, "Sample Weekly" }, new[] { gzh.biz, gzh.account });
                DataGridView accountGrid = Field<DataGridView>(form.historyView, "accountGrid");
                Assert.Contains(accountGrid.Rows.Cast<DataGridViewRow>(), row => (string)row.Cells[1].Value == "Sample Weekly");
                Assert.Equal(8, store.ExecuteScalar<long>("SELECT COUNT(*) FROM Article WHERE biz=@0", Biz));
            }
            finally
            {
                form.Close();
                form.Dispose();
                server.Stop();
                Settings.Default.WeixinServerUrl = string.Empty;
                Database.RootDirectory = before;
            }
        }

        // Plays the WeChat client: a request sent through the capture proxy. Its answer does not
        // matter here.
        private static void Send(string url, string cookie)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Proxy = new WebProxy("127.0.0.1", 7778);
            request.Headers[HttpRequestHeader.Cookie] = cookie;
            request.Timeout = 5000;
            try
            {
                request.GetResponse().Close();
            }
            catch (WebException)
            {
            }
        }
    }
}
