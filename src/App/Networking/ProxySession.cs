using System;
using System.Collections.Specialized;
using System.Text;
using System.Threading;
using Articles;
using Relay;
using ResourceStrings = App2.ResourceStrings;

namespace App.Networking
{
    /// <summary>
    /// A session's state change, given to AddStateChangedHandler listeners.
    /// </summary>
    public class SessionStateArgs : EventArgs
    {
        public readonly IndexKind OldState;

        public readonly IndexKind State;

        internal SessionStateArgs(IndexKind oldState, IndexKind newState)
        {
            OldState = oldState;
            State = newState;
        }
    }

    /// <summary>
    /// One request and its response through the proxy (also named RequestContext): reads the
    /// request from the client connection, connects to the server (or gateway), relays the
    /// request and the response, and on a kept-alive client connection hands over to the next
    /// session. CONNECT requests become tunnels (TunnelRelay decrypts, RelaySession passes bytes).
    /// </summary>
    public class ProxySession
    {
        private static int lastId;

        /// <summary>
        /// The session number, given once the request headers are read.
        /// </summary>
        public int aqht;

        public ClientRequest gem;

        public HttpTransfer gel;

        public StringDictionary gen = new StringDictionary();

        public LookupTiming gee = new LookupTiming();

        public IStreamReader gdy;

        /// <summary>
        /// Whether the response is read in full before it goes to the client.
        /// </summary>
        public bool ged = true;

        public byte[] geo = ByteUtil.EmptyBytes;

        public byte[] gep = ByteUtil.EmptyBytes;

        /// <summary>
        /// The server address the request went to.
        /// </summary>
        public string ges;

        /// <summary>
        /// Whether the upstream gateway is bypassed.
        /// </summary>
        public bool aqhk;

        /// <summary>
        /// The process of the client (0: unknown).
        /// </summary>
        public int aqhh;

        internal bool PoisonClientPipe;

        internal bool PoisonServerPipe;

        private ExtendedFlags flags;

        private IndexKind state;

        private bool isTunnel;

        private EventHandler<SessionStateArgs> stateChanged;

        private EventHandler<SessionStateArgs> completed;

        /// <summary>
        /// A session on a client connection; server is set when the session continues on an
        /// already connected (and secured) server connection.
        /// </summary>
        public ProxySession(ClientSocket client, ResponseChannel server)
        {
            gem = new ClientRequest(this);
            gem.ClientConnection = client;
            gel = new HttpTransfer(this);
            gel.Channel = server;
        }

        /// <summary>
        /// A request made by the program itself, sent with Start.
        /// </summary>
        public ProxySession(HttpRequest request, byte[] body)
        {
            gem = new ClientRequest(this);
            gem.SetHeaders(request);
            gel = new HttpTransfer(this);
            geo = body ?? ByteUtil.EmptyBytes;
            gfe(ExtendedFlags.RequestGeneratedLocally, true);
            isTunnel = gfe(ResourceStrings.afjr());
        }

        public int Id
        {
            get { return aqht; }
        }

        public ClientRequest Request
        {
            get { return gem; }
        }

        public HttpTransfer Response
        {
            get { return gel; }
        }

        public StringDictionary Flags
        {
            get { return gen; }
        }

        public LookupTiming Timers
        {
            get { return gee; }
        }

        public IStreamReader Tunnel
        {
            get { return gdy; }
            set { gdy = value; }
        }

        public IndexKind aqhm
        {
            get
            {
                return state;
            }
            set
            {
                IndexKind old = state;
                state = value;
                EventHandler<SessionStateArgs> handler = stateChanged;
                if (old != value && handler != null)
                {
                    handler(this, new SessionStateArgs(old, value));
                }
            }
        }

        /// <summary>
        /// The request body.
        /// </summary>
        public byte[] aqhc
        {
            get { return geo; }
            set { geo = value ?? ByteUtil.EmptyBytes; }
        }

        public string aqhd
        {
            get { return HasRequest ? gem.GetHeaders().Method : string.Empty; }
        }

        public bool aqhf
        {
            get { return HasRequest && PatternMatcher.gqr(gem.GetHeaders().Scheme, ResourceStrings.agkk()); }
        }

        public bool aqhg
        {
            get { return HasRequest && PatternMatcher.gqr(gem.GetHeaders().Scheme, ResourceStrings.agkn()); }
        }

        /// <summary>
        /// The path and query, for CONNECT the host and port.
        /// </summary>
        public string aqhn
        {
            get { return HasRequest ? gem.GetHeaders().Path : string.Empty; }
        }

