/*
 * Base for the layout render types, pairing the Graphics to draw on with the rectangle to draw in.
 * The constructor sets both, and their setters are private, so neither changes afterwards.
 */
namespace App.Printing {
    public class RenderContext {
        private System.Drawing.Rectangle bounds;
        private System.Drawing.Graphics graphics;
        public System.Drawing.Rectangle Bounds {
            get {
                return bounds;
            }
            private set {
                bounds = value;
            }
        }

        public System.Drawing.Graphics Graphics {
            get {
                return graphics;
            }
            private set {
                graphics = value;
            }
        }

        public RenderContext(System.Drawing.Graphics c, System.Drawing.Rectangle m) {
            Graphics = c;
            Bounds = m;
        }
    }
}
