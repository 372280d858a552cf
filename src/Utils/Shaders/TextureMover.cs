/*
 * Scrolls the main texture offset by the given speeds per second. Each axis snaps back to zero
 * once it reaches plus or minus one.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils.Shaders
{
	public class TextureMover : MonoBehaviour
	{

		public float OffsetXSpeed = 1;
		public float OffsetYSpeed = 1;
		Material _material;
		float _lastTime;
		Vector2 _offset;

		void Awake()
		{
			// sharedMaterial is used, so every renderer with this material scrolls, and several
			// movers on one material each add their own delta.
			_material = GetComponent<Renderer>().sharedMaterial;
			_lastTime = Time.time;
			_offset = _material.GetTextureOffset("_MainTex");
		}

		void Update()
		{
			var t = Time.time;
			var delta = t - _lastTime;
			_lastTime = t;
			_offset.Set(_offset.x + delta * OffsetXSpeed, _offset.y + delta * OffsetYSpeed);
			// At speed 1, x reaches 1 after about a second and snaps to 0.
			if(_offset.x <= -1 || _offset.x >= 1) {
				_offset.x = 0;
			}
			if(_offset.y <= -1 || _offset.y >= 1) {
				_offset.y = 0;
			}
			_material.SetTextureOffset("_MainTex", _offset);
		}
	}
}
