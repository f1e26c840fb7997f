namespace App.Model
{
    /// <summary>
    /// A level of importance, ordered by its value. The seventeen built-in levels run from the
    /// highest, aeel (off: above every other level), down to aefb (all: below every other level).
    /// </summary>
    public sealed class ViewState
    {
        public static readonly ViewState aeel = new ViewState(int.MaxValue, "OFF");
        public static readonly ViewState aeem = new ViewState(120000, "EMERGENCY");
        public static readonly ViewState aeen = new ViewState(110000, "FATAL");
        public static readonly ViewState aeeo = new ViewState(100000, "ALERT");
        public static readonly ViewState aeep = new ViewState(90000, "CRITICAL");
        public static readonly ViewState aeeq = new ViewState(80000, "SEVERE");
        public static readonly ViewState aeer = new ViewState(70000, "ERROR");
        public static readonly ViewState aees = new ViewState(60000, "WARN");
        public static readonly ViewState aeet = new ViewState(50000, "NOTICE");
        public static readonly ViewState aeeu = new ViewState(40000, "INFO");
        public static readonly ViewState aeev = new ViewState(30000, "DEBUG");
        public static readonly ViewState aeew = new ViewState(30000, "FINE");
        public static readonly ViewState aeex = new ViewState(20000, "TRACE");
        public static readonly ViewState aeey = new ViewState(20000, "FINER");
        public static readonly ViewState aeez = new ViewState(10000, "VERBOSE");
        public static readonly ViewState aefa = new ViewState(10000, "FINEST");
        public static readonly ViewState aefb = new ViewState(int.MinValue, "ALL");

        private readonly int value;

        private readonly string name;

        public ViewState(int value, string name)
        {
            this.value = value;
            this.name = name;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public static bool operator <(ViewState left, ViewState right)
        {
            return left.value < right.value;
        }

        public static bool operator >(ViewState left, ViewState right)
        {
            return left.value > right.value;
        }

        public static bool operator <=(ViewState left, ViewState right)
        {
            return left.value <= right.value;
        }

        public static bool operator >=(ViewState left, ViewState right)
        {
            return left.value >= right.value;
        }
    }
}
