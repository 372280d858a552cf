/*
 * Configuration entry for the base car, whose assets resolve under the BaseCars subfolder.
 */
using System;

namespace ru.alvivex.multiplayer_cars.Data.Static.Car
{
    [Serializable]
    public class BaseCarStaticData : BaseStaticData
    {
        protected override string GetPrefabSubFolderName()
        {
            return "BaseCars";
        }
    }
}
