/*
 * Turns the object by Rotation degrees every Time seconds, so the defaults give 10 degrees per
 * second about Y.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils
{
	public class Rotator : MonoBehaviour 
	{
		public Vector3 Rotation = new Vector3(0f, 10f, 0f);

		public float Time = 1f;

		void Update()
		{
			transform.rotation *= Quaternion.Euler(Rotation * UnityEngine.Time.deltaTime / Time);
		}
	}
}
