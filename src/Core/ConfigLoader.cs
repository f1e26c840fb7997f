using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using App.Model;
using Exporting;

namespace Core
{
    /// <summary>
    /// Reads a repository's XML configuration from a file or a URI; a repository whose
    /// configuration was read is marked ready. Read failures are reported, not thrown.
    /// </summary>
    public static class ConfigLoader
    {
        /// <summary>
        /// Kept so the watchers live as long as the program.
        /// </summary>
        private static readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();

        public static void Configure(Component2 repository, FileInfo file)
        {
            try
            {
                using (FileStream stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    Load(repository, stream);
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Cannot read the configuration file " + file.FullName, ex);
            }
        }

        public static void Configure(Component2 repository, Uri uri)
        {
            try
            {
                using (WebResponse response = WebRequest.Create(uri).GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    Load(repository, stream);
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Cannot read the configuration at " + uri, ex);
            }
        }

        /// <summary>
        /// Reads the file now and again each time it is written, created or renamed into place.
        /// </summary>
        public static void ConfigureAndWatch(Component2 repository, FileInfo file)
        {
            Configure(repository, file);
            FileSystemWatcher watcher = new FileSystemWatcher(file.DirectoryName, file.Name);
            watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
            watcher.Changed += (sender, e) => Configure(repository, file);
            watcher.Created += (sender, e) => Configure(repository, file);
            watcher.Renamed += (sender, e) => Configure(repository, file);
            watcher.EnableRaisingEvents = true;
            lock (watchers)
            {
                watchers.Add(watcher);
            }
        }

        private static void Load(Component2 repository, Stream stream)
        {
            XmlDocument configuration = new XmlDocument();
            configuration.Load(stream);
            repository.IsReady = true;
        }
    }
}
