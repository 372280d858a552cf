/*
 * Base for configuration entries keyed by Ident. Each subclass supplies a subfolder name, and the
 * localization keys, prefab path and icon path are built from that subfolder plus Ident.
 */
using System;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Data.Static
{
    [Serializable]
    public abstract class BaseStaticData
    {
        [Header("Base")] public string Ident;

        public string Name => I2.Loc.LocalizationManager.GetTranslation(GetPrefabSubFolderName() + "/" + Ident + "/Name");
        public string Description => I2.Loc.LocalizationManager.GetTranslation(GetPrefabSubFolderName() + "/" + Ident + "/Description");
        
        /// <summary>
        /// Loads through Resources on every access, so callers should keep the result when they
        /// need it repeatedly; a missing asset yields null.
        /// </summary>
        public GameObject Prefab => Resources.Load<GameObject>(Path);

        public virtual string Path => "Prefabs/" + GetPrefabSubFolderName() + "/" + Ident;
        public Sprite Icon => Resources.Load<Sprite>("Icons/" + GetPrefabSubFolderName() + "/" + Ident);

        protected abstract string GetPrefabSubFolderName();
    }
}
