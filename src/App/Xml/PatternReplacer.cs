using System.Text.RegularExpressions;

namespace App.Xml {
	public class PatternReplacer {
		/// <summary>
		/// Applies the replacement pattern to the filename when the mode requires it
		/// </summary>
		/// <param name="fileName">The input filename</param>
		/// <param name="mode">The mode, compared case-insensitively</param>
		/// <param name="result">The transformed filename</param>
		/// <returns>True, if the mode needs no transformation or the filename matches the pattern</returns>
		public static bool TryReplace(string fileName, string mode, out string result) {
			result = fileName;
			// Modes other than the one resource value pass the filename through unchanged and
			// count as success.
			bool otherMode = mode.ToUpper() != App2.ResourceStrings.akra();
			bool success;
			if (otherMode) {
				success = true;
			} else {
				bool matches = pattern.IsMatch(fileName);
				if (matches) {
					result = pattern.Replace(fileName, App2.ResourceStrings.akrb());
					success = true;
				} else {
					success = false;
				}
			}
			return success;
		}

		/// <summary>
		/// The pattern is compiled once and shared by all calls.
		/// </summary>
		private static Regex pattern = new Regex(App2.ResourceStrings.akrc(), RegexOptions.Compiled);
	}
}
