namespace ru.alvivex.multiplayer_cars.Level.Cars.Utils
{
    public static class Layers
    {
        /// <summary>
        /// The mask with only the given layers set; for example 9 and 10 give 1536.
        /// </summary>
        public static int onlyIncluding(params int[] layers)
        {
            int mask = 0;
            foreach (int layer in layers)
            {
                mask |= 1 << layer;
            }

            return mask;
        }
    }
}
