/*
 * Wraps a native proxy-resolution session that finds the proxy for a URL by auto-detection, by a
 * configuration-script URL, or by both. The constructor loads a local script path into
 * ProxyServer.HostName. When that text is non-empty, it swaps the URL for a local one built from
 * ProxySettings.ListenAddress. It then builds the open options once and opens the native handle,
 * and Resolve reuses both for each lookup until Dispose closes the handle.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using App.Networking;
using Articles;

namespace App.Printing {
  internal class SystemProxySetting: IDisposable {
    /// <summary>
    /// A negative value makes ToString report the lookup as disabled.
    /// </summary>
    internal int status;
    private bool autoDetect = true;
    private readonly string autoConfigUrl;
    /// <summary>
    /// Returns null for non-file URIs, missing files and any exception, logging the last two cases.
    /// </summary>
    private static string LoadScriptFile(string url) {
      try {
        Uri uri = new Uri(url);
        if (!uri.IsFile) {
          return null;
        }
        string localPath = uri.LocalPath;
        if (!File.Exists(localPath)) {
          AppRuntime.Log.Write(App2.ResourceStrings.ScriptNotFoundFormat(), localPath);
          return null;
        }
        return File.ReadAllText(localPath);
      } catch (Exception ex) {
        AppRuntime.Log.Write(App2.ResourceStrings.ScriptLoadErrorFormat(), ex);
      }
      return null;
    }
    private readonly IntPtr sessionHandle;
    private NativeMethods.OpenOptions options;
    private bool isDisposed;

    public SystemProxySetting(bool autoDetect, string url) {
      this.autoDetect = autoDetect;
      if (!string.IsNullOrEmpty(url)) {
        // A URL is treated as a local path when it has the file scheme or the UNC prefix, or when
        // its second character is ':' as in "C:\p.js".
        if (PatternMatcher.StartsWithIgnoreCase(url, App2.ResourceStrings.FileScheme()) || url.StartsWith(App2.ResourceStrings.UncPrefix()) || (url.Length > 2 && url[1] == ':')) {
          ProxyServer.HostName = LoadScriptFile(url);
          if (!string.IsNullOrEmpty(ProxyServer.HostName)) {
            AppRuntime.Log.Write(App2.ResourceStrings.ScriptLoadedFormat(), url);
            url = App2.ResourceStrings.LocalScriptUrlPrefix() + ProxySettings.ListenAddress + App2.ResourceStrings.LocalScriptUrlSuffix();
          }
        }
        // If the script could not be loaded, the original URL is kept as given.
        autoConfigUrl = url;
      }
      // The options are captured once here, so setting changes after construction do not affect
      // Resolve.
      options = CreateOptions(autoConfigUrl, this.autoDetect);
      sessionHandle = NativeMethods.Open(App2.ResourceStrings.ProxyAgentName(), 1, IntPtr.Zero, IntPtr.Zero, 0);
    }

    public override string ToString() {
      string text = null;
      if (status < 0) {
        text = App2.ResourceStrings.DisabledText();
      } else {
        if (autoDetect) {
          string text2 = GetAutoConfigUrl();
          if (string.IsNullOrEmpty(text2)) {
            text2 = App2.ResourceStrings.AutoConfigUnavailableText();
          }
          text = string.Format(App2.ResourceStrings.AutoDetectFormat(), text2);
        }
        if (autoConfigUrl != null) {
          text = text + App2.ResourceStrings.ConfigUrlPrefix() + autoConfigUrl + App2.ResourceStrings.NewLine();
        }
      }
      return text ?? App2.ResourceStrings.NoProxyText();
    }

    /// <summary>
    /// Returns an empty string on failure or a null pointer. The native string is freed after it is
    /// copied.
    /// </summary>
    private static string GetAutoConfigUrl() {
      IntPtr intPtr;
      bool flag = NativeMethods.DetectAutoConfigUrl(3, out intPtr);
      if (!flag) {
        Marshal.GetLastWin32Error();
      }
      string result = ((flag && IntPtr.Zero != intPtr) ? Marshal.PtrToStringUni(intPtr) : string.Empty);
      ByteUtil.FreeMemory(intPtr);
      return result;
    }

    /// <summary>
    /// Starts from the auto-logon bit when that setting is on, then adds one bit for auto-detection
    /// and another for a script URL.
    /// </summary>
    private static NativeMethods.OpenOptions CreateOptions(string url, bool autoDetect) {
      NativeMethods.OpenOptions result = default;
      result.Flags = ((!AppRuntime.Settings.GetBool(App2.ResourceStrings.AutoLogonSettingKey(), false)) ? 0U : 65536U);
      if (autoDetect) {
        result.Flags |= 1U;
        result.AutoDetectFlags = 3U;
      }
      if (url != null) {
        result.Flags |= 2U;
        result.AutoConfigUrl = url;
      }
      result.AutoLogonIfChallenged = ProxySettings.EnableCookies;
      return result;
    }

    /// <summary>
    /// Returns true when the native lookup succeeds, even with a null endPoint. That happens when
    /// no proxy string came back or when the string could not be parsed. It returns false after
    /// Dispose or on native failure, logging a message chosen by the error code. Native strings are
    /// freed on both paths.
    /// </summary>
    public bool Resolve(string url, out IPEndPoint endPoint) {
      int num = 0;
      if (!isDisposed) {
        NativeMethods.AddressInfo info;
        bool flag = NativeMethods.GetProxyForUrl(sessionHandle, url, ref options, out info);
        if (!flag) {
          num = Marshal.GetLastWin32Error();
        }
        if (flag) {
          if (IntPtr.Zero != info.Proxy) {
            string text = Marshal.PtrToStringUni(info.Proxy);
            endPoint = ByteUtil.ParseEndPoint(text);
            if (endPoint == null) {
              AppRuntime.Log.Write(App2.ResourceStrings.InvalidProxyFormat(), text, url);
            }
          } else {
            endPoint = null;
          }
          ByteUtil.FreeMemory(info.Proxy);
          ByteUtil.FreeMemory(info.ProxyBypass);
          return true;
        }
        switch (num) {
        case 12006:
          AppRuntime.Logger.Write(App2.ResourceStrings.InvalidUrlFormat(), GetAutoConfigUrl().Replace(App2.ResourceStrings.NewLine(), App2.ResourceStrings.LineReplacement()));
          break;
        case 12015:
          AppRuntime.Logger.Write(App2.ResourceStrings.LoginFailureMessage());
          break;
        case 12166:
          AppRuntime.Logger.Write(App2.ResourceStrings.ScriptErrorMessage());
          break;
        case 12167:
          AppRuntime.Logger.Write(App2.ResourceStrings.ScriptDownloadFailedMessage());
          break;
        case 12180:
          AppRuntime.Logger.Write(App2.ResourceStrings.AutoDetectionFailedMessage());
          break;
        default:
          AppRuntime.Logger.Write(App2.ResourceStrings.UnknownErrorPrefix() + num);
          break;
        }
        ByteUtil.FreeMemory(info.Proxy);
        ByteUtil.FreeMemory(info.ProxyBypass);
      }
      endPoint = null;
      return false;
    }

    public void Dispose() {
      isDisposed = true;
      NativeMethods.CloseHandle(sessionHandle);
    }
  }
}
