using System;

namespace App.Networking
{
    /// <summary>
    /// Bit flags kept on a session (also named nx).
    /// </summary>
    [Flags]
    public enum ExtendedFlags : long
    {
        None = 0,
        IsHttps = 1L << 0,
        IsFtp = 1L << 1,
        IgnoreTraffic = 1L << 2,
        ClientPipeReused = 1L << 3,
        ServerPipeReused = 1L << 4,
        RequestStreamed = 1L << 5,
        ResponseStreamed = 1L << 6,
        RequestGeneratedLocally = 1L << 7,
        ResponseGeneratedLocally = 1L << 8,
        NoSniffNonConnect = 1L << 9,
        PassThrough = 1L << 10,
        ProtocolViolationInRequest = 1L << 11,
        ProtocolViolationInResponse = 1L << 12,
        IsBlindTunnel = 1L << 13,
        IsDecryptingTunnel = 1L << 14,
        IsWebSocketTunnel = 1L << 15,
        gcj = IsBlindTunnel,
        gck = IsDecryptingTunnel,
        gfk = 1L << 16,
        gfo = ServerPipeReused,
        gfp = 1L << 17,
        gfq = 1L << 18,
        gfr = 1L << 19,
        gfs = 1L << 20,
        gfu = 1L << 21,
        gfv = ProtocolViolationInResponse,
        gfw = 1L << 22,
        gga = 1L << 23,
    }

    /// <summary>
    /// The states a session moves through, in order (also named nw).
    /// </summary>
    public enum IndexKind
    {
        Created,
        ReadingRequest,
        AutoTamperRequestBefore,
        HandTamperRequest,
        AutoTamperRequestAfter,
        SendingRequest,
        ReadingResponse,
        AutoTamperResponseBefore,
        HandTamperResponse,
        AutoTamperResponseAfter,
        SendingResponse,
        Done,
        Aborted,
        aqhw = Aborted,
    }

    /// <summary>
    /// Options given to AppRuntime.Startup.
    /// </summary>
    [Flags]
    public enum StatusFlags
    {
        None = 0,
        RegisterAsSystemProxy = 1,
        DecryptSsl = 2,
        AllowRemoteClients = 8,
        ChainToUpstreamGateway = 16,
        MonitorAllConnections = 32,
        Default = RegisterAsSystemProxy | DecryptSsl | ChainToUpstreamGateway | MonitorAllConnections,
    }

    /// <summary>
    /// How the upstream gateway is chosen.
    /// </summary>
    public enum ByteKind
    {
        Disabled,
        Unrecognized = Disabled,
        Undetermined,
        AutoDetect,
        System,
        Manual,
        Always = Manual,
    }

    /// <summary>
    /// When a CONNECT whose chain header is set is passed through undecrypted.
    /// </summary>
    public enum IntKind
    {
        Off,
        fex,
        fey,
        fez,
    }

    public enum SmallKind
    {
        Off,
        Errors,
        Verbose,
    }

    public enum ErrorKind
    {
        Unchecked,
        ForceValid,
        ForceInvalid,
    }

    /// <summary>
    /// WebSocket frame opcodes.
    /// </summary>
    public enum ByteOptions : byte
    {
        Continuation = 0,
        Text = 1,
        Binary = 2,
        Close = 8,
        Ping = 9,
        Pong = 10,
    }

    [Flags]
    public enum ScanFlags
    {
        None = 0,
        Aborted = 1,
        Merged = 2,
    }

    /// <summary>
    /// Warnings from finding the end of a header block.
    /// </summary>
    public enum OptionFlags
    {
        None,
        valHTTPVersionMissing,
        valUnexpectedServerHTTPStatus,
    }

    /// <summary>
    /// Whether a server channel may go back to the pool.
    /// </summary>
    public enum mt
    {
        hne,
        hnf,
        hng,
        hnh,
    }

    /// <summary>
    /// The outcome of scanning for the end of the response headers.
    /// </summary>
    public enum mh
    {
        hjz,
        hka,
        hkb,
    }

    /// <summary>
    /// The states of the chunked-body decoder.
    /// </summary>
    public enum mk
    {
        hly,
        ReadingSize,
        ReadingExtension,
        ReadingSizeLineEnd,
        ReadingData,
        ReadingDataEnd,
        ReadingTrailer,
        ReadingTrailerLineEnd,
        ReadingFinalLineEnd,
        Completed = 12,
        hlz = 13,
        hma = 14,
    }
}
