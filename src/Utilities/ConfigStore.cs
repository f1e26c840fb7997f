using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using App.Xml;
using i;
using Theme;
using ResourceStrings = App2.ResourceStrings;

namespace Utilities
{
	/// <summary>
	/// ini 파일의 값을 캐시해서 읽고 쓴다.
	/// </summary>
	public class ConfigStore
	{
        /// <summary>
        /// ini 파일에서 읽은 경로
        /// </summary>
        private static string tempPath;

        /// <summary>
        /// 직접 지정한 ini 파일 경로
        /// </summary>
        private static string overridePath = string.Empty;

		/// <summary>
		/// 캐시
		/// </summary>
		private static Dictionary<string, string> cachingTable = new Dictionary<string, string>();

		/// <summary>
		/// ini 파일 경로
		/// </summary>
        private static string Path
		{
            // Read once from [Address] path in the default ini and then kept; it stays null if
            // that key is missing or empty, and it is retried on the next read.
            get
            {
                if (tempPath == null)
                {
                    StringBuilder temp = new StringBuilder(255);
                    var ret = IniNative.GetPrivateProfileString("Address", "path", string.Empty, temp, 255, GetIniPath());

                    if (ret != 0)
                        tempPath = TrancelateIniString(temp.ToString().Trim());
                }

                return tempPath;
            }
		}

        /// <summary>
        /// 제품별 ini 파일 전체 경로
        /// </summary>
        public static string GetIniFileName()
        {
            return Path + ProductIniName;
        }

        /// <summary>
        /// 제품별 ini 파일 이름
        /// </summary>
        private static string ProductIniName
        {
            get
            {
                return RuntimeInfo.GetProductName() + ResourceStrings.akpv();
            }
        }

        /// <summary>
		/// 기본 ini 파일 경로를 리턴한다.
		/// 파일이 없으면 폴더를 만들고 기본 파일을 복사한다.
		/// </summary>
        public static string GetIniPath()
        {
            // A path given through SetIniPath takes the place of the built default location.
            string iniFile = TextHelper.IsNullOrBlank(overridePath)
                ? ResourceStrings.agor() + RuntimeInfo.GetProductName() + ResourceStrings.akpw() + ProductIniName
                : overridePath;

            // A missing file is created by copying a template; if the copy fails the path is still
            // returned.
            if (!File.Exists(iniFile))
            {
                FileInfo fileInfo = new FileInfo(iniFile);
                DirectoryHelper.EnsureDirectory(fileInfo.Directory.FullName);

                try
                {
                    File.Copy(ResourceStrings.akpx(), iniFile);
                }
                catch
                {
                }
            }

            return iniFile;
        }

        /// <summary>
        /// ini 파일 경로 지정
        /// </summary>
        public static void SetIniPath(string path)
        {
            overridePath = path;
        }

        /// <summary>
        /// 기본 ini 파일의 마지막 수정시간
        /// </summary>
        private static DateTime LastWriteTimeItem
        {
            // The write time is stored as a string inside the same cache table, so clearing the
            // table resets it to MinValue.
            get
            {
                lock (cachingTable)
                {
                    if (!cachingTable.ContainsKey(ResourceStrings.akpy()))
                        cachingTable.Add(ResourceStrings.akpy(), DateTime.MinValue.ToString(ResourceStrings.afbj()));

                    // MinValue is used when no time has been recorded yet, so the first Refresh
                    // clears the cache once the file exists.
                    return DateTime.Parse(cachingTable[ResourceStrings.akpy()]);
                }
            }
            set
            {
                lock (cachingTable)
                {
                    cachingTable[ResourceStrings.akpy()] = value.ToString(ResourceStrings.afbj());
                }
            }
        }

        /// <summary>
        /// 제품별 ini 파일의 마지막 수정시간
        /// </summary>
        private static DateTime LastProductWriteTimeItem
        {
            get
            {
                lock (cachingTable)
                {
                    if (!cachingTable.ContainsKey(ResourceStrings.akpz()))
                        cachingTable.Add(ResourceStrings.akpz(), DateTime.MinValue.ToString(ResourceStrings.afbj()));

                    return DateTime.Parse(cachingTable[ResourceStrings.akpz()]);
                }
            }
            set
            {
                lock (cachingTable)
                {
                    cachingTable[ResourceStrings.akpz()] = value.ToString(ResourceStrings.afbj());
                }
            }
        }

