/*
 * A WinForms ErrorProvider subclass that adds no behavior of its own.
 */
using System.Windows.Forms;

namespace Theme {
	public class ErrorMessageProvider : ErrorProvider {
		public ErrorMessageProvider() {
		}
	}
}
