/*
 * Assembly-level attributes that set up a repository when their Configure is called.
 * ConfiguratorAttribute picks a configuration source from one of three places: an explicit file,
 * an extension applied to the assembly's file name, or the default config location. It resolves
 * that source as a local path or as a URI, depending on the application base directory, and loads
 * it, watching it for changes when Watch is set. ProviderTypeAttribute instead creates an instance
 * of a given type and installs it as the current ProviderBase. Exceptions from the SystemInfo
 * lookups are caught, and inside the two resolvers they are reported through
 * Exporting.ErrorReporter.
 */
namespace Core {
    //
    // Core.ConfiguratorAttribute
    //
    using App2;
    using App.Model;
    using System;
    using System.IO;
    using System.Reflection;
    
    //
    // Core.ProviderTypeAttribute
    //
    
    [Serializable]
    [AttributeUsage(AttributeTargets.Assembly)]
    public partial class ConfiguratorAttribute : ConfiguratorAttributeBase {
        public ConfiguratorAttribute() : base(0) {
            this.configFile = null;
            this.configFileExtension = null;
            this.watch = false;
        }
        
        public string ConfigFile {
            get {
                var value = this.configFile;
                return value;
            }
            set {
                this.configFile = value;
            }
        }
        
        public string ConfigFileExtension {
            get {
                var value = this.configFileExtension;
                return value;
            }
            set {
                this.configFileExtension = value;
            }
        }
        
        public bool Watch {
            get {
                var value = this.watch;
                return value;
            }
            set {
                this.watch = value;
            }
        }
        
        /// <summary>
        /// A failure to read the base directory is swallowed here and treated like a missing
        /// directory. A null or file-scheme base directory selects path resolution, and any other
        /// scheme selects URI resolution.
        /// </summary>
        public override void Configure(Assembly assembly, Component2 repository) {
            string baseDirectory = null;
            try {
                baseDirectory = Exporting.SystemInfo.GetApplicationBaseDirectory();
            } catch {
            }
            if (baseDirectory == null || new Uri(baseDirectory).IsFile) {
                this.ConfigureFromFile(assembly, repository);
            } else {
                this.ConfigureFromUri(assembly, repository);
            }
        }
        
        private void ConfigureFromFile(Assembly assembly, Component2 repository) {
            string configPath = null;
            // Three cases in priority order: an explicit ConfigFile wins, then
            // ConfigFileExtension, then the default config file location. Empty strings count as
            // unset.
            if (this.configFile == null || this.configFile.Length == 0) {
                if (this.configFileExtension == null || this.configFileExtension.Length == 0) {
                    try {
                        configPath = Exporting.SystemInfo.GetConfigFileLocation();
                    } catch (Exception ex) {
                        Exporting.ErrorReporter.ReportError(ResourceStrings.ConfigFileLookupFailed(), ex);
                    }
                } else {
                    // Prefixes the extension with the separator text and stores the result back
                    // into the field. Later calls therefore see the already prefixed value and do
                    // not prefix it again.
                    if (this.configFileExtension[0] != '.') {
                        this.configFileExtension = ResourceStrings.ExtensionSeparator() + this.configFileExtension;
                    }
                    string baseDirectory = null;
                    try {
                        baseDirectory = Exporting.SystemInfo.GetApplicationBaseDirectory();
                    } catch (Exception ex) {
                        Exporting.ErrorReporter.ReportError(ResourceStrings.BaseDirectoryLookupFailed(), ex);
                    }
                    if (baseDirectory != null) {
                        // The file sits beside the application: the base directory, plus the
                        // assembly file name from GetAssemblyFileName, plus the extension. If the
                        // base directory is unavailable, no file is loaded.
                        configPath = Path.Combine(baseDirectory, Exporting.SystemInfo.GetAssemblyFileName(assembly) + this.configFileExtension);
                    }
                }
            } else {
                string baseDirectory = null;
                try {
                    baseDirectory = Exporting.SystemInfo.GetApplicationBaseDirectory();
                } catch (Exception ex) {
                    // Unlike the other branches, this failure is only a warning, because the
                    // configured name can still be used on its own below.
                    Exporting.ErrorReporter.ReportWarning(ResourceStrings.ConfigFilePrefix() + this.configFile + ResourceStrings.ConfigFileSuffix(), ex);
                }
                if (baseDirectory != null) {
                    // Path.Combine returns ConfigFile unchanged when it is rooted, so an absolute
                    // path bypasses the base directory.
                    configPath = Path.Combine(baseDirectory, this.configFile);
                } else {
                    // A relative name here is resolved by FileInfo against the current working
                    // directory.
                    configPath = this.configFile;
                }
            }
            if (configPath != null) {
                this.ApplyConfigFile(repository, new FileInfo(configPath));
            }
        }
        
