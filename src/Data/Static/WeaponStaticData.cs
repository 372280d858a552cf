/*
 * Weapon configuration: mount position, wearability and the firing timing of its bullets, which
 * point to a bullet entry by ident. Its assets resolve under the Weapons subfolder.
 */
using System;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Data.Static
{
    [Serializable]
    public class WeaponStaticData : BaseStaticData
    {
        public WeaponPosition Position;
        public bool Wearable = true;
        [Header("Bullet")]
        public string BulletIdent;
        public uint BulletsCount = 0;
        public float BulletLaunchForce;
        public float FirstBulletTime;
        public float TimeBetweenBullets;

        /// <summary>
        /// Looked up through the global container on each access; null when BulletIdent matches no
        /// bullet.
        /// </summary>
        public BulletStaticData BulletStaticData => GameManager.instance.Static.GetBulletByIdent(BulletIdent);

        protected override string GetPrefabSubFolderName()
        {
            return "Weapons";
        }
    }
}
