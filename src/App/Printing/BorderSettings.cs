/*
 * Value type holding the options for a blurred text effect: an on/off switch, the blur color, a
 * radius, and an x/y offset for the blurred image. It is serializable and uses TextEffectConverter
 * for type conversion. The DefaultValue attributes tell the property designer which values count
 * as unchanged. The radius is kept non-negative because both the setter and the constructor pass
 * it through Math.Abs.
 */
namespace App.Printing {
    [global::System.Serializable()]
    [global::System.ComponentModel.TypeConverterAttribute(typeof(TextEffectConverter))]
    public struct BorderSettings {
        private bool enableBlur;
        private global::System.Drawing.Color blurColor;
        private int blurRadius;
        private int offsetX;
        private int offsetY;
        [global::System.ComponentModel.DefaultValue(false)]
        [global::System.ComponentModel.Description("Flag which controls whether the Gaussian Blur effect is rendered for all text in the HTMLLabel.  Not recommended for large amounts of text due to the computational overhead.")]
        public bool EnableBlur {
            get {
                bool c = enableBlur;
                return c;
            }
            set {
                enableBlur = value;
            }
        }

        [global::System.ComponentModel.Description("Color of the blurred text")]
        [global::System.ComponentModel.DefaultValue(typeof(global::System.Drawing.Color), "Yellow")]
        public global::System.Drawing.Color BlurColor {
            get {
                global::System.Drawing.Color c = blurColor;
                return c;
            }
            set {
                blurColor = value;
            }
        }

        [global::System.ComponentModel.Description("Radius in pixels of the Gaussian blur effect, larger values increase blurring and computational overhead")]
        [global::System.ComponentModel.DefaultValue(3)]
        public int BlurRadius {
            get {
                int c = blurRadius;
                return c;
            }
            set {
                // Negative input is mirrored, not rejected: setting -5 stores 5. Math.Abs throws
                // OverflowException for int.MinValue.
                blurRadius = global::System.Math.Abs(value);
            }
        }

        [global::System.ComponentModel.Description("Horizontal displacement in pixels of the blurred image")]
        [global::System.ComponentModel.DefaultValue(0)]
        public int OffsetX {
            get {
                int c = offsetX;
                return c;
            }
            set {
                // Negative offsets are allowed and stored unchanged; no range check applies to
                // either offset.
                offsetX = value;
            }
        }

        [global::System.ComponentModel.Description("Vertical displacement in pixels of the blurred image")]
        [global::System.ComponentModel.DefaultValue(0)]
        public int OffsetY {
            get {
                int c = offsetY;
                return c;
            }
            set {
                offsetY = value;
            }
        }

        /// <summary>
        /// Parameters follow property order: enabled, color, radius, x offset, y offset. Creating
        /// the struct with default(BorderSettings) skips this constructor, so BlurColor is then the
        /// empty Color, not the Yellow named by DefaultValue, and BlurRadius is 0 rather than 3.
        /// </summary>
        public BorderSettings(bool c, global::System.Drawing.Color m, int p, int t, int v) {
            enableBlur = c;
            blurColor = m;
            blurRadius = global::System.Math.Abs(p);
            offsetX = t;
            offsetY = v;
        }
    }
}
