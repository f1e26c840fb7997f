/*
 * A Name string plus seven int settings; in a default value, Name is null and every number is 0.
 */
namespace Concurrency
{
    public struct Profile
    {
        public string Name;

        public int Width;

        public int Height;

        public int Depth;

        public int Rate;

        public int Gamma;

        public int Bias;

        public int Count;
    }
}
