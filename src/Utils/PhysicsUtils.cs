using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils
{
	/// <summary>
	/// Kinetic energy as one half of mass times squared speed.
	/// </summary>
	public static class PhysicsUtils 
	{
		public static float KineticEnergy(Rigidbody rb, Vector3 velocity)
		{
			// Example: mass 2 and speed 3 give 0.5 × 2 × 9 = 9.
			return 0.5f * rb.mass * velocity.sqrMagnitude;
		}

		public static float KineticEnergy(Rigidbody rb)
		{
			return KineticEnergy(rb, rb.velocity);
		}
	}
}
