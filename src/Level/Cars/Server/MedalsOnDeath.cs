/*
 * When the car dies, its owner spawns medal scene objects at the car's position and throws each
 * one with a random impulse. Other clients do nothing here.
 */
using ru.alvivex.multiplayer_cars.Managers;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars.Server
{
    public class MedalsOnDeath : ExtendedPunBehaviour
    {
        private Health _health;
        
        private void Awake()
        {
            _health = gameObject.GetComponent<Health>();
            _health.OnDeath.AddListener(MedalsOnDeathEvent);
            
        }

        private void OnDestroy()
        {
            _health.OnDeath.RemoveListener(MedalsOnDeathEvent);
        }

        private void MedalsOnDeathEvent()
        {
            if (photonView.isMine)
            {
                // The count is the carried medals times CarDeathMedalCoef, floored and then
                // capped. For example, 7 medals with a coefficient of 0.5 give 3, unless
                // CarDeathMedalMax is lower.
                var medalsToSpawnCount = Mathf.Min(GameManager.instance.Static.GameParams.CarDeathMedalMax, 
                    Mathf.FloorToInt(gameObject.GetComponent<CarData>().Medals * GameManager.instance.Static.GameParams.CarDeathMedalCoef));
                for (var i = 0; i < medalsToSpawnCount; i++)
                {
                    var force = Vector3.up;
                    force.x = Random.Range(-1f, 1f);
                    force.z = Random.Range(-1f, 1f);
                    // Gives an upward impulse of 5, with each sideways component between -5 and 5.
                    force *= 5f;
                    var medal = GameManager.instance.GameServer.InstantiateSceneObject(GameManager.instance.Static.GameParams.GetMedalResourceData(),
                        gameObject.transform.position, Quaternion.identity);
                    medal.GetComponent<Rigidbody>().AddForce(force, ForceMode.Impulse);
                }
            }
        }
    }
}
