/*
 * Adds one second to the time shown in a list view subitem, starting from zero when the text
 * doesn't parse, and writes the result back through DateTimeFormatter.
 */
using System;
using System.Windows.Forms;

namespace Theme {
	public class ElapsedTimeHelper {
		static public void IncrementTimeColumn(ListViewItem item, int ix) {
			TimeSpan ts;
			if (!TimeSpan.TryParse(item.SubItems[ix].Text, out ts)) {
				ts = new TimeSpan();
			}
			ts += new TimeSpan(0, 0, 1);
			item.SubItems[ix].Text = Utilities.DateTimeFormatter.FormatDaysToSeconds(ts);
		}
	}
}
