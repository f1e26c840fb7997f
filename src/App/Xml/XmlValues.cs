/*
 * Static helpers that read typed values from nodes selected by the XPath name.ToString(), and
 * write values as simple elements. Every reader goes through GetStringOrDefault, which
 * HTML-decodes the node's inner text. The number and boolean readers then parse that text and
 * return a default (zero or false) when the node is missing or the text does not parse. The
 * writers trim the value and skip it when it matches a given default, ignoring case. They then
 * HTML-encode it and apply a regex replacement before WriteElementString. ItemEventArgs is a
 * separate event payload in the same namespace.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

using System.Web;

namespace App.Xml
{
    public class XmlValues
    {
        #region Read*

        public static string GetString(XmlNode node, object name)
        {
            // Returns an empty string, never null, when no node matches.
            string inner = GetStringOrDefault(node, name, string.Empty);
            return inner;
        }

        public static string GetStringOrDefault(XmlNode node, object name, string defaultValue)
        {
            // Any object is accepted, and its ToString text is used as the XPath. Only the first
            // matching node is read.
            XmlNode selectedNode = node.SelectSingleNode(name.ToString());

            string result;
            if (selectedNode != null)
            {
                // Reverses the HtmlEncode done by WriteTrimmedElement. Stored text "&amp;amp;"
                // parses to "&amp;", which this turns back into "&".
                result = HttpUtility.HtmlDecode(selectedNode.InnerText);
            }
            else
            {
                result = defaultValue;
            }

            return result;
        }

        public static List<string> GetStrings(XmlNode node, object name)
        {
            List<string> result = new List<string>();

            // Collects every match in document order. When nothing matches the list is empty.
            XmlNodeList selectedNodes = node.SelectNodes(name.ToString());
            foreach (XmlNode selectedNode in selectedNodes)
            {
                result.Add(HttpUtility.HtmlDecode(selectedNode.InnerText));
            }
            return result;
        }

        public static double GetDouble(XmlNode node, object name)
        {
            double value = GetDoubleOrDefault(node, name, (double)0);
            return value;
        }

        public static double GetDoubleOrDefault(XmlNode node, object name, double defaultValue)
        {
            string inner = GetStringOrDefault(node, name, string.Empty);

            double parsed;
            // Uses the current culture's number format. A missing node gives an empty string,
            // which fails to parse, so the default is returned.
            bool success = double.TryParse(inner, out parsed);
            double result;
            if (success)
            {
                result = parsed;
            }
            else
            {
                result = defaultValue;
            }

            return result;
        }

        public static Int32 GetInt(XmlNode node, object name)
        {
            int value = GetIntOrDefault(node, name, 0);
            return value;
        }

        /// <summary>
        /// Read each node in the specified node,
        /// and return a collection of Int32
        /// </summary>
        /// <param name="node">The node to read.</param>
        /// <param name="name">The name of a node with values contained within.</param>
        /// <returns>The integer value of each node.</returns>
        public static List<int> GetInts(XmlNode node, object name)
        {
            List<string> valueStrings = GetStrings(node, name);
            List<int> valueInts = new List<int>();
            foreach (string valueString in valueStrings)
            {
                int valueInt;
                // Entries that fail to parse are dropped without error. For example, texts "1",
                // "x", "3" give [1, 3], so the result can be shorter than the node count.
                bool valueSuccess = Int32.TryParse(valueString, out valueInt);
                if (valueSuccess)
                {
                    valueInts.Add(valueInt);
                }
            }
            return valueInts;
        }

        public static Int32 GetIntOrDefault(XmlNode node, object name, Int32 defaultValue)
        {
            string inner = GetStringOrDefault(node, name, string.Empty);

            Int32 parsed;
            // Text out of the Int32 range, such as "2147483648", fails to parse and gives the
            // default.
            bool success = Int32.TryParse(inner, out parsed);
            Int32 result;
            if (success)
            {
                result = parsed;
            }
            else
            {
                result = defaultValue;
            }

            return result;
        }

        public static Int64 GetLong(XmlNode node, object name)
        {
            Int64 value = GetLongOrDefault(node, name, (Int64)0);
            return value;
        }

        public static Int64 GetLongOrDefault(XmlNode node, object name, Int64 defaultValue)
        {
            string inner = GetStringOrDefault(node, name, string.Empty);

            Int64 parsed;
            // Same fallback for Int64. "9223372036854775808" gives the default.
            bool success = Int64.TryParse(inner, out parsed);
            Int64 result;
            if (success)
            {
                result = parsed;
            }
            else
            {
                result = defaultValue;
            }

            return result;
        }

        public static IntPtr GetIntPtr(XmlNode node, object name)
        {
            int value = GetInt(node, name);
            // The value is read as an Int32 and widened, so any pointer written outside that range
            // reads back as 0.
            IntPtr valuePointer = (IntPtr)value;
            return valuePointer;
        }

        /// <summary>
        /// Read each node in the specified node,
        /// and return a collection of IntPtr
        /// </summary>
        /// <param name="node">The node to read.</param>
        /// <param name="name">The name of a node with values contained within.</param>
        /// <returns>The integer value of each node.</returns>
        public static List<IntPtr> GetIntPtrs(XmlNode node, object name)
        {
            List<IntPtr> valuePointers = new List<IntPtr>();
            List<int> values = GetInts(node, name);
            foreach (int value in values)
            {
                // Entries skipped by GetInts are also missing here, so positions may not line up
                // with the nodes.
                valuePointers.Add((IntPtr)value);
            }
            return valuePointers;
        }

        public static bool GetBool(XmlNode node, object name)
        {
            bool value = GetBoolOrDefault(node, name, false);
            return value;
        }

        public static bool GetBoolOrDefault(XmlNode node, object name, bool defaultValue)
        {
            string inner = GetStringOrDefault(node, name, string.Empty);

            bool parsed;
            // bool.TryParse accepts "true" or "false" in any case. Texts like "1" or "yes" fail
            // and give the default.
            bool success = bool.TryParse(inner, out parsed);
            bool result;
            if (success)
            {
                result = parsed;
            }
            else
            {
                result = defaultValue;
            }

            return result;
        }

        #endregion

        #region Write*

        public static void WriteValue(XmlWriter writer, object name, object value)
        {
            // The empty-string default means a value that is null, empty or only whitespace writes
            // no element at all.
            WriteValueWithExclusion(writer, name, value, string.Empty);
        }

        public static void WriteValueWithExclusion(XmlWriter writer, object name, object value, object defaultValue)
        {
            // Trimming is always on here, so the value and the default are compared after
            // whitespace is removed.
            WriteTrimmedElement(writer, name, value, defaultValue, true);
        }


        public static void WriteTrimmedElement(XmlWriter writer, object name, object value, object defaultValue, bool trim)
        {
            if (value == null)
            {
                // A null value is handled as an empty string. It is then skipped when the default
                // is empty.
                value = string.Empty;
            }

            string filteredValue = value.ToString();
            if (trim)
            {
                filteredValue = filteredValue.Trim();
            }

            // A null default turns off the skip, so the element is always written, even when it is
            // empty.
            if (defaultValue != null)
            {
                string filteredDefault = defaultValue.ToString();
                if (trim)
                {
                    filteredDefault = filteredDefault.Trim();
                }

                // Case is ignored, so a value "TRUE" with the default "true" writes nothing.
                if (String.Compare(filteredValue, filteredDefault, true) == 0)
                {
                    return;
                }
            }

            // The text is HTML-encoded before the writer applies its own XML escaping, so readers
            // see entity text such as "&amp;amp;" and must decode it.
            filteredValue = HttpUtility.HtmlEncode(filteredValue);
            // The pattern and replacement are resource strings, applied to the text after it is
            // encoded.
            filteredValue = Regex.Replace(filteredValue, App2.ResourceStrings.akir(), App2.ResourceStrings.afav());

            // The writer escapes the already encoded text again as XML.
            writer.WriteElementString(name.ToString(), filteredValue);
        }

        /// <summary>
        /// Writes a list of strings to the specified node,
        /// with repeated nodes for each value.
        /// </summary>
        /// <param name="writer">The xml stream.</param>
        /// <param name="name">The name of the node (IE "strings")</param>
        /// <param name="list">The list of strings.</param>
        public static void WriteIntPtrs(XmlWriter writer, object name, List<string> list)
        {
            // Writes one element for each string, each with the same name, trimmed. No default is
            // given, so empty entries still produce elements.
            WriteStringItems(writer, name, list, true);
        }

        public static void WriteIntPtrs(XmlWriter writer, object name, List<IntPtr> list)
        {
            List<string> listString = new List<string>();
            foreach (IntPtr listItem in list)
            {
                // On a 64-bit process the explicit IntPtr-to-int conversion throws
                // OverflowException for values outside the Int32 range.
                listString.Add(((int)listItem).ToString());
            }
            WriteIntPtrs(writer, name, listString);
        }

        /// <summary>
        /// Writes a list of integers to the specified node,
        /// with repeated nodes for each value.
        /// </summary>
        /// <param name="writer">The xml stream.</param>
        /// <param name="name">The name of the node (IE "strings")</param>
        /// <param name="list">The list of integers.</param>
        public static void WriteIntPtrs(XmlWriter writer, object name, List<Int32> list)
        {
            List<string> listString = new List<string>();
            foreach (Int32 listItem in list)
            {
                listString.Add(listItem.ToString());
            }
            WriteIntPtrs(writer, name, listString);
        }

        public static void WriteStringItems(XmlWriter writer, object name, List<string> list, bool trim)
        {
            foreach (string strItem in list)
            {
                // A null default means no item is ever skipped.
                WriteTrimmedElement(writer, name, strItem, null, trim);
            }
        }

        #endregion
    }
}

namespace App.Xml
{
    /// <summary>
    /// Event payload with a value, optional detail and extra text, ids and an enabled flag. Extra
    /// and Ids are set only by assignment.
    /// </summary>
    public class ItemEventArgs : EventArgs
    {
        public string Value;
        public string Detail;
        public string Extra;

        public List<int> Ids;

        /// <summary>
        /// Stays true unless a constructor that takes isEnabled is used.
        /// </summary>
        public bool IsEnabled = true;

        public ItemEventArgs(string value)
        {
            this.Value = value;
        }

        public ItemEventArgs(string value, bool isEnabled)
        {
            this.Value = value;
            this.IsEnabled = isEnabled;
        }

        public ItemEventArgs(string value, string detail)
        {
            this.Value = value;
            this.Detail = detail;
        }

        public ItemEventArgs(string value, string detail, bool isEnabled)
        {
            this.Value = value;
            this.Detail = detail;
            this.IsEnabled = isEnabled;
        }

        public ItemEventArgs()
        {
        }
    }
}
