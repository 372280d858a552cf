/*
 * Asset that holds every configuration array plus the game parameters and offers lookups used
 * across the game. Ident lookups scan the matching array in order and return the first match or
 * null, so a duplicate ident shadows any later entry. After Unity deserializes the asset, a
 * filtered array of wearable weapons is built for random picks.
 */
using System;
using System.Linq;
using ru.alvivex.multiplayer_cars.Data.Static.Car;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Data.Static
{
    public class StaticDataContainer : ScriptableObject, ISerializationCallbackReceiver
    {
        public CarStaticData[] CarsStatic;
        public WeaponStaticData[] WeaponsStatic;
        public BulletStaticData[] BulletsStatic;
        public ResourceStaticData[] ResourcesStatic;
        public ChestStaticData[] ChestsStatic;
        public GameParamsStaticData GameParams;
        public BaseCarStaticData BaseCar;
        
        /// <summary>
        /// Filled only in OnAfterDeserialize and read by GetRandomWearableWeapon.
        /// </summary>
        private WeaponStaticData[] _wearableWeaponStatic;

        public CarStaticData GetCarByIdent(string ident)
        {
            foreach (CarStaticData carStatic in CarsStatic)
            {
                if (carStatic.Ident == ident)
                {
                    return carStatic;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the car at the ident's position shifted by offset. It returns null when the ident
        /// is absent or the shifted index falls outside the array. With five cars and the ident at
        /// index 3, offset 1 gives index 4, while offset 2 gives 5 and so null.
        /// </summary>
        public CarStaticData GetCarByIdentAndOffset(string ident, int offset)
        {
            int index = -1;
            int length = CarsStatic.Length;
            for (int i = 0; i < length; i++)
            {
                if (CarsStatic[i].Ident == ident)
                {
                    index = i;
                    break;
                }
            }

            if (index >= 0)
            {
                index += offset;
                
                if (index >= length)
                {
                    return null;
                }
                if (index < 0)
                {
                    return null;
                }

                return CarsStatic[index];
            }

            return null;
        }

        /// <summary>
        /// With int bounds, Random.Range excludes the upper bound, so any index from 0 to Length -
        /// 1 can come out; an empty array throws.
        /// </summary>
        public CarStaticData GetRandomCar()
        {
            return CarsStatic[UnityEngine.Random.Range(0, CarsStatic.Length)];
        }
        
        /// <summary>
        /// Matches by reference, not by Ident, so only the exact instance stored in CarsStatic is
        /// found; any other input gives -1.
        /// </summary>
        public int GetCarIndex(CarStaticData carStaticData)
        {
            int index = -1;
            int length = CarsStatic.Length;
            for (int i = 0; i < length; i++)
            {
                if (ReferenceEquals(CarsStatic[i],carStaticData))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        public WeaponStaticData GetWeaponByIdent(string ident)
        {
            foreach (WeaponStaticData weaponStatic in WeaponsStatic)
            {
                if (weaponStatic.Ident == ident)
                {
                    return weaponStatic;
                }
            }
            return null;
        }

        /// <summary>
        /// Picks only from the filtered cache, so non-wearable weapons and the tutorial gun are
        /// never chosen.
        /// </summary>
        public WeaponStaticData GetRandomWearableWeapon()
        {
            return _wearableWeaponStatic[UnityEngine.Random.Range(0, _wearableWeaponStatic.Length)];
        }
        
        public BulletStaticData GetBulletByIdent(string ident)
        {
            foreach (BulletStaticData bulletStatic in BulletsStatic)
            {
                if (bulletStatic.Ident == ident)
                {
                    return bulletStatic;
                }
            }
            return null;
        }

        public ResourceStaticData GetResourceByIdent(string ident)
        {
            foreach (ResourceStaticData resourceStaticData in ResourcesStatic)
            {
                if (resourceStaticData.Ident == ident)
                {
                    return resourceStaticData;
                }
            }
            return null;
        }

        public ChestStaticData GetChestByIdent(string ident)
        {
            foreach (ChestStaticData chestStaticData in ChestsStatic)
            {
                if (chestStaticData.Ident == ident)
                {
                    return chestStaticData;
                }
            }
            return null;
        }

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            // Rebuilt on each deserialization. It drops weapons with Wearable false and the one
            // whose Ident is TutorialGun, and it needs WeaponsStatic to be non-null.
            _wearableWeaponStatic = WeaponsStatic.Where(weaponStaticData => weaponStaticData.Wearable && weaponStaticData.Ident != "TutorialGun").ToArray();
        }
    }
}
