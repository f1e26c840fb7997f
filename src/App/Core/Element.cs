using System.Runtime.InteropServices;

namespace App.Core
{
    /// <summary>
    /// An attribute of an element node: a lower-case name and its raw value.
    /// </summary>
    [ComVisible(true)]
    public class Element
    {
        internal Container2 zly;

        private readonly string name;

        internal string value;

        internal Element(string name, string value)
        {
            this.name = name.ToLowerInvariant();
            this.value = value;
        }

        public string zmg()
        {
            return name;
        }

        public string zmm()
        {
            return value;
        }
    }
}
