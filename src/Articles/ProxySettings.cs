/*
 * Holds process-wide proxy settings in static fields and resolves named keys to paths and URLs.
 * Field initializers run first, in source order, and take their defaults from constants and
 * ResourceStrings. The static constructor then reads host and domain names, sets the listen port
 * and calls LoadPreferences, which overwrites some defaults with stored preferences. ResolvePath,
 * ResolveAliasPath and ResolveSpecialUrl each build a key-to-index dictionary in LookupCache on
 * first use and switch on that index, falling back to a default for null or unknown keys.
 * EnsureDirectories uses ResolvePath to create folders and to copy one file into place.
 */
namespace Articles { using System; using App.Networking; using Relay; using ResourceStrings = App2.ResourceStrings;

public static class ProxySettings
{
    internal const int RetryLimit = 50;

    private static Recorder _recorder = null;
    /// <summary>
    /// 0x20000000 is 536,870,912 bytes; LoadPreferences replaces it with a stored preference,
    /// passing this value as the default.
    /// </summary>
    internal static int MaxBodySize = 0x20000000; // 512MB
    /// <summary>
    /// int.MaxValue - 56 is 2,147,483,591; LoadPreferences uses the same figure when the stored
    /// timeout is missing or negative.
    /// </summary>
    internal static int MaxTimeout = int.MaxValue - 56;
    internal static string ProductName = ResourceStrings.agpl();
    internal static string UserAgentSuffix = string.Empty;
    internal static bool ShowSplash = true;

    private static bool _enableLogging = true;
    /// <summary>
    /// Read and written only through GetChainPolicy and SetChainPolicy, which apply no checks.
    /// </summary>
    private static IntKind _chainPolicy = default(IntKind);
    private static string _reservedText = null;

    internal static bool ReuseConnections = false;
    internal static bool EnableScripting = false;
    internal static bool EnableBreakpoints = false;
    internal static bool EnableStreaming = false;
    public static bool CheckUpdates = true;
    public static bool AutoStart = false;
    public static bool AllowRemoteDebug = false;
    private static bool _isInitialized = false;
    public static bool TrackHistory = false;
    internal static bool ShowTrayIcon = false;
    internal static bool ShowBalloon = true;

    internal static string ListenAddress = ResourceStrings.agpm();
    internal static string AliasPrefix = ResourceStrings.agpn();
    internal static string SaveFolder = ResourceStrings.agpo();
    internal static string TempFolder = ResourceStrings.agpp();
    internal static string BackupFolder = ResourceStrings.agpq();
    private static string _specialUrlBase = ResourceStrings.agpr();
    private static string _tunnelUrlBase = ResourceStrings.agps();
    internal static string FilesystemRoot = ResourceStrings.agpt();
    /// <summary>
    /// Needs ResolvePath during type initialization. The key passed maps to case 14, which reads
    /// the Personal special folder and does not touch _dataFolder, so there is no circular
    /// dependency. The trailing separator lets callers append names directly.
    /// </summary>
    private static string _dataFolder =
        ResolvePath(ResourceStrings.agob()) + System.IO.Path.DirectorySeparatorChar +
        ResourceStrings.agpu() + System.IO.Path.DirectorySeparatorChar;
    /// <summary>
    /// Must stay below _dataFolder, because static initializers run in source order; placed
    /// earlier, it would read a null _dataFolder and start with only the suffix.
    /// </summary>
    private static string _defaultScriptPath =
        _dataFolder + ResourceStrings.agoh() + System.IO.Path.DirectorySeparatorChar + ResourceStrings.agpv();

