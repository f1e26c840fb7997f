/*
 * A string list whose CopyList returns a new list with the same strings in order.
 */
using System.Collections.Generic;
namespace Utilities {
	public class CopyableStringList : List<string> {
		public CopyableStringList CopyList() {
			CopyableStringList copy = new CopyableStringList();
			foreach (string item in this) {
				copy.Add(item);
			}
			CopyableStringList result = copy;
			return result;
		}
	}
}
