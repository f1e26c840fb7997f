using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Windows.Forms;
using Articles;
using App.Printing;

namespace App.Networking
{
    /// <summary>
    /// Handles a session event raised by the proxy.
    /// </summary>
    public delegate void SessionEventHandler(ProxySession session);

    /// <summary>
    /// The capture proxy's application object (also reached as Diagnostics2): starts and stops the
    /// engine, holds the preferences and the log, and raises the session events that pages watch.
    /// </summary>
    public class AppRuntime
    {
        /// <summary>
        /// The running proxy, or null before Startup and after Shutdown.
        /// </summary>
        public static ProxyServer Engine;

        public static readonly Recorder Prefs = new Recorder(null);

        public static readonly RuntimeLog Log = new RuntimeLog();

        public static ProxyServer fla { get { return Engine; } }

        public static Recorder Preferences { get { return Prefs; } }

        public static Recorder FeatureFlags { get { return Prefs; } }

        public static Recorder Settings { get { return Prefs; } }

        public static Recorder aqgt { get { return Prefs; } }

        public static RuntimeLog aqgs { get { return Log; } }

        public static RuntimeLog Logger { get { return Log; } }

        /// <summary>
        /// The task page, whose crawl jobs the import page's Cancel stops.
        /// </summary>
        internal static ChatControl Current;

        /// <summary>
        /// The same task page, as ExportOptionsPanel's Stop button reaches it.
        /// </summary>
        internal static ChatControl Exporter
        {
            get { return Current; }
        }

        /// <summary>
        /// Raised once a request's headers have been read.
        /// </summary>
        public static event SessionEventHandler RequestHeadersAvailable;

        /// <summary>
        /// Raised once a response's headers have been read.
        /// </summary>
        public static event SessionEventHandler ResponseHeadersAvailable;

        /// <summary>
        /// Raised before a locally made error response goes back to the client.
        /// </summary>
        public static event SessionEventHandler BeforeReturningError;

        /// <summary>
        /// Raised when a session has ended, with or without a response.
        /// </summary>
        public static event SessionEventHandler AfterSessionComplete;

        public static event EventHandler<ValueEventArgs> WebSocketMessage;

        public static event EventHandler Attached;

        public static event EventHandler Detached;

        /// <summary>
        /// Binds the listener on loopback (or on every address with AllowRemoteClients) and
        /// applies the flags. Returns false when the port cannot be bound.
        /// </summary>
        public static bool Startup(int port, StatusFlags flags)
        {
            if (Engine != null)
            {
                throw new InvalidOperationException("The proxy is already running.");
            }
            ProxySettings.AutoStart = (flags & StatusFlags.DecryptSsl) == StatusFlags.DecryptSsl;
            ProxySettings.SetListenPort(port);
            ProxyServer engine = new ProxyServer(true);
            if ((flags & StatusFlags.ChainToUpstreamGateway) == StatusFlags.ChainToUpstreamGateway)
            {
                // Reads the system's gateway settings (Windows registry); elsewhere this is
                // reported and the proxy connects directly.
                engine.CreateRegistryManager();
            }
            if (!engine.BindListener(port, (flags & StatusFlags.AllowRemoteClients) == StatusFlags.AllowRemoteClients))
            {
                engine.Dispose();
                return false;
            }
            Engine = engine;
            if ((flags & StatusFlags.RegisterAsSystemProxy) == StatusFlags.RegisterAsSystemProxy)
            {
                engine.Start();
            }
            return true;
        }

        /// <summary>
        /// Undoes the system proxy registration and closes the listener, freeing the port.
        /// </summary>
        public static void Shutdown()
        {
            ProxyServer engine = Engine;
            if (engine == null)
            {
                return;
            }
            Engine = null;
            try
            {
                engine.Stop();
            }
            catch (Exception ex)
            {
                LogException(ex, "Stopping the proxy failed");
            }
            engine.Dispose();
            ProxyServer.Counters.Clear();
        }

        internal static void fma(ProxySession session)
        {
            Raise(ResponseHeadersAvailable, session);
        }

        internal static void fmb(ProxySession session)
        {
            Raise(RequestHeadersAvailable, session);
        }

        internal static void fmc(ProxySession session)
        {
            Raise(BeforeReturningError, session);
        }

        internal static void RaiseSessionComplete(ProxySession session)
        {
            Raise(AfterSessionComplete, session);
        }

        private static void Raise(SessionEventHandler handler, ProxySession session)
        {
            if (handler == null)
            {
                return;
            }
            try
            {
                handler(session);
            }
            catch (Exception ex)
            {
                LogException(ex, "A session event handler failed");
            }
        }

        internal static void RaiseWebSocketMessage(ProxySession session, WebSocketMessage message)
        {
            EventHandler<ValueEventArgs> handler = WebSocketMessage;
            if (handler != null)
            {
                handler(session, new ValueEventArgs(message));
            }
        }