        /// <summary>
        /// The host and port, as the Host header gives them.
        /// </summary>
        public string aqhq
        {
            get { return HasRequest ? gem.GetHeaders()[ResourceStrings.agiy()] ?? string.Empty : string.Empty; }
        }

        public string aqho
        {
            get
            {
                if (!HasRequest)
                {
                    return string.Empty;
                }
                if (isTunnel)
                {
                    return aqhq;
                }
                return gem.GetHeaders().Scheme + ResourceStrings.SchemeSeparator() + aqhq + aqhn;
            }
        }

        public string aqhr
        {
            get
            {
                int port = aqhs;
                string host;
                ByteUtil.SplitHostAndPort(aqhq, out host, ref port);
                return host;
            }
        }

        public int aqhs
        {
            get
            {
                int port = aqhf || isTunnel ? 443 : (aqhg ? 21 : 80);
                string host;
                ByteUtil.SplitHostAndPort(aqhq, out host, ref port);
                return port;
            }
        }

        public int aqhv
        {
            get { return ByteUtil.IsPresent(gel) ? gel.ResponseMessage().StatusCode : 0; }
        }

        private bool HasRequest
        {
            get { return gem != null && gem.GetHeaders() != null; }
        }

        public void SetBitFlag(ExtendedFlags flag, bool value)
        {
            gfe(flag, value);
        }

        public void SetFlag(ExtendedFlags flag, bool value)
        {
            gfe(flag, value);
        }

        public bool IsBitFlagSet(ExtendedFlags flag)
        {
            return gfe(flag);
        }

        public void gfe(ExtendedFlags flag, bool value)
        {
            lock (gen)
            {
                flags = value ? (flags | flag) : (flags & ~flag);
            }
        }

        public bool gfe(ExtendedFlags flag)
        {
            return (flags & flag) == flag;
        }

        /// <summary>
        /// Whether any of the flags is set.
        /// </summary>
        public bool gff(ExtendedFlags flag)
        {
            return (flags & flag) != 0;
        }

