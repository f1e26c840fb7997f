/*
 * A Container2 node of kind Named whose name can be overridden by a stored display name. While no
 * display name is stored, the name getters fall back to the base class values.
 */
using System.Runtime.InteropServices;

namespace App.Extensions
{
    [ComVisible(true)]
    public class NamedElement : App.Core.Container2
    {
        private string _displayName;

        internal NamedElement(App.Core.Document owner, int scale) : base(App.Core.NodeKind.Named, owner, scale)
        {
        }

        /// <summary>
        /// Name of the field to be presented to the user
        /// (defaults to the same value as the Name).
        /// </summary>
        public string GetStoredName()
        {
            return (_displayName == null) ? base.zbg() : _displayName;
        }

        public void SetStoredName(string value)
        {
            // Assigning null brings back the fallback to base.zbg(). SetName writes the same
            // field.
            _displayName = value;
        }

        public override string GetName()
        {
            return (_displayName == null) ? base.zbg() : _displayName;
        }

        public override void SetName(string value)
        {
            _displayName = value;
        }

        public override string GetDecoratedName()
        {
            // Puts a resource string on each side of the stored name. With nothing stored it
            // returns base.zbe() instead.
            return (_displayName == null) ? base.zbe() : App2.ResourceStrings.alex() + _displayName + App2.ResourceStrings.aond();
        }
    }
}
