/*
 * An exception carrying a section label and an error detail, read back through GetDisplayLabel and
 * GetErrorDetail. It calls base() with no message, so Message keeps the default text.
 */
using System;

namespace Theme {
	public class ValidationException : System.ApplicationException {
		private string displayLabel;
		private string errorDetail;
		public string GetDisplayLabel() {
			return displayLabel;
		}
		public string GetErrorDetail() {
			return errorDetail;
		}
		public ValidationException(string section, string message)
			: base() {
			displayLabel = section;
			errorDetail = message;
		}
	}
}