        /// <summary>
        /// Watch selects ConfigureAndWatch; otherwise the file is read once.
        /// </summary>
        private void ApplyConfigFile(Component2 repository, FileInfo file) {
            if (this.watch) {
                ConfigLoader.ConfigureAndWatch(repository, file);
            } else {
                ConfigLoader.Configure(repository, file);
            }
        }
        
        private void ConfigureFromUri(Assembly assembly, Component2 repository) {
            Uri configUri = null;
            if (this.configFile == null || this.configFile.Length == 0) {
                if (this.configFileExtension == null || this.configFileExtension.Length == 0) {
                    string configLocation = null;
                    try {
                        configLocation = Exporting.SystemInfo.GetConfigFileLocation();
                    } catch (Exception ex) {
                        Exporting.ErrorReporter.ReportError(ResourceStrings.ConfigFileLookupFailed(), ex);
                    }
                    if (configLocation != null) {
                        var uri = new Uri(configLocation);
                        configUri = uri;
                    }
                } else {
                    if (this.configFileExtension[0] != '.') {
                        this.configFileExtension = ResourceStrings.ExtensionSeparator() + this.configFileExtension;
                    }
                    string configLocation = null;
                    try {
                        configLocation = Exporting.SystemInfo.GetConfigFileLocation();
                    } catch (Exception ex) {
                        Exporting.ErrorReporter.ReportError(ResourceStrings.ConfigUriLookupFailed(), ex);
                    }
                    if (configLocation != null) {
                        // Keeps the default location's scheme and host but rewrites its path.
                        // Everything from the last separator onward is cut off and the normalized
                        // extension is appended; a path with no separator simply gets the
                        // extension added.
                        var builder = new UriBuilder(new Uri(configLocation));
                        var path = builder.Path;
                        var index = path.LastIndexOf(ResourceStrings.ExtensionSeparator());
                        if (index >= 0) {
                            path = path.Substring(0, index);
                        }
                        path += this.configFileExtension;
                        builder.Path = path;
                        configUri = builder.Uri;
                    }
                }
            } else {
                string baseDirectory = null;
                try {
                    baseDirectory = Exporting.SystemInfo.GetApplicationBaseDirectory();
                } catch (Exception ex) {
                    Exporting.ErrorReporter.ReportWarning(ResourceStrings.ConfigFilePrefix() + this.configFile + ResourceStrings.ConfigUriSuffix(), ex);
                }
                if (baseDirectory != null) {
                    // Resolves ConfigFile relative to the base directory URI. Without a base
                    // directory, ConfigFile must itself be an absolute URI.
                    configUri = new Uri(new Uri(baseDirectory), this.configFile);
                } else {
                    configUri = new Uri(this.configFile);
                }
            }
            if (configUri != null) {
                // File URIs go through the same path-based loader, so watching works for them.
                // Other schemes cannot be watched: a warning is reported if Watch was requested,
                // and the URI is loaded once.
                if (configUri.IsFile) {
                    this.ApplyConfigFile(repository, new FileInfo(configUri.LocalPath));
                } else {
                    if (this.watch) {
                        Exporting.ErrorReporter.ReportWarning(ResourceStrings.WatchNotSupported());
                    }
                    ConfigLoader.Configure(repository, configUri);
                }
            }
        }
    }
    [Serializable]
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed partial class ProviderTypeAttribute : ConfiguratorAttributeBase {
        public ProviderTypeAttribute(Type providerType) : base(100) {
            this.providerType = null;
            this.providerType = providerType;
        }
        
        public Type ProviderType {
            get {
                var value = this.providerType;
                return value;
            }
            set {
                this.providerType = value;
            }
        }
        
        /// <summary>
        /// A missing type is reported together with the assembly name, and nothing is changed.
        /// Activator.CreateInstance needs a parameterless constructor, and its exceptions are not
        /// caught here. A created object that is not a ProviderBase is reported and discarded
        /// rather than installed.
        /// </summary>
        public override void Configure(Assembly assembly, Component2 repository) {
            if (this.providerType == null) {
                Exporting.ErrorReporter.ReportError(ResourceStrings.MissingProviderPrefix() + assembly.FullName + ResourceStrings.MissingProviderSuffix());
                return;
            }
            Exporting.ErrorReporter.ReportDebug(ResourceStrings.CreatingProviderPrefix() + this.providerType.FullName + ResourceStrings.CreatingProviderSuffix());
            var provider = Activator.CreateInstance(this.providerType) as ProviderBase;
            if (provider == null) {
                Exporting.ErrorReporter.ReportError(ResourceStrings.InvalidProviderPrefix() + this.providerType.Name + ResourceStrings.InvalidProviderSuffix());
            } else {
                ProviderBase.SetCurrent(provider);
            }
        }
    }
}
