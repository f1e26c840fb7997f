using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using Articles;

namespace App.Networking
{
    /// <summary>
    /// One socket of the proxy, to the client or to a server. Reads and writes go through a TLS
    /// stream once the connection is secured, else straight to the socket.
    /// </summary>
    public abstract class ProxyChannel
    {
        protected Socket socket;

        protected SslStream secureStream;

        protected readonly string name;

        /// <summary>
        /// How many requests this connection has carried.
        /// </summary>
        internal uint ftz;

        protected ProxyChannel(Socket socket, string name)
        {
            this.socket = socket;
            this.name = name;
        }

        /// <summary>
        /// Whether the connection runs over TLS.
        /// </summary>
        internal bool fue()
        {
            return secureStream != null;
        }

        /// <summary>
        /// The TLS version in use, None on a plain connection.
        /// </summary>
        internal SslProtocols fuf()
        {
            return secureStream != null ? secureStream.SslProtocol : SslProtocols.None;
        }

        /// <summary>
        /// Counts one more request on the connection.
        /// </summary>
        internal void fud(long sessionId)
        {
            ftz++;
        }

        /// <summary>
        /// Whether the socket is still connected.
        /// </summary>
        internal bool fud()
        {
            return socket != null && socket.Connected;
        }

        internal int fuh()
        {
            IPEndPoint local = socket != null ? socket.LocalEndPoint as IPEndPoint : null;
            return local != null ? local.Port : 0;
        }

        /// <summary>
        /// The address at the other end.
        /// </summary>
        internal IPAddress fui()
        {
            IPEndPoint remote = socket != null ? socket.RemoteEndPoint as IPEndPoint : null;
            return remote != null ? remote.Address : null;
        }

        internal Socket fuk()
        {
            return socket;
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        internal void ful()
        {
            End();
        }

        public void End()
        {
            try
            {
                if (secureStream != null)
                {
                    secureStream.Close();
                }
                if (socket != null)
                {
                    socket.Shutdown(SocketShutdown.Both);
                    socket.Close();
                }
            }
            catch (Exception)
            {
            }
            secureStream = null;
            socket = null;
        }

        internal int fux(byte[] buffer)
        {
            return fud(buffer);
        }

        /// <summary>
        /// Reads what is there, blocking until at least one byte or the end arrives.
        /// </summary>
        internal int fud(byte[] buffer)
        {
            if (secureStream != null)
            {
                return secureStream.Read(buffer, 0, buffer.Length);
            }
            return socket.Receive(buffer);
        }

        /// <summary>
        /// Sets the receive timeout in milliseconds.
        /// </summary>
        internal void SetReceiveTimeout(int timeout)
        {
            socket.ReceiveTimeout = timeout;
        }

        internal void EndSend(IAsyncResult result)
        {
            socket.EndSend(result);
        }

        public void Send(byte[] data)
        {
            Send(data, 0, data.Length);
        }

        public void Send(byte[] data, int offset, int count)
        {
            if (secureStream != null)
            {
                secureStream.Write(data, offset, count);
                secureStream.Flush();
                return;
            }
            int sent = 0;
            while (sent < count)
            {
                sent += socket.Send(data, offset + sent, count - sent, SocketFlags.None);
            }
        }

        public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags flags, AsyncCallback callback, object state)
        {
            if (secureStream != null)
            {
                return secureStream.BeginRead(buffer, offset, size, callback, state);
            }
            return socket.BeginReceive(buffer, offset, size, flags, callback, state);
        }

        public int EndReceive(IAsyncResult result)
        {
            if (secureStream != null)
            {
                return secureStream.EndRead(result);
            }
            return socket.EndReceive(result);
        }

        internal IAsyncResult fud(byte[] buffer, int offset, int size, SocketFlags flags, AsyncCallback callback, object state)
        {
            return BeginReceive(buffer, offset, size, flags, callback, state);
        }

        internal int fud(IAsyncResult result)
        {
            return EndReceive(result);
        }

        public override string ToString()
        {
            return name + "[" + (socket != null && socket.Connected ? socket.RemoteEndPoint + (fue() ? " secure" : string.Empty) : "closed") + "]";
        }
    }

    /// <summary>
    /// The connection from a client (browser or WeChat) to the proxy (also named LocalConnection).
    /// </summary>
    public class ClientSocket : ProxyChannel
    {
        internal static int FirstReadTimeout = 45000;

        internal static int ReadTimeout = 60000;

        internal static int IdleTimeout = 115000;

        /// <summary>
        /// The largest header block read before the request is refused.
        /// </summary>
        internal static int fur = 1048576;

        internal ClientSocket(Socket socket, string name) : base(socket, name)
        {
        }

        /// <summary>
        /// The first read of a request may wait FirstReadTimeout, later reads ReadTimeout.
        /// </summary>
        internal void SetReadTimeout(bool firstRead)
        {
            if (socket != null)
            {
                socket.ReceiveTimeout = firstRead ? FirstReadTimeout : ReadTimeout;
            }
        }

