using System.Drawing;

namespace Theme {
    /// <summary>
    /// Static helpers that round-trip a Color through HslColor to change one component. Every
    /// setter on HslColor clamps to 0..1, so factors that push a component past the range saturate
    /// at the limit.
    /// </summary>
    public class ColorAdjuster {
        /// <summary>
        /// Returns the color of the passed parameter with its
        /// lightness set to the passed value (0 to 1).
        /// </summary>
        public static System.Drawing.Color WithLightness(
            System.Drawing.Color color,
            double colorValuePercentage) {

            // Alpha is dropped in the round trip: ToColor always builds an opaque colour.
            HslColor hsl = ToHsl(color);

            hsl.Lightness(colorValuePercentage);

            System.Drawing.Color result = ToColor(hsl);
            return result;
        }

        /// <summary>
        /// Returns the color of the passed parameter with its
        /// lightness multiplied by the passed factor.
        /// </summary>
        public static System.Drawing.Color ScaleLightness(
            System.Drawing.Color color,
            double percentageBrighter) {

            HslColor hsl = ToHsl(color);

            // The factor multiplies the current lightness, e.g. 0.4 * 1.5 = 0.6. A factor of 3 on
            // 0.4 gives 1.2, which is clamped to 1 (white).
            hsl.Lightness(hsl.Lightness() * percentageBrighter);

            System.Drawing.Color result = ToColor(hsl);
            return result;
        }

        /// <summary>
        /// Returns the color of the passed parameter with its
        /// saturation set to the passed value (0 to 1).
        /// </summary>
        public static System.Drawing.Color WithSaturation(
            System.Drawing.Color color,
            double colorValuePercentage) {

            HslColor hsl = ToHsl(color);

            hsl.Saturation(colorValuePercentage);

            System.Drawing.Color result = ToColor(hsl);
            return result;
        }

        /// <summary>
        /// Returns the color of the passed parameter with its
        /// saturation multiplied by the passed factor.
        /// </summary>
        public static System.Drawing.Color ScaleSaturation(
            System.Drawing.Color color,
            double percentageSaturated) {

            HslColor hsl = ToHsl(color);

            // Scaling a gray (saturation 0) leaves it gray, since 0 times any factor is 0.
            hsl.Saturation(hsl.Saturation() * percentageSaturated);

            System.Drawing.Color result = ToColor(hsl);
            return result;
        }

        /// <summary>
        /// Returns the color of the passed parameter with its
        /// hue set to the passed value (0 to 1, values outside are clamped).
        /// </summary>
        public static System.Drawing.Color WithHue(
            System.Drawing.Color color,
            double valueChange) {

            HslColor hsl = ToHsl(color);

            // Hue is clamped, not wrapped, so 1.2 becomes 1.0 rather than 0.2.
            hsl.Hue(valueChange);

            System.Drawing.Color result = ToColor(hsl);
            return result;
        }

        /// <summary>
        /// Returns the color of the passed parameter with its
        /// hue multiplied by the passed factor (the result is clamped to 0 to 1).
        /// </summary>
        public static System.Drawing.Color ScaleHue(
            System.Drawing.Color color,
            double percentageOfCurrentHue) {

            HslColor hsl = ToHsl(color);

            // Hue is stored as 0..1, not degrees. The product is clamped, so it cannot rotate past
            // red.
            hsl.Hue(hsl.Hue() * percentageOfCurrentHue);

            System.Drawing.Color result = ToColor(hsl);
            return result;
        }

