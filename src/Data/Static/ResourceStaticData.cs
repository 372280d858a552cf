/*
 * Configuration entry for a resource type, with its prefab, icon and text looked up under the
 * Resources subfolder.
 */
using System;

namespace ru.alvivex.multiplayer_cars.Data.Static
{
    [Serializable]
    public class ResourceStaticData : BaseStaticData
    {
        protected override string GetPrefabSubFolderName()
        {
            return "Resources";
        }
    }
}
