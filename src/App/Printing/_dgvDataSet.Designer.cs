namespace App.Printing {
    public struct EdgeRect {
        private int left;
        private int top;
        private int right;
        private int bottom;
        public int Left {
            get {
                int c = left;
                return c;
            }
            set {
                left = value;
            }
        }

        public int Top {
            get {
                int c = top;
                return c;
            }
            set {
                top = value;
            }
        }

        public int X {
            get {
                int c = left;
                return c;
            }
            set {
                left = value;
            }
        }

        public int Y {
            get {
                int c = top;
                return c;
            }
            set {
                top = value;
            }
        }

        public int Right {
            get {
                int c = right;
                return c;
            }
            set {
                right = value;
            }
        }

        public int Bottom {
            get {
                int c = bottom;
                return c;
            }
            set {
                bottom = value;
            }
        }

        public int Height {
            get {
                int c = bottom - top;
                return c;
            }
            set {
                bottom = value + top;
            }
        }

        public int Width {
            get {
                int c = right - left;
                return c;
            }
            set {
                right = value + left;
            }
        }

        public System.Drawing.Point Location {
            get {
                System.Drawing.Point c = new System.Drawing.Point(X, Y);
                return c;
            }
            set {
                left = value.X;
                top = value.Y;
            }
        }

        public System.Drawing.Size Size {
            get {
                System.Drawing.Size c = new System.Drawing.Size(Width, Height);
                return c;
            }
            set {
                right = value.Width + left;
                bottom = value.Height + top;
            }
        }

        public EdgeRect(System.Drawing.Rectangle c) : this(c.Left, c.Top, c.Right, c.Bottom) {
        }

        public EdgeRect(int c, int m, int p, int t) {
            left = c;
            top = m;
            right = p;
            bottom = t;
        }

        public System.Drawing.Rectangle AsRectangle() {
            System.Drawing.Rectangle c = new System.Drawing.Rectangle(X, Y, Width, Height);
            return c;
        }

        public static System.Drawing.Rectangle ToRectangle(EdgeRect c) {
            System.Drawing.Rectangle m = c.AsRectangle();
            return m;
        }

        public static EdgeRect FromRectangle(System.Drawing.Rectangle c) {
            EdgeRect m = new EdgeRect(c.Left, c.Top, c.Right, c.Bottom);
            return m;
        }

        public static implicit operator System.Drawing.Rectangle(EdgeRect c) {
            System.Drawing.Rectangle m = c.AsRectangle();
            return m;
        }

        public static implicit operator EdgeRect(System.Drawing.Rectangle c) {
            EdgeRect m = new EdgeRect(c);
            return m;
        }

        public static bool operator ==(EdgeRect c, EdgeRect m) {
            bool p = c.MatchesRect(m);
            return p;
        }

        public static bool operator !=(EdgeRect c, EdgeRect m) {
            bool p = !c.MatchesRect(m);
            return p;
        }

        public override string ToString() {
            string c = string.Format("{{Left={0},Top={1},Right={2},Bottom={3}}}", left, top, right, bottom);
            return c;
        }

        public bool MatchesRect(EdgeRect c) {
            bool m = c.X == left && c.Y == top && c.Right == right && c.Bottom == bottom;
            return m;
        }

        public override bool Equals(object c) {
            bool m = c is EdgeRect;
            bool p;
            if (m) {
                p = MatchesRect((EdgeRect)c);
            } else {
                bool t = c is System.Drawing.Rectangle;
                if (t) {
                    p = MatchesRect(new EdgeRect((System.Drawing.Rectangle)c));
                } else {
                    p = false;
                }
            }
            return p;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources2 {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                bool c = resourceMan == null;
                global::System.Resources.ResourceManager m;
                if (c) {
                    global::System.Resources.ResourceManager p = new global::System.Resources.ResourceManager("SkinFramework.Properties.Resources", typeof(Resources2).Assembly);
                    resourceMan = p;
                    m = p;
                } else {
                    global::System.Resources.ResourceManager t = resourceMan;
                    m = t;
                }
                global::System.Resources.ResourceManager v = m;
                return v;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                global::System.Globalization.CultureInfo c = resourceCulture;
                return c;
            }
            set {
                resourceCulture = value;
            }
        }

        internal Resources2() {
        }
    }
}
#pragma warning restore 1591
