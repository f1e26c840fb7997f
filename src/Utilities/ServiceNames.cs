/*
 * Collects section names of the settings file as compile-time string constants. Being const, each
 * value is copied into callers at build time, so a changed value takes effect only after those
 * callers are rebuilt.
 */
namespace Utilities
{
    /// <summary>
    /// ini 섹션 이름
    /// </summary>
    public class ServiceNames
    {
        public const string CachingKey = "Caching";

        public const string CacheServerKey = "CacheServer";

        public const string NorthscaleKey = "Northscale";

        public const string LoginKey = "Login";

        public const string MaintenanceKey = "Maintenance";

        public const string MasterDatabaseKey = "MasterDatabase";

        public const string NetworkKey = "Network";

        public const string PortsKey = "Ports";

        public const string TestingKey = "Testing";
    }
}
