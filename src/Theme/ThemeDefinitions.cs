/*
 * Groups theme constants in nested classes: a default item limit and color palettes stored as
 * strings, either six hex digits after 0x or a color name. ColorHelper.ParseColor turns such a
 * string into a Color.
 */
using System;
using System.Drawing;

namespace Theme {
	public class ThemeDefinitions {
		public class Limits {
			public class Defaults {
				public const int MaxItems = 50;
			}
		}
		public class ColorHelper {
			/// <summary>
			/// When c starts with the aoky() prefix, its first two characters are replaced with
			/// aflp() and the result is parsed by ColorTranslator.FromHtml; a parse failure leaves
			/// Black. Any other text goes to Color.FromName, which gives a zero-ARGB color for an
			/// unknown name rather than Black.
			/// </summary>
			static public Color ParseColor(string c) {
				Color ret = Color.Black;
				if (c.StartsWith(App2.ResourceStrings.aoky()))
				{
					try
					{
						c = App2.ResourceStrings.aflp() + c.Substring(2);
						ret = ColorTranslator.FromHtml(c);
					}
					catch
					{
					}
				}
				else
				{
					ret = Color.FromName(c);
				}
				return ret;
			}
			/// <summary>
			/// PanelBackground and PanelAltBackground hold the same value.
			/// </summary>
			public class PrimaryPalette {
				public const string HeaderBackground = "0x99BBE8";
				public const string WhiteForeground = "White";
				public const string SnowBackground = "Snow";
				public const string PanelBackground = "0xF5F5F5";
				public const string PanelAltBackground = "0xF5F5F5";
			}
			public class AccentPalette {
				public const string AccentColor = "0xD1166A";
			}
			/// <summary>
			/// Colors by button style, each with normal, hover, pressed and disabled values.
			/// </summary>
			public class ButtonTheme {
				public class ButtonColors {
					public class TransparentButtonColors {
						public const string TransparentNormal = "Transparent";
						public const string TransparentHover = "Transparent";
						public const string TransparentPressed = "Transparent";
						public const string TransparentDisabled = "Transparent";
					}
					public class FlatButtonColors {
						public const string FlatNormal = "0xF9F9F9";
						public const string FlatHover = "0xF5F5F5";
						public const string FlatPressed = "0xE1E1E1";
						public const string FlatDisabled = "0xF9F9F9";
					}
					public class AccentButtonColors {
						public const string AccentNormal = "0xEEF9D7";
						public const string AccentHover = "0xEEF9D7";
						public const string AccentPressed = "0x52A011";
						public const string AccentDisabled = "0xF6FDE6";
					}
				}
			}
			/// <summary>
			/// Colors by tab state. The selected group has one border and one background; each
			/// other group has a border and three background variants.
			/// </summary>
			public class TabTheme {
				public class TabSelectedColors {
					public const string SelectedBackground = "White";
					public const string SelectedBorder = "White";
				}
				public class TabHoverColors {
					public const string HoverBorder = "0xE3E3E3";
					public const string HoverBackground = "0xF9F9F9";
					public const string HoverBackgroundAlt = "0xF9F9F9";
					public const string HoverBackgroundPressed = "0xF9F9F9";
				}
				public class TabActiveColors {
					public const string ActiveBorder = "0xE3E3E3";
					public const string ActiveBackground = "0xFFFFFF";
					public const string ActiveBackgroundHover = "0xFFFFFF";
					public const string ActiveBackgroundPressed = "0xFFFFFF";
				}
				public class TabDisabledColors {
					public const string DisabledBorder = "0xDBDBDB";
					public const string DisabledBackground = "0xDFE8F6";
					public const string DisabledBackgroundHover = "0xDFE8F6";
					public const string DisabledBackgroundPressed = "0xDFE8F6";
				}
				/// <summary>
				/// In the warning group, and likewise the error group, the border and all
				/// backgrounds share a single value.
				/// </summary>
				public class TabWarningColors {
					public const string WarningBorder = "0xFDDF9A";
					public const string WarningBackground = "0xFDDF9A";
					public const string WarningBackgroundHover = "0xFDDF9A";
					public const string WarningBackgroundPressed = "0xFDDF9A";
				}
				public class TabErrorColors {
					public const string ErrorBorder = "0xC78F99";
					public const string ErrorBackground = "0xC78F99";
					public const string ErrorBackgroundHover = "0xC78F99";
					public const string ErrorBackgroundPressed = "0xC78F99";
				}
			}
		}
	}
}
