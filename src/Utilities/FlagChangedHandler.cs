/*
 * Callback that receives one bool value.
 */
namespace Utilities
{
    public delegate void FlagChangedHandler(bool value);
}
