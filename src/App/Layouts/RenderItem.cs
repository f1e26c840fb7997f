/*
 * Pairs an item's drawing target and bounds, held by the base RenderContext, with enabled,
 * selected and hovered flags and a SlotKind theme. The properties only store values; setting one
 * raises no event and triggers no redraw.
 */
namespace App.Layouts {
    public class RenderItem : App.Printing.RenderContext {
        private bool isEnabled;
        private bool isSelected;
        private bool isHovered;
        private App.Printing.SlotKind theme;
        public bool IsEnabled {
            get {
                return isEnabled;
            }
            set {
                isEnabled = value;
            }
        }

        public bool IsSelected {
            get {
                return isSelected;
            }
            set {
                isSelected = value;
            }
        }

        public bool IsHovered {
            get {
                return isHovered;
            }
            set {
                isHovered = value;
            }
        }

        public App.Printing.SlotKind Theme {
            get {
                return theme;
            }
            set {
                theme = value;
            }
        }

        /// <summary>
        /// Graphics and bounds can't change after this, because the base setters are private. The
        /// flags start false and the theme starts at its default.
        /// </summary>
        public RenderItem(System.Drawing.Graphics c, System.Drawing.Rectangle m) : base(c, m) {
        }
    }
}