        /// <summary>
        /// Whether the request uses the method.
        /// </summary>
        public bool gfe(string method)
        {
            return HasRequest && string.Equals(gem.GetHeaders().Method, method, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the session is a CONNECT tunnel.
        /// </summary>
        public bool gfe()
        {
            return isTunnel;
        }

        public void gfd(bool tunnel)
        {
            isTunnel = tunnel;
        }

        /// <summary>
        /// Adds a handler called once, when the session has ended.
        /// </summary>
        public void gfd(EventHandler<SessionStateArgs> handler)
        {
            completed = (EventHandler<SessionStateArgs>)Delegate.Combine(completed, handler);
        }

        public void AddStateChangedHandler(EventHandler<SessionStateArgs> handler)
        {
            stateChanged = (EventHandler<SessionStateArgs>)Delegate.Combine(stateChanged, handler);
        }

        public void gfh(string name, string value)
        {
            gen[name] = value;
        }

        public string gfx(string name)
        {
            return gen[name];
        }

        /// <summary>
        /// Records why a request could not be built (a body file that is missing).
        /// </summary>
        public void gfu(string message)
        {
            gen["x-request-error"] = message;
            AppRuntime.Log.Write(message);
        }

        /// <summary>
        /// The server connection must not be reused.
        /// </summary>
        public void ggk()
        {
            PoisonServerPipe = true;
        }

        /// <summary>
        /// The client connection must not be reused.
        /// </summary>
        public void ggl()
        {
            PoisonClientPipe = true;
        }

        /// <summary>
        /// Numbers the session.
        /// </summary>
        public void ghx()
        {
            if (aqht == 0)
            {
                aqht = Interlocked.Increment(ref lastId);
            }
        }

        public void ghy()
        {
            ghx();
        }

        /// <summary>
        /// Sends a request made by the program through the proxy on a pool thread.
        /// </summary>
        public void Start()
        {
            ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(gff), null);
        }

        /// <summary>
        /// The pool thread's entry for a new client connection.
        /// </summary>
        public static void HandleConnection(object state)
        {
            ClientConnection connection = (ClientConnection)state;
            ClientSocket client = new ClientSocket(connection.Socket, "C" + connection.Socket.RemoteEndPoint);
            new ProxySession(client, null).gff(null);
        }

        /// <summary>
        /// Runs the session on the calling thread.
        /// </summary>
        public void gff(object state)
        {
            Guard(Execute);
        }

        /// <summary>
        /// Runs a step; an unexpected failure ends the session and closes its connections.
        /// </summary>
        private void Guard(SimpleHandler step)
        {
            try
            {
                step();
            }
            catch (Exception ex)
            {
                AppRuntime.ReportError(ex, "Session #" + aqht);
                CloseConnections();
                Finish(IndexKind.Aborted);
            }
        }

        private void Execute()
        {
            if (gem.ClientConnection != null && !gff(ExtendedFlags.RequestGeneratedLocally))
            {
                aqhm = IndexKind.ReadingRequest;
                if (!gem.ReadRequest())
                {
                    // Nothing usable was read: the client closed or sent garbage; an error reply,
                    // if one was made, has already gone back.
                    CloseConnections();
                    Finish(state >= IndexKind.Done ? state : IndexKind.Aborted);
                    return;
                }
                geo = gem.ReadRequestBody();
                gee.gmc = DateTime.Now;
            }
            else
            {
                ghx();
            }
            if (state >= IndexKind.Done)
            {
                Finish(state);
                return;
            }
            isTunnel = isTunnel || gfe(ResourceStrings.afjr());
            aqhm = IndexKind.SendingRequest;
            gel.BeginTransfer(new AsyncCallback(OnConnected));
        }

        /// <summary>
        /// Runs once the server connection is made (or failed) and continues the session.
        /// </summary>
        private void OnConnected(IAsyncResult result)
        {
            Guard(Continue);
        }

        private void Continue()
        {
            if (state >= IndexKind.Done)
            {
                // The connection failed and an error reply went back.
                gel.FinishChannel();
                Finish(state);
                return;
            }
            if (isTunnel)
            {
                StartTunnel();
                return;
            }
            if (!Exchange())
            {
                return;
            }
            aqhm = IndexKind.SendingResponse;
            bool streamed = gfe(ExtendedFlags.gfk);
            if (!streamed)
            {
                gfk(false);
            }
            if (aqhv == 101 && gem.ClientConnection != null && gel.Channel != null)
            {
                // The connection was upgraded (WebSocket): both connections move to the tunnel.
                App.Layouts.ProxySession.Start(this);
                Finish(IndexKind.Done);
                return;
            }
            gel.CloseChannel();
            Finish(IndexKind.Done);
            ContinueOnClient();
        }

        /// <summary>
        /// Sends the request and reads the response. Returns false when the session ended on the
        /// way (an error reply has then gone back).
        /// </summary>
        private bool Exchange()
        {
            try
            {
                gel.SendRequestBody();
            }
            catch (Exception ex)
            {
                if (gel.ShouldRetry())
                {
                    // A pooled connection had gone stale: connect afresh once.
                    gel.Reset(true);
                    gel.BeginTransfer(new AsyncCallback(OnConnected));
                    return false;
                }
                gem.SendErrorResponse(502, "Send Failure", "Sending the request to the server failed: " + ByteUtil.gon(ByteUtil.DescribeException(ex)));
                gel.AbortChannel();
                gel.FinishChannel();
                Finish(IndexKind.Aborted);
                return false;
            }
            aqhm = IndexKind.ReadingResponse;
            if (!gel.ReceiveLoop())
            {
                gel.AbortChannel();
                gel.FinishChannel();
                if (state < IndexKind.Done && !gel.IsHeadersForwarded())
                {
                    gem.SendErrorResponse(502, "Receive Failure", "Reading the server's response failed for " + ByteUtil.gon(aqho));
                }
                CloseConnections();
                Finish(IndexKind.Aborted);
                return false;
            }
            gep = gel.TakeBody();
            return true;
        }

        /// <summary>
        /// Answers a CONNECT once the server is connected (through a gateway, the gateway's answer
        /// is passed on), then relays the tunnel: decrypted by TunnelRelay when decryption is on,
        /// else passed through as bytes by RelaySession.
        /// </summary>
        private void StartTunnel()
        {
            ClientSocket client = gem.ClientConnection;
            if (gel.Connected)
            {
                if (!Exchange())
                {
                    return;
                }
                if (aqhv != 200 || client == null)
                {
                    gfk(false);
                    Finish(IndexKind.Done);
                    return;
                }
            }
            else
            {
                if (client == null)
                {
                    Finish(IndexKind.Done);
                    return;
                }
                HttpResponse established = new HttpResponse(ProxySettings.DefaultEncoding);
                established.SetStatus2(200, "Connection Established");
                established.HttpVersion = gem.GetHeaders().HttpVersion;
                gel.gbu(established);
            }
            gee.gmj = DateTime.Now;
            client.Send(gel.ResponseMessage().GetBytes(true, true));
            if (ProxySettings.AutoStart)
            {
                TunnelRelay.StartRelay(this);
            }
            else
            {
                RelaySession.Start(this, true);
            }
            Finish(IndexKind.Done);
        }

        /// <summary>
        /// Sends the response (headers and body) to the client; the client connection is closed
        /// after it when the response or the request asks so.
        /// </summary>
        public void gfk(bool keepServerWithClient)
        {
            ClientSocket client = gem.ClientConnection;
            if (client == null || !ByteUtil.IsPresent(gel))
            {
                return;
            }
            gee.gmj = DateTime.Now;
            try
            {
                client.Send(gel.ResponseMessage().GetBytes(true, true));
                if (!gfe(ResourceStrings.afal()) && !ByteUtil.IsEmpty(gep))
                {
                    client.Send(gep);
                }
            }
            catch (Exception ex)
            {
                PoisonClientPipe = true;
                AppRuntime.Log.Write("Session #{0}: returning the response failed: {1}", aqht, ex.Message);
            }
            gee.gmk = DateTime.Now;
            if (PoisonClientPipe || gel.ResponseMessage().ContainsNameWithValue(ResourceStrings.agka(), ResourceStrings.agkb()) || gem.GetHeaders() == null || gem.GetHeaders().ContainsNameWithValue(ResourceStrings.agka(), ResourceStrings.agkb()))
            {
                client.ful();
                gem.ClientConnection = null;
            }
        }

        /// <summary>
        /// A kept-alive client connection is read again by a new session.
        /// </summary>
        private void ContinueOnClient()
        {
            ClientSocket client = gem.ClientConnection;
            if (client == null || gff(ExtendedFlags.RequestGeneratedLocally))
            {
                return;
            }
            if (PoisonClientPipe || !client.fud())
            {
                client.ful();
                gem.ClientConnection = null;
                return;
            }
            gem.ClientConnection = null;
            ProxySession next = new ProxySession(client, null);
            ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(next.gff), null);
        }

