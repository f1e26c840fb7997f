using System.Collections.Generic;

namespace Utilities {
	// Defines static methods to perform list comparisons
	public class ListHelpers {

		/// <summary>
		/// Compares the items in the first list to the second list
		/// </summary>
		/// <param name="first">The list to compare the items from</param>
		/// <param name="second">The list to check against the first list</param>
		/// <returns><i>True</i> if every item in <i>second</i> exists as a key in <i>first</i> and no key of <i>first</i> is left over</returns>
		public static bool AreSameIntSets(List<int> first, List<int> second) {
			// Keys from first are collapsed to distinct values, so duplicates in first count once;
			// a value repeated in second fails on its second occurrence because it was already
			// removed.
			Dictionary<int, int> remaining = new Dictionary<int, int>();
			foreach (int value in first) {
				remaining[value] = value;
			}
			// Each item of second consumes one key. For first {1,2,2} and second {2,1} the result
			// is true, but second {1,2,2} gives false.
			foreach (int item in second) {
				if (!remaining.ContainsKey(item))
					return false;
				remaining.Remove(item);
			}
			// Any key never matched by second means first holds values second lacks.
			return remaining.Count == 0;
		}

		/// <summary>
		/// Removes duplicate items from a List
		/// </summary>
		/// <param name="values">List to remove duplicate items from</param>
		public static List<int> DistinctInts(List<int> values) {
			// The dictionary only serves as a lookup, and the list keeps first-seen order, so
			// {3,1,3,2} gives {3,1,2}.
			Dictionary<int, int> seen = new Dictionary<int, int>();
			List<int> result = new List<int>();
			foreach (int value in values)
				if (!seen.ContainsKey(value)) {
					result.Add(value);
					seen.Add(value, value);
				}
			return result;
		}

		/// <summary>
		/// Checks if all items in the second array are present in thee set of the primary array.
		/// </summary>
		/// <param name="set">The array to compare against</param>
		/// <param name="items">The array of items to check</param>
		/// <returns><i>True</i> if all the items in the second array are present in the set of the primary array</returns>
		public static bool ContainsAllIgnoreCase(List<string> set, List<string> items) {
			foreach (string item in items)
				if (!ContainsIgnoreCase(set, item))
					return false;
			return true;
		}

		/// <summary>
		/// Performs case-insenstive search for string item in the array.
		/// </summary>
		/// <param name="list">Array to perform the search against</param>
		/// <param name="item">String item to search for in the array</param>
		/// <returns><i>True</i> if the item is present in the given array</returns>
		public static bool ContainsIgnoreCase(List<string> list, string item) {
			// Both sides are lowered with the current culture, so a null item or a null entry in
			// the list throws.
			string lowered = item.ToLower();
			foreach (string value in list)
				if (value.ToLower() == lowered)
					return true;
			return false;
		}

		/// <summary>
		/// Converts a list to a set (that is removes duplicate entries)
		/// </summary>
		/// <param name="list">The list to convert to a set</param>
		/// <param name="normalize">Indicates if the elements are lowercased and trimmed before they are compared</param>
		public static List<string> TrimAndDistinct(List<string> list, bool normalize) {
			// A null list gives null rather than an empty list.
			if (list == null)
				return null;
			List<string> result = new List<string>();
			UniqueSet<string> seen = new UniqueSet<string>();
			foreach (string item in list) {
				// The key is trimmed, and lowered too when normalize is set, but the untrimmed
				// original item is what goes into the result.
				string key = normalize ? App.Xml.TextHelper.ToLowerTrimmed(item) : item.Trim();
				if (!seen.Contains(key)) {
					result.Add(item);
					// The key is already trimmed here, so this Trim leaves it unchanged.
					seen.Add(key.Trim());
				}
			}
			return result;
		}

		/// <summary>
		/// Returns a comma seperated list of the passed integer list
		/// </summary>
		/// <param name="values">The integer list</param>
		/// <returns>The comma seperated list</returns>
		public static string JoinInts(List<int> values) {
			// The separator comes from a resource string and is shared by all single-argument Join
			// overloads and by PropertyBag.
			string result = JoinInts(values, App2.ResourceStrings.agqr());
			return result;
		}

