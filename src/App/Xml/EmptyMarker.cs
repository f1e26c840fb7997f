/*
 * Declares a public class with only a parameterless constructor.
 */
namespace App.Xml {
	public class EmptyMarker {
		public EmptyMarker() {
		}
	}
}
