/*
 * Type converter that lets designer serialization and the property grid handle GradientFill. It
 * describes a fill as a call to its parameterless constructor, marked incomplete. It exposes
 * GradientFill's properties for expansion and rebuilds a fill from edited property values through
 * the two-argument constructor.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using Theme;
using App2;

namespace App.Printing
{
	internal class InstanceConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			bool flag = destinationType == typeof(InstanceDescriptor);
			bool result;
			if (flag)
			{
				result = true;
			}
			else
			{
				result = base.CanConvertTo(context, destinationType);
			}
			return result;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			bool flag = destinationType == typeof(InstanceDescriptor) && value is GradientFill;
			object result;
			if (flag)
			{
				Type[] types = new Type[0];
				ConstructorInfo constructor = typeof(GradientFill).GetConstructor(types);
				bool flag2 = constructor != null;
				if (flag2)
				{
					object[] arguments = new object[0];
					// Passing false marks the descriptor as incomplete, so the serializer must
					// also write the fill's properties after the constructor call.
					result = new InstanceDescriptor(constructor, arguments, false);
				}
				else
				{
					// If GradientFill has no parameterless constructor, the base converter handles
					// the request.
					result = base.ConvertTo(context, culture, value, destinationType);
				}
			}
			else
			{
				result = base.ConvertTo(context, culture, value, destinationType);
			}
			return result;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Reads the colour stops and a float from the dictionary under two resource-string
			// keys. Each entry is cast to the constructor's parameter type.
			object result = new GradientFill((ColorStopCollection)propertyValues[ResourceStrings.ajkk()], (float)propertyValues[ResourceStrings.ajkl()]);
			return result;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			bool result = true;
			return result;
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			bool result = true;
			return result;
		}

		public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
		{
			// Properties come from the GradientFill type rather than from the given value.
			System.ComponentModel.PropertyDescriptorCollection result = System.ComponentModel.TypeDescriptor.GetProperties(typeof(GradientFill), attributes);
			return result;
		}
	}
}
