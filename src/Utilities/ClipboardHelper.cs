using System.Windows.Forms;

// uses
using App.Xml;

namespace Utilities {
  /// <summary>
  /// A class for reliably accessing the clipboard.
  /// </summary>
  public class ClipboardHelper {
    public static string GetClipboardText() {
      string result = string.Empty;

      // Up to ten attempts, with about 100 ms of message pumping between them, since another
      // process may hold the clipboard open.
      for (int i = 0; i < 10; i++) {
        if (i > 0) {
          ThreadHelper.PumpEventsFor(100);
        }
        try {
          result = Clipboard.GetText();

          // if we did not get an exception, break out of the loop
          break;
        } catch {
          // error with clipboard, most likely someone else is using it - ignore and retry
        }
      }

      // Returns an empty string if every attempt failed.
      return result;
    }
    public static bool ContainsClipboardText() {
      bool result = false;

      for (int i = 0; i < 10; i++) {
        if (i > 0) {
          ThreadHelper.PumpEventsFor(100);
        }
        try {
          result = Clipboard.ContainsText();

          // if we did not get an exception, break out of the loop
          break;
        } catch {
          // error with clipboard, most likely someone else is using it - ignore and retry
        }
      }

      // False if every attempt failed, indistinguishable from no text.
      return result;
    }
    public static void SetClipboardText(string data) {
      for (int i = 0; i < 10; i++) {
        if (i > 0) {
          ThreadHelper.PumpEventsFor(100);
        }
        try {
          // The call also retries internally (10 times, 100 ms apart) before this outer loop tries
          // again; the data is kept after the application exits. Failure after every attempt is
          // silent.
          Clipboard.SetDataObject(data, true, 10, 100);

          // if we did not get an exception, break out of the loop
          break;
        } catch {
          // error with clipboard, most likely someone else is using it - ignore and retry
        }
      }
    }
  }
}
