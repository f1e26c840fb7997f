using System;
using System.Drawing;

namespace Utilities {
  public class ColorParser {
    // this method will return a color from a string
    // passed must be pairs of hexadecimal numbers
    //  optionally the pairs can be separated by M$ origins
    //  such as 000000 or 00,00,00
    // also colors can be named such as the .Names property enumerates
    public static Color ParseHtmlColor(string sColor, Color emptycolor, out bool usedFallback) {
      // remove (
      sColor = sColor.Substring(sColor.IndexOf('(') + 1);

      // remove )
      sColor = sColor.Trim(')');

      Color result;
      try {
        result = ColorTranslator.FromHtml(sColor);
      } catch {
        // Any parse failure is treated the same as an empty result.
        result = Color.Empty;
      }

      // M$ documentation for return on failure is inconsistent, so
      //  just take anything not recognized as the passed empty value
      usedFallback = result == Color.Empty;

      Color rtnVal = usedFallback ? emptycolor : result;

      // ignore any alpha transparency
      Color reRtnVal = Color.FromArgb(255, rtnVal);

      return reRtnVal;
    }
  }
}
