/*
 * Shared key names for stored user preferences.
 */
namespace ru.alvivex.multiplayer_cars.Utils
{  
    public class UserPrefs 
    {
        public static string God = "god";
        public static string Chests = "chests";
        public static string Tutorial = "tutorial";
    }
}
