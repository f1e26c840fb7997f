using System;
using System.Reflection;
using App.Model;

namespace Core
{
    /// <summary>
    /// An assembly attribute that configures a logging repository; a higher priority is applied
    /// first.
    /// </summary>
    public abstract class ConfiguratorAttributeBase : Attribute
    {
        private readonly int priority;

        protected ConfiguratorAttributeBase(int priority)
        {
            this.priority = priority;
        }

        public abstract void Configure(Assembly assembly, Component2 repository);
    }
}