		/// <summary>
		/// Returns a seperated list using the specified separator
		/// </summary>
		/// <param name="values">The list of integers to create a list from</param>
		/// <param name="separator">The seperator</param>
		/// <returns>The generated list</returns>
		public static string JoinInts(List<int> values, string separator) {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach (int value in values) {
				// A separator goes before every item except the first, so an empty list gives an
				// empty string. Because the check uses the builder's length, it also skips the
				// separator after leading items that render as empty.
				if (builder.Length > 0) {
					builder.Append(separator);
				}

				builder.Append(value.ToString());
			}
			string result = builder.ToString();
			return result;
		}

		/// <summary>
		/// Returns a comma seperated list of the passed long list
		/// </summary>
		/// <param name="values">The long list</param>
		/// <returns>The comma seperated list</returns>
		public static string JoinLongs(List<long> values) {
			string result = JoinLongs(values, App2.ResourceStrings.agqr());
			return result;
		}

		/// <summary>
		/// Returns a seperated list using the specified separator
		/// </summary>
		/// <param name="values">The list of longs to create a list from</param>
		/// <param name="separator">The seperator</param>
		/// <returns>The generated list</returns>
		public static string JoinLongs(List<long> values, string separator) {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach (long value in values) {
				if (builder.Length > 0) {
					builder.Append(separator);
				}

				builder.Append(value.ToString());
			}
			string result = builder.ToString();
			return result;
		}

		/// <summary>
		/// Returns a comma seperated list of the passed string list
		/// </summary>
		/// <param name="values">The string list</param>
		/// <returns>The comma seperated list</returns>
		public static string JoinStrings(List<string> values) {
			string result = JoinStrings(values, App2.ResourceStrings.agqr());
			return result;
		}

		/// <summary>
		/// Returns a seperated list using the specified separator
		/// </summary>
		/// <param name="values">The list of strings to create a list from</param>
		/// <param name="separator">The seperator</param>
		/// <returns>The generated list</returns>
		public static string JoinStrings(List<string> values, string separator) {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			int count = 0;
			foreach (string value in values) {
				if (count++ > 0) {
					builder.Append(separator);
				}

				builder.Append(value);
			}
			string result = builder.ToString();
			return result;
		}

		/// <summary>
		/// Returns a comma seperated list of the passed object list
		/// </summary>
		/// <param name="values">The object list</param>
		/// <returns>The comma seperated list</returns>
		public static string JoinObjects(List<object> values) {
			string result = JoinObjects(values, App2.ResourceStrings.agqr());
			return result;
		}

		/// <summary>
		/// Returns a seperated list of the objects using the specified separator
		/// </summary>
		/// <param name="values">The list of objects to create a list from</param>
		/// <param name="separator">The seperator of the list elements</param>
		/// <returns>The generated list</returns>
		public static string JoinObjects(List<object> values, string separator) {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach (object value in values) {
				if (builder.Length > 0) {
					builder.Append(separator);
				}

				// A null element throws here, while JoinStrings appends nulls as empty text.
				builder.Append(value.ToString());
			}
			string result = builder.ToString();
			return result;
		}

		/// <summary>
		/// Creates an unmanaged dynamic string array out of the specified list.
		/// </summary>
		/// <param name="values">A string list from which to generate the list</param>
		/// <returns>A pointer to the memory block of the array</returns>
		public static System.IntPtr CreateNativeStringArray(List<string> values) {
			// One slot is reserved past the last pointer for the zero terminator that
			// FreeNativeStringArray stops on. For 3 strings on 64-bit this is 4 * 8 = 32 bytes.
			int size = (values.Count + 1) * System.IntPtr.Size;
			System.IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
			for (int index = 0; index < values.Count; index++) {
				string value = values[index];
				// Each string has its own HGlobal block, and the caller owns every one of them
				// until FreeNativeStringArray releases them.
				System.IntPtr text = System.Runtime.InteropServices.Marshal.StringToHGlobalAuto(value);
				int offset = index * System.IntPtr.Size;
				System.Runtime.InteropServices.Marshal.WriteIntPtr(block, offset, text);
			}
			System.Runtime.InteropServices.Marshal.WriteIntPtr(block, (values.Count * System.IntPtr.Size), System.IntPtr.Zero);
			return block;
		}

