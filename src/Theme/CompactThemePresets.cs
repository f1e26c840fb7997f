/*
 * Builds compact text styles for headers and buttons, and holds shared size and spacing values.
 * Each factory method creates a new TextStyle with new Font objects on every call, so callers
 * never share an instance. It picks colors by switching on the theme kind or button state and
 * returns the style. Font families come from App2.ResourceStrings.afff(). The metric and spacing
 * fields are static and need no setup before use.
 */
using System.Windows.Forms;

using System.Drawing;

namespace Theme
{
    public class CompactThemePresets {
        public class CompactHeaderStyleFactory {
            /// <summary>
            /// 获取按钮色
            /// </summary>
            public static TextStyle CreateCompactHeaderStyle(ThemeKind style)
            {
                // Every branch below sets BackColor, so no header style keeps the TextStyle
                // default background.
                TextStyle color = new TextStyle();
                color.TextFont = new Font(App2.ResourceStrings.afff(), 12f, FontStyle.Bold);
                var type = style;
                // In C# the order of cases does not affect matching, so Warning still gets its own
                // branch even though it comes after default. Any kind not listed here gets the
                // near-white default.
                switch (type)
                {
                    case ThemeKind.Success:
                        color.TextColor = Color.FromArgb(51, 51, 51);
                        color.BackColor = Color.FromArgb(244, 251, 234);
                        break;
                    // Danger uses dark red text (143,30,50) on pale pink. The other branches use
                    // gray (51,51,51) text, except Warning.
                    case ThemeKind.Danger:
                        color.TextColor = Color.FromArgb(143, 30, 50);
                        color.BackColor = Color.FromArgb(244, 233, 235);
                        break;
                    case ThemeKind.Secondary:
                        color.TextColor = Color.FromArgb(51, 51, 51);
                        color.BackColor = Color.FromArgb(237, 236, 243);
                        break;
                    case ThemeKind.Info:
                        color.TextColor = Color.FromArgb(51, 51, 51);
                        color.BackColor = Color.FromArgb(204, 238, 246);
                        break;
                    default:
                        color.TextColor = Color.FromArgb(51, 51, 51);
                        color.BackColor = Color.FromArgb(251, 251, 251);
                        break;
                    // Warning reverses the usual contrast: white text on an orange (250,180,20)
                    // background.
                    case ThemeKind.Warning:
                        color.TextColor = Color.White;
                        color.BackColor = Color.FromArgb(250,180,20);
                        break;

                }
                return color;
            }
        }

        /// <summary>
        /// Layout code reads these values directly. The readonly fields are fixed once the class is
        /// initialized, but CompactBorderWidth is writable, so an assignment anywhere changes it
        /// for every later reader.
        /// </summary>
        public class CompactLayoutMetrics
        {
            /// <summary>
            /// 属性面板单个属性选项高
            /// </summary>
            public static readonly int CompactHeaderHeight = 40;
            /// <summary>
            /// 属性面板内间距
            /// </summary>
            public static readonly Padding CompactContentPadding = new Padding(3);
            /// <summary>
            /// 属性面板组标题高
            /// </summary>
            public static readonly int CompactButtonHeight = 24;
            /// <summary>
            /// 属性节点箭头图标大小
            /// </summary>
            public static int CompactBorderWidth = 6;
        }

        /// <summary>
        /// The four spacing fields at the end of this class are writable statics (5, 0, 3, 6), so
        /// changing one affects every caller that reads it afterwards.
        /// </summary>
        public class CompactButtonStyleFactory
        {
            /// <summary>
            /// 获取顶部面板UI信息
            /// </summary>
            public static TextStyle CreateCompactSmallButtonStyle(ButtonState state)
            {
                // Small buttons never set BackColor or GradientColors, so those keep the TextStyle
                // defaults. Text is trimmed with an ellipsis format.
                TextStyle m = new TextStyle();
                m.TextFormat = ThemeDefaults.EllipsisFormat();
                var type = state;
                switch (type)
                {
                    // Checked and default produce identical styles; only Pushed differs, by
                    // switching to bold.
                    case ButtonState.Checked:
                        m.TextFont = new Font(App2.ResourceStrings.afff(), 9.75f, FontStyle.Regular);
                        m.TextColor = Color.FromArgb(51, 51, 51);
                        break;
                    case ButtonState.Pushed:
                        m.TextFont = new Font(App2.ResourceStrings.afff(), 9.75f, FontStyle.Bold);
                        m.TextColor = Color.FromArgb(51, 51, 51);
                        break;
                    default:
                        m.TextFont = new Font(App2.ResourceStrings.afff(), 9.75f, FontStyle.Regular);
                        m.TextColor = Color.FromArgb(51, 51, 51);
                        break;

                }
                return m;
            }

            /// <summary>
            /// 获取顶部面板UI信息
            /// </summary>
            public static TextStyle CreateCompactLargeButtonStyle(ButtonState state)
            {
                // Large buttons center their text, and every branch sets a single gradient stop
                // equal to its BackColor.
                TextStyle m = new TextStyle();
                m.TextFormat = ThemeDefaults.CenteredFormat();
                var type = state;
                switch (type)
                {

                    // Checked keeps the light background of the default state but uses bold teal
                    // (0,170,210) text.
                    case ButtonState.Checked:
                        m.TextFont = new Font(App2.ResourceStrings.afff(), 14.25f, FontStyle.Bold);
                        m.TextColor = Color.FromArgb(0, 170, 210);
                        m.BackColor = Color.FromArgb(230, 247, 251);
                        m.GradientColors = new Color[] {
                            Color.FromArgb(230,247, 251)
                        };
                        break;
                    // Pushed swaps the colors: teal becomes the background and the text turns
                    // white.
                    case ButtonState.Pushed:
                        m.TextFont = new Font(App2.ResourceStrings.afff(), 14.25f, FontStyle.Bold);
                        m.TextColor = Color.White;
                        m.BackColor = Color.FromArgb(0, 170, 210);
                        m.GradientColors = new Color[] {
                            Color.FromArgb(0, 170, 210)
                        };
                        break;
                    default:
                        m.TextFont = new Font(App2.ResourceStrings.afff(), 14.25f, FontStyle.Regular);
                        m.TextColor = Color.FromArgb(51, 51, 51);
                        m.BackColor = Color.FromArgb(230, 247, 251);
                        m.GradientColors = new Color[] {
                            Color.FromArgb(230, 247, 251)
                        };
                        break;
                }
                return m;
            }

            /// <summary>
            /// 添加按钮宽度
            /// </summary>
            public static int CompactMinorSpacing = 5;

            /// <summary>
            /// 顶部按钮的顶部偏移
            /// </summary>
            public static int CompactNoSpacing = 0;
            /// <summary>
            /// 顶部按钮左右偏移
            /// </summary>
            public static int CompactTightSpacing = 3;
            /// <summary>
            /// 顶部按钮宽度
            /// </summary>
            public static int CompactWideSpacing = 6;
        }
    }
}
