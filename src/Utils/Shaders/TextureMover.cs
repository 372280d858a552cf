using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils.Shaders
{
	public class TextureMover : MonoBehaviour
	{

		public float OffsetXSpeed = 1;
		public float OffsetYSpeed = 1;
		Material _material;
		float _lastTime;
		Vector2 _tempVector;

		void Awake()
		{
			// This is sharedMaterial, so the scrolling offset shows on every renderer that uses
			// this material.
			_material = GetComponent<Renderer>().sharedMaterial;
			_lastTime = Time.time;
			_tempVector = _material.GetTextureOffset("_MainTex");
		}

		void Update()
		{
			var t = Time.time;
			var delta = t - _lastTime;
			_lastTime = t;
			_tempVector.Set(_tempVector.x + delta * OffsetXSpeed, _tempVector.y + delta * OffsetYSpeed);
			// Each axis wraps back to 0 once it reaches ±1. For example, from 0 at speed 1 this
			// takes about one second.
			if(_tempVector.x <= -1 || _tempVector.x >= 1) {
				_tempVector.x = 0;
			}
			if(_tempVector.y <= -1 || _tempVector.y >= 1) {
				_tempVector.y = 0;
			}
			_material.SetTextureOffset("_MainTex", _tempVector);
		}
	}
}