    public static bool EnableHttps = true;
    /// <summary>
    /// The client default allows TLS 1.0, 1.1 and 1.2; LoadPreferences replaces it only when a
    /// stored value parses to something other than None.
    /// </summary>
    public static System.Security.Authentication.SslProtocols ClientSslProtocols =
        System.Security.Authentication.SslProtocols.Tls |
        System.Security.Authentication.SslProtocols.Tls11 |
        System.Security.Authentication.SslProtocols.Tls12;
    public static System.Security.Authentication.SslProtocols ServerSslProtocols = System.Security.Authentication.SslProtocols.Default;
    internal static bool ForceTls = true;
    public static Version ProductVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
    internal static bool UseLegacyPaths = false;
    /// <summary>
    /// SetGatewayMode keeps this flag in step with _gatewayMode: it is false only when the mode is
    /// Disabled.
    /// </summary>
    [Obsolete]
    public static bool AllowDecryption = true;
    private static ByteKind _gatewayMode = ByteKind.Undetermined;

    public static bool EnableCompression = false;
    public static System.Text.Encoding DefaultEncoding = System.Text.Encoding.UTF8;
    public static System.Text.Encoding FallbackEncoding = System.Text.Encoding.UTF8;
    public static bool EnableGzip = true;
    public static bool EnableDeflate = true;
    public static bool AllowChunked = true;
    public static bool EnableAuthCache = false;
    public static bool EnableProxyAuth = false;
    public static bool EnableCookies = false;
    /// <summary>
    /// A major version above 5 means Windows 6.x or later; case 5 of ResolveSpecialUrl uses the
    /// same test as its preference default.
    /// </summary>
    public static bool IsVistaOrLater = Environment.OSVersion.Version.Major > 5;
    public static string DefaultHost = ResourceStrings.agpw();
    internal static bool EnableIPv6 = true;
    internal static bool EnableNtlm = false;

    private static string _baseDirectory;
    private static string _editorPath;
    private static bool _acceptRemoteClients;
    public static string ReportUrl;
    public static string HelpUrl;
    private static bool _defaultEnabled = true;
    /// <summary>
    /// The static constructor overwrites this with 8866 after all initializers have run, so 8888 is
    /// not the value seen after type initialization.
    /// </summary>
    private static int _listenPort = 8888;
    internal static bool IsLocalOnly = false;
    private static bool _httpLogging;
    public static bool EnableHttp2 = true;
    /// <summary>
    /// Starts at 0; SetProxyPort changes it only for values that pass its range and conflict
    /// checks.
    /// </summary>
    private static int _proxyPort;
    public static string ProcessName = ResourceStrings.agpx();
    internal static string ServerName = ResourceStrings.agpy();
    internal static string HostName = string.Empty;
    internal static string DomainName = string.Empty;
    /// <summary>
    /// A null value means no filter is active, and MatchesUrlFilter then returns false even when
    /// InvertFilter is set.
    /// </summary>
    internal static FilterList urlFilter = null;
    internal static bool InvertFilter = false;
    private static bool _spareFlag;
    public static SmallKind logLevel = default(SmallKind);

    internal static Recorder GetRecorder()
    {
        // Null until LoadPreferences creates the recorder during static construction.
        return _recorder;
    }

    public static IntKind GetChainPolicy()
    {
        return _chainPolicy;
    }

    public static void SetChainPolicy(IntKind value)
    {
        _chainPolicy = value;
    }

    public static ByteKind GetGatewayMode()
    {
        return _gatewayMode;
    }

    internal static void SetGatewayMode(ByteKind value)
    {
        // The check relies on the enum values Disabled through Always forming a contiguous range.
        // Any value outside that range, such as an out-of-range cast, is stored as Undetermined.
        if (value < ByteKind.Disabled || value > ByteKind.Always)
            value = ByteKind.Undetermined;
        _gatewayMode = value;
        // Undetermined and every other mode except Disabled leave AllowDecryption true.
        AllowDecryption = (ByteKind.Disabled != value);
    }

    public static int GetProxyPort()
    {
        return _proxyPort;
    }

