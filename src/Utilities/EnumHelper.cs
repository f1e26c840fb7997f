using System;

namespace Utilities
{
    public static class EnumHelper
    {
        /// <summary>
        /// Turns value (a member of enumType, its name, or its number) into a member of enumType;
        /// null, an unknown name or an undefined number gives defaultValue.
        /// </summary>
        public static object ParseEnumOrDefault(Type enumType, object value, object defaultValue)
        {
            if (value == null)
                return defaultValue;
            if (enumType.IsInstanceOfType(value))
                return value;

            string text = value as string;
            if (text != null)
            {
                try
                {
                    return Enum.Parse(enumType, text.Trim(), true);
                }
                catch (ArgumentException)
                {
                    return defaultValue;
                }
            }

            if (value is IConvertible && Enum.IsDefined(enumType, Convert.ChangeType(value, Enum.GetUnderlyingType(enumType))))
                return Enum.ToObject(enumType, value);

            return defaultValue;
        }
    }
}
