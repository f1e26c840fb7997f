using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using Articles;
using LicenseServer;
using Login;
using Xunit;

namespace Articles.Tests
{
    [Collection("Database.RootDirectory")]
    public class LicenceTests
    {
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static void PointAt(int port)
        {
            Brisato.Settings.Default.LicenseServerUrl = "http://127.0.0.1:" + port + "/";
        }

        [Fact]
        public void TheStandInRefusesActivationAndTheLicenceStaysInTrial()
        {
            int port = FreePort();
            PointAt(port);
            var server = new RefusingLicenseServer(port);
            server.Start();
            try
            {
                LicenseManager.Instance.LicenseKey = "user";
                LicenseManager.Instance.ProductCode = "password";

                Assert.False(LicenseManager.Instance.TryActivate(out string answer));
                Assert.StartsWith("refused", answer);
                Assert.True(LicenseManager.Instance.IsTrial);
                Assert.Equal(2, LicenseManager.Instance.tracker.AccountLimit());
                Assert.InRange(Utilities2.TimeUtil.GetTrustedNow(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public async Task WithNoLicenceServerAnsweringActivationFailsInTimeAndThereIsNoTrustedTime()
        {
            int port = FreePort();
            PointAt(port);
            // Takes connections but never answers, as a hung server would.
            var silent = new TcpListener(IPAddress.Loopback, port);
            silent.Start();
            try
            {
                Task<bool> activation = Task.Run(() => LicenseManager.Instance.TryActivate(out string answer));
                Assert.Same(activation, await Task.WhenAny(activation, Task.Delay(TimeSpan.FromSeconds(20))));
                Assert.False(await activation);
                Assert.True(LicenseManager.Instance.IsTrial);
            }
            finally
            {
                silent.Stop();
            }
            Assert.Equal(DateTime.MinValue, Utilities2.TimeUtil.GetTrustedNow());
        }

        [Fact]
        public void LoginFormOpensAndARefusedLoginKeepsItOpenWithoutStoringTheCredentials()
        {
            int port = FreePort();
            PointAt(port);
            Brisato.Settings.Default.UserName = string.Empty;
            var server = new RefusingLicenseServer(port);
            server.Start();
            try
            {
                using (var form = new LoginForm())
                {
                    form.Show();
                    Assert.True(form.Visible);
                    TextBox[] boxes = form.Controls.OfType<TextBox>().ToArray();
                    boxes[0].Text = "user";
                    boxes[1].Text = "password";
                    Button ok = (Button)form.AcceptButton;
                    ok.PerformClick();
                    DateTime giveUp = DateTime.Now.AddSeconds(20);
                    while (!ok.Enabled && DateTime.Now < giveUp)
                    {
                        Application.DoEvents();
                    }

                    Assert.True(ok.Enabled);
                    Assert.True(form.Visible);
                    Assert.NotEqual(DialogResult.OK, form.DialogResult);
                    Assert.Equal(string.Empty, Brisato.Settings.Default.UserName);
                }
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