        /// <summary>
        /// Converts the special HSL Class to an RGB Color
        /// </summary>
        public static System.Drawing.Color ToColor(HslColor color) {

            double r = 0;
            double g = 0;
            double b = 0;

            // Zero lightness is black whatever the hue and saturation.
            bool luminosityEqualsZero = color.Lightness() == 0;
            if (luminosityEqualsZero) {
                // this means it is black
                b = 0;
                g = 0;
                r = 0;
            }

            else {
                // With no saturation all three channels equal the lightness, e.g. 0.5 gives 127
                // each.
                bool saturationEqualsZero = color.Saturation() == 0;

                if (saturationEqualsZero) {
                    // this means it is a shade of gray
                    b = color.Lightness();
                    g = color.Lightness();
                    r = color.Lightness();
                }

                else {

                    // Upper bound of the channel range. For L=0.25 and S=0.5: 0.25 * 1.5 = 0.375.
                    // Above L=0.5 the second form keeps it at or below 1.
                    var temporary2 = color.Lightness() <= 0.5 ? color.Lightness() * (1.0 + color.Saturation()) : (color.Lightness() + color.Saturation()) - (color.Lightness() * color.Saturation());

                    // Lower bound, mirrored around L. For the example above: 2 * 0.25 - 0.375 =
                    // 0.125.
                    var temporary1 = 2.0 * color.Lightness() - temporary2;

                    // Red, green and blue take the hue shifted by +1/3, 0 and -1/3. The loop below
                    // wraps each shift back into 0..1.
                    double[] tempColor = { (color.Hue()) + (1.0 / 3.0), (color.Hue()), (color.Hue()) - (1.0 / 3.0) };
                    double[] rgb = { 0, 0, 0 };

                    for (int i = 0; i < 3; i++) {
                        bool tempColorLessThanZero = tempColor[i] < 0;
                        if (tempColorLessThanZero) {
                            tempColor[i]++;
                        }

                        bool tempColorGreaterThanOne = tempColor[i] > 1;
                        if (tempColorGreaterThanOne) {
                            tempColor[i]--;
                        }

                        // The first sixth of the cycle ramps linearly from temporary1 up to
                        // temporary2.
                        bool tempColorTimesSixIsLessThanOne = (tempColor[i] * 6.0) < 1;
                        if (tempColorTimesSixIsLessThanOne) {
                            rgb[i] = temporary1 + (temporary2 - temporary1) * tempColor[i] * 6.0;
                        }

                        else {

                            // Up to the half-way point the channel stays at its maximum.
                            bool tempColorTimesTwoIsLessThanOne = (tempColor[i] * 2.0) < 1;
                            if (tempColorTimesTwoIsLessThanOne) {
                                rgb[i] = temporary2;
                            }

                            else {

                                // Up to two thirds the channel ramps back down to temporary1. The
                                // rest of the cycle stays at the minimum.
                                bool tempColorTimesThreeIsLessThanTwo = (tempColor[i] * 3.0) < 2;

                                if (tempColorTimesThreeIsLessThanTwo) {
                                    rgb[i] = temporary1 + (temporary2 - temporary1) * (((2.0 / 3.0) - tempColor[i]) * 6.0);
                                }

                                else {
                                    rgb[i] = temporary1;
                                }
                            }
                        }
                    }

                    r = rgb[0];
                    g = rgb[1];
                    b = rgb[2];
                }
            }

            // Truncation rather than rounding, so 0.999 becomes 254. Inputs are within 0..1, so
            // the values stay in byte range.
            System.Drawing.Color result = System.Drawing.Color.FromArgb(
                                    (int)(255 * r),
                                    (int)(255 * g),
                                    (int)(255 * b));
            return result;
        }

        /// <summary>
        /// Converts an RGB Color to the special HSL Class
        /// </summary>
        public static HslColor ToHsl(System.Drawing.Color color) {

            HslColor hsl = new HslColor();

            // GetHue returns degrees from 0 to 360, and dividing by 360 maps them onto the 0..1
            // scale HslColor expects.
            hsl.Hue(color.GetHue() / 360.0);
            // GetBrightness is the HSL lightness, (max + min) / 2, which matches what ToColor
            // inverts.
            hsl.Lightness(color.GetBrightness());
            hsl.Saturation(color.GetSaturation());

            return hsl;
        }
    }
}
