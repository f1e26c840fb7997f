/*
 * FlagList keeps string items built by splitting comma-separated text, skipping pieces that are
 * empty or duplicate ignoring case, and answers exact or prefix lookups ignoring case.
 * ListTextHelper finds a keyed list inside larger text with regular expressions assembled from
 * resource strings. It loads the captured list into a FlagList, adds or removes one item, and
 * writes the re-joined list back with Regex.Replace. AddDelimited and ToString sort the list in
 * place, so order is sorted rather than insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Utilities
{
    [Serializable]
    public class FlagList : List<string>
    {

        #region Constructors
        public static FlagList Create()
        {
            return new FlagList();
        }

        public FlagList() : base() { }
        /// <summary>
        /// Enum.ToString renders a flags combination as comma-separated names, which AddDelimited
        /// splits into items. Items equal, ignoring case, to either resource string are dropped,
        /// and index steps back after each RemoveAt so the element shifted into that slot is still
        /// checked.
        /// </summary>
        public FlagList(Enum value)
            : this(value.ToString())
        {
            for (int index = 0; index < this.Count; index++)
            {
                string item = this[index];
                if (string.Compare(App2.ResourceStrings.akis(), item, true) == 0 || string.Compare(App2.ResourceStrings.agyc(), item, true) == 0)
                {
                    RemoveAt(index);
                    index--;
                }
            }
        }
        public FlagList(object value)
        {
            AddDelimited(value);
        }

        public FlagList(List<string> values)
        {
            foreach (string item in values)
            {
                AddDelimited(item);
            }
        }
        /// <summary>
        /// Each argument's own ToString is split on commas, so FlagList("a,b", 3) holds "3", "a"
        /// and "b".
        /// </summary>
        public FlagList(params object[] flags)
        {
            foreach (object flag in flags)
            {
                AddDelimited(flag.ToString());
            }
            Sort();
        }

        /// <summary>
        /// Copies the other list's items as they are, without splitting or removing duplicates.
        /// </summary>
        public FlagList(FlagList other)
        {
            AddRange(other);
            Sort();
        }
        public static implicit operator string(FlagList list)
        {
            string text = list.ToString();
            return text;
        }
       
        #endregion
        #region Contains()
        public bool Contains(object value)
        {
            bool found = this.Contains(value, false);
            return found;
        }

        /// <summary>
        /// Only the search value is trimmed. With matchPrefix, an item matches when it begins with
        /// the search text ignoring case, so "col" finds "Color".
        /// </summary>
        public bool Contains(object value, bool matchPrefix)
        {
            string search = value.ToString().Trim();
            foreach (string item in this)
            {
                if (!matchPrefix ? string.Compare(item, search, true) == 0 : item.StartsWith(search, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion 
        #region Add
        private enum ListMode
        {
            Default,
            Append,
            Replace
        }
        /// <summary>
        /// A null value adds nothing. The Contains call resolves to FlagList's own overload, so "b,
        /// a,,B" adds b and a, skips B as a duplicate of b, and sorts to a, b.
        /// </summary>
        public void AddDelimited(object value)
        {
            if (value == null) return;

            string text = value.ToString();
            string[] parts = text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] items = parts;
            foreach (string part in items)
            {
                string item = part.Trim();
                bool isNew = !this.Contains(item);
                if (isNew)
                {
                    Add(item);
                }
            }
            Sort();
        }

        public void AddOrRemove(object value, bool add)
        {
            bool shouldAdd = add;
            if (shouldAdd)
            {
                AddDelimited(value);
            }
            else
            {
                RemoveItem(value);
            }
        }
        #endregion
        #region Remove
        /// <summary>
        /// List.Remove matches the exact string including case and removes only the first
        /// occurrence, unlike the case-insensitive Contains.
        /// </summary>
        public void RemoveItem(object value)
        {
            string item = value.ToString();
            Remove(item);
        }
        public void RemoveItems(FlagList items)
        {
            foreach (string item in items)
            {
                RemoveItem(item);
            }
        }
        #endregion
        #region ToString
        [Flags]
        private enum FlagOptions
        {
            None = 0,
            Primary = 1,
            Secondary = 2,
            Tertiary = 4,
            Quaternary = 8
        }
        /// <summary>
        /// The first item is written alone, and each later one goes through a resource format
        /// string that receives the item as its argument.
        /// </summary>
        public override string ToString()
        {
            Sort();
            StringBuilder builder = new StringBuilder();
            foreach (string item in this)
            {
                if (builder.Length > 0)
                {
                    builder.AppendFormat(App2.ResourceStrings.akit(), item);
                }
                else
                {
                    builder.Append(item);
                }
            }

            string text = builder.ToString();
            return text;
        }
        #endregion
        #region *static* ContainsIn()
        public static bool ContainsIn(object list, object value)
        {
            bool found = ContainsIn(list, value, false);
            return found;
        }

        /// <summary>
        /// The list argument is read through its string form and split on commas, so a plain
        /// comma-separated string can be searched directly.
        /// </summary>
        public static bool ContainsIn(object list, object value, bool matchPrefix)
        {
            FlagList flags = new FlagList(list);
            bool found = flags.Contains(value, matchPrefix);
            return found;
        }
        #endregion

        /// <summary>
        /// Returns the first item in current order that begins with the trimmed prefix, ignoring
        /// case, or an empty string when none does.
        /// </summary>
        public string FindByPrefix(object prefix)
        {
            string search = prefix.ToString().Trim();
            foreach (string item in this)
            {
                if (item.StartsWith(search, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Keeps the last matching item, not the first, and removes it after the loop, because
        /// removing during foreach would throw.
        /// </summary>
        public void RemoveByPrefix(object prefix)
        {
            string search = prefix.ToString().Trim();
            string match = string.Empty;
            foreach (string item in this)
            {
                if (item.StartsWith(search, StringComparison.OrdinalIgnoreCase))
                {
                    match = item;
                }
            }
            if (match != string.Empty)
            {
                RemoveItem(match);
            }
        }

    }

    public class ListTextHelper
    {
        /// <summary>
        /// Returns text unchanged when the key is not found, when adding an item already present,
        /// or when removing one that is absent. Otherwise the rebuilt, sorted list replaces every
        /// match of the rewrite pattern.
        /// </summary>
        public static string UpdateListValue(string text, string key, string item, bool add)
        {
            // Regex.Escape makes a key containing characters such as '.' or '(' match literally.
            string pattern = App2.ResourceStrings.afpy() + Regex.Escape(key) + App2.ResourceStrings.akiu();
            Match match = Regex.Match(text, pattern);
            if (!match.Success)
            {
                return text;
            }

            string listText = string.Empty;
            if (!string.IsNullOrEmpty(match.Groups[App2.ResourceStrings.akiv()].Value))
            {
                listText = match.Groups[App2.ResourceStrings.akiv()].Value;
            }

            FlagList list = new FlagList(listText);
            bool shouldAdd = add && !list.Contains(item);
            if (shouldAdd)
            {
                list.AddDelimited(item);
            }
            else
            {
                // Reached when the item is present with add true, or whenever add is false. Only a
                // removal of a present item goes on.
                bool unchanged = add || !list.Contains(item);
                if (unchanged)
                {
                    return text;
                }
                list.RemoveItem(item);
            }
            listText = list.ToString();
            pattern = App2.ResourceStrings.afpy() + Regex.Escape(key) + App2.ResourceStrings.akiw();
            // The key and new list text go into the replacement literally, with any '$' doubled so
            // it is not read as a substitution.
            string replacement = App2.ResourceStrings.afpy() + key.Replace("$", "$$") + App2.ResourceStrings.afbi() + listText.Replace("$", "$$") + App2.ResourceStrings.afpy();
            string result = Regex.Replace(text, pattern, replacement);
            return result;
        }
        /// <summary>
        /// Uses the first match of a fixed resource pattern. It returns trimmed, sorted items
        /// without case-insensitive duplicates, or an empty list when nothing matches.
        /// </summary>
        public static List<string> ParseList(string text)
        {
            List<string> empty = new List<string>();
            string pattern = App2.ResourceStrings.akix();
            Match match = Regex.Match(text, pattern);
            if (!match.Success)
            {
                return empty;
            }
            string listText = match.Groups[App2.ResourceStrings.akiv()].Value;
            FlagList list = new FlagList(listText);
            return new List<string>(list.ToArray());
        }
    }
}
