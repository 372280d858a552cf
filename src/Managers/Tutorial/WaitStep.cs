/*
 * Completes after a set number of unscaled seconds, so slow motion doesn't stretch the wait. The
 * coroutine runs on CoroutineManager because a step is not a MonoBehaviour.
 */
using System.Collections;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Tutorial
{
    public class WaitStep : BaseTutorialStep
    {
        private float _seconds;

        public WaitStep(float seconds)
        {
            _seconds = seconds;
        }

        public override void Start()
        {
            CoroutineManager.instance.StartCoroutine(Wait());
        }

        private IEnumerator Wait()
        {
            // Realtime waiting ignores Time.timeScale, so a wait of 2 still lasts 2 real seconds
            // while slow motion is on.
            yield return new WaitForSecondsRealtime(_seconds);

            Stop();

            yield return null;
        }
    }
}
