/*
 * Lazily creates one shared Prism event aggregator on first access, then returns that same
 * instance to later callers.
 */
using Microsoft.Practices.Prism.Events;

namespace EvteRen.Event
{
    public class EventAggregatorRepository
    {
        /// <summary>
        /// Stays null until the first read of EventAggregator, the only place that assigns it.
        /// </summary>
        private static IEventAggregator _eventAggregator;
        public static IEventAggregator EventAggregator
        {
            get
            {
                if (_eventAggregator == null)
                {
                    _eventAggregator = new EventAggregator();
                }
                return _eventAggregator;
            }
        }
    }
}
