/*
 * Builds header and button text styles and holds shared size and spacing values for the standard
 * theme. Every factory call creates a new TextStyle and new Font objects from the family returned
 * by App2.ResourceStrings.afff(). It picks colors by switching on the theme kind or button state
 * and returns the result. The size and spacing fields are static and can be read without any
 * setup.
 */
using System.Windows.Forms;

using System.Drawing;

namespace Theme {
    public class ThemePresets {
        public class HeaderStyleFactory {
            /// <summary>
            /// 获取按钮色
            /// </summary>
            public static TextStyle CreateHeaderStyle(ThemeKind style) {
                TextStyle color = new TextStyle();
                color.TextFont = new Font(App2.ResourceStrings.afff(), 12f, FontStyle.Bold);
                var type = style;
                // Kinds without a case here, such as Secondary, fall to default and get gray text
                // on near-white (251,251,251). Placing default before Warning does not change
                // which case matches.
                switch (type) {
                    case ThemeKind.Success:
                        color.TextColor = Color.FromArgb(51, 51, 51);
                        color.BackColor = Color.FromArgb(244, 251, 234);
                        break;
                    // Only Danger uses dark red text (143,30,50), shown on a pale pink background.
                    case ThemeKind.Danger:
                        color.TextColor = Color.FromArgb(143, 30, 50);
                        color.BackColor = Color.FromArgb(244, 233, 235);
                        break;
                    // Info's background (230,247,251) matches the light fill used by the large
                    // buttons below.
                    case ThemeKind.Info:
                        color.TextColor = Color.FromArgb(51, 51, 51);
                        color.BackColor = Color.FromArgb(230, 247, 251);
                        break;
                    default:
                        color.TextColor = Color.FromArgb(51, 51, 51);
                        color.BackColor = Color.FromArgb(251, 251, 251);
                        break;
                    // Warning shows white text on orange (250,180,20).
                    case ThemeKind.Warning:
                        color.TextColor = Color.White;
                        color.BackColor = Color.FromArgb(250, 180, 20);
                        break;

                }
                return color;
            }
        }

        /// <summary>
        /// HeaderHeight, ContentPadding (3 on all sides) and ButtonHeight are readonly after type
        /// initialization. BorderWidth is writable, so an assignment anywhere changes it for every
        /// later reader.
        /// </summary>
        public class LayoutMetrics {

            /// <summary>
            /// 属性面板单个属性选项高
            /// </summary>
            public static readonly int HeaderHeight = 40;
            /// <summary>
            /// 属性面板内间距
            /// </summary>
            public static readonly Padding ContentPadding = new Padding( 3 );
            /// <summary>
            /// 属性面板组标题高
            /// </summary>
            public static readonly int ButtonHeight = 24;
            /// <summary>
            /// 属性节点箭头图标大小
            /// </summary>
            public static int BorderWidth = 6;
        }

        /// <summary>
        /// The spacing fields at the end of this class (5, 0, 3, 6) are writable statics shared by
        /// every caller.
        /// </summary>
        public class ButtonStyleFactory {
            /// <summary>
            /// 获取顶部面板UI信息
            /// </summary>
            public static TextStyle CreateSmallButtonStyle(ButtonState state) {
                TextStyle m = new TextStyle();
                // Small buttons get an ellipsis format and never set BackColor or GradientColors,
                // which keep the TextStyle defaults.
                m.TextFormat = ThemeDefaults.EllipsisFormat();
                var type = state;
                switch (type) {
                    // Checked gives the same result as default; only Pushed becomes bold.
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
            public static TextStyle CreateLargeButtonStyle(ButtonState state) {
                TextStyle m = new TextStyle();
                // Large buttons center their text, and each branch sets one gradient stop equal to
                // its BackColor.
                m.TextFormat = ThemeDefaults.CenteredFormat();
                var type = state;
                switch (type) {
                    
                    // Checked keeps the default light background but uses bold teal (0,170,210)
                    // text.
                    case ButtonState.Checked:
                        m.TextFont = new Font(App2.ResourceStrings.afff(), 14.25f, FontStyle.Bold);
                        m.TextColor = Color.FromArgb(0, 170, 210);
                        m.BackColor = Color.FromArgb(230,247, 251);
                        m.GradientColors = new Color[] {
                            Color.FromArgb(230,247, 251)
                        };
                        break;
                    // Pushed reverses Checked: a teal background with white bold text.
                    case ButtonState.Pushed:
                        m.TextFont = new Font(App2.ResourceStrings.afff(), 14.25f, FontStyle.Bold);
                        m.TextColor = Color.White;
                        m.BackColor = Color.FromArgb(0, 170, 210);
                        m.GradientColors = new Color[] {
                            Color.FromArgb(0, 170, 210)
                        };
                        break;
                    // Default differs from Checked only in its regular weight and gray text.
                    default:
                        m.TextFont = new Font(App2.ResourceStrings.afff(), 14.25f, FontStyle.Regular);
                        m.TextColor = Color.FromArgb(51, 51, 51);
                        m.BackColor = Color.FromArgb( 230,247, 251);
                        m.GradientColors = new Color[] {
                            Color.FromArgb( 230,247, 251)
                        };
                        break;
                }
                return m;
            }

            /// <summary>
            /// 添加按钮宽度
            /// </summary>
            public static int MinorSpacing = 5;

            /// <summary>
            /// 顶部按钮的顶部偏移
            /// </summary>
            public static int NoSpacing = 0;
            /// <summary>
            /// 顶部按钮左右偏移
            /// </summary>
            public static int TightSpacing = 3;
            /// <summary>
            /// 顶部按钮宽度
            /// </summary>
            public static int WideSpacing = 6;
        }
    }
}
