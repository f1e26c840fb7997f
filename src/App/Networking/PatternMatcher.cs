/*
 * Supplies case-insensitive ordinal string helpers and a WebSocket tunnel that relays, parses and
 * records frames between a client and a server. ProxySession.Start takes the client and server
 * pipes away from an HTTP session, binds a new tunnel to that session and runs it on a background
 * thread. Run starts one asynchronous receive on each side and blocks until Finish signals it.
 * Each receive callback either forwards raw bytes straight to the other side or, when frame
 * capture is on, appends them to a per-direction buffer. ParseFrames cuts that buffer into whole
 * frames, which go into the shared frames list, are raised to listeners and are re-sent unless
 * aborted. WriteFrames and LoadRecording write and read the same text-headed record layout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using App.Networking;
using App.Printing;
using Articles;
using Relay;

namespace App.Networking {
  /// <summary>
  /// Every comparison here is ordinal and ignores case, so results do not depend on the current
  /// culture.
  /// </summary>
  public static class PatternMatcher {
    /// <summary>
    /// Calling this on a null text throws NullReferenceException, because IndexOf is called on the
    /// instance.
    /// </summary>
    public static bool ContainsIgnoreCase(this string text, string value) {
      return text.IndexOf(value, StringComparison.OrdinalIgnoreCase) > -1;
    }

    public static bool EqualsIgnoreCase(this string text, string value) {
      return string.Equals(text, value, StringComparison.OrdinalIgnoreCase);
    }

    public static bool StartsWithIgnoreCase(this string text, string value) {
      return text.StartsWith(value, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Returns true at the first prefix that matches, and false for an empty list.
    /// </summary>
    public static bool StartsWithAny(this string text, params string[] toMatch) {
      for (int i = 0; i < toMatch.Length; i++) {
        if (text.StartsWith(toMatch[i], StringComparison.OrdinalIgnoreCase)) {
          return true;
        }
      }
      return false;
    }

    public static bool EndsWithAny(this string text, params string[] toMatch) {
      for (int i = 0; i < toMatch.Length; i++) {
        if (text.EndsWith(toMatch[i], StringComparison.OrdinalIgnoreCase)) {
          return true;
        }
      }
      return false;
    }

    public static bool EndsWithIgnoreCase(this string text, string value) {
      return text.EndsWith(value, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Returns 0 for both null and empty, so callers can take a length without a null check.
    /// </summary>
    internal static int SafeLength(this string text) {
      if (string.IsNullOrEmpty(text)) {
        return 0;
      }
      return text.Length;
    }

    internal static int GetLength(string text) {
      return SafeLength(text);
    }

    /// <summary>
    /// Uses the static string.Equals, so two nulls compare equal and a single null gives false
    /// instead of throwing.
    /// </summary>
    internal static bool gqr(string text, string value) {
      return EqualsIgnoreCase(text, value);
    }

    /// <summary>
    /// The null check turns a null text into false rather than an exception.
    /// </summary>
    internal static bool gqs(string text, string value) {
      return text != null && StartsWithIgnoreCase(text, value);
    }

    internal static bool gqq(string text, params string[] toMatch) {
      return text != null && StartsWithAny(text, toMatch);
    }
  }
}

namespace App.Layouts {
  /// <summary>
  /// Relays one upgraded connection. The instance is also used without sockets to hold frames
  /// loaded from a recording.
  /// </summary>
  public class ProxySession: IStreamReader {
    private ClientSocket clientSocket;
    private ResponseChannel serverChannel;
    private App.Networking.ProxySession session;
    /// <summary>
    /// Shared between the two receive callbacks and readers such as WriteFrames, so every access
    /// locks on the list itself.
    /// </summary>
    public List<WebSocketMessage> frames;
    /// <summary>
    /// When false, received bytes are forwarded untouched and no frames are kept.
    /// </summary>
    private bool parseFrames;
    private bool isActive;
    private long bytesFromClient;
    private long bytesFromServer;
    private string description;
    private byte[] clientBuffer;
    private byte[] serverBuffer;
    /// <summary>
    /// Incremented with Interlocked in ParseFrames, so frame indexes start at 1 and are unique
    /// across both directions.
    /// </summary>
    private int messageCounter;
    /// <summary>
    /// Holds client bytes not yet forming a whole frame; ParseFrames replaces this stream through
    /// its ref parameter.
    /// </summary>
    private MemoryStream clientData;
    private MemoryStream serverData;
    /// <summary>
    /// Exists only while Run is blocked in WaitForCompletion; Finish uses it to tell whether to
    /// signal or to release.
    /// </summary>
    private AutoResetEvent doneEvent;

    public int FrameCount() {
      if (frames == null) {
        return 0;
      }
      return frames.Count;
    }

    /// <summary>
    /// Walks the frames in order and remembers, for each direction, the last frame that was not a
    /// continuation; each continuation frame is merged into that frame and dropped from the list. A
    /// continuation with no earlier frame in its direction is kept and becomes the merge target.
    /// Example: client Text A, server Text B, client Continuation C, client Continuation D gives
    /// [A+C+D, B].
    /// </summary>
    internal void MergeContinuationFrames() {
      if (frames == null) {
        return;
      }
      List<WebSocketMessage> list = new List<WebSocketMessage>();
      WebSocketMessage lastServerMessage = null;
      WebSocketMessage lastClientMessage = null;
      bool lockTaken = false;
      try {
        Monitor.Enter(frames, ref lockTaken);
        foreach (WebSocketMessage message in frames) {
          if (message.GetOpcode() == ByteOptions.Continuation) {
            if (message.IsClientToServer) {
              if (lastClientMessage == null) {
                list.Add(message);
                lastClientMessage = message;
              } else {
                lastClientMessage.MergeWith(message);
              }
            } else if (lastServerMessage == null) {
              list.Add(message);
              lastServerMessage = message;
            } else {
              lastServerMessage.MergeWith(message);
            }
          } else {
            if (message.IsClientToServer) {
              lastClientMessage = message;
            } else {
              lastServerMessage = message;
            }
            list.Add(message);
          }
        }
      } finally {
        if (lockTaken) {
          Monitor.Exit(frames);
        }
      }
      // The list is swapped only after the lock is released, so code holding the old list
      // reference keeps the unmerged frames.
      frames = list;
    }

    /// <summary>
    /// Returns the active flag, which Run sets before receiving and ReleaseResources clears.
    /// </summary>
    public bool IsEmpty() {
      return isActive;
    }

    /// <summary>
    /// When the stream starts with this CR LF, LoadRecording's first ReadHeaderLines call stops at
    /// once and returns nothing. The records then follow, each in the layout written by
    /// WebSocketMessage.WriteTo.
    /// </summary>
    internal bool WriteFrames(Stream stream) {
      stream.WriteByte((byte)13);
      stream.WriteByte((byte)10);
      if (frames != null) {
        lock (frames) {
          foreach (WebSocketMessage message in frames) {
            message.WriteTo(stream);
          }
        }
      }
      return true;
    }

    internal int GetFramesSize() {
      int num = 0;
      if (frames != null) {
        lock (frames) {
          foreach (WebSocketMessage message in frames) {
            // Adds a fixed 12 per frame to the payload length; two frames with payloads of 100 and
            // 0 bytes give 124.
            num += 12 + message.GetPayloadLength();
          }
        }
      }
      return num;
    }

    /// <summary>
    /// Reads byte by byte until a blank line, meaning a CR LF at the start of a line or of the
    /// stream, and leaves the stream just after it. flag records that the last byte was CR, and
    /// flag2 records that we are at a line start. Each CR LF is kept as a line break, and a lone CR
    /// is dropped. For "A: 1\r\n\r\nBODY" the text is "A: 1\r\n" and the stream is left at B. At
    /// end of stream it returns whatever was gathered.
    /// </summary>
    private static string[] ReadHeaderLines(Stream stream) {
      List<byte> list = new List<byte>();
      bool flag = false;
      bool flag2 = true;
      int num = stream.ReadByte();
      while (-1 != num) {
        if (num == 13) {
          flag = true;
        } else if (flag && num == 10) {
          if (flag2) {
            break;
          }
          flag2 = true;
          list.Add(13);
          list.Add(10);
        } else {
          flag = (flag2 = false);
          list.Add((byte)num);
        }
        num = stream.ReadByte();
      }
      string text = Encoding.ASCII.GetString(list.ToArray());
      string[] separator = new string[] {
        App2.ResourceStrings.HeaderSeparator()
      };
      return text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// A failed parse yields zero ticks, which callers treat as no timestamp given.
    /// </summary>
    private static DateTime ParseTimestamp(string text) {
      DateTime result;
      if (!DateTime.TryParseExact(text, App2.ResourceStrings.TimestampFormat(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result)) {
        result = new DateTime(0L);
      }
      return result;
    }

    /// <summary>
    /// Rebuilds frames from a recording. The first ReadHeaderLines call discards everything up to
    /// the first blank line. After that, each record is a header block followed by a body of the
    /// stated size. Any exception, including a missing or non-positive size, makes it return false
    /// and leaves frames unchanged.
    /// </summary>
    internal bool LoadRecording(Stream stream) {
      try {
        string[] array = ReadHeaderLines(stream);
        List<WebSocketMessage> list = new List<WebSocketMessage>();
        array = ReadHeaderLines(stream);
        while (array != null && array.Length > 0) {
          int num = 0;
          bool flag = false;
          DateTime dateTime = new DateTime(0L);
          DateTime dateTime2 = new DateTime(0L);
          DateTime dateTime3 = new DateTime(0L);
          ScanFlags flags = default(ScanFlags);
          string[] array2 = array;
          foreach (string value in array2) {
            // The number after each header name is read from a fixed character offset, so these
            // offsets must match the header names' lengths.
            if (value.StartsWith(App2.ResourceStrings.ClientSizeHeader())) {
              flag = true;
              num = int.Parse(value.Substring(16));
            } else if (value.StartsWith(App2.ResourceStrings.ServerSizeHeader())) {
              flag = false;
              num = int.Parse(value.Substring(17));
            } else if (value.StartsWith(App2.ResourceStrings.ReceivedAtHeader())) {
              dateTime = ParseTimestamp(value.Substring(10));
            } else if (value.StartsWith(App2.ResourceStrings.SentAtHeader())) {
              dateTime2 = ParseTimestamp(value.Substring(11));
            } else if (value.StartsWith(App2.ResourceStrings.CompletedAtHeader())) {
              dateTime3 = ParseTimestamp(value.Substring(10));
            } else if (value.StartsWith(App2.ResourceStrings.FlagsHeader())) {
              flags = (ScanFlags)int.Parse(value.Substring(9));
            }
          }
          // A record without a positive size cannot be read, so the whole load is abandoned
          // through the catch below.
          if (num < 1) {
            throw new InvalidDataException(App2.ResourceStrings.MissingSizeMessage());
          }
          byte[] array3 = new byte[num];
          stream.Read(array3, 0, num);
          MemoryStream memoryStream = new MemoryStream(array3);
          // keepRemainder is false because the body is a one-off buffer, not a stream that will
          // receive more data.
          WebSocketMessage[] collection = ParseFrames(this, ref memoryStream, flag, false);
          // A body that yields zero frames, or several, is skipped without error.
          if (collection.Length == 1) {
            if (dateTime.Ticks > 0L) {
              collection[0].Timestamps.ReceivedAt = dateTime;
            }
            if (dateTime2.Ticks > 0L) {
              collection[0].Timestamps.SentAt = dateTime2;
            }
            if (dateTime3.Ticks > 0L) {
              collection[0].Timestamps.CompletedAt = dateTime3;
            }
            collection[0].SetFlags(flags);
            list.Add(collection[0]);
          }
          // These two reads consume the CR LF that WriteTo appends after each frame; end of stream
          // here ends the loop normally.
          if (-1 == stream.ReadByte() || -1 == stream.ReadByte()) {
            array = null;
          } else {
            array = ReadHeaderLines(stream);
          }
        }
        frames = list;
        return true;
      } catch (Exception) {
      }
      return false;
    }

    public override string ToString() {
      // Shows -1 as the id when no session is attached, such as after ReleaseResources.
      return string.Format(App2.ResourceStrings.TunnelFormat(), (session == null) ? (-1) : session.Id, description);
    }

    /// <summary>
    /// Reports the inverse of parseFrames, and SetIsRecording stores the inverse back.
    /// </summary>
    internal bool IsRecording() {
      return !parseFrames;
    }

    internal void SetIsRecording(bool value) {
      parseFrames = !value;
    }

    public long BytesFromServer() {
      return bytesFromServer;
    }

    public long BytesFromClient() {
      return bytesFromClient;
    }

    /// <summary>
    /// Builds a socketless tunnel, attaches it to the session and fills it from the stream. The
    /// stream is disposed whether or not the load succeeds; on failure frames stays null.
    /// </summary>
    internal static void RecordToStream(App.Networking.ProxySession session, Stream stream) {
      try {
        ProxySession tunnel = new ProxySession(session, null, null);
        tunnel.description = string.Format(App2.ResourceStrings.RecordedTunnelFormat(), session.Id);
        session.Tunnel = tunnel;
        tunnel.LoadRecording(stream);
      } finally {
        stream.Dispose();
      }
    }

    internal static void Start(App.Networking.ProxySession session) {
      // Does nothing unless the session, its request headers and both pipes all exist.
      if (session != null && session.Request != null && session.Request.GetHeaders() != null && session.Request.ClientPipe != null && session.Response != null && session.Response.ServerPipe != null) {
        ClientSocket client = session.Request.ClientPipe;
        // Both pipes are cleared on the session so that only the tunnel holds them from here on.
        session.Request.ClientPipe = null;
        ResponseChannel server = session.Response.ServerPipe;
        session.Response.ServerPipe = null;
        ProxySession tunnel = new ProxySession(session, client, server);
        session.Tunnel = tunnel;
        Thread thread = new Thread(tunnel.Run);
        // A background thread does not keep the process alive once foreground threads end.
        thread.IsBackground = true;
        thread.Start();
      }
    }

    /// <summary>
    /// Capture defaults to the settings value, or true if it is absent. The ignore-traffic bit and
    /// the no-capture flag are checked first, so they win over the capture flag.
    /// </summary>
    private ProxySession(App.Networking.ProxySession owner, ClientSocket client, ResponseChannel server) {
      description = App2.ResourceStrings.EmptyText();
      parseFrames = true == AppRuntime.Settings.GetBool(App2.ResourceStrings.CaptureSettingKey(), true);
      description = App2.ResourceStrings.TunnelDescriptionPrefix() + owner.Id;
      session = owner;
      clientSocket = client;
      serverChannel = server;
      session.SetBitFlag(ExtendedFlags.IsWebSocketTunnel, true);
      if (session.IsBitFlagSet(ExtendedFlags.IgnoreTraffic) || owner.Flags.ContainsKey(App2.ResourceStrings.NoCaptureFlag())) {
        parseFrames = false;
      } else if (owner.Flags.ContainsKey(App2.ResourceStrings.CaptureFlag())) {
        parseFrames = true;
      }
    }

    /// <summary>
    /// Blocks Run until Finish sets the event. Clearing the field afterwards makes the next Finish
    /// call release resources instead of signalling again.
    /// </summary>
    private void WaitForCompletion() {
      doneEvent = new AutoResetEvent(false);
      doneEvent.WaitOne();
      doneEvent.Close();
      doneEvent = null;
    }

    /// <summary>
    /// Ends both pipes, then stamps the response headers with the done time and byte counts and
    /// sets three session timers to now. The session reference is dropped, so a repeat call skips
    /// that part.
    /// </summary>
    private void ReleaseResources() {
      isActive = false;
      clientBuffer = (serverBuffer = null);
      serverData = null;
      clientData = null;
      if (clientSocket != null) {
        clientSocket.End();
      }
      if (serverChannel != null) {
        serverChannel.End();
      }
      clientSocket = null;
      serverChannel = null;
      if (session != null) {
        if (ByteUtil.IsPresent(session.Response)) {
          session.Response.GetHeaders()[App2.ResourceStrings.DoneTimeHeader()] = DateTime.Now.ToString(App2.ResourceStrings.DoneTimeFormat());
          session.Response.GetHeaders()[App2.ResourceStrings.ServerBytesHeader()] = bytesFromServer.ToString();
          session.Response.GetHeaders()[App2.ResourceStrings.ClientBytesHeader()] = bytesFromClient.ToString();
        }
        session.Timers.ClientDoneResponse = (session.Timers.ServerDoneResponse = (session.Timers.ServerBeginResponse = DateTime.Now));
        session = null;
      }
    }

    /// <summary>
    /// Returns at once when no engine is running. Exceptions while starting or waiting are
    /// swallowed so that Finish always runs.
    /// </summary>
    private void Run() {
      if (AppRuntime.Engine == null) {
        return;
      }
      // Each side gets its own 16 KB buffer, reused for every receive on that side.
      clientBuffer = new byte[16384];
      serverBuffer = new byte[16384];
      if (parseFrames) {
        clientData = new MemoryStream();
        serverData = new MemoryStream();
        frames = new List<WebSocketMessage>();
      }
      isActive = true;
      try {
        clientSocket.BeginReceive(clientBuffer, 0, clientBuffer.Length, SocketFlags.None, OnClientReceived, clientSocket);
        serverChannel.BeginReceive(serverBuffer, 0, serverBuffer.Length, SocketFlags.None, OnServerReceived, serverChannel);
        WaitForCompletion();
      } catch (Exception) {
      }
      Finish();
    }

    /// <summary>
    /// Works in two phases. While Run is waiting, Finish only sets the event; Run then calls Finish
    /// again with the event cleared, and that call releases resources.
    /// </summary>
    public void Finish() {
      if (ProxySettings.EnableCompression) {
        AppRuntime.Log.Write(App2.ResourceStrings.FinishTracePrefix() + Environment.StackTrace);
      }
      try {
        if (doneEvent != null) {
          doneEvent.Set();
          return;
        }
        ReleaseResources();
      } catch (Exception ex) {
        AppRuntime.Log.Write(App2.ResourceStrings.FinishErrorPrefix() + ex.Message + App2.ResourceStrings.NewLine() + ex.StackTrace);
      }
    }

    /// <summary>
    /// Appends the chunk first, so a frame split across receives is completed by later chunks
    /// before it is parsed.
    /// </summary>
    private void OnClientData(int count) {
      clientData.Write(clientBuffer, 0, count);
      ProcessClientFrames();
    }

    private void OnServerData(int count) {
      serverData.Write(serverBuffer, 0, count);
      ProcessServerFrames();
    }

    /// <summary>
    /// Decodes WebSocket frame headers from the buffer start. The low 7 bits of the second byte
    /// give the length, where 126 means a 16-bit big-endian length follows and 127 means a 64-bit
    /// one. A set high bit means a 4-byte masking key precedes the payload. Parsing stops at the
    /// first incomplete frame, and position marks the end of the last whole one.
    /// </summary>
    private static WebSocketMessage[] ParseFrames(ProxySession owner, ref MemoryStream data, bool isClientToServer, bool keepRemainder) {
      List<WebSocketMessage> list = new List<WebSocketMessage>();
      data.Position = 0L;
      long position = 0L;
      while (data.Length - data.Position >= 2L) {
        byte[] header = new byte[2];
        data.Read(header, 0, header.Length);
        ulong length = (ulong)(header[1] & 127);
        if (length == 126UL) {
          if (data.Length < data.Position + 2L) {
            break;
          }
          byte[] shortLength = new byte[2];
          data.Read(shortLength, 0, shortLength.Length);
          length = (ulong)(shortLength[0] << 8) + shortLength[1];
        } else if (length == 127UL) {
          if (data.Length < data.Position + 8L) {
            break;
          }
          byte[] longLength = new byte[8];
          data.Read(longLength, 0, longLength.Length);
          length = 0UL;
          for (int i = 0; i < longLength.Length; i++) {
            length = (length << 8) | longLength[i];
          }
        }
        bool isMasked = 128 == (header[1] & 128);
        ulong available = (ulong)(data.Length - data.Position);
        ulong maskLength = isMasked ? 4UL : 0UL;
        // The frame is complete only if the payload and the key both fit. For bytes 0x81 0x85
        // followed by 4 key bytes and 5 payload bytes, available is 9 and 9 - 5 = 4 is not less
        // than 4, so the frame parses. With only 8 bytes it waits for more.
        if (length > available || available - length < maskLength) {
          break;
        }
        WebSocketMessage message = new WebSocketMessage(owner, Interlocked.Increment(ref owner.messageCounter), isClientToServer);
        message.ParseHeaderByte(header[0]);
        if (isMasked) {
          byte[] maskingKey = new byte[4];
          data.Read(maskingKey, 0, maskingKey.Length);
          message.MaskingKey = maskingKey;
        }
        byte[] payload = new byte[length];
        data.Read(payload, 0, payload.Length);
        // The payload is stored still masked; WebSocketMessage unmasks it on read.
        message.Payload = payload;
        list.Add(message);
        position = data.Position;
      }
      data.Position = position;
      // Moves the unparsed tail into a fresh stream so the next append continues the partial
      // frame.
      if (keepRemainder) {
        byte[] remainder = new byte[data.Length - position];
        data.Read(remainder, 0, remainder.Length);
        data.Dispose();
        data = new MemoryStream();
        data.Write(remainder, 0, remainder.Length);
      }
      return list.ToArray();
    }

    /// <summary>
    /// Listeners raised for a frame may edit or abort it. The frame is then re-encoded with
    /// ToBytes, so edits are what the server receives.
    /// </summary>
    private void ProcessClientFrames() {
      WebSocketMessage[] array = ParseFrames(this, ref clientData, true, true);
      foreach (WebSocketMessage message in array) {
        message.Timestamps.ReceivedAt = DateTime.Now;
        lock (frames) {
          frames.Add(message);
        }
        AppRuntime.RaiseWebSocketMessage(session, message);
        if (!message.IsAborted) {
          message.Timestamps.SentAt = DateTime.Now;
          serverChannel.Send(message.ToBytes());
          message.Timestamps.CompletedAt = DateTime.Now;
        }
      }
    }

    private void ProcessServerFrames() {
      WebSocketMessage[] array = ParseFrames(this, ref serverData, false, true);
      foreach (WebSocketMessage message in array) {
        message.Timestamps.ReceivedAt = DateTime.Now;
        lock (frames) {
          frames.Add(message);
        }
        AppRuntime.RaiseWebSocketMessage(session, message);
        if (!message.IsAborted) {
          message.Timestamps.SentAt = DateTime.Now;
          ((ProxyChannel)clientSocket).Send(message.ToBytes());
          message.Timestamps.CompletedAt = DateTime.Now;
        }
      }
    }

    /// <summary>
    /// Zero bytes means the client closed. The next receive is issued only after the chunk is
    /// handled, so each side has one outstanding receive and its buffer is not overwritten while in
    /// use.
    /// </summary>
    protected void OnClientReceived(IAsyncResult result) {
      try {
        int num = clientSocket.EndReceive(result);
        if (num > 0) {
          bytesFromClient += num;
          if (parseFrames) {
            OnClientData(num);
          } else {
            serverChannel.Send(clientBuffer, 0, num);
          }
          clientSocket.BeginReceive(clientBuffer, 0, clientBuffer.Length, SocketFlags.None, OnClientReceived, clientSocket);
        } else {
          if (parseFrames) {
            AppRuntime.Log.Write(App2.ResourceStrings.ClientClosedFormat(), description, num);
          }
          Finish();
        }
      } catch (Exception ex) {
        if (parseFrames) {
          AppRuntime.Log.Write(App2.ResourceStrings.ClientErrorFormat(), description, ex.Message);
        }
        Finish();
      }
    }

    /// <summary>
    /// Mirrors OnClientReceived for the server side; any failure or close ends the whole tunnel
    /// through Finish.
    /// </summary>
    protected void OnServerReceived(IAsyncResult result) {
      try {
        int num = serverChannel.EndReceive(result);
        if (num > 0) {
          bytesFromServer += num;
          if (parseFrames) {
            OnServerData(num);
          } else {
            clientSocket.Send(serverBuffer, 0, num);
          }
          serverChannel.BeginReceive(serverBuffer, 0, serverBuffer.Length, SocketFlags.None, OnServerReceived, serverChannel);
        } else {
          if (parseFrames) {
            AppRuntime.Log.Write(App2.ResourceStrings.ServerClosedFormat(), description, num);
          }
          Finish();
        }
      } catch (Exception ex) {
        if (parseFrames) {
          AppRuntime.Log.Write(App2.ResourceStrings.ServerErrorFormat(), description, ex.Message);
        }
        Finish();
      }
    }
  }
}
