using System;

namespace Utilities2
{
    public static class TypeHelper
    {
        public static bool IsValueType(Type type)
        {
            return type.IsValueType;
        }

        /// <summary>
        /// True for abstract classes and interfaces, which have no constructor to call.
        /// </summary>
        public static bool IsAbstract(Type type)
        {
            return type.IsAbstract;
        }
    }
}
