/*
 * DOTween scale pop-in and pop-out helpers that share a quarter-second duration. Each returns the
 * tween and runs the given callback when it finishes.
 */
using UnityEngine;

using DG.Tweening;

namespace ru.alvivex.multiplayer_cars.Utils
{
	public class TweenEffects
	{
		static float TIME = 0.25f;

		public static Tweener ScaleUp(GameObject gameObject, bool fromCurrentScale = true, TweenCallback onComplete = null)
		{
			// The target scale is read before any reset, so passing false makes the object grow
			// from zero to its own scale.
			var scale = gameObject.transform.localScale;

        	if(!fromCurrentScale)
        	{
            	gameObject.transform.localScale = Vector3.zero;
        	}

        	Tweener t = gameObject.transform.DOScale(scale, TIME);
        	t.OnComplete (onComplete);

        	return t;
		}

		public static Tweener ScaleDown(GameObject gameObject, bool fromCurrentScale = true, TweenCallback onComplete = null)
		{			
        	// Passing false restarts the shrink from unit scale rather than from the current
        	// scale.
        	if(!fromCurrentScale)
        	{
            	gameObject.transform.localScale = Vector3.one;
        	}

        	Tweener t = gameObject.transform.DOScale(Vector3.zero, TIME);
        	t.OnComplete (onComplete);

        	return t;
		}
	}
}
