/*
 * Reads trimmed or parsed values from text boxes and returns a default when the text is empty or
 * unparsable. The required variants throw ValidationException carrying the given section and
 * message.
 */
using System;
using System.Windows.Forms;

namespace Theme {
	public class TextBoxParser {
		static public string GetRequiredText(TextBox c, bool exn,
			string section, string message) {
			string s = GetTextOrDefault(c, String.Empty);
			if (s == String.Empty) {
				throw new ValidationException(section, message);
			}
			return s;
		}
		static public string GetTextOrDefault(TextBox c, string defaultValue) {
			string s = c.Text;
			s = s.Trim();
			if (s == String.Empty) {
				s = defaultValue;
			}
			return s;
		}
		/// <summary>
		/// A typed 0 counts as missing, the same as blank or non-numeric text.
		/// </summary>
		static public int GetRequiredInt(TextBox c, bool exn,
			string section, string message) {
			int n = GetIntOrDefault(c, 0);
			if (n == 0) {
				throw new ValidationException(section, message);
			}
			return n;
		}
		static public int GetIntOrDefault(TextBox c, int defaultValue) {
			int n;
			// The text isn't trimmed here, though TryParse accepts surrounding whitespace.
			if (Int32.TryParse(c.Text, out n)) {
				return n;
			}
			else {
				return defaultValue;
			}
		}
	}
}
