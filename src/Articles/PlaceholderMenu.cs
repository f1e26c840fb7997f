using System;
using System.Reflection;
using System.Windows.Forms;

namespace Articles
{
    internal static class PlaceholderMenu
    {
        /// <summary>
        /// Gives box a context menu with one item per token, which inserts the token at the caret.
        /// The tokens are T's public static fields of type T, written as their ToString, less those
        /// in excluded.
        /// </summary>
        public static void Attach<T>(TextBox box, T[] excluded)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.FieldType != typeof(T) || Array.IndexOf(excluded, (T)field.GetValue(null)) >= 0)
                {
                    continue;
                }
                string token = field.GetValue(null).ToString();
                menu.Items.Add(token, null, delegate
                {
                    box.SelectedText = token;
                });
            }
            // Mono gives a text box its own edit menu, which would show instead of this one.
            box.ContextMenu = null;
            box.ContextMenuStrip = menu;
        }
    }
}