    public static void SetProxyPort(int value)
    {
        // Accepts 0 to 65535 but refuses the current listen port. For example, with _listenPort at
        // 8866, SetProxyPort(8866) logs the value and leaves _proxyPort unchanged, and
        // SetProxyPort(-1) is refused the same way.
        if ((value > -1) && (value <= 65535) && (value != _listenPort))
        {
            _proxyPort = value;
            return;
        }
        // A refused value is only logged; no exception is thrown and the previous port stays in
        // place.
        AppRuntime.Log.LogFormat(ResourceStrings.agmf(), value);
    }

    public static string GetBaseDirectory()
    {
        return _baseDirectory;
    }

    public static void SetBaseDirectory(string value)
    {
        string sTmp = value;
        // Null is treated as an empty string, so it goes through the same comparison and prefixing
        // as any other value.
        if (null == sTmp) sTmp = String.Empty;

        // Values that match either resource string, ignoring case, are stored as given; every
        // other value gets the resource prefix added.
        if (!PatternMatcher.EqualsIgnoreCase(sTmp, ResourceStrings.agmg())
            &&
            !PatternMatcher.EqualsIgnoreCase(sTmp, ResourceStrings.agmh())
        )
        {
            sTmp = ResourceStrings.agmi() + sTmp;
        }
        _baseDirectory = sTmp;
    }

    public static void ApplyUrlFilter(string sFilter)
    {
        // Null or empty clears the filter entirely, so MatchesUrlFilter returns false afterwards.
        if (String.IsNullOrEmpty(sFilter))
        {
            urlFilter = null;
            return;
        }
        // A fresh FilterList replaces any earlier one, so rules from a previous call are not kept.
        urlFilter = new FilterList();
        urlFilter.Parse(sFilter);
    }

    public static void SetInvertFilter(bool value)
    {
        InvertFilter = value;
    }

    public static bool GetHttpLogging()
    {
        return _httpLogging;
    }

    internal static void SetHttpLogging(bool value)
    {
        _httpLogging = value;
    }

    public static bool GetIsInitialized()
    {
        return _isInitialized;
    }

    public static void SetIsInitialized(bool value)
    {
        _isInitialized = value;
    }

    public static bool GetEnableLogging()
    {
        return _enableLogging;
    }

    public static void SetEnableLogging(bool value)
    {
        _enableLogging = value;
    }

    public static int GetListenPort()
    {
        return _listenPort;
    }

    internal static void SetListenPort(int value)
    {
        // Out-of-range values are ignored without logging, unlike SetProxyPort; 65536 or -1 leaves
        // both the port and ListenAddress as they were.
        if (value >= 0 && value < 65536)
        {
            _listenPort = value;
            // Rebuilds ListenAddress from the part of the old value that TrimAfter keeps around
            // ':', a resource separator, and the new port number, so the address follows the port.
            ListenAddress =
                ByteUtil.TrimAfter(ListenAddress, ':') + ResourceStrings.afbi() +
                _listenPort.ToString();
        }
    }

