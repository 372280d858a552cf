using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils
{
    public static class MathUtils
    {
        /// <summary>
        /// Moves current toward target by at most speed * deltaTime and never past it; for example
        /// 0 toward 1 at speed 2 over 0.25 s gives 0.5. The second argument is not read (the
        /// callers pass 0).
        /// </summary>
        public static float LinearInterpolate(float current, float unused, float target, float speed, float deltaTime)
        {
            float step = speed * deltaTime;
            if (Mathf.Abs(target - current) <= step)
            {
                return target;
            }

            return target > current ? current + step : current - step;
        }
    }
}
