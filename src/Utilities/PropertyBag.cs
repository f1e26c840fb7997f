using System.Collections;

namespace Utilities {
	// Implements a simple key-value pair mutable collection
	public class PropertyBag {
		/// <summary>
		/// Creates a new instance
		/// </summary>
		public static PropertyBag Create() {
			return new PropertyBag();
		}

		/// <summary>
		/// Changes the value of the specified element
		/// </summary>
		/// <param name="name">The name of the element</param>
		public object this[string name] {
			set {
				// Removing then adding replaces the value. Hashtable.Add alone would throw for an
				// existing key.
				bool exists = entries.ContainsKey(name);
				if (exists) {
					entries.Remove(name);
				}

				entries.Add(name, value);
			}
		}

		/// <summary>
		/// Gies the value of the element
		/// </summary>
		/// <param name="name">The name of the element</param>
		/// <returns>The value of the element</returns>
		public string GetString(string name) {
			try {
				// A missing key reads as null, and Convert.ToString gives null for it.
				return System.Convert.ToString(entries[name]);
			} catch {
				return null;
			}
		}

		/// <summary>
		/// Gets the value of the element
		/// </summary>
		/// <param name="name">The name of the element</param>
		/// <param name="defaultValue">The default value to return</param>
		/// <returns>The value of the element</returns>
		public string GetStringOrDefault(string name, string defaultValue) {
			// A key that is present with a null value also gets the default.
			bool missing = entries[name] == null;
			string result;
			if (missing) {
				result = defaultValue;
			} else {
				result = this.GetString(name);
			}
			return result;
		}

		/// <summary>
		/// Gets the value of the element
		/// </summary>
		/// <param name="name">The name of the element</param>
		/// <returns>The value of the element</returns>
		public int GetInt(string name) {
			try {
				// Convert.ToInt32 of a null string is 0, so a missing key returns 0 without an
				// exception.
				return System.Convert.ToInt32(this.GetString(name));
			} catch {
				return 0;
			}
		}

		/// <summary>
		/// Gets the value of the element
		/// </summary>
		/// <param name="name">The name of the element</param>
		/// <param name="defaultValue">The default value to return</param>
		/// <returns>The value of the element</returns>
		public int GetIntOrDefault(string name, int defaultValue) {
			string text = this.GetString(name);
			try {
				// A missing key gives 0 rather than defaultValue, because Convert.ToInt32 of null
				// does not throw.
				return System.Convert.ToInt32(text);
			} catch {
				return defaultValue;
			}
		}

		/// <summary>
		/// Gets the value of the element
		/// </summary>
		/// <param name="name">The name of the element</param>
		/// <returns>The value of the element</returns>
		public bool GetBool(string name) {
			try {
				return System.Convert.ToBoolean(this.GetString(name));
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Gets the value of the element
		/// </summary>
		/// <param name="name">The name of the element</param>
		/// <param name="defaultValue">The default value to return</param>
		/// <returns>The value of the element</returns>
		public bool GetBoolOrDefault(string name, bool defaultValue) {
			string text = this.GetString(name);
			try {
				// A missing key gives false rather than defaultValue, because Convert.ToBoolean of
				// null does not throw.
				return System.Convert.ToBoolean(text);
			} catch {
				return defaultValue;
			}
		}

		private Hashtable entries = new Hashtable();
		/// <summary>
		/// Initializes an empty collection
		/// </summary>
		public PropertyBag() {
		}

		/// <summary>
		/// Initializes the collection with the specified collection
		/// </summary>
		/// <param name="source">The collection with which to initialize this instance</param>
		public PropertyBag(object source) {
			// Any object is accepted and parsed from its string form, so the string is expected to
			// hold ','-separated 'name:value' pairs.
			this.Parse(System.Convert.ToString(source));
		}

		/// <summary>
		/// Initializes the collection with a single name-value pair
		/// </summary>
		/// <param name="name">The name of the element</param>
		/// <param name="value">The value of the element</param>
		public PropertyBag(string name, object value) {
			string text = string.Format(App2.ResourceStrings.agwj(), name, value);
			this.Parse(text);
		}

		/// <summary>
		/// Initalizes the collection with the specified key-value pairs
		/// </summary>
		/// <param name="keys">The keys to add</param>
		/// <param name="items">The values to add</param>
		public PropertyBag(string[] keys, object[] items) {
			string text = string.Empty;
			int index;
			for (index = 0; index < keys.Length; index++) {
				// Extra keys beyond the number of items are ignored.
				if (index == items.Length) break;
				if (text != string.Empty) {
					text += App2.ResourceStrings.agqr();
				}
				// A null item throws here.
				text = text + keys[index] + App2.ResourceStrings.akqy() + items[index].ToString();
			}
			this.Parse(text);
		}

		/// <summary>
		/// Initializes the colllection from the specified comma seperated values
		/// </summary>
		/// <param name="text">The collection to initialize this collection from</param>
		private void Parse(string text) {
			// Values cannot contain ',' or ':'. Text after a second ':' is lost, and a value
			// containing ',' is cut at the comma.
			string[] pairs = text.Split(new char[] {
				(','),
			});
			foreach (string pair in pairs) {
				try {
					string[] parts = pair.Split(new char[] {
						(':'),
					});
					// Duplicate keys and pairs without ':' throw, and the empty catch skips them.
					// The first occurrence of a key wins.
					entries.Add(parts[0].Trim(), parts[1].Trim());
				} catch {
				}
			}
		}

		/// <summary>
		/// Removes the specified element from the collection
		/// </summary>
		/// <param name="name">Name of the element to remove</param>
		public void Remove(string name) {
			bool exists = entries.ContainsKey(name);
			if (exists) {
				entries.Remove(name);
			}
		}

		/// <summary>
		/// Returns a string describing the collection in comma seperated form
		/// </summary>
		/// <returns>A comma seperated list of the elements in this collection</returns>
		public override string ToString() {
			ArrayList keys = new ArrayList(entries.Keys);
			// Keys are sorted so the output is the same whatever the hash order.
			keys.Sort();
			string result = string.Empty;
			foreach (string key in keys) {
				if (result != string.Empty) {
					result += App2.ResourceStrings.agqr();
				}
				result += string.Format(App2.ResourceStrings.agwj(), key, entries[key]);
			}
			return result;
		}

		/// <summary>
		/// Compares the value of the specified element in this collection to the given value
		/// </summary>
		/// <param name="name">The name of the element</param>
		/// <param name="value">The value to compare against</param>
		/// <returns>True if the value of the specified element in this collection equals to the value passed</returns>
		public bool ValueEquals(string name, object value) {
			string current = this.GetString(name);
			// The comparison ignores case, and a null value argument throws.
			bool equal = string.Compare(current, value.ToString(), true) == 0;
			return equal;
		}

		/// <summary>
		/// Returns a string describing the name-value pair
		/// </summary>
		/// <param name="name">The name of the element</param>
		/// <param name="value">The value of the element</param>
		/// <param name="suffix">The object to append after the value</param>
		/// <returns>A string describing the specified element in the brisato syntax</returns>
		public static string Format(string name, string value, object suffix) {
			string result = string.Format(App2.ResourceStrings.akqz(), name, value, suffix);
			return result;
		}
	}
}