    [Tag("Return a special Url.")]
    public static string ResolveSpecialUrl(string oTag)
    {
        // A null tag skips the lookup and returns _specialUrlBase, the same result as an unknown
        // tag.
        if (null != oTag)
        {
            // The dictionary is built on first use and reused afterwards. Add throws on a
            // duplicate key, so the nine resource keys must be distinct, and each index must have
            // a matching case below.
            if (LookupCache.SpecialUrlKeys == null) {
                var dictionary = new System.Collections.Generic.Dictionary<string, int>(9);
                dictionary.Add(ResourceStrings.agmj(), 0);
                dictionary.Add(ResourceStrings.agmk(), 1);
                dictionary.Add(ResourceStrings.agml(), 2);
                dictionary.Add(ResourceStrings.agmm(), 3);
                dictionary.Add(ResourceStrings.agmn(), 4);
                dictionary.Add(ResourceStrings.agmo(), 5);
                dictionary.Add(ResourceStrings.agmp(), 6);
                dictionary.Add(ResourceStrings.agmq(), 7);
                dictionary.Add(ResourceStrings.agmr(), 8);
                LookupCache.SpecialUrlKeys = dictionary;
            }

            int num;
            // The dictionary uses the default string comparer, so the lookup is case-sensitive;
            // any tag not found falls through to _specialUrlBase.
            if (LookupCache.SpecialUrlKeys.TryGetValue(oTag, out num))
            {
                switch (num)
                {
                    case 0:
                        return _specialUrlBase + ResourceStrings.agms();
                    case 1:
                        return ResourceStrings.agmt();
                    case 2:
                        return _specialUrlBase + ResourceStrings.agmu();
                    case 3:
                        return _specialUrlBase + ResourceStrings.agmv();
                    case 4:
                        return ResourceStrings.agmw();
                    case 5:
                        // Chooses one of two resource prefixes from a boolean preference whose
                        // default is the same OS test as IsVistaOrLater, then appends a fixed
                        // suffix.
                        return (AppRuntime.Prefs.GetBoolPref(ResourceStrings.agmx(), Environment.OSVersion.Version.Major > 5) ? ResourceStrings.agkk() : ResourceStrings.agkl()) + ResourceStrings.agmy();
                    case 6:
                        // The tunnel URL suffix depends on UseLegacyPaths; both branches share
                        // _tunnelUrlBase.
                        if (!UseLegacyPaths)
                        {
                            return _tunnelUrlBase + ResourceStrings.agmz();
                        }
                        return _tunnelUrlBase + ResourceStrings.agna();
                    case 7:
                        return ResourceStrings.agnb();
                    case 8:
                        return ResourceStrings.agnc();
                }
            }
        }
        return _specialUrlBase;
    }

    public static string FormatSpecialUrl(string sValue)
    {
        // Takes the base from the key at index 4, which returns a fixed resource string, and
        // inserts it and sValue into the format string.
        return string.Format(ResourceStrings.agnd(),
            ResolveSpecialUrl(ResourceStrings.agmn()), sValue);
    }

    public static string ResolveAliasPath(string sWhichPath)
    {
        // Every result is rooted at FilesystemRoot. Null or unknown keys return the root itself,
        // as cases 0 and 1 also do.
        if (null != sWhichPath)
        {
            // Built once and cached in LookupCache, like the other lookup tables. Its first key is
            // also used in the path table, but the two dictionaries are separate, so there is no
            // clash.
            if (LookupCache.AliasPathKeys == null) {
                var dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
                dictionary.Add(ResourceStrings.agne(), 0);
                dictionary.Add(ResourceStrings.agnf(), 1);
                dictionary.Add(ResourceStrings.agng(), 2);
                dictionary.Add(ResourceStrings.agnh(), 3);
                dictionary.Add(ResourceStrings.agni(), 4);
                dictionary.Add(ResourceStrings.agnj(), 5);
                LookupCache.AliasPathKeys = dictionary;
            }

            int num;
            if (LookupCache.AliasPathKeys.TryGetValue(sWhichPath, out num))
            {
                switch (num)
                {
                    case 0:
                        return FilesystemRoot;
                    case 1:
                        return FilesystemRoot;
                    case 2:
                        return FilesystemRoot + ResourceStrings.agnk();
                    case 3:
                        return FilesystemRoot + ResourceStrings.agnl();
                    case 4:
                        return FilesystemRoot + ResourceStrings.agnm();
                    case 5:
                        return FilesystemRoot + ResourceStrings.agnn();
                }
            }
        }
        return FilesystemRoot;
    }

