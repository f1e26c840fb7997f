/*
 * Key wrapping an interned string so that equality can be a reference comparison, with the
 * string's hash cached at construction.
 */
namespace App.Model
{
	internal sealed class InternedKey
	{
		private readonly string text;

		private readonly int hash;

		internal InternedKey(string m)
		{
			text = string.Intern(m);
			hash = m.GetHashCode();
		}

		public override int GetHashCode()
		{
			int result = hash;
			return result;
		}

		public override bool Equals(object m)
		{
			bool result;
			if ((object)this == m)
			{
				result = true;
			}
			else
			{
				InternedKey other = m as InternedKey;
				if (other != null)
				{
					// Equal texts intern to the same instance, so reference equality matches
					// string equality.
					result = (object)text == (object)other.text;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}
	}
}
