using Core;

namespace App.Model
{
    /// <summary>
    /// A link of a filter chain: Decide answers for an event, the next link is asked on Neutral.
    /// </summary>
    public abstract class FilterBase : FilterNode
    {
        private FilterNode next;

        public abstract FilterResult Decide(Request2 item);

        public FilterNode GetNext()
        {
            return next;
        }

        public void SetNext(FilterNode value)
        {
            next = value;
        }
    }
}