        internal static void OnAttached()
        {
            EventHandler handler = Attached;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        internal static void OnDetached()
        {
            EventHandler handler = Detached;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Debug output, written only when ProxySettings.EnableCompression (verbose mode) is on.
        /// </summary>
        internal static void fly(string format, params object[] args)
        {
            if (ProxySettings.EnableCompression)
            {
                Log.Write(format, args);
            }
        }

        internal static void flz(string text)
        {
            fly(text);
        }

        /// <summary>
        /// Records a protocol problem on the session: sets the flag and appends the text to the
        /// session's error flag. A fatal problem also marks the session for closing.
        /// </summary>
        internal static void fly(ProxySession session, ExtendedFlags flag, bool poisonClient, bool poisonServer, string message)
        {
            if (session == null)
            {
                return;
            }
            session.gfe(flag, true);
            if (poisonClient)
            {
                session.PoisonClientPipe = true;
            }
            if (poisonServer)
            {
                session.PoisonServerPipe = true;
            }
            string key = "x-protocol-violation";
            session.gen[key] = string.IsNullOrEmpty(session.gen[key]) ? message : session.gen[key] + Environment.NewLine + message;
            Log.Write(message);
        }

        internal static void fly(Exception ex)
        {
            ReportError(ex, null);
        }

        internal static void flz(Exception ex, string title)
        {
            ReportError(ex, title);
        }

        /// <summary>
        /// A socket to the server was connected for the session.
        /// </summary>
        internal static void fly(ProxySession session, Socket socket)
        {
            fly("Session #{0}: connected {1} to {2}", session.aqht, socket.LocalEndPoint, socket.RemoteEndPoint);
        }

        /// <summary>
        /// Bytes read from the server for the session. Returning false would stop the read.
        /// </summary>
        internal static bool fly(ProxySession session, byte[] buffer, int count)
        {
            return true;
        }

        /// <summary>
        /// Bytes read from the client for the session. Returning false would stop the read.
        /// </summary>
        internal static bool flz(ProxySession session, byte[] buffer, int count)
        {
            return true;
        }

        public static void LogException(Exception ex, string title)
        {
            Log.Write("{0}: {1}", title, ex);
        }

        public static void ReportError(Exception ex, string title)
        {
            Log.Write("{0}: {1}", title, ex);
        }

        public static void ReportError(string message)
        {
            Log.Write(message);
        }

        public static void ReportError(string message, string title)
        {
            Log.Write(title + ": " + message);
        }

        internal static void Notify(Exception ex)
        {
            ReportError(ex, null);
        }

        internal static void Notify(string format, object[] values)
        {
            Log.Write(format, values);
        }

        internal static void Notify(string text, string caption)
        {
            Log.Write(caption + Environment.NewLine + text);
        }

        internal static void Notify(string text, string caption, MessageBoxIcon icon)
        {
            Log.Write(caption + Environment.NewLine + text);
        }
    }

    /// <summary>
    /// The proxy's log: each line goes to the trace output and to LogString listeners.
    /// </summary>
    public class RuntimeLog
    {
        public event EventHandler<ValueEventArgs<string>> LogString;

        public void Write(string format, params object[] args)
        {
            string line = (args == null || args.Length == 0) ? format : string.Format(format, args);
            Trace.WriteLine(line);
            EventHandler<ValueEventArgs<string>> handler = LogString;
            if (handler != null)
            {
                handler(this, new ValueEventArgs<string>(line));
            }
        }

        public void LogFormat(string format, params object[] args)
        {
            Write(format, args);
        }

        internal void fsa(string format, params object[] args)
        {
            Write(format, args);
        }
    }

    public class ValueEventArgs<T> : EventArgs
    {
        public ValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}

/// <summary>
/// The application object's members as ProxyServer imports them (using static), with the
/// string comparisons it calls in plain form.
/// </summary>
public static class Diagnostics2
{
    public static App.Networking.Recorder FeatureFlags { get { return App.Networking.AppRuntime.Prefs; } }

    public static App.Networking.RuntimeLog Log { get { return App.Networking.AppRuntime.Log; } }

    public static App.Networking.ProxyServer Proxy { get { return App.Networking.AppRuntime.Engine; } }

    internal static void Notify(System.Exception ex) { App.Networking.AppRuntime.Notify(ex); }

    internal static void Notify(string format, object[] values) { App.Networking.AppRuntime.Notify(format, values); }

    internal static void Notify(string text, string caption) { App.Networking.AppRuntime.Notify(text, caption); }

    internal static void Notify(string text, string caption, System.Windows.Forms.MessageBoxIcon icon) { App.Networking.AppRuntime.Notify(text, caption, icon); }

    internal static void ReportError(System.Exception ex, string title) { App.Networking.AppRuntime.ReportError(ex, title); }

    internal static void ReportError(string message) { App.Networking.AppRuntime.ReportError(message); }

    internal static void OnAttached() { App.Networking.AppRuntime.OnAttached(); }

    internal static void OnDetached() { App.Networking.AppRuntime.OnDetached(); }

    internal static bool EqualsIgnoreCase(string text, string value) { return App.Networking.PatternMatcher.EqualsIgnoreCase(text, value); }

    internal static bool StartsWithIgnoreCase(string text, string value) { return App.Networking.PatternMatcher.StartsWithIgnoreCase(text, value); }

    internal static bool ContainsIgnoreCase(string text, string value) { return App.Networking.PatternMatcher.ContainsIgnoreCase(text, value); }
}
