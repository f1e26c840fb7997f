using System;

namespace App.Networking
{
    /// <summary>
    /// A description attached to a public member.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public sealed class TagAttribute : Attribute
    {
        public TagAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }
}
