/*
 * Fades the alpha of an outline effect's two line colors up and down, at one unit per second and
 * clamped to 0–1, so each takes two seconds per full cycle. Both flags start false, so each color
 * first fades out. Color is a struct, so each changed copy is written back and the effect's
 * materials are then refreshed.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils
{
	public class OutlineAnimation : MonoBehaviour 
	{
		private bool pingPong0 = false;
		private bool pingPong1 = false;

		void Update()
		{			
			var lc = GetComponent<cakeslice.OutlineEffect>().lineColor0;

			if(pingPong0)
			{
				lc.a += Time.deltaTime;						
				
				if(lc.a >= 1)
					pingPong0 = false;
			}
			else
			{
				lc.a -= Time.deltaTime;
				
				if(lc.a<= 0)
					pingPong0 = true;
			}			

			lc.a = Mathf.Clamp01(lc.a);

			GetComponent<cakeslice.OutlineEffect>().lineColor0 = lc;
			GetComponent<cakeslice.OutlineEffect>().UpdateMaterialsPublicProperties();
			
			var lc1 = GetComponent<cakeslice.OutlineEffect>().lineColor1;

			if(pingPong1)
			{
				lc1.a += Time.deltaTime;						
				
				if(lc1.a >= 1)
					pingPong1 = false;
			}
			else
			{
				lc1.a -= Time.deltaTime;
				
				if(lc1.a<= 0)
					pingPong1 = true;
			}			

			lc1.a = Mathf.Clamp01(lc1.a);

			GetComponent<cakeslice.OutlineEffect>().lineColor1 = lc1;
			GetComponent<cakeslice.OutlineEffect>().UpdateMaterialsPublicProperties();
		}
	}
}
