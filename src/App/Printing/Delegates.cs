/*
 * Event argument types for link and element events. LinkEventArgs bundles a link's href, its XML
 * node, a PageInfo target and the mouse arguments that triggered it, all read-only after
 * construction. ElementEventArgs carries an element name, a point and an XML node, plus a writable
 * Handled flag that starts false.
 */
namespace App.Printing {
    public class LinkEventArgs : global::System.EventArgs {
        private global::System.Xml.XmlNode node;
        private global::System.Windows.Forms.MouseEventArgs mouseArgs;
        private string href;
        private PageInfo target;
        public global::System.Xml.XmlNode Node {
            get {
                return node;
            }
        }

        public global::System.Windows.Forms.MouseEventArgs MouseArgs {
            get {
                return mouseArgs;
            }
        }

        public string Href {
            get {
                return href;
            }
        }

        public PageInfo Target {
            get {
                return target;
            }
        }

        /// <summary>
        /// Internal, so only this assembly creates these arguments. The href comes first in the
        /// parameter list, and no argument is checked, so any of them may be null.
        /// </summary>
        internal LinkEventArgs(string c, global::System.Xml.XmlNode m, PageInfo p, global::System.Windows.Forms.MouseEventArgs t) {
            node = m;
            mouseArgs = t;
            href = c;
            target = p;
        }
    }

    public class ElementEventArgs : global::System.EventArgs {
        private string name;
        private global::System.Drawing.Point location;
        private bool handled;
        private global::System.Xml.XmlNode node;
        public string Name {
            get {
                string c = name;
                return c;
            }
            set {
                name = value;
            }
        }

        public global::System.Drawing.Point Location {
            get {
                return location;
            }
        }

        public global::System.Xml.XmlNode Node {
            get {
                return node;
            }
        }

        public bool Handled {
            get {
                bool c = handled;
                return c;
            }
            set {
                handled = value;
            }
        }

        /// <summary>
        /// Handled is reset to false for each new instance. Apart from Handled, Name is the only
        /// value that can be changed after construction.
        /// </summary>
        internal ElementEventArgs(string c, global::System.Drawing.Point m, global::System.Xml.XmlNode p) {
            name = c;
            location = m;
            handled = false;
            node = p;
        }
    }
}
