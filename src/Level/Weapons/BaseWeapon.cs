using System.Collections;
using ru.alvivex.multiplayer_cars.Data.Static;
using ru.alvivex.multiplayer_cars.Level.Bullets;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Weapons
{
    /// <summary>
    /// One Fire launches all BulletsCount bullets: the first FirstBulletTime after the shot, the
    /// rest TimeBetweenBullets apart. The weapon is then empty; one that no car wears removes
    /// itself.
    /// </summary>
    public class BaseWeapon : MonoBehaviour
    {
        [HideInInspector]
        public WeaponStaticData WeaponStaticData;
        [HideInInspector]
        public GameObject Owner;

        public event System.Action EmptyEvent;

        public bool IsFiring { get; private set; }

        /// <summary>
        /// startDeltaTime is how long ago the shot was made (a remote shot arrives late), so the
        /// first bullet comes that much sooner.
        /// </summary>
        public void Fire(float startDeltaTime)
        {
            IsFiring = true;
            StartCoroutine(FireInternal(startDeltaTime));
        }

        private IEnumerator FireInternal(float startDeltaTime)
        {
            float waitTime = WeaponStaticData.FirstBulletTime - startDeltaTime;
            for (uint i = 0; i < WeaponStaticData.BulletsCount; i++)
            {
                if (i > 0)
                {
                    waitTime = WeaponStaticData.TimeBetweenBullets;
                }
                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(waitTime);
                }
                LaunchBullet();
            }

            IsFiring = false;
            EmptyEvent?.Invoke();

            if (!WeaponStaticData.Wearable)
            {
                Destroy(gameObject);
            }
        }

        private void LaunchBullet()
        {
            var bulletStaticData = WeaponStaticData.BulletStaticData;
            var bulletObject = Instantiate(bulletStaticData.Prefab, transform.position, transform.rotation);

            var bullet = bulletObject.GetComponent<Bullet>();
            bullet.BulletStaticData = bulletStaticData;
            bullet.Owner = Owner;

            var rigidbody = bulletObject.GetComponent<Rigidbody>();
            if (rigidbody)
            {
                rigidbody.AddForce(transform.forward * WeaponStaticData.BulletLaunchForce, ForceMode.Impulse);
            }

            bullet.Launch();
        }
    }
}
