/*
 * Produces three menu styles per visual state: a background style, a top item style and a text
 * style. Each is returned through an out parameter as a new object. Every builder gives the text
 * style the same font (family from App2.ResourceStrings.ajpq(), 9.75 pt regular), dark gray color
 * and centered format. The states therefore differ only in the colors of the other two styles.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Theme
{
    /// <summary>
    /// 菜单控件的样式
    /// </summary>
    public class StyleSchemes
    {
        /// <summary>
        /// 最大尺寸的宽度
        /// </summary>
        public const int HeaderSize = 20;
        /// <summary>
        /// 最大尺寸的高度
        /// </summary>
        public const int RowGap = 4;
        /// <summary>
        /// 获取菜单部分的组件样式
        /// </summary>
        /// <param name="sub">菜单子项</param>
        public static void BuildNeutralScheme(bool sub,out TextStyle list,out TextStyle button,out TextStyle text)
        {
            list = new TextStyle();
            button = new TextStyle();
            text = new TextStyle();
            // The list has a single light gray gradient stop. Its BackColor is set to white at the
            // end of the method, and the split has no effect because nothing reads these objects
            // in between.
            list.GradientColors = new Color[] { Color.FromArgb(229, 229, 229) };

            button.TextColor = Color.FromArgb(51, 51, 51);
            // Button text is trimmed with an ellipsis, while the text style below is centered.
            button.TextFormat = ThemeDefaults.EllipsisFormat();

            text.TextFont = new Font(App2.ResourceStrings.ajpq(), 9.75f, FontStyle.Regular);
            text.TextColor = Color.FromArgb(51, 51, 51);
            text.TextFormat = ThemeDefaults.CenteredFormat();

            // Button fill is a light gray back color with a slightly darker single gradient stop
            // (229,229,229).
            button.BackColor = Color.FromArgb(242, 242, 242);
            button.GradientColors = new Color[] {
               Color.FromArgb(229, 229, 229)
            };
            list.BackColor = Color.White;
        }

        /// <summary>
        /// 获取菜单选中的样式
        /// </summary>
        /// <param name="main">主节点样式</param>
        /// <param name="one">顶部菜单样式</param>
        public static void BuildWarningScheme(out TextStyle main, out TextStyle one, out TextStyle text)
        {
            main = new TextStyle();
            one = new TextStyle();
            text = new TextStyle();

            main.BackColor = Color.FromArgb(255, 248, 232);
            // The two stops are identical, so the main gradient holds one color (254,233,185) even
            // though the array has two entries.
            main.GradientColors = new Color[] { Color.FromArgb(254, 233, 185), Color.FromArgb(254, 233, 185) };

            one.TextColor = Color.FromArgb(51, 51, 51);
            one.TextFormat = ThemeDefaults.EllipsisFormat();

            // The top item uses a deeper amber: back color (253,225,161) with a darker stop
            // (252,210,114).
            one.BackColor = Color.FromArgb(253, 225, 161);
            one.GradientColors = new Color[] {
               Color.FromArgb(252, 210, 114)
            };

            text.TextFont = new Font(App2.ResourceStrings.ajpq(), 9.75f, FontStyle.Regular);
            text.TextColor = Color.FromArgb(51, 51, 51);
            text.TextFormat = ThemeDefaults.CenteredFormat();
        }

        /// <summary>
        /// 获取菜单触发的样式
        /// </summary>
        /// <param name="main">主节点样式</param>
        /// <param name="one">顶部菜单样式</param>
        public static void BuildDangerScheme(out TextStyle main, out TextStyle one, out TextStyle text)
        {
            main = new TextStyle();
            one = new TextStyle();
            text = new TextStyle();

            // Pale pink main area with a slightly darker pink stop (233,210,214).
            main.BackColor = Color.FromArgb(244,233,235);
            main.GradientColors = new Color[] { Color.FromArgb(233,210,214) };

            one.TextColor = Color.FromArgb(51, 51, 51);
            one.TextFormat = ThemeDefaults.EllipsisFormat();

            // The top item stop (188,120,132) is darker than its back color (210,165,173).
            one.BackColor = Color.FromArgb(210,165,173);
            one.GradientColors = new Color[] {
               Color.FromArgb(188,120,132)
            };

            text.TextFont = new Font(App2.ResourceStrings.ajpq(), 9.75f, FontStyle.Regular);
            text.TextColor = Color.FromArgb(51, 51, 51);
            text.TextFormat = ThemeDefaults.CenteredFormat();
        }

        /// <summary>
        /// 获取菜单激活的样式
        /// </summary>
        /// <param name="main">主节点样式</param>
        /// <param name="one">顶部菜单样式</param>
        public static void BuildSuccessScheme(out TextStyle main, out TextStyle one, out TextStyle text)
        {
            main = new TextStyle();
            one = new TextStyle();
            text = new TextStyle();

            // The main area is white with a gray-green stop (201,221,215), the same color used for
            // the top item's stop.
            main.BackColor = Color.White;
            main.GradientColors = new Color[] { Color.FromArgb(201, 221, 215) };

            one.TextColor = Color.FromArgb(51, 51, 51);
            one.TextFormat = ThemeDefaults.EllipsisFormat();

            one.BackColor = Color.FromArgb(206,226,220);
            one.GradientColors = new Color[] {
               Color.FromArgb(201,221,215)
            };

            text.TextFont = new Font(App2.ResourceStrings.ajpq(), 9.75f, FontStyle.Regular);
            text.TextColor = Color.FromArgb(51, 51, 51);
            text.TextFormat = ThemeDefaults.CenteredFormat();
        }

        /// <summary>
        /// 获取菜单失效时的样式
        /// </summary>
        /// <param name="main">主节点样式</param>
        /// <param name="one">顶部菜单样式</param>
        public static void BuildMutedScheme(out TextStyle main, out TextStyle one, out TextStyle text)
        {
            main = new TextStyle();
            one = new TextStyle();
            text = new TextStyle();

            // Near-white cyan background (247,255,255) with a stop of (242,255,255); the two
            // differ only by 5 in the red channel.
            main.BackColor = Color.FromArgb(247, 255, 255);
            main.GradientColors = new Color[] { Color.FromArgb(242, 255, 255) };

            one.TextColor = Color.FromArgb(51, 51, 51);
            one.TextFormat = ThemeDefaults.EllipsisFormat();

            // The top item uses a muted gray-green whose stop is 5 lower than the back color in
            // each channel; for example, 181 becomes 176.
            one.BackColor = Color.FromArgb(181, 201, 195);
            one.GradientColors = new Color[] {
               Color.FromArgb(176, 196, 190)
            };

            text.TextFont = new Font(App2.ResourceStrings.ajpq(), 9.75f, FontStyle.Regular);
            text.TextColor = Color.FromArgb(51, 51, 51);
            text.TextFormat = ThemeDefaults.CenteredFormat();
        }
    }
}
