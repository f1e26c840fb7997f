/*
 * Represents one WebSocket frame taken by a tunnel: its header bits, opcode, optional masking key
 * and payload, plus timestamps and scan flags. The payload is kept masked as it came off the wire.
 * ParseFrames fills a message field by field, listeners may read, replace or abort it, and ToBytes
 * re-encodes it for sending or recording. The payload accessors mask on write and unmask on read,
 * so callers handle plain data while the stored bytes stay masked.
 */
using System;
using System.IO;
using System.Text;
using App.Networking;

namespace App.Printing {
  public class WebSocketMessage {
    /// <summary>
    /// Zero ticks in any field means that time is unset; FormatTimestamps and LoadRecording rely on
    /// this.
    /// </summary>
    public MessageTimestamps Timestamps = new MessageTimestamps();
    private ScanFlags flags;
    private App.Layouts.ProxySession owner;
    private bool isFinal;
    private byte reservedBits;
    private bool isClientToServer;
    private int index;
    private byte[] payload;
    private byte[] maskingKey;
    private ByteOptions opcode;

    internal void SetFlags(ScanFlags value) {
      flags = value;
    }

    public bool IsFinal() {
      return isFinal;
    }

    /// <summary>
    /// Splits the first header byte into the final bit, three reserved bits and a 4-bit opcode. For
    /// 0x81 that is final, reserved 0, opcode value 1.
    /// </summary>
    internal void ParseHeaderByte(byte value) {
      isFinal = ((value & 128) == 128);
      reservedBits = (byte)((value & 112) >> 4);
      SetOpcode((ByteOptions)(value & 15));
    }

    [Tag("Indicates whether this WebSocketMessage was aborted.")]
    public bool IsAborted {
      get {
        return (flags & ScanFlags.Aborted) == ScanFlags.Aborted;
      }
    }

    /// <summary>
    /// The owning tunnel checks IsAborted after raising the message and skips forwarding it.
    /// </summary>
    [Tag("Cancel transmission of this WebSocketMessage.")]
    public void Abort() {
      flags |= ScanFlags.Aborted;
    }

    /// <summary>
    /// Rebuilds the frame from the current fields, so edits to the payload or key are reflected.
    /// The length goes in one byte, in 126 plus 2 bytes, or in 127 plus 8 bytes, all big-endian; a
    /// 300-byte payload gives 126, 0x01, 0x2C. The mask bit is set on the first length byte, and
    /// the stored payload is written as is.
    /// </summary>
    [Tag("Returns the entire WebSocketMessage, including headers.")]
    public byte[] ToBytes() {
      if (payload == null) {
        return ByteUtil.EmptyBytes;
      }
      MemoryStream memoryStream = new MemoryStream();
      memoryStream.WriteByte((byte)((isFinal ? 128 : 0) | (reservedBits << 4) | (int)GetOpcode()));
      ulong num = (ulong)payload.Length;
      byte[] array;
      if (payload.Length < 126) {
        array = new byte[1] {
          (byte)payload.Length
        };
      } else if (payload.Length < 65535) {
        array = new byte[3] {
          126, (byte)(num >> 8), (byte)(num & 255)
        };
      } else {
        array = new byte[9] {
          127, (byte)(num >> 56), (byte)((num & 71776119061217280UL) >> 48), (byte)((num & 280375465082880) >> 40), (byte)((num & 1095216660480) >> 32), (byte)((num & 4278190080) >> 24), (byte)((num & 16711680) >> 16), (byte)((num & 65280) >> 8), (byte)(num & 255)
        };
      }
      if (maskingKey != null) {
        array[0] |= 128;
      }
      memoryStream.Write(array, 0, array.Length);
      if (maskingKey != null) {
        memoryStream.Write(maskingKey, 0, 4);
      }
      memoryStream.Write(payload, 0, payload.Length);
      return memoryStream.ToArray();
    }

    internal WebSocketMessage(App.Layouts.ProxySession owner, int index, bool isClientToServer) {
      this.owner = owner;
      this.index = index;
      this.isClientToServer = isClientToServer;
    }

