/*
 * Application settings are stored as XML in the application directory through XmlFileStore, and
 * Default lazily loads one shared instance. MaximumAccountAdded is kept encrypted in Key and
 * mirrored to a current-user registry value. Reading it prefers the registry copy and caches the
 * decoded number.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
namespace Brisato
{
	using App.Model;
	using App2;
	using Articles;
	using Utilities2;
	using Microsoft.Win32;
	[Serializable]
	public class Settings : XmlFileStore<Settings>
	{
	    private static Settings instance;
		[XmlIgnore]
		private int _maximumAccountAdded = -1;
	    public static Settings Load()
		{
			return XmlFileStore<Settings>.Load3(Database.AppDirectory());
		}
	    public void Save()
		{
			XmlFileStore<Settings>.Save3(this, Database.AppDirectory());
		}
		public static Settings Default
		{
			get
			{
				// The first access loads from disk and later calls return the same object, so
				// changes made through Default persist only when Save is called.
				if (instance == null)
				{
					instance = Load();
				}
				return instance;
			}
		}
	    public string Cert = String.Empty;
		public string CertKey = String.Empty;
		public string FilenameFormate = ResourceStrings.DefaultFilenameFormat();
		public string DefaultOutputFolder;
		public int TimeoutPage = 30;
		public int MaximumThreadCount = 10;
		public int MaximumProcessCount = 6;
		public string UserName = String.Empty;
		public string Password = String.Empty;
		public string Key = String.Empty;
		public bool AutoOpenDirAfterExport = true;
		public string LicenseServerUrl = "http://127.0.0.1:7790/";
		public string WeixinServerUrl = String.Empty;
		[XmlIgnore]
		internal int MaximumAccountAdded
		{
			get
			{
				// A negative cached value means the count has not been decoded yet. A failed
				// decode yields 0, which is then cached.
				if (this._maximumAccountAdded < 0)
				{
					this._maximumAccountAdded = this.Decrypt(this.Key);
				}
				return this._maximumAccountAdded;
			}
			set
			{
				this._maximumAccountAdded = value;
				// The plaintext embeds the current date, so Key changes on every set even for the
				// same count. Registry errors are ignored and Key keeps the new value; Save is not
				// called here.
				this.Key = this.Encrypt(this._maximumAccountAdded);
				try
				{
					Registry.CurrentUser.CreateSubKey(ResourceStrings.RegistryKeyPath()).SetValue(ResourceStrings.RegistryValueName(), this.Key);
				}
				catch
				{
					
				}
			}
		}
		public string Encrypt(int maximumAccountAdded)
		{
			string sPlainText = string.Format(ResourceStrings.LicenseFormat(), TimeUtil.FormatDate(DateTime.Now), maximumAccountAdded);
			return CryptoHelper.EncryptDes(ResourceStrings.LicenseKey(), sPlainText);
		}
		public int Decrypt(string content)
		{
			try
			{
				RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(ResourceStrings.RegistryKeyPath());
				if (registryKey != null)
				{
					string strValue = (string)registryKey.GetValue(ResourceStrings.RegistryValueName());
					if (!string.IsNullOrEmpty(strValue))
					{
						// A non-empty registry value overrides the content argument, so Key is
						// used only when the registry has none.
						content = strValue;
					}
				}
			}
			catch
			{
			}
			int result = 0;
			if (!string.IsNullOrEmpty(content))
			{
				try
				{
					string[] array = CryptoHelper.DecryptDes(ResourceStrings.LicenseKey(), content).Split(new string[]
					{
						ResourceStrings.LicenseSeparator()
					}, StringSplitOptions.RemoveEmptyEntries);
					// The decrypted text must split into exactly two non-empty parts, and the
					// second is parsed as the count. Otherwise the result stays 0.
					if (array.Length == 2)
					{
						int.TryParse(array[1], out result);
					}
				}
				catch
				{
				}
			}
			return result;
		}
	}
}
