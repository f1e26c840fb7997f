/*
 * Names the keys of the settings file as string constants, grouped by topic in nested classes.
 * Each value is the literal key text. Because the members are const, C# copies that text into
 * every caller at build time, so a changed value reaches only code that is rebuilt against it.
 * ConfigStore keys both its cache and its ini lookups by section together with key, so the same
 * text under two sections names two separate values.
 */
namespace Utilities
{
    /// <summary>
    /// ini 키 이름
    /// </summary>
    public class ConfigKeys
    {
        public class CacheKeys
        {
            public const string RemoteCacheKey = "RemoteCache";

            public const string LocalCacheKey = "LocalCache";

            public const string RemoteRefreshIntervalKey = "RemoteRefreshInterval";

            public const string LocalRefreshIntervalKey = "LocalRefreshInterval";
        }

        public class ServerPoolKeys
        {
            public const string ServerNamesKey = "ServerNames";

            public const string GutterNamesKey = "GutterNames";

            public const string ServerRecheckIntervalKey = "ServerRecheckInterval";

            public const string ServerRetriesKey = "ServerRetries";

            public const string ServerRetryWaitKey = "ServerRetryWait";

            public const string GutterMaxTimeToLiveKey = "GutterMaxTimeToLive";
        }

        /// <summary>
        /// ComputerNameKey and PortNumberKey here have exactly the same text as the ones in
        /// EndpointKeys.
        /// </summary>
        public class ServerKeys
        {
            public const string ComputerNameKey = "ComputerName";

            public const string PortNumberKey = "PortNumber";

            public const string ConnectionTimeoutKey = "ConnectionTimeout";

            public const string ConnectionTimeoutInitialConnectKey = "ConnectionTimeoutInitialConnect";

            public const string DeadTimeoutKey = "DeadTimeout";

            public const string ReceiveTimeoutKey = "ReceiveTimeout";

            public const string FailurePolicyKey = "FailurePolicy";

            public const string ThrottleFailureThresholdKey = "ThrottleFailureThreshold";

            public const string ThrottleFailureIntervalKey = "ThrottleFailureInterval";
        }

        public class CredentialKeys
        {
            public const string UserNameKey = "UserName";

            public const string PasswordKey = "Password";
        }

        public class LogEventKeys
        {
            public const string TitleKey = "Title";

            public const string WhatKey = "What";

            public const string WhenKey = "When";
        }

        public class EndpointKeys
        {
            /// <summary>
            /// Same key text as ServerKeys.ComputerNameKey. Only the section it is read from
            /// decides which value comes back.
            /// </summary>
            public const string ComputerNameKey = "ComputerName";

            public const string PortNumberKey = "PortNumber";
        }

        public class NetworkKeys
        {
            public const string DomainNameKey = "DomainName";

            public const string TraceReceiveContentKey = "TraceReceiveContent";

            public const string TraceSendContentKey = "TraceSendContent";

            public const string SendDestinationCheckIntervalKey = "SendDestinationCheckInterval";

            public const string SendDestinationTimeoutKey = "SendDestinationTimeout";
        }
    }
}
