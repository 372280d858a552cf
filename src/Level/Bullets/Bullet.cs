/*
 * Base for projectiles. A spawner fills in BulletStaticData and Owner and then calls Launch.
 * Launch schedules destruction after the lifetime and spawns a launch effect at the end of the
 * frame. Subclasses call Damage for each object they hit and Finish when they are spent; Finish
 * spawns the explosion effect and destroys the bullet. Both effects are shown only when
 * GameParams.CanShowEffect accepts the bullet's renderer.
 */
using ru.alvivex.multiplayer_cars.Data.Static;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;


namespace ru.alvivex.multiplayer_cars.Level.Bullets
{
    public class Bullet : MonoBehaviour
    {
        [HideInInspector]
        public BulletStaticData BulletStaticData;
        [HideInInspector]
        public GameObject Owner;

        private Renderer _renderer;

        protected void Awake()
        {
            _renderer = GetComponentInChildren<Renderer>();
        }

        /// <summary>
        /// The owner's own car is the only object a bullet refuses to damage.
        /// </summary>
        private bool CanDamage(GameObject target)
        {
            return Owner != target;
        }

        /// <summary>
        /// Returns true for any target that is not the owner, even one without Health, so callers
        /// can still push it. Returns false for the owner.
        /// </summary>
        protected bool Damage(GameObject target)
        {
            if (CanDamage(target))
            {
                var health = target.GetComponent<Health>();
                if (health)
                {
                    // The second argument is true when the target's PhotonView is not owned
                    // locally.
                    health.Damage(BulletStaticData.Damage, !target.GetComponent<PhotonView>().isMine, Owner);
                }
                return true;
            }

            return false;
        }

        public void Launch()
        {
            // A LifeTime of zero or less sets no timer, so the bullet lives until Finish or other
            // code destroys it.
            if (BulletStaticData.LifeTime > 0)
            {
                Destroy(gameObject, BulletStaticData.LifeTime);
            }

            StartCoroutine(LaunchInternal());
        }

        private System.Collections.IEnumerator LaunchInternal()
        {
            // Waiting until the end of the frame places the effect at the transform as it stands
            // after this frame's updates.
            yield return new WaitForEndOfFrame();
            if (BulletStaticData.LaunchPrefab && GameManager.instance.Static.GameParams.CanShowEffect(_renderer))
            {
                Instantiate(BulletStaticData.LaunchPrefab, gameObject.transform.position, gameObject.transform.rotation);
            }
        }

        protected void Finish()
        {
            if (BulletStaticData.ExplosionPrefab && GameManager.instance.Static.GameParams.CanShowEffect(_renderer))
            {
                Instantiate(BulletStaticData.ExplosionPrefab, gameObject.transform.position, gameObject.transform.rotation);
            }
            Destroy(gameObject);
        }
    }
}
