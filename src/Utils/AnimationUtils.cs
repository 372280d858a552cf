/*
 * Static helpers for legacy Animation components: they pick a clip name by index or at random and
 * run a callback once playback ends. The waits run as coroutines on the CoroutineManager
 * singleton, so the caller needs no MonoBehaviour of its own.
 */
using System;
using System.Collections;
using UnityEngine;


namespace ru.alvivex.multiplayer_cars.Utils
{
    public class AnimationUtils
    {
        public static string GetRandomAnimationName(Animation animation)
        {
            // Random.Range with ints excludes the upper bound, so the index runs from 0 to the
            // clip count minus one.
            return GetAnimationNameByIndex(animation, UnityEngine.Random.Range(0, animation.GetClipCount()));
        }

        public static string GetAnimationNameByIndex(Animation animation, int index)
        {
            // Counts down through the states in iteration order; for example, index 2 yields the
            // third state. An index at or past the count, or a negative one, returns null.
            string name = null;
            foreach (AnimationState state in animation)
            {
                if (index == 0)
                {
                    name = state.name;
                    break;
                }

                index--;
            }

            return name;
        }

        public static void WaitForAnimationComplete(Animation animation, Action action)
        {
            CoroutineManager.instance.StartCoroutine(WaitForAnimationCompleteInternal(animation, action));
        }

        private static IEnumerator WaitForAnimationCompleteInternal(Animation animation, Action action)
        {
            // Always waits at least one frame before the first isPlaying check.
            do { yield return null; } while (animation.isPlaying);

            action();
        }
        
        public static void WaitForAnimationCompleteWithOffset(Animation animation, Action action, float offset = 0f)
        {
            CoroutineManager.instance.StartCoroutine(WaitForAnimationCompleteWithOffsetInternal(animation, action, offset));
        }

        private static IEnumerator WaitForAnimationCompleteWithOffsetInternal(Animation animation, Action action, float offset = 0f)
        {
            // Uses the first enabled state and waits its full length plus offset from now, not its
            // remaining time. With no enabled state, the action runs at once.
            AnimationState animationState = null;
            foreach (AnimationState state in animation)
            {
                if (state.enabled)
                {
                    animationState = state;
                    break;
                }
            }

            if (animationState != null)
            {
                yield return new WaitForSeconds(animationState.length + offset);
            }

            action();
        }
    }
}
