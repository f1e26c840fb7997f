using App.Model;

namespace App.Components
{
    /// <summary>
    /// A named logger with its own level.
    /// </summary>
    public abstract class ViewBase : Item
    {
        private readonly string name;

        private ViewState state;

        protected ViewBase(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The level in effect for the logger.
        /// </summary>
        public virtual ViewState GetState
        {
            get
            {
                return State;
            }
        }

        /// <summary>
        /// A null level is replaced by the lowest, so every event passes.
        /// </summary>
        public virtual ViewState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value ?? ViewState.aefb;
            }
        }
    }
}
