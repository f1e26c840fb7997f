using System;

namespace Utilities2
{
    /// <summary>
    /// Marks a type or member as part of the helpers' public surface, kept even where nothing in
    /// this program calls it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class PublicApiAttribute : Attribute
    {
    }
}
