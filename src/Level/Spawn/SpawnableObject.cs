/*
 * Keeps one breakable object spawned under this transform. Start creates it from InstancePrefab
 * and adds proxy components that forward its collisions and triggers here. A hit from an object
 * whose tag is in TagsForReactWith deactivates it and may leave debris, which shrinks away after
 * RemoveTrashDelay, and an explosion. The same object is then reactivated and reset after
 * RecreateDelay, so one instance is reused rather than rebuilt.
 */
using DG.Tweening;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using ru.alvivex.multiplayer_cars.Utils.EditorUtils;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.multiplayer_cars.Level.Spawn {
    public class SpawnableObject : MonoBehaviour {
        public Color color = Color.black;
        public GameObject InstancePrefab;
        public String[] TagsForReactWith = new String[] { "Car" };
        public GameObject DestroyablePrefab;
        public GameObject ExplosionPrefab;
        public float RecreateDelay = 5f;
        public float RemoveTrashDelay = 2f;

        /// <summary>
        /// When true, a hit breaks the instance only if CanShowEffect accepts its renderer; when
        /// false, any matching hit breaks it.
        /// </summary>
        protected bool _interactiveOnVisible = true;

        protected GameObject Instance;
        private GameObject _trash;
        private Renderer _renderer;
        private Rigidbody _rigidbody;


        protected virtual void Start() {
            CreateInstance();
        }

        private void OnInstanceCollisionEnter(Collision collision) {
            // Tags must match exactly, and an empty TagsForReactWith means nothing breaks the
            // instance.
            if (Array.IndexOf(TagsForReactWith, collision.gameObject.tag) >= 0)
            {
                CollideIntance();
            }
        }

        private void OnInstanceTriggerEnter(Collider collider) {
            if (Array.IndexOf(TagsForReactWith, collider.gameObject.tag) >= 0)
            {
                CollideIntance();
            }
        }

        protected virtual void CreateInstance() {
            CreateInstanceInternal();
        }

        protected virtual void CollideIntance() {
            CollideInstanceInternal();
        }

        private void CreateInstanceInternal() {
            if (Instance == null)
            {
                // On first spawn the instance is built once, and its renderer and rigidbody are
                // cached from itself or its children.
                Instance = Instantiate(InstancePrefab, gameObject.transform);
                Instance.AddComponent<ColliderProxy>().Callback.AddListener(OnInstanceCollisionEnter);
                Instance.AddComponent<TriggerProxy>().Callback.AddListener(OnInstanceTriggerEnter);
                _renderer = Instance.GetComponentInChildren<Renderer>();
                _rigidbody = Instance.GetComponentInChildren<Rigidbody>();
            }
            else
            {
                // On respawn the hidden instance is reactivated with zero velocity at the
                // spawner's local origin, so it keeps neither its motion nor its old position.
                Instance.SetActive(true);
                _rigidbody.velocity = Vector3.zero;
                _rigidbody.angularVelocity = Vector3.zero;
                Instance.transform.localPosition = Vector3.zero;
                Instance.transform.localRotation = Quaternion.identity;
            }
            // Both paths end with the scale-up tween.
            TweenEffects.ScaleUp(Instance, false);
        }

        private void CollideInstanceInternal() {
            // An inactive instance is ignored, so a second hit before respawn does nothing.
            if (Instance != null && Instance.activeInHierarchy)
            {
                var canShowEffect = GameManager.instance.Static.GameParams.CanShowEffect(_renderer);

                if (!_interactiveOnVisible | canShowEffect)
                {
                    // Debris and explosion are placed where the instance was; the explosion
                    // ignores its rotation.
                    var position = Instance.transform.position;
                    var rotation = Instance.transform.rotation;
                    ClearInstanceInternal();
                    if (DestroyablePrefab)
                    {
                        _trash = Instantiate(DestroyablePrefab, position, rotation);
                        // Invoke calls methods by name, so renaming ClearTrashInternal or
                        // CreateInstance would silently stop these calls.
                        Invoke("ClearTrashInternal", RemoveTrashDelay);
                    }
                    if (ExplosionPrefab && canShowEffect)
                    {
                        Instantiate(ExplosionPrefab, position, Quaternion.identity);
                    }
                    // A negative RecreateDelay leaves the instance hidden for good; with 5 it
                    // comes back five seconds after the hit.
                    if (RecreateDelay >= 0)
                        Invoke("CreateInstance", RecreateDelay);
                }
            }
        }

        private void ClearInstanceInternal() {
            Instance.SetActive(false);
        }

        private void ClearTrashInternal() {
            TweenEffects.ScaleDown(_trash, true, () => {
                Destroy(_trash);
            });
        }

        private void OnDrawGizmos() {
            if (InstancePrefab)
            {
                Gizmos.color = color;

                foreach (var filter in InstancePrefab.GetComponents<MeshFilter>().Concat(InstancePrefab.GetComponentsInChildren<MeshFilter>()).ToArray())
                {
                    // Previews each prefab mesh at the spawner's pose. The mesh object's local
                    // position is turned by the spawner's rotation and added to its position, and
                    // the mesh is scaled by the prefab's lossyScale.
                    Gizmos.DrawWireMesh(filter.sharedMesh, gameObject.transform.position + gameObject.transform.rotation * filter.gameObject.transform.localPosition, gameObject.transform.rotation, InstancePrefab.transform.lossyScale);
                }
            }
        }
    }
}
