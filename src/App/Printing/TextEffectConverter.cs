/*
 * Converts BorderSettings values for designers and property grids in three ways: to and from a
 * five-field text form, to an InstanceDescriptor for code serialization, and back from a
 * dictionary of edited sub-properties. The text fields are the enabled flag, colour, blur radius,
 * X offset and Y offset, in that order in both directions, joined by the culture's list separator.
 * ConvertFrom keeps defaults for trailing fields the text leaves out. GetProperties and
 * CreateInstance use the same five keys in the same order, which is also the constructor's
 * argument order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ConstrainedExecution;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Layout;
using App.Layouts;

namespace App.Printing
{
	internal class TextEffectConverter : TypeConverter
	{
		/// <summary>
		/// Only string input is handled here; every other source type is left to the base
		/// TypeConverter.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			bool flag = sourceType != typeof(string);
			bool result;
			if (flag)
			{
				result = base.CanConvertFrom(context, sourceType);
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// InstanceDescriptor is added so that designer serialization can emit a constructor call;
		/// string output is reported by the base class.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			bool flag = destinationType != typeof(InstanceDescriptor);
			bool result;
			if (flag)
			{
				result = base.CanConvertTo(context, destinationType);
			}
			else
			{
				result = true;
			}
			return result;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			bool flag = text == null;
			object result;
			if (flag)
			{
				result = base.ConvertFrom(context, culture, value);
			}
			else
			{
				string text2 = text.Trim();
				// Empty or whitespace-only text converts to null rather than to a default
				// BorderSettings.
				bool flag2 = text2.Length == 0;
				if (flag2)
				{
					result = null;
				}
				else
				{
					bool flag3 = culture == null;
					if (flag3)
					{
						culture = CultureInfo.CurrentCulture;
					}
					// The separator used is the first character of the culture's list separator.
					// ConvertTo may append extra text after it; the colour field is trimmed, and
					// integer parsing tolerates surrounding whitespace.
					char separator = culture.TextInfo.ListSeparator[0];
					// Defaults for any field the text does not supply: disabled, yellow, radius 3,
					// no offset.
					bool enabled = false;
					Color color = Color.Yellow;
					int width = 3;
					int offsetX = 0;
					int offsetY = 0;
					int index = text2.IndexOf(separator);
					// A field is read only when a separator follows it at an index above 0, so a
					// missing separator or an empty leading field stops parsing. With ',' as the
					// separator, "True" alone stays disabled, and "True, Red" is enabled but keeps
					// yellow because the colour field also needs a separator after it.
					bool flag4 = index > 0;
					if (flag4)
					{
						string enabledText = text2.Substring(0, index);
						enabled = bool.Parse(enabledText);
						index++;
						string rest = text2.Substring(index, text2.Length - index);
						index = rest.IndexOf(separator);
						bool flag5 = index > 0;
						if (flag5)
						{
							string colorText = rest.Substring(0, index).Trim();
							try
							{
								// The colour field is first parsed as a hexadecimal ARGB integer.
								// If that throws, it is looked up as a colour name, which matches
								// how ConvertTo writes named colours.
								int argb = int.Parse(colorText, NumberStyles.HexNumber);
								color = Color.FromArgb(argb);
							}
							catch
							{
								color = Color.FromName(colorText);
							}
							index++;
							rest = rest.Substring(index, rest.Length - index);
							index = rest.IndexOf(separator);
							bool flag6 = index > 0;
							if (flag6)
							{
								string widthText = rest.Substring(0, index);
								// Negative radii are made positive, so "-4" gives 4; the offsets
								// keep their sign.
								width = Math.Abs(int.Parse(widthText));
								index++;
								rest = rest.Substring(index, rest.Length - index);
								index = rest.IndexOf(separator);
								bool flag7 = index > 0;
								if (flag7)
								{
									string offsetXText = rest.Substring(0, index);
									offsetX = int.Parse(offsetXText);
									index++;
									// The Y offset takes everything after the fourth separator, so
									// it needs no trailing separator.
									string offsetYText = rest.Substring(index);
									offsetY = int.Parse(offsetYText);
								}
							}
						}
					}
					result = new BorderSettings(enabled, color, width, offsetX, offsetY);
				}
			}
			return result;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			bool flag = destinationType == null;
			if (flag)
			{
				throw new ArgumentNullException(App2.ResourceStrings.aiqv());
			}
			bool flag2 = value is BorderSettings;
			object result;
			if (flag2)
			{
				bool flag3 = destinationType == typeof(string);
				if (flag3)
				{
					BorderSettings settings = (BorderSettings)value;
					bool flag4 = culture == null;
					if (flag4)
					{
						culture = CultureInfo.CurrentCulture;
					}
					string separator = culture.TextInfo.ListSeparator + App2.ResourceStrings.afen();
					// The fields are written in the same order ConvertFrom reads them: enabled,
					// colour, radius, X offset, Y offset.
					string[] array = new string[5];
					int num = 0;
					array[num++] = settings.EnableBlur.ToString();
					bool isNamedColor = settings.BlurColor.IsNamedColor;
					if (isNamedColor)
					{
						// Named colours are written by name; any other colour is written as its
						// ARGB integer, formatted with a resource format string.
						array[num++] = settings.BlurColor.Name;
					}
					else
					{
						array[num++] = settings.BlurColor.ToArgb().ToString(App2.ResourceStrings.aiqw());
					}
					array[num++] = settings.BlurRadius.ToString();
					array[num++] = settings.OffsetX.ToString();
					array[num++] = settings.OffsetY.ToString();
					result = string.Join(separator, array);
				}
				else
				{
					bool flag5 = destinationType == typeof(InstanceDescriptor);
					if (flag5)
					{
						BorderSettings settings2 = (BorderSettings)value;
						// The descriptor names the five-argument constructor so that generated
						// code recreates the value in one call. If that constructor cannot be
						// found, the base converter handles the conversion.
						ConstructorInfo constructor = typeof(BorderSettings).GetConstructor(new Type[]
						{
							typeof(bool),
							typeof(Color),
							typeof(int),
							typeof(int),
							typeof(int)
						});
						bool flag6 = constructor != null;
						if (flag6)
						{
							result = new InstanceDescriptor(constructor, new object[]
							{
								settings2.EnableBlur,
								settings2.BlurColor,
								settings2.BlurRadius,
								settings2.OffsetX,
								settings2.OffsetY
							});
						}
						else
						{
							result = base.ConvertTo(context, culture, value, destinationType);
						}
					}
					else
					{
						result = base.ConvertTo(context, culture, value, destinationType);
					}
				}
			}
			else
			{
				result = base.ConvertTo(context, culture, value, destinationType);
			}
			return result;
		}

		/// <summary>
		/// Rebuilds a value from the property grid's dictionary, reading the same five keys that
		/// GetProperties sorts by. Each entry is unboxed directly, so a missing key (null) or a
		/// value of the wrong type throws instead of falling back to a default.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			bool flag = propertyValues == null;
			if (flag)
			{
				throw new ArgumentNullException(App2.ResourceStrings.aiqx());
			}
			object obj = propertyValues[App2.ResourceStrings.aiqy()];
			object obj2 = propertyValues[App2.ResourceStrings.aiqz()];
			object obj3 = propertyValues[App2.ResourceStrings.aira()];
			object obj4 = propertyValues[App2.ResourceStrings.aiqw()];
			object obj5 = propertyValues[App2.ResourceStrings.airb()];
			object result = new BorderSettings((bool)obj, (Color)obj2, (int)obj3, (int)obj4, (int)obj5);
			return result;
		}

		/// <summary>
		/// Returning true makes the property grid build a new value through CreateInstance whenever
		/// one sub-property is edited.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Lists the properties of BorderSettings ordered by the five keys, so the grid shows
			// them in constructor order.
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(BorderSettings), attributes);
			PropertyDescriptorCollection result = properties.Sort(new string[]
			{
				App2.ResourceStrings.aiqy(),
				App2.ResourceStrings.aiqz(),
				App2.ResourceStrings.aira(),
				App2.ResourceStrings.aiqw(),
				App2.ResourceStrings.airb()
			});
			return result;
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
