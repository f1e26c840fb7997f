/*
 * A list entry holding a match key (Value), optional display text and a rank; ToString returns
 * DisplayText when it is non-null, otherwise Value, and that is the text owner-drawn lists show.
 */
namespace App.Designers
{
    public class ComboItem
    {
        /// <summary>
        /// The (string)null cast selects the string overload below instead of the object one.
        /// </summary>
        public ComboItem(string text, int rank) : this(text, (string)null, rank) {
        }
        public ComboItem (object obj, string derivated = null, int position = -1) : this(obj.ToString(), derivated, position) {
        }



        public string Value = string.Empty;
        public string DisplayText = null;
        public int Rank = -1;

        public ComboItem(string text, string suffix = null, int value = -1)
        {
            Value = text;
            DisplayText = suffix;
            Rank = value;
        }
        public override string ToString()
        {
            string output = (DisplayText != null) ? DisplayText : Value;



            return output;
        }
    }
}