        /// <summary>
        /// ini 파일이 변경되었으면 캐시를 갱신하고 그렇지 않으면 내용을 그대로 유지한다.
        /// </summary>
        public static void Refresh()
        {
            RefreshFromFiles(false);
        }

        /// <summary>
        /// ini 파일이 변경되었으면 캐시를 비운다.
        /// aEnable 이 true 이면 항상 캐시를 비운다.
        /// </summary>
        /// <param name="aEnable"></param>
        public static void RefreshFromFiles(bool aEnable)
        {
            FileInfo fileInfo = new FileInfo(GetIniPath());

            // Clear also removes the stored times, which is why each time is written back right
            // after clearing.
            if (fileInfo.Exists && fileInfo.LastWriteTime > LastWriteTimeItem)
            {
                cachingTable.Clear();
                LastWriteTimeItem = fileInfo.LastWriteTime;
            }

            fileInfo = new FileInfo(GetIniFileName());

            if (fileInfo.Exists && fileInfo.LastWriteTime > LastProductWriteTimeItem)
            {
                cachingTable.Clear();
                LastProductWriteTimeItem = fileInfo.LastWriteTime;
            }

            if (aEnable)
                cachingTable.Clear();
        }

        /// <summary>
        /// 섹션의 모든 키와 값을 가져온다.
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public static Dictionary<string, string> ReadSection(string sectionName)
        {
            Dictionary<string, string> rtnTreasure = new Dictionary<string, string>();

            //결과에 대한 값을 바이트 배열로 한다.
            byte[] bytes = new byte[32767];

            int ret = IniNative.GetPrivateProfileSection(sectionName, bytes, bytes.Length, GetIniPath());

            if (ret > 0)
            {
                string resultString = Encoding.ASCII.GetString(bytes);
                // The API returns "key=value" entries separated by NUL characters; the unused zero
                // bytes give empty entries, which are dropped.
                string[] sections = resultString.Split(new char[1], StringSplitOptions.RemoveEmptyEntries);

                foreach (string section in sections)
                {
                    string[] sctionComps = section.Split(new char[] { '=' }, 2);
                    // The value keeps any further '='. An entry with no '=' is skipped, and a
                    // repeated key keeps its first value.
                    if (sctionComps.Length < 2 || rtnTreasure.ContainsKey(sctionComps[0]))
                        continue;
                    rtnTreasure.Add(sctionComps[0], sctionComps[1]);
                }
            }

            return rtnTreasure;
        }

        /// <summary>
        /// ini 파일에서 문자열 하나를 가져온다.
        /// 값이 캐시에 있으면 그 값을 리턴하고, 없으면 기본 ini 파일과
        /// 제품별 ini 파일의 순서로 읽어서 캐시에 넣는다.
        /// </summary>
        /// <returns></returns>
        public static String GetValue(String aSection, String aKey)
        {
            if (aSection == null)
                throw new ArgumentNullException(ResourceStrings.aggy());

            if (aKey == null)
                throw new ArgumentNullException(ResourceStrings.akqa());

            aSection = aSection.Trim();
            aKey = aKey.Trim();

            if (aSection == string.Empty)
                aSection = ResourceStrings.akqb();

            string cacheKey = aSection + ResourceStrings.afps() + aKey;

            lock (cachingTable)
            {
                // Refresh runs inside the lock, so a cache clear cannot interleave with this
                // lookup.
                Refresh();

                String nRet;

                if (cachingTable.TryGetValue(cacheKey, out nRet))
                    return nRet;

                StringBuilder temp = new StringBuilder(255);

                // A value of 254 characters or more is cut off by the 255-char buffer. An empty
                // value returns 0 and is not cached.
                if (IniNative.GetPrivateProfileString(aSection, aKey, string.Empty, temp, 255, GetIniPath()) != 0)
                {
                    cachingTable.Add(cacheKey, temp.ToString().Trim());

                    return temp.ToString().Trim();
                }

                // Without [Address] path the product ini cannot be located, so lookup stops at the
                // default file.
                if (Path == null)
                    return string.Empty;

                temp = new StringBuilder(255);

                if (IniNative.GetPrivateProfileString(aSection, aKey, string.Empty, temp, 255, GetIniFileName()) != 0)
                {
                    cachingTable.Add(cacheKey, temp.ToString().Trim());

                    return temp.ToString().Trim();
                }

                // Values missing from both files are not cached, so each call reads the files
                // again.
                return String.Empty;
            }
        }

