using System.Collections.Generic;

namespace App.Model
{
    /// <summary>
    /// The plugins attached to a repository.
    /// </summary>
    public class Navigator
    {
        private readonly Component2 repository;

        private readonly List<Element> plugins = new List<Element>();

        public Navigator(Component2 repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// A copy of the attached plugins, safe to walk while plugins are added or removed.
        /// </summary>
        public Element[] aeoq()
        {
            lock (plugins)
            {
                return plugins.ToArray();
            }
        }
    }
}