    /// <summary>
    /// Return a filesystem path.
    /// </summary>
    [Tag("Return a filesystem path.")]
    public static string ResolvePath(string sWhichFile)
    {
        // Null or unknown keys return the resource fallback at the end of the method. That same
        // string is the starting value for the special-folder cases, so a failed lookup and a
        // failed folder query return the same text.
        if (null != sWhichFile)
        {
            if (LookupCache.FilePathKeys == null) {
                // The 26 keys map to indices 0 to 25. The switch handles every index, so adding a
                // key also needs a new case.
                var dictionary = new System.Collections.Generic.Dictionary<string, int>(26);
                dictionary.Add(ResourceStrings.agif(), 0);
                dictionary.Add(ResourceStrings.agno(), 1);
                dictionary.Add(ResourceStrings.agnp(), 2);
                dictionary.Add(ResourceStrings.agnq(), 3);
                dictionary.Add(ResourceStrings.agnr(), 4);
                dictionary.Add(ResourceStrings.agns(), 5);
                dictionary.Add(ResourceStrings.agnt(), 6);
                dictionary.Add(ResourceStrings.agnu(), 7);
                dictionary.Add(ResourceStrings.agnv(), 8);
                dictionary.Add(ResourceStrings.agnw(), 9);
                dictionary.Add(ResourceStrings.agnx(), 10);
                dictionary.Add(ResourceStrings.agny(), 11);
                dictionary.Add(ResourceStrings.agnz(), 12);
                dictionary.Add(ResourceStrings.agoa(), 13);
                dictionary.Add(ResourceStrings.agob(), 14);
                dictionary.Add(ResourceStrings.agoc(), 15);
                dictionary.Add(ResourceStrings.agod(), 16);
                dictionary.Add(ResourceStrings.agoe(), 17);
                dictionary.Add(ResourceStrings.agne(), 18);
                dictionary.Add(ResourceStrings.agof(), 19);
                dictionary.Add(ResourceStrings.agog(), 20);
                dictionary.Add(ResourceStrings.agoh(), 21);
                dictionary.Add(ResourceStrings.agoi(), 22);
                dictionary.Add(ResourceStrings.agoj(), 23);
                dictionary.Add(ResourceStrings.agok(), 24);
                dictionary.Add(ResourceStrings.agol(), 25);
                LookupCache.FilePathKeys = dictionary;
            }

            int num;
            if (LookupCache.FilePathKeys.TryGetValue(sWhichFile, out num))
            {
                switch (num)
                {
                    case 0:
                        // Cases 0, 1, 9, 20 and 24 build paths under the executable's directory,
                        // and 22 and 23 default to it. Most of the other cases build on
                        // _dataFolder.
                        return System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + System.IO.Path.DirectorySeparatorChar;
                    case 1:
                        return System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + System.IO.Path.DirectorySeparatorChar + ResourceStrings.agoh() + System.IO.Path.DirectorySeparatorChar;
                    case 2:
                        return _dataFolder + ResourceStrings.agoh() + System.IO.Path.DirectorySeparatorChar;
                    case 3:
                        return _dataFolder + ResourceStrings.agom();
                    case 4:
                        // Case 4 returns a stored preference when one exists. Otherwise it returns
                        // a folder under _dataFolder that is named after the lookup key itself,
                        // with a trailing separator.
                        return AppRuntime.Prefs.GetStringPref(
                            ResourceStrings.agon(),
                            _dataFolder + ResourceStrings.agnr() + System.IO.Path.DirectorySeparatorChar);
                    case 5:
                        return _defaultScriptPath;
                    case 6:
                        return AppRuntime.Prefs.GetStringPref(
                            ResourceStrings.agoo(),
                            _dataFolder + ResourceStrings.agop());
                    case 7:
                        return _dataFolder + ResourceStrings.agoq();
                    case 8:
                        return _dataFolder + ResourceStrings.agnv() + System.IO.Path.DirectorySeparatorChar;
                    case 9:
                        return System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + System.IO.Path.DirectorySeparatorChar + ResourceStrings.agnw() + System.IO.Path.DirectorySeparatorChar;
                    case 10:
                        return _dataFolder + ResourceStrings.agnw() + System.IO.Path.DirectorySeparatorChar;
                    case 11:
                        // The fallback value is assigned first, so if GetFolderPath throws, the
                        // swallowed exception leaves the fallback plus the suffix as the result.
                        // Case 12 does the same for the common data folder.
                        string localData = ResourceStrings.agor();
                        try
                        {
                            localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        }
                        catch (Exception)
                        {
                        }
                        return localData + ResourceStrings.agos();
                    case 12:
                        string commonData = ResourceStrings.agor();
                        try
                        {
                            commonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        }
                        catch (Exception)
                        {
                        }
                        return commonData + ResourceStrings.agos();
                    case 13:
                        string configuredPath = AppRuntime.Prefs.GetStringPref(ResourceStrings.agot(), System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + System.IO.Path.DirectorySeparatorChar + ResourceStrings.agou());
                        // If the preferred file is missing, the bare resource name is returned
                        // rather than a path joined to the executable directory.
                        if (!System.IO.File.Exists(configuredPath))
                        {
                            configuredPath = ResourceStrings.agou();
                        }
                        return configuredPath;
                    case 14:
                        string result = ResourceStrings.agor();
                        try
                        {
                            // DoNotVerify returns the folder path even if the folder does not
                            // exist. This case runs during type initialization through
                            // _dataFolder, so its logging call happens inside the static
                            // initializer.
                            result = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
                        }
                        catch (Exception ex)
                        {
                            AppRuntime.Log.LogFormat(
                                ResourceStrings.agov(),
                                result, ex.Message);
                        }
                        return result;
                    case 15:
                        return AppRuntime.Prefs.GetStringPref(
                            ResourceStrings.agow(),
                            _dataFolder + ResourceStrings.agoh() + System.IO.Path.DirectorySeparatorChar + ResourceStrings.agox());
                    case 16:
                        return AppRuntime.Prefs.GetStringPref(
                            ResourceStrings.agoy(),
                            _dataFolder + ResourceStrings.agnr() + System.IO.Path.DirectorySeparatorChar + ResourceStrings.agod() + System.IO.Path.DirectorySeparatorChar);
                    case 17:
                        return AppRuntime.Prefs.GetStringPref(
                            ResourceStrings.agoz(),
                            _dataFolder + ResourceStrings.agnr() + System.IO.Path.DirectorySeparatorChar + ResourceStrings.agoe() + System.IO.Path.DirectorySeparatorChar);
                    case 18:
                        return _dataFolder;
                    case 19:
                        // On any failure, the error is reported and the fallback value is
                        // returned. When the query succeeds, a separator is appended only if the
                        // path does not already end with one.
                        string cacheFolder = ResourceStrings.agor();
                        try
                        {
                            cacheFolder = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
                            if (cacheFolder[cacheFolder.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                            {
                                cacheFolder += System.IO.Path.DirectorySeparatorChar;
                            }
                        }
                        catch (Exception eFolderError)
                        {
                            AppRuntime.ReportError(
                                ResourceStrings.agpa() + eFolderError.Message,
                                ResourceStrings.agpb());
                        }
                        return cacheFolder;
                    case 20:
                        return System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + 
                            System.IO.Path.DirectorySeparatorChar + 
                            ResourceStrings.agoh() + System.IO.Path.DirectorySeparatorChar + 
                            ResourceStrings.agpc();
                    case 21:
                        // Produces the same path as case 2.
                        return _dataFolder + ResourceStrings.agoh() + System.IO.Path.DirectorySeparatorChar;
                    case 22:
                        return AppRuntime.Prefs.GetStringPref(
                            ResourceStrings.agpd(),
                            System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + 
                            System.IO.Path.DirectorySeparatorChar + 
                            ResourceStrings.agpe() + System.IO.Path.DirectorySeparatorChar);
                    case 23:
                        return AppRuntime.Prefs.GetStringPref(
                            ResourceStrings.agpf(),
                            System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + 
                            System.IO.Path.DirectorySeparatorChar + 
                            ResourceStrings.agoj() + System.IO.Path.DirectorySeparatorChar);
                    case 24:
                        return System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + 
                            System.IO.Path.DirectorySeparatorChar + 
                            ResourceStrings.agpg() + System.IO.Path.DirectorySeparatorChar;
                    case 25:
                        return _dataFolder + ResourceStrings.agpg() + System.IO.Path.DirectorySeparatorChar;
                }
            }
        }
        return ResourceStrings.agor();
    }

    [Tag("Return path to user's FiddlerScript editor.")]
    public static string EditorPath
    {
        get
        {
            // Resolved lazily. Assigning null or an empty string makes the next get resolve the
            // default path again.
            if (String.IsNullOrEmpty(_editorPath))
            {
                _editorPath = ResolvePath(
                    ResourceStrings.agph());
            }
            return _editorPath;
        }
        set
        {
            _editorPath = value;
        }
    }

    /// <summary>
    /// Returns true if Fiddler is configured to accept remote clients.
    /// </summary>
    [Tag("Returns true if Fiddler is configured to accept remote clients.")]
    public static bool AcceptRemoteClients 
    { 
        get { return _acceptRemoteClients; }
        // Only code in this assembly can change the value; outside callers can only read it.
        internal set { _acceptRemoteClients = value;}
    }

    /// <summary>
    /// Ensure that certain directories exist, and core filesystem images are installed
    /// </summary>
    internal static void EnsureDirectories()
    {
        // All four directories come from ResolvePath, so a preference that changes a path also
        // changes where the folder is created. If one check or create throws, the remaining
        // folders in this block are skipped, but the error is logged and the copy block below
        // still runs.
        try
        {
            if (!System.IO.Directory.Exists(
                ResolvePath(ResourceStrings.agnr())
            ))
            {
                System.IO.Directory.CreateDirectory(
                    ResolvePath(ResourceStrings.agnr())
                );
            }
            if (!System.IO.Directory.Exists(ResolvePath(
                ResourceStrings.agod()
            )))
            {
                System.IO.Directory.CreateDirectory(ResolvePath(
                    ResourceStrings.agod()
                ));
            }
            if (!System.IO.Directory.Exists(
                ResolvePath(ResourceStrings.agoe())
            ))
            {
                System.IO.Directory.CreateDirectory(
                    ResolvePath(
                    ResourceStrings.agoe())
                );
            }
            if (!System.IO.Directory.Exists(ResolvePath(
                ResourceStrings.agoh()
            )))
            {
                System.IO.Directory.CreateDirectory(
                    ResolvePath(
                        ResourceStrings.agoh()
                    )
                );
            }
        }
        catch (Exception eX)
        {
           AppRuntime.LogException(eX, 
                ResourceStrings.agpi());
        }
        try
        {
            // The copy happens only when the boolean preference is false (its default is true),
            // the destination file is missing and the source file exists. Because of the existence
            // check, File.Copy is never asked to overwrite.
            if (!AppRuntime.Prefs.GetBoolPref(
                ResourceStrings.agpj(), 
                true
            )
            &&
                !System.IO.File.Exists(ResolvePath(ResourceStrings.agns()))
            &&
                System.IO.File.Exists(ResolvePath(ResourceStrings.agog()))
            )
            {
                System.IO.File.Copy(
                    ResolvePath(ResourceStrings.agog()),
                    ResolvePath(ResourceStrings.agns())
                );
            }
        }
        catch (Exception eX)
        {
           AppRuntime.ReportError(
                eX, 
                ResourceStrings.agpk()
            );
        }
    }

    /// <summary>
    /// Runs after every static field initializer above, including the ResolvePath call behind
    /// _dataFolder.
    /// </summary>
    static ProxySettings()
    {
        try
        {
            try
            {
                // Names are stored in lower case. If the query throws, HostName and DomainName
                // stay empty strings.
                System.Net.NetworkInformation.IPGlobalProperties oProperties = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();
                DomainName = oProperties.DomainName.ToLowerInvariant();
                HostName = oProperties.HostName.ToLowerInvariant();
            }
            catch (Exception)
            {
            }
            // Assigning the field directly bypasses SetListenPort, so ListenAddress keeps its
            // initializer value.
            _listenPort = 8866;
            LoadPreferences();
            // For example, version 5.0 turns update checks off, while 5.1 keeps them on because
            // its minor version is 1.
            if (Environment.OSVersion.Version.Major < 6 && Environment.OSVersion.Version.Minor < 1)
            {
                CheckUpdates = false;
            }
        }
        catch (Exception eX)
        {
            // An exception from LoadPreferences is logged here instead of escaping the type
            // initializer. Fields it had not reached yet keep their initializer values.
            AppRuntime.LogException(eX, ResourceStrings.agpz());
        }
    }

    private static void LoadPreferences()
    {
        // Creating the recorder here means GetRecorder returns non-null only after the static
        // constructor has reached this call.
        _recorder = new Recorder(null);
        ReuseConnections = AppRuntime.Prefs.GetBoolPref(ResourceStrings.agqa(), ReuseConnections);
        EnableHttp2 = AppRuntime.Prefs.GetBoolPref(ResourceStrings.agqb(), EnableHttp2);
        // The stored preference defaults to false, not to the current field value.
        AllowRemoteDebug = AppRuntime.Prefs.GetBoolPref(ResourceStrings.agqc(), false);

        string sProtocols = AppRuntime.Prefs.GetStringPref(ResourceStrings.agqd(), null);
        if (!string.IsNullOrEmpty(sProtocols))
        {
            // A parse result of None is treated as unusable, and the built-in client default is
            // kept.
            System.Security.Authentication.SslProtocols oClientProtocols = ByteUtil.ParseSslProtocols(sProtocols);
            if (oClientProtocols != System.Security.Authentication.SslProtocols.None)
            {
                ClientSslProtocols = oClientProtocols;
            }
        }

        sProtocols = AppRuntime.Prefs.GetStringPref(ResourceStrings.agqe(), null);
        if (!string.IsNullOrEmpty(sProtocols))
        {
            System.Security.Authentication.SslProtocols oServerProtocols = ByteUtil.ParseSslProtocols(sProtocols);
            if (oServerProtocols != System.Security.Authentication.SslProtocols.None)
            {
                ServerSslProtocols = oServerProtocols;
            }
            // ForceTls is updated only when a server preference exists. It becomes true only for a
            // case-insensitive match to one resource value, and false for every other protocol
            // string, even ones that parse successfully.
            ForceTls = PatternMatcher.EqualsIgnoreCase(sProtocols, ResourceStrings.agqf());
        }

        MaxBodySize = AppRuntime.Prefs.GetInt32Pref(ResourceStrings.agqg(), MaxBodySize);
        // -1 marks a missing preference. Any negative value, such as -5, becomes 2,147,483,591,
        // while 0 and positive values are stored as given.
        int iTimeout = AppRuntime.Prefs.GetInt32Pref(ResourceStrings.agqh(), -1);
        if (iTimeout < 0)
        {
            iTimeout = int.MaxValue - 56;
        }
        MaxTimeout = iTimeout;
    }

    internal static bool MatchesUrlFilter(string strHostname)
    {
        // A null filter means no match, whatever InvertFilter says.
        if (null == urlFilter) return false;

        bool bRuling = urlFilter.MatchesEndpoint(strHostname);

        // Inverting turns the filter into an exclusion: with InvertFilter set, a hostname the
        // filter matches returns false, and any other hostname returns true.
        if (InvertFilter)
            bRuling = !bRuling;

        return bRuling;
    }
}
}
