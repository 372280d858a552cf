/*
 * Global tuning values set in the inspector: idents of special chests, resources and the speed-up
 * weapon, battle and room limits, level thresholds and an effects switch. The Get...Data methods
 * resolve those idents through GameManager.instance.Static on every call. They therefore need that
 * container loaded, and they return null for an ident with no match. The level helpers read Levels
 * as ascending experience thresholds.
 */
using ru.alvivex.multiplayer_cars.Data.Static.Car;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Data.Static
{
    [System.Serializable]
    public class RarityTypeColorDictionary : SerializableDictionary<RarityType, Color> { }

    [System.Serializable]
    public class GameParamsStaticData
    {
        [TextArea(15, 20)]
        public string Credits = "";
        
        /// <summary>
        /// LockColors maps each rarity to a colour, filled in the inspector.
        /// </summary>
        [Header("Base")]
        [SerializeField]
        public RarityTypeColorDictionary LockColors = new RarityTypeColorDictionary();
        
        public string AdsRewardChestIdent;
        public string ShareRewardChestIdent;
        public string MedalResourceIdent;
        public string SoftResourceIdent;
        public string HardResourceIdent;
        public string ExperienceResourceIdent;
        public string RetentionChestIdent;
        public string AllCarsChestIdent;
        public string BaseSpeedUpIdent;
        [Header("Car")]
        public string FirstCarIdent;
        [Header("Battle")]
        public float CarDeathMedalCoef = 0.25f;
        public int CarDeathMedalMax = 10;

        public byte MaxRoomPlayers = 4;
        public byte MaxRealUsersInNewRoom = 2;
        /// <summary>
        /// Experience thresholds: entry i is the experience needed to leave level i + 1.
        /// </summary>
        public int[] Levels;
        [Header("Optimization")] public bool ShowEffectsOutsideViewport = false;

        public ChestStaticData GetAdsRewardChestData()
        {
            // Resolved on each call rather than cached, so a changed ident takes effect at once.
            return GameManager.instance.Static.GetChestByIdent(AdsRewardChestIdent);
        }

        public ChestStaticData GetShareRewardChestData()
        {
            return GameManager.instance.Static.GetChestByIdent(ShareRewardChestIdent);
        }

        public ResourceStaticData GetMedalResourceData()
        {
            return GameManager.instance.Static.GetResourceByIdent(MedalResourceIdent);
        }

        public ResourceStaticData GetSoftResourceData()
        {
            return GameManager.instance.Static.GetResourceByIdent(SoftResourceIdent);
        }

        public ResourceStaticData GetHardResourceData()
        {
            return GameManager.instance.Static.GetResourceByIdent(HardResourceIdent);
        }

        public ResourceStaticData GetExperienceResourceData()
        {
            return GameManager.instance.Static.GetResourceByIdent(ExperienceResourceIdent);
        }

        public ChestStaticData GetRetentionChestData()
        {
            return GameManager.instance.Static.GetChestByIdent(RetentionChestIdent);
        }

        public ChestStaticData GetAllCarsChestData()
        {
            return GameManager.instance.Static.GetChestByIdent(AllCarsChestIdent);
        }

        public WeaponStaticData GetBaseSpeedUpData()
        {
            return GameManager.instance.Static.GetWeaponByIdent(BaseSpeedUpIdent);
        }

        /// <summary>
        /// True when there is no renderer to test, when effects outside the viewport are allowed,
        /// or when the renderer is visible. The ! uses Unity's object truth test, so a destroyed
        /// renderer also counts as missing.
        /// </summary>
        public bool CanShowEffect(Renderer renderer)
        {
            return !renderer || ShowEffectsOutsideViewport || renderer.isVisible;
        }

        /// <summary>
        /// Returns the 1-based level, decided by the first threshold that exceeds experience. With
        /// Levels {100, 300}: 50 gives 1, 100 gives 2, 299 gives 2, and 300 or more gives 3, one
        /// past the array length.
        /// </summary>
        public int GetLevelByExperience(int experience)
        {
            int levelsCount = Levels.Length;
            for (int i = 0; i < levelsCount; i++)
            {
                int exp = Levels[i];
                if (experience < exp)
                {
                    return i + 1;
                }
            }

            return levelsCount + 1;
        }

        /// <summary>
        /// Valid only for levels 1 to Levels.Length. The top level, Levels.Length + 1, indexes past
        /// the array and throws.
        /// </summary>
        public int GetNextLevelExperience(int level)
        {
            return Levels[level - 1];
        }
    }
}