        /// <summary>
        /// Answers the client's TLS handshake as the server, with the given certificate.
        /// </summary>
        internal bool AuthenticateAsServer(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                return false;
            }
            try
            {
                SslStream stream = new SslStream(new NetworkStream(socket, false), false);
                stream.AuthenticateAsServer(certificate, false, ProxySettings.ClientSslProtocols & ~SslProtocols.Ssl2, false);
                secureStream = stream;
                return true;
            }
            catch (Exception ex)
            {
                AppRuntime.Log.Write("TLS handshake with the client failed: {0}", ByteUtil.DescribeException(ex));
                return false;
            }
        }
    }

    /// <summary>
    /// A connection from the proxy to a server or gateway (also named UpstreamTunnel).
    /// </summary>
    public class ResponseChannel : ProxyChannel
    {
        internal static int ConnectTimeout = -1;

        internal static int ReadTimeout = -1;

        internal static int WriteTimeout = -1;

        internal static int KeepAliveTimeout = -1;

        internal static bool ReuseConnections = true;

        private readonly bool toGateway;

        private string poolKey;

        private mt reusePolicy;

        private bool viaSocks;

        private int ownerProcessId;

        private X509Certificate2 serverCertificate;

        /// <summary>
        /// When the connection was made.
        /// </summary>
        internal DateTime fvy;

        internal ResponseChannel(Socket socket, string name, bool toGateway, string poolKey) : base(socket, name)
        {
            this.toGateway = toGateway;
            this.poolKey = poolKey;
            fvy = DateTime.Now;
        }

        internal string fub
        {
            get { return name; }
        }

        internal mt fwh()
        {
            return reusePolicy;
        }

        internal void fwi(mt policy)
        {
            reusePolicy = policy;
        }

        /// <summary>
        /// Marks the connection as authenticated for one client process, so the pool gives it
        /// back only to that process.
        /// </summary>
        internal void fwi(int processId)
        {
            ownerProcessId = processId;
            if (processId != 0 && !poolKey.StartsWith("pid", StringComparison.Ordinal))
            {
                poolKey = "pid" + processId + "*" + poolKey;
            }
        }

        internal void fwi(bool socks)
        {
            viaSocks = socks;
        }

        /// <summary>
        /// Whether the connection is tied to one client process.
        /// </summary>
        internal bool fwj()
        {
            return ownerProcessId != 0;
        }

        /// <summary>
        /// Whether a client certificate was sent on the connection (never: none is offered).
        /// </summary>
        internal bool fwk()
        {
            return false;
        }

        internal bool fwl()
        {
            return toGateway;
        }

        internal bool fwm()
        {
            return viaSocks;
        }

        /// <summary>
        /// Applies the read and write timeouts.
        /// </summary>
        internal void fwn()
        {
            if (socket == null)
            {
                return;
            }
            if (ReadTimeout >= 0)
            {
                socket.ReceiveTimeout = ReadTimeout;
            }
            if (WriteTimeout >= 0)
            {
                socket.SendTimeout = WriteTimeout;
            }
        }

        /// <summary>
        /// The pool key: the route the connection was made for.
        /// </summary>
        internal string fwo()
        {
            return poolKey;
        }

        /// <summary>
        /// The subject CN of the server's certificate, or null.
        /// </summary>
        internal string fwp()
        {
            return serverCertificate != null ? serverCertificate.GetNameInfo(X509NameType.SimpleName, false) : null;
        }

        /// <summary>
        /// A description of the secured connection.
        /// </summary>
        internal string fws()
        {
            if (secureStream == null)
            {
                return string.Empty;
            }
            return string.Format("{0} {1} {2}", secureStream.SslProtocol, serverCertificate != null ? serverCertificate.Subject : string.Empty, fwt());
        }

        /// <summary>
        /// The negotiated cipher.
        /// </summary>
        internal string fwt()
        {
            if (secureStream == null)
            {
                return string.Empty;
            }
            return string.Format("{0} {1}", secureStream.CipherAlgorithm, secureStream.CipherStrength);
        }

        /// <summary>
        /// Makes the TLS handshake with the server as the client. The server's certificate is
        /// checked as the system checks it; CertificateProvider.AcceptServerCertificate decides on
        /// errors.
        /// </summary>
        internal bool fwi(ProxySession session, string host, string clientCertificate, SslProtocols protocols, ref int handshakeMilliseconds)
        {
            if (secureStream != null)
            {
                return true;
            }
            DateTime start = DateTime.Now;
            try
            {
                SslStream stream = new SslStream(new NetworkStream(socket, false), false, delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
                {
                    return CertificateProvider.AcceptServerCertificate(session, host, certificate, chain, errors);
                });
                if (protocols == SslProtocols.None)
                {
                    protocols = ProxySettings.ServerSslProtocols;
                }
                stream.AuthenticateAsClient(host, null, protocols, false);
                secureStream = stream;
                if (stream.RemoteCertificate != null)
                {
                    serverCertificate = new X509Certificate2(stream.RemoteCertificate);
                }
                return true;
            }
            catch (Exception ex)
            {
                session.gep = System.Text.Encoding.UTF8.GetBytes(ByteUtil.DescribeException(ex));
                return false;
            }
            finally
            {
                handshakeMilliseconds = (int)(DateTime.Now - start).TotalMilliseconds;
            }
        }
    }

    /// <summary>
    /// An accepted client socket waiting for its session.
    /// </summary>
    public class ClientConnection
    {
        internal readonly Socket Socket;

        internal readonly X509Certificate2 Certificate;

        internal ClientConnection(Socket socket, X509Certificate2 certificate)
        {
            Socket = socket;
            Certificate = certificate;
        }
    }
}
