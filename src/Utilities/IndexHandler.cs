/*
 * Callback that receives a single int index.
 */
namespace Utilities
{
    public delegate void IndexHandler(int index);
}
