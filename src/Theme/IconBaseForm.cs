/*
 * Gives derived forms an icon loaded lazily from this class's component resources and cached in a
 * field.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Theme
{
    public class IconBaseForm : Form
    {
        private Icon formIcon;
        /// <summary>
        ///     Icon của Form
        /// </summary>
        protected Icon LoadFormIcon()
        {
            if (formIcon == null)
            {
                // Any exception is swallowed and the field stays null, so the method returns null
                // and tries again on the next call.
                try
                {
                    var resources = new ComponentResourceManager(typeof(IconBaseForm));
                    formIcon = ((Icon)(resources.GetObject(App2.ResourceStrings.aftb())));
                }
                catch
                {
                }
            }

            return formIcon;
        }
    }
}
