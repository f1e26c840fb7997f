/*
 * Holds hue, saturation and lightness as doubles, each starting at 0; the overload with no
 * argument reads a component and the one with an argument writes it.
 */
namespace Theme {
        public class HslColor {
        private double hue;

        private double saturation;

        private double lightness;

        public double Hue() {
            double result = hue;
            return result;
        }

        public void Hue(double value) {
            hue = value;
            // Out-of-range input is clamped, not wrapped: a hue of 1.2 is stored as 1.0 and -0.1
            // as 0.0.
            hue = hue > 1.0 ? 1.0 : hue < 0.0 ? 0.0 : hue;
        }

        public double Saturation() {
            double result = saturation;
            return result;
        }

        public void Saturation(double value) {
            saturation = value;
            saturation = saturation > 1.0 ? 1.0 : saturation < 0.0 ? 0.0 : saturation;
        }

        public double Lightness() {
            double result = lightness;
            return result;
        }

        public void Lightness(double value) {
            lightness = value;
            lightness = lightness > 1.0 ? 1.0 : lightness < 0.0 ? 0.0 : lightness;
        }



        public HslColor() {

            hue = 0.0;

            saturation = 0.0;

            lightness = 0.0;

        }
    }
}