        /// <summary>
        /// 값이 없으면 기본값을 리턴
        /// </summary>
        public static string GetValueOrDefault(string sectionName, string keyName, string defaultValue)
        {
            string value = GetValue(sectionName, keyName);

            // An empty string counts as missing; a value that was set but is empty also returns
            // the default.
            return value != string.Empty ? value : defaultValue;
        }

        /// <summary>
        /// 정수 값, 변환할 수 없으면 기본값을 리턴
        /// </summary>
        public static int GetIntValue(string sectionName, string keyName, int defaultValue)
        {
            string value = GetValue(sectionName, keyName);
            int result;

            return int.TryParse(value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// 정수 값, 변환할 수 없으면 0
        /// </summary>
        public static int GetInt(string sectionName, string keyName)
        {
            return GetIntValue(sectionName, keyName, 0);
        }

        /// <summary>
        /// bool 값
        /// </summary>
        public static bool GetBool(string sectionName, string keyName)
        {
            string value = GetValue(sectionName, keyName);

            return TextHelper.ToBool((object)value);
        }

        /// <summary>
        /// bool 값, 값이 없으면 기본값을 리턴
        /// </summary>
        public static bool GetBoolValueOrDefault(string sectionName, string keyName, bool defaultValue)
        {
            string value = GetValue(sectionName, keyName);

            return value == string.Empty ? defaultValue : TextHelper.ToBool((object)value);
        }

        /// <summary>
        /// 끝에 \ 가 붙은 경로 값
        /// </summary>
        public static string GetPath(string sectionName, string keyName)
        {
            string value = GetValue(sectionName, keyName);

            return TrancelateIniString(value);
        }

        /// <summary>
        /// 템플릿으로 만든 값
        /// </summary>
        public static string GetDictionary(string sectionName, string keyName)
        {
            return GetSerializedValue(sectionName, keyName, new Dictionary<string, string>());
        }

        /// <summary>
        /// 주어진 값들을 채운 템플릿으로 만든 값
        /// </summary>
        public static string GetSerializedValue(string sectionName, string keyName, Dictionary<string, string> values)
        {
            string value = GetValue(sectionName, keyName);

            if (value == string.Empty)
                return string.Empty;

            TemplateStore template = new TemplateStore();

            foreach (string key in values.Keys)
                template.SetValue(key, values[key]);

            template.LoadFile(value);

            return template.ToString();
        }

		/// <summary>
		/// 경로 끝에 \ 를 붙여준다.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
        private static string TrancelateIniString(string str)
        {
            str = str.Trim();

            // Example: "C:\data" becomes "C:\data\". An empty string stays empty.
            if (str.Length > 0 && str[str.Length - 1] != '\\')
                str += @"\";

            return str;
        }

		/// <summary>
		/// 수정
		/// </summary>
		/// <param name="sectionName"></param>
		/// <param name="keyName"></param>
		/// <param name="isValue"></param>
        public static void WriteBoolValue(string sectionName, string keyName, bool isValue)
        {
            WriteValue(sectionName, keyName, isValue.ToString());
        }

		/// <summary>
		/// 수정
		/// </summary>
		/// <param name="sectionName"></param>
		/// <param name="keyName"></param>
		/// <param name="isValue"></param>
        public static void WriteValue(string sectionName, string keyName, string isValue)
        {
            if (sectionName == null)
                throw new ArgumentNullException(ResourceStrings.aggy());

            if (keyName == null)
                throw new ArgumentNullException(ResourceStrings.akqa());

            if (isValue == null)
                throw new ArgumentNullException(ResourceStrings.ajhl());

            sectionName = sectionName.Trim();
            keyName = keyName.Trim();
            isValue = isValue.Trim();

            if (sectionName == string.Empty)
                sectionName = ResourceStrings.akqb();

            lock (cachingTable)
            {
				IniNative.WritePrivateProfileString( sectionName, keyName, isValue, GetIniPath() );

                // The value is cached under the bare key, not the section-key used by GetValue.
                // The file write's new time will still trigger a clear on the next read.
                cachingTable[keyName] = isValue;
            }
        }

    }
}
