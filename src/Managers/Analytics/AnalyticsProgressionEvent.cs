/*
 * Marks an event as a progression event, to be sent through SendProgressionEvent; it adds no data
 * of its own.
 */
using System.Collections;

namespace ru.alvivex.multiplayer_cars.Managers.Analytics
{
    public class AnalyticsProgressionEvent : AnalyticsEvent
    {
        public AnalyticsProgressionEvent(string name, Hashtable paramz = null) : base(name, paramz)
        {
        }
    }
}
