/*
 * Stores a Rigidbody's velocity at every physics step so that other code can read the value from
 * the last step.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils
{
	public class RigidBodyVelocityHelper : MonoBehaviour 
	{
		private Vector3 _prevVelocity;

		public Vector3 PrevVelocity{ get { return _prevVelocity; } }

		private Rigidbody _rigidBody;		

		void Awake()
		{
			Init();
		}

		/// <summary>
		/// Public so that the lookup can run again, for example after a Rigidbody is added; it
		/// tries the object itself before its children.
		/// </summary>
		public void Init()
		{
			_rigidBody = gameObject.GetComponent<Rigidbody>();

			if(!_rigidBody)
			{
				_rigidBody = gameObject.GetComponentInChildren<Rigidbody>();
			}
		}
		
		void FixedUpdate () 
		{
			// With no Rigidbody found, PrevVelocity stays zero.
			if(_rigidBody)
			{
				_prevVelocity = _rigidBody.velocity;	
			}			
		}
	}
}
