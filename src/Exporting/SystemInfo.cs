using System;
using System.IO;
using System.Reflection;

namespace Exporting
{
    public static class SystemInfo
    {
        public static string GetApplicationBaseDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// The application's configuration file (the program's .config file).
        /// </summary>
        public static string GetConfigFileLocation()
        {
            return AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
        }

        public static string GetAssemblyFileName(Assembly assembly)
        {
            return Path.GetFileName(assembly.Location);
        }
    }
}
