/*
 * Lets design-time serialization rebuild a ColorStop as a call to its (Color, float) constructor,
 * filled with the stop's color and position. Any other target type or value, or a ColorStop
 * without that constructor, falls back to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using Theme;

namespace App.Printing
{
	internal class ColorStopConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value is ColorStop colorStop)
			{
				Type[] types = new Type[2]
				{
					typeof(Color),
					typeof(float)
				};
				// GetConstructor returns null when no public constructor matches these exact
				// parameter types, which sends the call to the base converter.
				ConstructorInfo constructor = typeof(ColorStop).GetConstructor(types);
				if (constructor != null)
				{
					return new InstanceDescriptor(constructor, new object[2]
					{
						colorStop.Color(),
						colorStop.Position()
					});
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
