/*
 * Wraps a private NameTable and forwards every lookup and insertion to it, adding an Intern helper
 * that returns one shared instance per distinct string.
 */
using System.Xml;

namespace App.Core
{
	internal class InternedNameTable : XmlNameTable
	{
		public override string Add(string arrayChar)
		{
			string result = this.nameTable.Add(arrayChar);
			return result;
		}

		/// <summary>
		/// The third argument is passed on as the character count NameTable reads from startIndex.
		/// </summary>
		public override string Add(char[] arrayChar, int startIndex, int endIndex)
		{
			string result = this.nameTable.Add(arrayChar, startIndex, endIndex);
			return result;
		}

		public override string Get(string arrayChar)
		{
			string text = this.nameTable.Get(arrayChar);
			return text;
		}

		public override string Get(char[] arrayChar, int startIndex, int endIndex)
		{
			string result = this.nameTable.Get(arrayChar, startIndex, endIndex);
			return result;
		}

		internal string Intern(string value)
		{
			string text = this.Get(value);
			// Get returns null on a miss, so Add stores the value; otherwise the stored instance
			// is reused.
			bool flag = text == null;
			string result;
			if (flag)
			{
				result = this.Add(value);
			}
			else
			{
				result = text;
			}
			return result;
		}

		private NameTable nameTable = new NameTable();
	}
}
