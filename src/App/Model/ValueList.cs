using System.Collections.Generic;

namespace App.Model
{
    /// <summary>
    /// The levels a repository knows, by name.
    /// </summary>
    public class ValueList
    {
        private readonly Dictionary<string, ViewState> levels = new Dictionary<string, ViewState>();

        /// <summary>
        /// Adds the level, in place of any known under the same name.
        /// </summary>
        public void aefv(ViewState level)
        {
            lock (levels)
            {
                levels[level.Name] = level;
            }
        }

        public void aefv()
        {
            lock (levels)
            {
                levels.Clear();
            }
        }
    }
}
