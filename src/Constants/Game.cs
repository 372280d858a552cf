namespace ru.alvivex.multiplayer_cars.Constants
{
    public static class Game
    {
        /// <summary>
        /// Sent to Photon on connect; only clients with the same version meet in rooms.
        /// </summary>
        public const string Version = "1.0";
    }
}
