using System;
using System.Collections.Generic;

namespace App.Model
{
    /// <summary>
    /// The renderer registered for each type of logged object.
    /// </summary>
    public class BindingSet
    {
        private readonly Dictionary<Type, BindingTarget> targets = new Dictionary<Type, BindingTarget>();

        /// <summary>
        /// Registers the renderer for the type, in place of any registered before.
        /// </summary>
        public void aeoc(Type type, BindingTarget target)
        {
            lock (targets)
            {
                targets[type] = target;
            }
        }

        public void aeod()
        {
            lock (targets)
            {
                targets.Clear();
            }
        }
    }
}
