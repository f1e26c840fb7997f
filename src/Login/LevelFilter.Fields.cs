using App.Model;

namespace Login
{
    public partial class LevelFilter
    {
        private bool enabled;

        private ViewState minLevel;

        private ViewState maxLevel;
    }
}
