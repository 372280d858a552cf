using UnityEngine;
using System;

namespace ru.alvivex.multiplayer_cars.Utils
{
	public class Vector3Utils 
	{
		/// <summary>
		/// Signed angle in degrees from v1 to v2 about axis n, in the range -180 to 180. Example:
		/// v1 = X, v2 = Z, n = up gives -90.
		/// </summary>
		public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
		{
		    return Mathf.Atan2(
		        Vector3.Dot(n, Vector3.Cross(v1, v2)),
		        Vector3.Dot(v1, v2)) * Mathf.Rad2Deg; 
		}

		public static void Multiply(ref Vector3 v1, float value)
		{
			v1.x *= value;
			v1.y *= value;
			v1.z *= value;		
		}

		/// <summary>
		/// Compares each component separately, and a gap exactly equal to the tolerance still
		/// counts as equal.
		/// </summary>
		public static bool Approximately(Vector3 v1, Vector3 v2, float allowedDifference = 0.0001f)
		{
			if(Math.Abs (v1.x - v2.x) > allowedDifference)
				return false;  

			if(Math.Abs (v1.y - v2.y) > allowedDifference)
				return false; 
			
			if(Math.Abs (v1.z - v2.z) > allowedDifference)
				return false; 
		 
		 	//most probably the same
		 	return true;
		}
	}
}
