/*
 * Holds the color, font, case transform, string format and state colors for text. DrawingHelper
 * reads TextColor, TextFont, TextCase and TextFormat from it when drawing and measuring.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace Theme {
    public class TextStyle {
        public System.Drawing.Color TextColor;
        public System.Drawing.Font TextFont;
        public ContentKind TextCase;
        public System.Drawing.StringFormat TextFormat;
        public System.Drawing.Color BackColor;
        public System.Drawing.Color BorderColor;
        public System.Drawing.Color HoverColor;
        public System.Drawing.Color PressedColor;
        public System.Drawing.Color[] GradientColors;
        public System.Drawing.Color[] HighlightColors;
        public System.Drawing.Color DisabledColor;
        public System.Drawing.Color ShadowColor;

        public TextStyle() {

            TextColor = System.Drawing.Color.FromArgb(255, 51, 51, 51);

            TextFont = new System.Drawing.Font(App2.ResourceStrings.afff(), 9.75f, System.Drawing.FontStyle.Regular);

            TextCase = ContentKind.Normal;

            TextFormat = ThemeDefaults.EllipsisFormat();

            // Both color arrays start empty rather than null, so loops over them need no null
            // check.
            GradientColors = new System.Drawing.Color[0];

            HighlightColors = new System.Drawing.Color[0];

        }


        /// <summary>
        /// One shared instance whose public fields stay writable, so a change made through Default
        /// is seen by every user.
        /// </summary>
        public static readonly TextStyle Default = new TextStyle();

    }
}
