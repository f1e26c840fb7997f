using System.IO;

namespace App.Model
{
    /// <summary>
    /// Configures log4net for Logger.
    /// </summary>
    public static class LogConfigurator
    {
        /// <summary>
        /// Applies the XML configuration in the stream.
        /// </summary>
        public static void Configure(Stream stream)
        {
            log4net.Config.XmlConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Logger).Assembly), stream);
        }

        /// <summary>
        /// Applies the configuration in the application's config file.
        /// </summary>
        public static void Configure()
        {
            log4net.Config.XmlConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Logger).Assembly));
        }
    }
}
