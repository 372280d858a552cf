/*
 * Names of the parameters that can be attached to analytics events.
 */
namespace ru.alvivex.multiplayer_cars.Managers.Analytics
{
    public enum AnalyticsEventParamName
    {
        ProgressionType,
        Score
    }
}
