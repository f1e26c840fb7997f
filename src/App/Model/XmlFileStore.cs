/*
 * Persists one instance of T per file as XML, in a file named after T plus a suffix inside a given
 * directory. Loads and saves retry failures after a pause and, on giving up, return a new T or
 * write to the console instead of throwing.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

namespace App.Model
{
	public abstract class XmlFileStore<T> where T : class, new()
	{
		protected static T Load2(string suffix, string directory)
		{
			int num = 0;
			bool flag;
			string path = XmlFileStore<T>.GetFilePath(suffix, directory);
			do
			{
				flag = false;
				num++;
				try
				{
					lock (XmlFileStore<T>.SyncRoot)
					{
						using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
						{
							fileStream.Position = 0L;
							XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
							return (T)((object)xmlSerializer.Deserialize(fileStream));
						}
					}
				}
				catch (FileNotFoundException)
				{
					// A missing file yields a new T without retrying; a missing directory raises
					// DirectoryNotFoundException instead, which is retried like other errors.
					return Activator.CreateInstance<T>();
				}
				catch (Exception ex)
				{
					// The seventh failure gives up: six pauses of 600 ms wait about 3.6 seconds
					// before a fresh T is returned.
					if (num > 6)
					{
						Console.WriteLine(App2.ResourceStrings.LoadFailedPrefix() + path + App2.ResourceStrings.ErrorSeparator() + ex.Message);
						return Activator.CreateInstance<T>();
					}
					// The lock is already released here, so other threads can use the store during
					// the wait.
					Thread.Sleep(600);
					flag = true;
				}
			}
			while (flag);
			return Activator.CreateInstance<T>();
		}

		protected static T Load3(string directory)
		{
			return XmlFileStore<T>.Load2(App2.ResourceStrings.Blank(), directory);
		}

		protected static void Save2(T item, string suffix, string directory)
		{
			int num = 0;
			bool flag;
			string path = XmlFileStore<T>.GetFilePath(suffix, directory);
			// A null item returns before the file is opened, so an existing file is left
			// untouched.
			if (item == null)
			{
				return;
			}
			do
			{
				flag = false;
				num++;
				try
				{
					lock (XmlFileStore<T>.SyncRoot)
					{
						using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
						{
							fileStream.Position = 0L;
							XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
							xmlSerializer.Serialize(fileStream, item);
							fileStream.Flush();
						}
					}
				}
				catch (Exception ex)
				{
					if (num > 6)
					{
						Console.WriteLine(App2.ResourceStrings.SaveFailedPrefix() + path + App2.ResourceStrings.ErrorSeparator() + ex.Message);
						break;
					}
					Thread.Sleep(800);
					flag = true;
				}
			}
			while (flag);
		}

		protected static void Save3(T item, string directory)
		{
			XmlFileStore<T>.Save2(item, App2.ResourceStrings.Blank(), directory);
		}

		public static string GetFilePath(string suffix, string directory)
		{
			// For a type named Settings and suffix "User", the name is Settings, then User, then
			// the extension resource.
			return Path.Combine(directory, typeof(T).Name + suffix + App2.ResourceStrings.XmlExtension());
		}

		/// <summary>
		/// Static fields of a generic class exist once per closed type, so each T has its own lock
		/// and operations on different types do not block each other.
		/// </summary>
		private static object SyncRoot = new object();
	}
}