    [Tag("Returns all info about this message.")]
    public override string ToString() {
      return string.Format(App2.ResourceStrings.MessageInfoFormat(), owner.ToString(), isClientToServer ? App2.ResourceStrings.ClientDirection() : App2.ResourceStrings.ServerDirection(), index, opcode, GetPayloadString(), (maskingKey == null) ? App2.ResourceStrings.NoMaskText() : BitConverter.ToString(maskingKey));
    }

    /// <summary>
    /// XORs with the key repeating every 4 bytes; since XOR undoes itself, the same routine masks
    /// and unmasks. An empty key copies instead, and source and target may be the same array.
    /// </summary>
    private static void ApplyMask(byte[] source, byte[] key, byte[] target) {
      if (ByteUtil.IsNullOrEmpty(key)) {
        Buffer.BlockCopy(source, 0, target, 0, source.Length);
        return;
      }
      for (int i = 0; i < source.Length; i++) {
        target[i] = (byte)(source[i] ^ key[i % 4]);
      }
    }

    private static void ApplyMask(byte[] data, byte[] key) {
      if (key == null) {
        return;
      }
      for (int i = 0; i < data.Length; i++) {
        data[i] = (byte)(data[i] ^ key[i % 4]);
      }
    }

    [Tag("Replaces the WebSocketMessage's payload with the specified string, masking if needed.")]
    public void SetPayloadString(string text) {
      SetMaskedPayload(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// Copies the caller's array first, because masking happens in place.
    /// </summary>
    [Tag("Replaces the WebSocketMessage's payload with the specified byte array, masking if needed.")]
    public void SetPayloadBytes(byte[] data) {
      byte[] array = new byte[data.Length];
      Buffer.BlockCopy(data, 0, array, 0, data.Length);
      SetMaskedPayload(array);
    }

    private void SetMaskedPayload(byte[] data) {
      ApplyMask(data, maskingKey);
      payload = data;
    }

    [Tag("Returns the WebSocketMessage's payload as a string, unmasking if needed.")]
    public string GetPayloadString() {
      if (payload == null) {
        return App2.ResourceStrings.EmptyPayloadText();
      }
      byte[] array;
      if (maskingKey != null) {
        array = new byte[payload.Length];
        ApplyMask(payload, maskingKey, array);
      } else {
        array = payload;
      }
      // Text opcodes decode as UTF-8; any other opcode shows hyphenated hex.
      if (opcode == ByteOptions.Text) {
        return Encoding.UTF8.GetString(array);
      }
      return BitConverter.ToString(array);
    }

    [Tag("Returns the WebSocketMessage's payload as byte[], unmasking if needed.")]
    public byte[] GetPayloadBytes() {
      if (payload == null) {
        return ByteUtil.EmptyBytes;
      }
      byte[] array = new byte[payload.Length];
      if (maskingKey != null) {
        ApplyMask(payload, maskingKey, array);
      } else {
        Buffer.BlockCopy(payload, 0, array, 0, array.Length);
      }
      return array;
    }

    [Tag("Returns TRUE if this is a Client->Server message, FALSE if this is a message from Server->Client.")]
    public bool IsClientToServer {
      get {
        return isClientToServer;
      }
    }

    public int GetIndex() {
      return index;
    }

    public int GetPayloadLength() {
      if (payload == null) {
        return 0;
      }
      return payload.Length;
    }

    [Tag("Returns the raw payload data, which may be masked.")]
    public byte[] Payload {
      get {
        return payload;
      }
      internal set {
        payload = value;
      }
    }

    [Tag("Returns the WebSocketMessage's masking key, if any.")]
    public byte[] MaskingKey {
      get {
        return maskingKey;
      }
      internal set {
        maskingKey = value;
      }
    }

    public ByteOptions GetOpcode() {
      return opcode;
    }

    internal void SetOpcode(ByteOptions value) {
      opcode = value;
    }

    /// <summary>
    /// Reads the first two payload bytes, unmasked, as a big-endian number; 0x03 0xE8 gives 1000.
    /// </summary>
    [Tag("If this is a Close frame, returns the close code. Otherwise, returns -1.")]
    public int CloseCode {
      get {
        if (GetOpcode() != ByteOptions.Close || payload == null || payload.Length < 2) {
          return -1;
        }
        byte[] array = new byte[2];
        array[0] = payload[0];
        array[1] = payload[1];
        ApplyMask(array, maskingKey, array);
        return (int)((array[0] << 8) + array[1]);
      }
    }

    /// <summary>
    /// Writes an ASCII header built from the record format, then the frame bytes, then CR LF, which
    /// LoadRecording reads back in that order.
    /// </summary>
    internal void WriteTo(Stream stream) {
      byte[] array = ToBytes();
      string arg = Timestamps.FormatTimestamps();
      string s = string.Format(App2.ResourceStrings.MessageRecordFormat(), new object[5]
      {
        IsClientToServer ? App2.ResourceStrings.ClientRecordLabel() : App2.ResourceStrings.ServerRecordLabel(),
        array.Length,
        GetIndex(),
        (int)flags,
        arg
      });
      byte[] bytes = Encoding.ASCII.GetBytes(s);
      stream.Write(bytes, 0, bytes.Length);
      stream.Write(array, 0, array.Length);
      stream.WriteByte((byte)13);
      stream.WriteByte((byte)10);
    }

    /// <summary>
    /// Concatenates both unmasked payloads, then re-masks the result with this message's key
    /// through SetPayloadBytes. The merged frame becomes final if the other one is, and it takes
    /// the other's completion time.
    /// </summary>
    internal void MergeWith(WebSocketMessage other) {
      flags |= ScanFlags.Merged;
      MemoryStream memoryStream = new MemoryStream();
      byte[] array = GetPayloadBytes();
      memoryStream.Write(array, 0, array.Length);
      byte[] array2 = other.GetPayloadBytes();
      memoryStream.Write(array2, 0, array2.Length);
      SetPayloadBytes(memoryStream.ToArray());
      if (other.IsFinal()) {
        isFinal = true;
      }
      Timestamps.CompletedAt = other.Timestamps.CompletedAt;
    }
  }

  public class MessageTimestamps {
    public DateTime ReceivedAt;
    public DateTime SentAt;
    public DateTime CompletedAt;

    /// <summary>
    /// Only set times are written. If nothing was written, the separator is appended so the record
    /// still has a header line.
    /// </summary>
    internal string FormatTimestamps() {
      StringBuilder stringBuilder = new StringBuilder();
      if (ReceivedAt.Ticks > 0L) {
        stringBuilder.AppendFormat(App2.ResourceStrings.ReceivedAtFormat(), ReceivedAt.ToString(App2.ResourceStrings.TimestampFormat()));
      }
      if (SentAt.Ticks > 0L) {
        stringBuilder.AppendFormat(App2.ResourceStrings.SentAtFormat(), SentAt.ToString(App2.ResourceStrings.TimestampFormat()));
      }
      if (CompletedAt.Ticks > 0L) {
        stringBuilder.AppendFormat(App2.ResourceStrings.CompletedAtFormat(), CompletedAt.ToString(App2.ResourceStrings.TimestampFormat()));
      }
      if (stringBuilder.Length < 2) {
        stringBuilder.Append(App2.ResourceStrings.HeaderSeparator());
      }
      return stringBuilder.ToString();
    }

    public override string ToString() {
      return FormatDetailed(false);
    }

    /// <summary>
    /// The elapsed part is added only when CompletedAt is later than ReceivedAt.
    /// </summary>
    public string FormatDetailed(bool detailed) {
      if (detailed) {
        return string.Format(App2.ResourceStrings.DetailedTimersFormat(), ReceivedAt, SentAt, CompletedAt, (TimeSpan.Zero < CompletedAt - ReceivedAt) ? string.Format(App2.ResourceStrings.DetailedElapsedFormat(), CompletedAt - ReceivedAt) : string.Empty);
      }
      return string.Format(App2.ResourceStrings.TimersFormat(), ReceivedAt, SentAt, CompletedAt, (TimeSpan.Zero < CompletedAt - ReceivedAt) ? string.Format(App2.ResourceStrings.ElapsedFormat(), CompletedAt - ReceivedAt) : string.Empty);
    }
  }
}