		/// <summary>
		/// Destroys a zero-terminated list of unmanaged strings.
		/// </summary>
		/// <param name="block">Pointer to the memory block of the list</param>
		public static void FreeNativeStringArray(System.IntPtr block) {
			// Only blocks built by CreateNativeStringArray may be passed, since the loop reads
			// until it finds a zero pointer and then frees the block itself.
			int index = 0;
			while (true) {
				System.IntPtr text = System.Runtime.InteropServices.Marshal.ReadIntPtr(block, index * System.IntPtr.Size);
				if (text == System.IntPtr.Zero) break;
				System.Runtime.InteropServices.Marshal.FreeHGlobal(text);
				index++;
			}
			System.Runtime.InteropServices.Marshal.FreeHGlobal(block);
		}

		/// <summary>
		/// Converts a list of strings into an equivalent integer list
		/// </summary>
		/// <param name="values">List of integer strings</param>
		/// <returns>An integer list</returns>
		public static List<int> ParseInts(List<string> values) {
			// The default keeps positions aligned: {"4","x","7"} gives {4,0,7}.
			List<int> result = ParseInts(values, true);
			return result;
		}

		/// <summary>
		/// Converts a list of strings into an equivalent integer list.
		/// </summary>
		/// <param name="values">List of integer strings</param>
		/// <param name="fillInvalid">If an item is invalid then a zero is added in its place</param>
		/// <returns>An integer list</returns>
		public static List<int> ParseInts(List<string> values, bool fillInvalid) {
			List<int> result = new List<int>();
			foreach (string value in values) {
				int number;
				if (int.TryParse(value, out number)) {
					result.Add(number);
				} else {
					// Without fillInvalid, invalid entries are dropped and the indexes of later
					// items shift.
					if (fillInvalid) {
						result.Add(0);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the items of the first list that are also present in the second
		/// </summary>
		/// <param name="first">First list</param>
		/// <param name="second">Second list</param>
		/// <returns>The resultant list</returns>
		public static List<string> Intersect(List<string> first, List<string> second) {
			List<string> result = IntersectWithCase(first, second, false);
			return result;
		}

		/// <summary>
		/// Returns the items of the first list that are also present in the second
		/// </summary>
		/// <param name="first">First list</param>
		/// <param name="second">Second list</param>
		/// <param name="ignoreCase">If true then the comparision is case-insensitive</param>
		/// <returns>The resultant list</returns>
		public static List<string> IntersectWithCase(List<string> first, List<string> second, bool ignoreCase) {
			List<string> result = new List<string>();
			UniqueSet<string> lookup = new UniqueSet<string>();
			// The second list is used only as a lookup, so its order and duplicates do not matter.
			foreach (string item in second) {
				string key = ignoreCase ? item.ToLower() : item;
				if (!lookup.Contains(key)) {
					lookup.Add(key);
				}
			}
			// Result keeps first's order and its duplicates: {"a","a","b"} intersected with {"a"}
			// gives {"a","a"}.
			foreach (string candidate in first) {
				string candidateKey = ignoreCase ? candidate.ToLower() : candidate;
				bool found = lookup.Contains(candidateKey);
				if (found) {
					result.Add(candidate);
				}
			}
			return result;
		}

		/// <summary>
		/// Compares two lists of strings
		/// </summary>
		/// <param name="first">List 1</param>
		/// <param name="second">List 2</param>
		/// <returns>True if both the lists are equal</returns>
		public static bool SequenceEqual(List<string> first, List<string> second) {
			bool equal = SequenceEqualWithCase(first, second, false);
			return equal;
		}

		/// <summary>
		/// Compares two lists of strings
		/// </summary>
		/// <param name="first">List 1</param>
		/// <param name="second">List 2</param>
		/// <param name="ignoreCase">If true then the comparision is case-insensitive</param>
		/// <returns>True if both the lists are equal</returns>
		public static bool SequenceEqualWithCase(List<string> first, List<string> second, bool ignoreCase) {
			if (first.Count != second.Count)
				return false;
			for (int index = 0; index < first.Count; index++) {
				// The comparison is culture-sensitive, and a pair of nulls compares as equal.
				if (string.Compare(first[index], second[index], ignoreCase) != 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Copies the values in the collection into a new list
		/// </summary>
		/// <param name="values">The collection from which to copy the values</param>
		/// <returns>The resultant list</returns>
		public static List<string> CopyStrings(List<string> values) {
			List<string> result = new List<string>();
			foreach (string value in values) {
				// Each string is copied to a new instance instead of sharing the reference.
				result.Add(string.Copy(value));
			}
			return result;
		}

		/// <summary>
		/// Returns the union of the two lists
		/// </summary>
		/// <param name="first">List 1 </param>
		/// <param name="second">List 2</param>
		/// <returns>The distinct items of both lists, in their original order</returns>
		public static List<string> Union(List<string> first, List<string> second) {
			List<string> result = UnionWithCase(first, second, false);
			return result;
		}

		/// <summary>
		/// Returns the union of the two lists
		/// </summary>
		/// <param name="first">List 1 </param>
		/// <param name="second">List 2</param>
		/// <param name="ignoreCase">Indicates if the function is case insensitive</param>
		/// <returns>The distinct items of both lists, in their original order</returns>
		public static List<string> UnionWithCase(List<string> first, List<string> second, bool ignoreCase) {
			List<string> result = new List<string>();
			UniqueSet<string> seen = new UniqueSet<string>();
			// Duplicates within first are dropped as well, so the result is a set in
			// first-then-second order.
			foreach (string item in first) {
				string key = ignoreCase ? item.ToLower() : item;
				if (!seen.Contains(key)) {
					seen.Add(key);
					result.Add(item);
				}
			}
			foreach (string candidate in second) {
				string candidateKey = ignoreCase ? candidate.ToLower() : candidate;
				bool isNew = !seen.Contains(candidateKey);
				if (isNew) {
					seen.Add(candidateKey);
					result.Add(candidate);
				}
			}
			return result;
		}

		/// <summary>
		/// Computes the symmetric difference of the two collections and returns a new collection containing the values in both but excluding those which are common (Must define a Contains method)
		/// </summary>
		/// <param name="first">List 1</param>
		/// <param name="second">List 2</param>
		/// <returns>A new list</returns>
		public static List<string> SymmetricDifference(List<string> first, List<string> second) {
			// Each item of second toggles its presence and removes only one occurrence. First
			// {"a","a"} with second {"a"} leaves {"a"}, and a value repeated in second cancels
			// itself out.
			List<string> result = new List<string>(first);
			foreach (string item in second) {
				bool contained = result.Contains(item);
				if (contained) {
					result.Remove(item);
				} else {
					result.Add(item);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the items of the first list that are not present in the second
		/// </summary>
		/// <param name="first">List 1</param>
		/// <param name="second">List 2</param>
		/// <returns>A new list</returns>
		public static List<string> Except(List<string> first, List<string> second) {
			List<string> result = ExceptWithCase(first, second, false);
			return result;
		}

		/// <summary>
		/// Returns the items of the first list that are not present in the second
		/// </summary>
		/// <param name="first">List 1</param>
		/// <param name="second">List 2 (if null, the first list is returned)</param>
		/// <param name="ignoreCase">Indicates if the function is case-insensitive</param>
		/// <returns>A new list</returns>
		public static List<string> ExceptWithCase(List<string> first, List<string> second, bool ignoreCase) {
			bool noSecond = second == null;
			List<string> result;
			if (noSecond) {
				// With a null second, the same first instance is returned rather than a new list,
				// so changes to the result change first.
				result = first;
			} else {
				UniqueSet<string> excluded = new UniqueSet<string>();
				foreach (string item in second) {
					string key = ignoreCase ? item.ToLower() : item;
					excluded.Add(key);
				}
				List<string> remaining = new List<string>();
				foreach (string candidate in first) {
					string candidateKey = ignoreCase ? candidate.ToLower() : candidate;
					bool keep = !excluded.Contains(candidateKey);
					if (keep) {
						remaining.Add(candidate);
					}
				}
				result = remaining;
			}
			return result;
		}
	}
}
