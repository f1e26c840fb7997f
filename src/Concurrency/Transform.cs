/*
 * Six doubles in declared order, 48 bytes with no padding.
 */
namespace Concurrency
{
    public struct Transform
    {
        public double M11;

        public double M12;

        public double M21;

        public double M22;

        public double Dx;

        public double Dy;
    }
}
