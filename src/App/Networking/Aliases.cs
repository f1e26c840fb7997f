// Names the decompiled files use for one type each: every alias points at the type that holds
// the members (see ProxySession, ExtendedFlags, ProxyChannel and the others they name).
global using RequestContext = App.Networking.ProxySession;
global using nx = App.Networking.ExtendedFlags;
global using nw = App.Networking.IndexKind;
global using ny = App.Networking.LookupTiming;
global using ChannelFactory = App.Networking.ProxyServer;
global using LocalConnection = App.Networking.ClientSocket;
global using UpstreamTunnel = App.Networking.ResponseChannel;
global using GrowableBuffer = App.Networking.MemoryBuffer;
global using HttpUtil = App.Networking.ByteUtil;
