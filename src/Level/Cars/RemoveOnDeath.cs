/*
 * On Health's death event, spawns ExplosionPrefab at the car when one is set and
 * GameParams.CanShowEffect accepts the body renderer. It then removes the car through
 * GameServer.Destroy. Init takes that renderer from the Body child, so it must run after the car
 * model exists.
 */
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    public class RemoveOnDeath : MonoBehaviour
    {
        public GameObject ExplosionPrefab;
        private Renderer _renderer;
        private Health _health;
        
        private void Awake()
        {
            _health = gameObject.GetComponent<Health>();
            _health.OnDeath.AddListener(HealthOnDeathEvent);
            
        }

        private void OnDestroy()
        {
            _health.OnDeath.RemoveListener(HealthOnDeathEvent);
        }

        private void HealthOnDeathEvent()
        {
            if (ExplosionPrefab && GameManager.instance.Static.GameParams.CanShowEffect(_renderer))
            {
                Instantiate(ExplosionPrefab, gameObject.transform.position, Quaternion.identity);
            }
            GameManager.instance.GameServer.Destroy(gameObject);
        }

        public void Init()
        {
            _renderer = gameObject.transform.FindDescendentTransformByPath("Body").GetComponentInChildren<Renderer>();
        }
    }
}
