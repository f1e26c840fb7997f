/*
 * Relays raw bytes between a LocalConnection and an UpstreamTunnel on a background thread until
 * either side stops. Start takes both ends from a ProxySession, optionally detaching them from it,
 * and launches Run, which calls Pump. Pump allocates one 16 KB buffer per direction, posts
 * asynchronous reads and then blocks in WaitForCompletion on doneEvent. Each read callback
 * forwards what it read to the other end and posts the next read; a zero-byte read or an exception
 * calls Close, which shuts both ends and sets doneEvent so the waiting thread records byte counts
 * and marks the session Done.
 */
using System;
using System.Net.Sockets;
using System.Threading;
namespace Relay
{
    internal class RelaySession : App.Networking.IStreamReader
    {
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsEmpty()
        {
            return running;
        }
        private LocalConnection source;
        private UpstreamTunnel target;
        /// <summary>
        /// True when both directions are read; Start passes its detach argument here, and when it
        /// is false only source-to-target traffic is read until ReadTargetOnly is called.
        /// </summary>
        private bool fullDuplex;
        private bool running = true;
        private App.Networking.ProxySession session;
        private byte[] sourceBuffer;
        private byte[] targetBuffer;
        private AutoResetEvent doneEvent;
        /// <summary>
        /// bytesForwarded counts source-to-target bytes and bytesReturned target-to-source bytes;
        /// each is updated only by its own read callback.
        /// </summary>
        private long bytesForwarded, bytesReturned;
        [System.Runtime.CompilerServices.SpecialName]
        public long BytesReturned()
        {
            return bytesReturned;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public long BytesForwarded()
        {
            return bytesForwarded;
        }
        /// <summary>
        /// Returns without starting anything when the session or any end it needs is null. With
        /// detach, the session's references to both ends are cleared, leaving the relay as their
        /// holder; the relay is stored in session.gdy and run on a background thread, which does
        /// not keep the process alive.
        /// </summary>
        internal static void Start(App.Networking.ProxySession session, bool detach)
        {
            LocalConnection source;
            UpstreamTunnel target;
            RelaySession relay;
            Thread thread;
            if (null == session || null == session.gem || null == session.gem.fbt() || null == session.gem.fbo || null == session.gel)
            {
                return;
            }
            source = session.gem.fbo;
            if (null == source)
            {
                return;
            }
            if (detach)
            {
                session.gem.fbo = null;
            }
            target = session.gel.gbi;
            if (null == target)
            {
                return;
            }
            if (detach)
            {
                session.gel.gbi = null;
            }
            relay = new RelaySession(session, source, target, detach);
            session.gdy = relay;
            thread = new Thread(new ThreadStart(relay.Run));
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// Marks the session as a blind tunnel before any data moves.
        /// </summary>
        private RelaySession(App.Networking.ProxySession session, LocalConnection source, UpstreamTunnel target, bool fullDuplex)
        {
            this.session = session;
            this.source = source;
            this.target = target;
            this.fullDuplex = fullDuplex;
            this.session.gfe(App.Networking.ExtendedFlags.IsBlindTunnel, true);
            App.Networking.AppRuntime.flz(App2.ResourceStrings.aoex() + this.session.aqht.ToString() + App2.ResourceStrings.aoey());
        }
        private void WaitForCompletion()
        {
            // The event is normally created in Pump before any read is posted, so a Close that
            // runs before this point still sets it and the wait returns at once.
            if (null == doneEvent)
            {
                doneEvent = new AutoResetEvent(false);
            }
            App.Networking.AppRuntime.flz(App2.ResourceStrings.aoez());
            doneEvent.WaitOne();
            App.Networking.AppRuntime.flz(App2.ResourceStrings.aofa());
            doneEvent.Close();
            doneEvent = null;
            // Teardown runs only after Close has signaled. Because source, target, doneEvent and
            // finally session are nulled, the Close that Pump calls afterwards skips every step
            // and logs the aofi() text in place of a session id.
            running = false;
            sourceBuffer = targetBuffer = null;
            source = null;
            target = null;
            App.Networking.AppRuntime.flz(App2.ResourceStrings.aofb() + session.aqht.ToString() + App2.ResourceStrings.aofc());
            // Statistics are written only when session.gel.gcb() exists: a timestamp formatted
            // with agkf() and the two byte counts.
            if (session.gel != null && session.gel.gcb() != null)
            {
                session.gel.gcb()[App2.ResourceStrings.aodv()] = DateTime.Now.ToString(App2.ResourceStrings.agkf());
                session.gel.gcb()[App2.ResourceStrings.aodw()] = bytesForwarded.ToString();
                session.gel.gcb()[App2.ResourceStrings.aodx()] = bytesReturned.ToString();
            }
            session.gee.gmi = session.gee.gmj = session.gee.gmk = DateTime.Now;
            session.aqhm = App.Networking.IndexKind.Done;
            session = null;
        }
        /// <summary>
        /// Exceptions from Pump are logged here, because an unhandled exception on a background
        /// thread would end the process.
        /// </summary>
        private void Run()
        {
            if (App.Networking.AppRuntime.fla == null) return;
            try
            {
                Pump();
            }
            catch (Exception ex)
            {
                App.Networking.AppRuntime.flz(ex, App2.ResourceStrings.aody() + session.aqht.ToString());
            }
        }
        private void Pump()
        {
            if (App.Networking.AppRuntime.fla == null) return;
            sourceBuffer = new byte[16384];
            targetBuffer = new byte[16384];
            running = true;
            // Created before the first read is posted, so a callback that closes the relay at once
            // still finds an event to set.
            doneEvent = new AutoResetEvent(false);
            if (Articles.ProxySettings.EnableCompression)
            {
                App.Networking.AppRuntime.flz(string.Format(App2.ResourceStrings.aofd(), session.aqht, fullDuplex ? App2.ResourceStrings.aoff() : App2.ResourceStrings.aofe(), source, target));
            }
            try
            {
                // The source read is always posted; the target read only in full-duplex mode.
                source.fud(sourceBuffer, 0, sourceBuffer.Length, System.Net.Sockets.SocketFlags.None, new AsyncCallback(OnSourceRead), null);
                if (fullDuplex)
                {
                    target.fud(targetBuffer, 0, targetBuffer.Length, System.Net.Sockets.SocketFlags.None, new AsyncCallback(OnTargetRead), null);
                }
                WaitForCompletion();
            }
            catch (Exception)
            {
            }
            // Reached after a normal wait and also after an exception while posting reads, so both
            // ends are shut in either case.
            Close();
        }
        /// <summary>
        /// Switches a half-duplex relay to reading the target as well and clears the session's
        /// references to both ends. It reads into targetBuffer, so Pump must already have allocated
        /// the buffers.
        /// </summary>
        internal void ReadTargetOnly()
        {
            App.Networking.AppRuntime.flz(App2.ResourceStrings.aofg() + session.aqht);
            fullDuplex = true;
            session.gel.gbi = null;
            session.gem.fbo = null;
            target.fud(targetBuffer, 0, targetBuffer.Length, System.Net.Sockets.SocketFlags.None, new AsyncCallback(OnTargetRead), null);
        }
        /// <summary>
        /// Each step has its own try, so a failure closing one end still closes the other and sets
        /// doneEvent. It can run more than once: from either read callback and from Pump.
        /// </summary>
        public void Close()
        {
            App.Networking.AppRuntime.flz(App2.ResourceStrings.aofh() + (null != session ? session.aqht.ToString() : App2.ResourceStrings.aofi()));
            try { if (source != null) { source.ful(); } }
            catch (Exception ex) { App.Networking.AppRuntime.flz(App2.ResourceStrings.aofj() + ex.Message + App2.ResourceStrings.agkq() + ex.StackTrace); }
            try { if (target != null) { target.ful(); } }
            catch (Exception ex) { App.Networking.AppRuntime.flz(App2.ResourceStrings.aofk() + ex.Message + App2.ResourceStrings.agkq() + ex.StackTrace); }
            try { if (doneEvent != null) { doneEvent.Set(); } }
            catch (Exception ex) { App.Networking.AppRuntime.flz(App2.ResourceStrings.aofl() + ex.Message + App2.ResourceStrings.agkq() + ex.StackTrace); }
        }
        protected void OnSourceRead(IAsyncResult result)
        {
            try
            {
                // A count of zero means the source has no more data and falls through to Close.
                int count = source.fud(result);
                if (count > 0)
                {
                    bytesForwarded += count;
                    if (Articles.ProxySettings.EnableCompression)
                    {
                        App.Networking.AppRuntime.flz(App2.ResourceStrings.aofm() + count.ToString() + App2.ResourceStrings.aofn());
                        App.Networking.AppRuntime.flz(App.Networking.ByteUtil.gny(sourceBuffer, 16, count));
                    }
                    App.Networking.AppRuntime.flz(session, sourceBuffer, count);
                    // The same sourceBuffer is reused, so the next read is posted only after Send
                    // has returned; the return skips the Close below.
                    target.Send(sourceBuffer, 0, count);
                    source.fud(sourceBuffer, 0, sourceBuffer.Length, System.Net.Sockets.SocketFlags.None, new AsyncCallback(OnSourceRead), null);
                    return;
                }
                App.Networking.AppRuntime.flz(session, sourceBuffer, 0);
            }
            catch (Exception ex)
            {
                App.Networking.AppRuntime.flz(App2.ResourceStrings.aofo() + ex.Message);
            }
            Close();
        }
        /// <summary>
        /// Ends an asynchronous send on the source, cast to ProxyChannel, and closes the relay if
        /// that fails.
        /// </summary>
        protected void OnSourceWritten(IAsyncResult result)
        {
            try
            {
                App.Networking.AppRuntime.flz(App2.ResourceStrings.aofp());
                ((App.Networking.ProxyChannel)source).EndSend(result);
            }
            catch (Exception ex)
            {
                App.Networking.AppRuntime.flz(App2.ResourceStrings.aofq() + ex.Message);
                Close();
            }
        }
        /// <summary>
        /// Ends an asynchronous send on the target and closes the relay if that fails.
        /// </summary>
        protected void OnTargetWritten(IAsyncResult result)
        {
            try
            {
                App.Networking.AppRuntime.flz(App2.ResourceStrings.aofr());
                target.EndSend(result);
            }
            catch (Exception ex)
            {
                App.Networking.AppRuntime.flz(App2.ResourceStrings.aofs() + ex.Message);
                Close();
            }
        }
        protected void OnTargetRead(IAsyncResult result)
        {
            try
            {
                // Mirrors OnSourceRead for the return direction, counting into bytesReturned,
                // logging through AppRuntime.fly and sending to the source.
                int count = target.fud(result);
                if (count > 0)
                {
                    bytesReturned += count;
                    if (Articles.ProxySettings.EnableCompression)
                    {
                        App.Networking.AppRuntime.flz(App2.ResourceStrings.aoft() + count.ToString() + App2.ResourceStrings.aofu());
                        App.Networking.AppRuntime.flz(App.Networking.ByteUtil.gny(targetBuffer, 16, count));
                    }
                    App.Networking.AppRuntime.fly(session, targetBuffer, count);
                    source.Send(targetBuffer, 0, count);
                    target.fud(targetBuffer, 0, targetBuffer.Length, System.Net.Sockets.SocketFlags.None, new AsyncCallback(OnTargetRead), null);
                    return;
                }
                else
                {
                    App.Networking.AppRuntime.flz(App2.ResourceStrings.aofv() + count.ToString());
                    App.Networking.AppRuntime.fly(session, targetBuffer, 0);
                }
            }
            catch (Exception ex)
            {
                App.Networking.AppRuntime.flz(App2.ResourceStrings.aofw() + ex.Message);
            }
            Close();
        }
    }
}
