/*
 * Describes one row for drawing. Its Graphics and bounds come from RenderContext, and it adds an
 * array of RenderItem cells, row and content sizes, an index, state flags and a title. Every
 * member is a plain stored value with no checks, so the caller keeps Items, Size and ContentSize
 * consistent.
 */
namespace App.Layouts {
    public class RenderRow : App.Printing.RenderContext {
        /// <summary>
        /// Null until assigned. The setter stores the array reference as given, so changes made
        /// through another holder of the same array show up here.
        /// </summary>
        private RenderItem[] items;
        private System.Drawing.Size size;
        private System.Drawing.Size contentSize;
        private int index;
        private bool isVisible;
        private bool isExpanded;
        private bool isFocused;
        private string title;
        public RenderItem[] Items {
            get {
                return items;
            }
            set {
                items = value;
            }
        }

        public System.Drawing.Size Size {
            get {
                return size;
            }
            set {
                size = value;
            }
        }

        public System.Drawing.Size ContentSize {
            get {
                return contentSize;
            }
            set {
                contentSize = value;
            }
        }

        public int Index {
            get {
                return index;
            }
            set {
                index = value;
            }
        }

        public bool IsVisible {
            get {
                return isVisible;
            }
            set {
                isVisible = value;
            }
        }

        public bool IsExpanded {
            get {
                return isExpanded;
            }
            set {
                isExpanded = value;
            }
        }

        public bool IsFocused {
            get {
                return isFocused;
            }
            set {
                isFocused = value;
            }
        }

        public string Title {
            get {
                return title;
            }
            set {
                title = value;
            }
        }

        /// <summary>
        /// Bounds given here are fixed for the row's lifetime. Size and ContentSize are separate
        /// fields that start empty; they are not derived from the bounds.
        /// </summary>
        public RenderRow(System.Drawing.Graphics c, System.Drawing.Rectangle m) : base(c, m) {
        }
    }
}
