/*
 * Holds fallback setting values, grouped by topic in nested classes. Nearly all members are
 * compile-time constants, which C# copies into each caller at build time, so a changed value takes
 * effect only in code rebuilt against it. RuntimeSettings works differently: its three readonly
 * instance fields are filled from RuntimeInfo whenever an instance is constructed.
 */
using Theme;

namespace Utilities
{
    /// <summary>
    /// 설정 기본값
    /// </summary>
    public class Defaults
    {
        public class MemoryDefaults
        {
            public const string Vendor = "Northscale";

            public const string CacheType = "Memory";

            public const int Minimum = 0;

            public const int TimeoutSeconds = 60;
        }

        public class LocalHostDefaults
        {
            public const string HostName = "LocalHost";

            public const string FallbackHost = "LocalHost";

            public const int MaxAttempts = 10;

            public const int RetryDelay = 3;

            public const int BufferSize = 100;

            public const int IdleSeconds = 15;
        }

        public class ServerDefaults
        {
            public const string ServerHost = "Localhost";

            public const int ServerPort = 8080;

            public const int MaxItems = 200;

            public const int ConnectTimeoutMs = 60000;

            public const int ReceiveTimeoutMs = 10000;

            public const int PoolSize = 200;

            public const string ThrottleName = "Throttle";

            public const int ThrottleThreshold = 5;

            public const int ThrottleIntervalMs = 2000;
        }

        public class BlankDefaults
        {
            public const string DefaultKeyPrefix = "";

            public const string DefaultKeySuffix = "";
        }

        /// <summary>
        /// These are readonly instance fields, not constants. Each new RuntimeSettings calls
        /// RuntimeInfo three times while it is being constructed and keeps whatever those calls
        /// return at that moment.
        /// </summary>
        public class RuntimeSettings
        {
            public readonly string ConfigFolder = RuntimeInfo.GetLabelPrimary();

            public readonly string DataFolder = RuntimeInfo.GetLabelSecondary();

            public readonly string LogFolder = RuntimeInfo.GetLabelTertiary();
        }

        public class LoopbackEndpoint
        {
            public const string Host = "Localhost";

            public const int Port = 1805;
        }

        public class BrowserDefaults
        {
            public const string ServiceDomain = "Gecko.net";

            public const bool UseProxy = false;

            public const bool AllowRedirects = false;

            public const int ConnectSeconds = 15;

            public const int RetrySeconds = 15;
        }
    }
}