        private void CloseConnections()
        {
            if (gem != null && gem.ClientConnection != null)
            {
                gem.ClientConnection.ful();
                gem.ClientConnection = null;
            }
            if (gel != null && gel.Channel != null)
            {
                gel.Channel.ful();
                gel.Channel = null;
            }
        }

        private void Finish(IndexKind finalState)
        {
            aqhm = finalState;
            if (PoisonServerPipe && gel != null && gel.Channel != null)
            {
                gel.Channel.ful();
                gel.Channel = null;
            }
            EventHandler<SessionStateArgs> handler = completed;
            completed = null;
            if (handler != null)
            {
                handler(this, new SessionStateArgs(finalState, finalState));
            }
            AppRuntime.RaiseSessionComplete(this);
        }

        public override string ToString()
        {
            return string.Format("Session #{0}, {1} {2}", aqht, aqhd, aqho);
        }
    }

    /// <summary>
    /// When each step of a session happened (also named ny).
    /// </summary>
    public class LookupTiming
    {
        /// <summary>
        /// The reads of one side of a session: how many, how many bytes and how long they took.
        /// </summary>
        public class ReadTimer
        {
            public int Count;

            public long Bytes;

            public long Milliseconds;

            /// <summary>
            /// A timer that goes on from an earlier one.
            /// </summary>
            public static ReadTimer gmv(ReadTimer earlier)
            {
                ReadTimer timer = new ReadTimer();
                if (earlier != null)
                {
                    timer.Count = earlier.Count;
                    timer.Bytes = earlier.Bytes;
                    timer.Milliseconds = earlier.Milliseconds;
                }
                return timer;
            }

            public void gmv(long elapsedMilliseconds, int bytes)
            {
                Count++;
                Bytes += Math.Max(bytes, 0);
                Milliseconds = elapsedMilliseconds;
            }
        }

        public DateTime gma;

        public DateTime gmb;

        public DateTime gmc;

        public DateTime gmd;

        public DateTime gme;

        public DateTime gmg;

        public DateTime gmh;

        public DateTime gmi;

        public DateTime gmj;

        public DateTime gmk;

        public int gml;

        public int gmn;

        public int gmo;

        private ReadTimer clientReads;

        private ReadTimer serverReads;

        public DateTime ServerBeginResponse
        {
            get { return gmg; }
            set { gmg = value; }
        }

        public DateTime ServerDoneResponse
        {
            get { return gmi; }
            set { gmi = value; }
        }

        public DateTime ClientDoneResponse
        {
            get { return gmk; }
            set { gmk = value; }
        }

        public ReadTimer gmq()
        {
            return clientReads;
        }

        public void gmq(ReadTimer timer)
        {
            clientReads = timer;
        }

        public void gmr(ReadTimer timer)
        {
            serverReads = timer;
        }
    }
}
