/*
 * Bullet configuration: launch and explosion effect prefabs, lifetime and damage, with its prefab,
 * icon and text resolved under the Bullets subfolder.
 */
using System;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Data.Static
{
    [Serializable]
    public class BulletStaticData : BaseStaticData
    {
        [Header("Effects")] public GameObject LaunchPrefab;
        public GameObject ExplosionPrefab;

        protected override string GetPrefabSubFolderName()
        {
            return "Bullets";
        }

        public int LifeTime = 15;

        [Header("Attack")] public int Damage = 1;
    }
}
