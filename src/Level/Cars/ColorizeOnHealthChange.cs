/*
 * On each damage report, points every child renderer on the Cars layer or on layer 10 at one
 * shared flash material and tweens that material's colour for 0.75 seconds, then puts back the
 * materials it recorded. Init must run once the car's renderers exist, because it makes the flash
 * material from the first matching renderer. OnDamaged, OnTweenComplete, clearTweens and OnDestroy
 * share the tween list and the per-renderer material map. An old tween is always finished before
 * the materials for a new flash are recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ru.alvivex.multiplayer_cars;
using ru.alvivex.multiplayer_cars.Level.Cars;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    /// <summary>
    /// Flashes the car's renderers on layers 9 and 10 towards Color each time Health reports
    /// damage. Afterwards it puts each renderer's own material back.
    /// </summary>
    [RequireComponent(typeof(Health))]
    public class ColorizeOnHealthChange : MonoBehaviour
    {
        private Health _health;
        public Color Color = Color.white;
        private Material _baseMaterial;
        /// <summary>
        /// Copy made by Init. Every flashing renderer points at it, so one colour tween tints all
        /// of them together.
        /// </summary>
        private Material _colorMaterial;
        private int _layerMask;
        private List<Tweener> _tweens = new List<Tweener>();
        /// <summary>
        /// Keyed by renderer. Entries are overwritten on each hit and never removed.
        /// </summary>
        private Dictionary<Renderer, Material> _baseMaterials = new Dictionary<Renderer, Material>();

        private void Awake()
        {
            _health = gameObject.GetComponent<Health>();
            _health.OnDamaged.AddListener(OnDamaged);
            _layerMask = Utils.Layers.onlyIncluding((int)Data.Static.Layers.Cars, 10);
        }

        public void Init()
        {
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                if (checkRenderer(renderer))
                {
                    _baseMaterial = renderer.sharedMaterial;
                    // Reading material gives this renderer its own copy, which becomes the flash
                    // material. The next line restores the shared material, so the car looks
                    // unchanged until it is hit.
                    _colorMaterial = renderer.material;
                    renderer.material = _baseMaterial;
                    break;
                }
            }
        }

        private void OnDestroy()
        {
            clearTweens();
            // Destroys the copy Init made. The completion above has already returned the renderers
            // to their recorded materials.
            Destroy(_colorMaterial);
            _health.OnDamaged.RemoveListener(OnDamaged);
            _health = null;
        }

        private bool checkRenderer(Renderer renderer)
        {
            var layer = renderer.gameObject.layer;
            return layer == (int)Data.Static.Layers.Cars || layer == 10;
        }

        private void OnDamaged(int deltaHealth)
        {
            // Finishing the previous flash first restores the base materials, so the map below
            // records those rather than the flash material.
            clearTweens();


            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                if (checkRenderer(renderer))
                {
                    _baseMaterials[renderer] = renderer.sharedMaterial;
                    renderer.material = _colorMaterial;
                }
            }

            var tween = _colorMaterial.DOColor(Color, 0.75f)
                .From(true)
                .SetEase(Ease.InBack)
                .SetLoops(1, LoopType.Yoyo);
            tween.OnComplete(OnTweenComplete);
            _tweens.Add(tween);
        }

        /// <summary>
        /// Runs when a tween ends on its own and when clearTweens forces it to finish. Either way
        /// every matching renderer returns to the material it had before the flash.
        /// </summary>
        private void OnTweenComplete()
        {
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                if (checkRenderer(renderer) && _baseMaterials.TryGetValue(renderer, out var baseMaterial))
                {
                    renderer.material = baseMaterial;
                }
            }
        }

        private void clearTweens()
        {
            foreach (var tween in _tweens)
            {
                tween.Complete();
            }

            _tweens.Clear();
        }
    }
}
