/*
 * Groups the game's mutable runtime state into one holder: the user's data, chest data, tutorial
 * progress and temporary flags. Each part is created once with the container, and the readonly
 * fields keep those references fixed.
 */
using ru.alvivex.multiplayer_cars.Data.Dynamic.Chest;
using ru.alvivex.multiplayer_cars.Data.Dynamic.Tutorial;
using ru.alvivex.multiplayer_cars.Data.Dynamic.User;

namespace ru.alvivex.multiplayer_cars.Data.Dynamic
{
    public class DynamicDataContainer
    {
        public readonly UserData God = new UserData();

        public readonly ChestsDataContainer Chests = new ChestsDataContainer();

        public readonly TutorialData Tutorial = new TutorialData();

        public readonly TempDataContainer Temp = new TempDataContainer();
    }

    public class TempDataContainer
    {
        /// <summary>
        /// Flags kept only in memory, both false by default.
        /// </summary>
        public bool ShowRetentionChestOnMainMenu;
        public bool ShowAllCarsChestOnMainMenu;
    }
}
