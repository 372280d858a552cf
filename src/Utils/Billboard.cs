/*
 * Turns the object each frame to face the same way as the main camera, using the camera's up, so
 * it stays parallel to the screen. The camera is cached in Start.
 */
using UnityEngine;


namespace ru.alvivex.multiplayer_cars.Utils
{
    public class Billboard : MonoBehaviour
    {
        private Camera _camera;

        void Start()
        {
            _camera = Camera.main;
        }

        void Update()
        {
            var rotation = _camera.transform.rotation;

            transform.LookAt(transform.position + rotation * Vector3.forward, rotation * Vector3.up);
        }
    }
}
