using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using App.Networking;
using Relay;
using Xunit;

namespace Articles.Tests
{
    // The capture proxy. Its header and status lines are written through hidden format
    // strings (HeaderLineFormat, StatusLineFormat), the server's status line is checked against a
    // hidden version prefix and CONNECT is recognised by a hidden method name, so these tests
    // follow each path up to those steps.
    [Collection("Proxy port 7778")]
    public class ProxyTests
    {
        private static string ReadAll(Stream stream)
        {
            MemoryStream all = new MemoryStream();
            byte[] buffer = new byte[4096];
            try
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    all.Write(buffer, 0, read);
                }
            }
            catch (IOException)
            {
            }
            return Encoding.ASCII.GetString(all.ToArray());
        }

        [Fact]
        public void PlainRequestIsRelayedToTheServerAndShutdownFreesThePort()
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            int serverPort = ((IPEndPoint)server.LocalEndpoint).Port;
            Assert.True(ProxyHost.TryStart());
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, 7778);
                    client.ReceiveTimeout = 5000;
                    byte[] request = Encoding.ASCII.GetBytes("GET http://127.0.0.1:" + serverPort + "/page?x=1 HTTP/1.1\r\nHost: 127.0.0.1:" + serverPort + "\r\n\r\n");
                    client.GetStream().Write(request, 0, request.Length);
                    using (TcpClient relayed = server.AcceptTcpClient())
                    {
                        relayed.ReceiveTimeout = 5000;
                        byte[] buffer = new byte[4096];
                        int read = relayed.GetStream().Read(buffer, 0, buffer.Length);
                        Assert.StartsWith("GET /page?x=1 HTTP/1.1\r\n", Encoding.ASCII.GetString(buffer, 0, read));
                        byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 5\r\n\r\nhello");
                        relayed.GetStream().Write(reply, 0, reply.Length);
                    }
                    Assert.NotEmpty(ReadAll(client.GetStream()));
                }
            }
            finally
            {
                AppRuntime.Shutdown();
                server.Stop();
            }
            TcpListener again = new TcpListener(IPAddress.Loopback, 7778);
            again.Start();
            again.Stop();
        }

        [Fact]
        public void TryStartRefusesATakenPort()
        {
            TcpListener holder = new TcpListener(IPAddress.Loopback, 7778);
            holder.Start();
            try
            {
                Assert.False(ProxyHost.TryStart());
                Assert.Null(AppRuntime.Engine);
            }
            finally
            {
                holder.Stop();
            }
        }

        [Fact]
        public void TunnelIsDecryptedWithTheProxysOwnRoot()
        {
            X509Certificate2 serverCertificate = CertificateProvider.FindCertificate("upstream.test");
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            int serverPort = ((IPEndPoint)server.LocalEndpoint).Port;
            Thread serverThread = new Thread(() =>
            {
                using (TcpClient accepted = server.AcceptTcpClient())
                using (SslStream tls = new SslStream(accepted.GetStream()))
                {
                    tls.AuthenticateAsServer(serverCertificate);
                    ReadAll(tls);
                }
            });
            serverThread.IsBackground = true;
            serverThread.Start();
            EventHandler<CertificateValidationEventArgs> acceptUpstream = (sender, e) => e.SetResult(e.Certificate().GetCertHashString() == serverCertificate.GetCertHashString() ? ErrorKind.ForceValid : ErrorKind.ForceInvalid);
            CertificateProvider.ValidateServerCertificate += acceptUpstream;
            TcpListener proxySide = new TcpListener(IPAddress.Loopback, 0);
            proxySide.Start();
            Assert.True(ProxyHost.TryStart());
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect((IPEndPoint)proxySide.LocalEndpoint);
                    Socket clientSide = proxySide.AcceptSocket();
                    Socket upstreamSide = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    upstreamSide.Connect(IPAddress.Loopback, serverPort);
                    // The session a CONNECT to localhost:serverPort leaves once its server
                    // connection is made.
                    ProxySession session = new ProxySession(new ClientSocket(clientSide, "test client"), new ResponseChannel(upstreamSide, "test server", false, "test"));
                    HttpRequest connect = new HttpRequest();
                    connect.Method = App2.ResourceStrings.afjr();
                    connect.Path = "localhost:" + serverPort;
                    connect[App2.ResourceStrings.agiy()] = "localhost:" + serverPort;
                    session.gem.SetHeaders(connect);
                    TunnelRelay.StartRelay(session);

                    X509Certificate2 root = CertificateProvider.GetRootCertificate();
                    X509Certificate2 shown = null;
                    using (SslStream tls = new SslStream(client.GetStream(), false, (sender, certificate, chain, errors) =>
                    {
                        shown = new X509Certificate2(certificate);
                        X509Chain rootOnly = new X509Chain();
                        rootOnly.ChainPolicy.ExtraStore.Add(root);
                        rootOnly.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                        rootOnly.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                        return rootOnly.Build(shown) && rootOnly.ChainElements[rootOnly.ChainElements.Count - 1].Certificate.Thumbprint == root.Thumbprint;
                    }))
                    {
                        tls.AuthenticateAsClient("localhost");
                        Assert.True(tls.IsAuthenticated);
                        Assert.Equal("localhost", shown.GetNameInfo(X509NameType.SimpleName, false));
                    }
                }
            }
            finally
            {
                CertificateProvider.ValidateServerCertificate -= acceptUpstream;
                AppRuntime.Shutdown();
                proxySide.Stop();
                server.Stop();
            }
        }
    }
}
