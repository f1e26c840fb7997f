/*
 * Holds one HTTP exchange's metadata, body bytes and a bag of extra values keyed by strings, with
 * typed readers that fall back to a default when a key is absent. Clone copies the bag and headers
 * into fresh dictionaries, and FormatStatus renders the status plus an optional label read from a
 * settings object stored in the bag.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace App.Model
{
	public class ResponseData
	{
		public ResponseData()
		{
			// Keys such as "Mode" and "mode" address the same entry because of the
			// OrdinalIgnoreCase comparer.
			this.Items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			this.TextEncoding = Encoding.UTF8;
		}

		public Dictionary<string, object> Items
		{
			get { return _items; }
			set { _items = value; }
		}

		public Encoding TextEncoding
		{
			get { return _textEncoding; }
			set { _textEncoding = value; }
		}

		public string Url
		{
			get { return _url; }
			set { _url = value; }
		}

		public TimeSpan Timeout2
		{
			get { return _timeout; }
			set { _timeout = value; }
		}

		public Dictionary<string, string> Headers
		{
			get { return _headers; }
			set { _headers = value; }
		}

		public string Method2
		{
			get { return _method; }
			set { _method = value; }
		}

		public string Accept2
		{
			get { return _accept; }
			set { _accept = value; }
		}

		public HttpStatusCode StatusCode
		{
			get { return _statusCode; }
			set { _statusCode = value; }
		}

		public string StatusDescription2
		{
			get { return _statusDescription; }
			set { _statusDescription = value; }
		}

		public string ContentType2
		{
			get { return _contentType; }
			set { _contentType = value; }
		}

		public byte[] Data
		{
			get { return _data; }
			set { _data = value; }
		}

		public object this[string key]
		{
			get
			{
				object value = null;
				if (this.Items != null)
				{
					this.Items.TryGetValue(key, out value);
				}
				return value;
			}
			set
			{
				// If Items was set to null, the replacement uses the default case-sensitive
				// comparer, unlike the one built in the constructor.
				if (this.Items == null)
				{
					this.Items = new Dictionary<string, object>();
				}
				this.Items[key] = value;
			}
		}

		public bool GetBool(string key, bool defaultValue)
		{
			if (this.Items.ContainsKey(key))
			{
				// The unboxing cast throws if the stored value is not a bool, including when it is
				// null.
				return (bool)this.Items[key];
			}
			return defaultValue;
		}

		public int GetInt(string key, int defaultValue)
		{
			int result;
			// Parsing the value's text accepts both an int and a numeric string: 42 or "42" yields
			// 42, while "4.2" or "abc" yields defaultValue.
			if (this.Items.ContainsKey(key) && int.TryParse(this.Items[key].ToString(), out result))
			{
				return result;
			}
			return defaultValue;
		}

		public string GetString(string key, string defaultValue)
		{
			if (this.Items.ContainsKey(key))
			{
				return this.Items[key].ToString();
			}
			return defaultValue;
		}

		public T GetValue<T>(string key, T defaultValue)
		{
			if (this.Items.ContainsKey(key))
			{
				// As in GetBool, a stored value of an incompatible type makes the cast throw
				// rather than return the default.
				return (T)((object)this.Items[key]);
			}
			return defaultValue;
		}

		public ResponseData Clone()
		{
			ResponseData clone = new ResponseData();
			if (this.Items != null)
			{
				foreach (KeyValuePair<string, object> keyValuePair in this.Items)
				{
					// Only the dictionary is new; the stored objects are shared between the
					// original and the clone.
					clone.Items[keyValuePair.Key] = keyValuePair.Value;
				}
			}
			if (this.Headers != null)
			{
				// The constructor never creates Headers, so this check always builds a new
				// dictionary, with the default case-sensitive comparer.
				if (clone.Headers == null)
				{
					clone.Headers = new Dictionary<string, string>();
				}
				foreach (KeyValuePair<string, string> keyValuePair2 in this.Headers)
				{
					clone.Headers[keyValuePair2.Key] = keyValuePair2.Value;
				}
			}
			clone.Url = this.Url;
			clone.ContentType2 = this.ContentType2;
			clone.Method2 = this.Method2;
			clone.Accept2 = this.Accept2;
			clone.TextEncoding = this.TextEncoding;
			clone.StatusCode = this.StatusCode;
			clone.StatusDescription2 = this.StatusDescription2;
			return clone;
		}

		public string FormatStatus()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// The status is written as its number, e.g. HttpStatusCode.NotFound as 404, with the
			// description as the second format argument.
			stringBuilder.AppendFormat(App2.ResourceStrings.StatusLineFormat(), (int)this.StatusCode, this.StatusDescription2);
			if (this.Items.ContainsKey(App2.ResourceStrings.RequestSettingsKey()))
			{
				// The entry under the settings key must be an HttpRequestSettings, or this cast
				// throws.
				HttpRequestSettings settings = (HttpRequestSettings)this.Items[App2.ResourceStrings.RequestSettingsKey()];
				if (!string.IsNullOrEmpty(settings.Label))
				{
					stringBuilder.AppendFormat(App2.ResourceStrings.LabelFormat(), settings.Label).AppendLine();
				}
			}
			return stringBuilder.ToString();
		}

		private Dictionary<string, object> _items;

		private Encoding _textEncoding;

		private string _url;

		private TimeSpan _timeout;

		private Dictionary<string, string> _headers;

		private string _method;

		private string _accept;

		private HttpStatusCode _statusCode;

		private string _statusDescription;

		private string _contentType;

		private byte[] _data;
	}
}
