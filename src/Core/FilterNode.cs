using App.Model;

namespace Core
{
    /// <summary>
    /// A link of a filter chain, asked in turn until one accepts or denies an event.
    /// </summary>
    public interface FilterNode
    {
        FilterResult Decide(Request2 item);

        FilterNode GetNext();

        void SetNext(FilterNode next);
    }
}
