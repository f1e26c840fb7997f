/*
 * Position and length as 64-bit longs, plus a readiness flag read by IsReady and written by
 * SetReady.
 */
namespace Utilities
{
    public interface IStatusSource
    {
        long GetPosition();

        long GetLength();

        bool IsReady();

        void SetReady(bool ready);
    }
}
