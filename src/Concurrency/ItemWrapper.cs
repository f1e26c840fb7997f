/*
 * Wraps a single ItemData value and adds no other fields.
 */
namespace Concurrency
{
    public struct ItemWrapper
    {
        public App.Designers.ItemData Item;
    }
}
