/*
 * Named analytics event with an optional parameter table. Params stays null when none is given, so
 * consumers that read it must check.
 */
using System.Collections;

namespace ru.alvivex.multiplayer_cars.Managers.Analytics
{
    public class AnalyticsEvent
    {
        public string Name { get; set; }
        public Hashtable Params { get; set; }

        public AnalyticsEvent(string name, Hashtable paramz = null)
        {
            Name = name;
            Params = paramz;
        }
    }
}
