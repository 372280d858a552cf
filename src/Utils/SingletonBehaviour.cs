using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils
{
   	public class SingletonBehaviour<T> : MonoBehaviour where T:SingletonBehaviour<T> 
   	{
    	public static T instance { get; protected set; }

    	/// <summary>
    	/// Keeps the first instance as the singleton and runs its Instantiate coroutine; any later
    	/// copy removes only this component.
    	/// </summary>
    	private void Awake () 
    	{
        	if (instance != null && instance != this) {
            	Destroy (this);
        	} else {
            	instance = (T)this;                
                StartCoroutine (instance.Instantiate ());
            }

			DontDestroyOnLoad(instance);
    	}

        /// <summary>
        /// Override this for setup that may span frames; by default it waits one frame and ends.
        /// </summary>
        protected virtual IEnumerator Instantiate()
        {
            yield return null;
        }
   }
}
