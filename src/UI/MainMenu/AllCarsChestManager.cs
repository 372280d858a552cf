/*
 * Fills in the shared chest base class's hooks for the all-cars chest. These hooks cover its
 * ident, static data, price text, reward display and opening animation. Only the first reward item
 * is used, and it is looked up as a car ident. That car's unlock is shown, and its rarity selects
 * the animation clip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ru.alvivex.multiplayer_cars.Data.Dynamic.User;
using ru.alvivex.multiplayer_cars.Data.Static.Car;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.UI.MainMenu
{
  public class AllCarsChestManager : BaseChestMainMenuManager
  {
    protected override string GetChestIdent()
    {
      return "AllCarsChest";
    }

    protected override ChestStaticData GetChestStaticData()
    {
      return GameManager.instance.Static.GameParams.GetAllCarsChestData();
    }

    protected override string[] GetChestMenuIdents()
    {
      return new []{ "OpenAllCarsChest" };
    }

    protected override void ShowChestReward(List<UserItemData> reward, Action onComplete)
    {
      // onComplete runs before the unlock is shown, so the caller carries on at once. An empty
      // reward list shows nothing.
      onComplete();
      CarsManager carsManager = GetComponent<CarsManager>();
      UserItemData item = reward.Count > 0 ? reward.First() : null;
      if (item != null) {
        CarStaticData carData = GameManager.instance.Static.GetCarByIdent(item.Ident);
        carsManager.ShowCarUnlock(carData);
      }
    }

    protected override void InitChestInternal(bool chestEnabled)
    {
      // Only the first price entry is shown, after the chest name and a line break.
      GameObject price = GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, GetChestIdent() + ".Popup.Panel.Text").gameObject;
      var item = GetChestStaticData().Price.First();
      var data = GameManager.instance.Static.GetResourceByIdent(item.Ident);
      price.GetComponent<TMPro.TextMeshProUGUI>().text =
        GetChestStaticData().Name
        + "<br>" + I2.Loc.LocalizationManager.GetTranslation("Price")
        + item.StringAmount + data.Name;
    }

    protected override string GetAnimationClipName(Animation animation)
    {
      UserItemData item = CurrentReward.Count > 0 ? CurrentReward.First() : null;
      int clipIndex = 0;
      if (item != null) {
        CarStaticData carData = GameManager.instance.Static.GetCarByIdent(item.Ident);
        if (carData != null) {
          // Clip index comes from rarity, for example Common gives 2 and Legendary gives 3. An
          // empty reward, an unknown car or an unlisted rarity keeps index 0, the same clip as
          // Rare.
          switch (carData.RarityType) {
          case RarityType.Common:
            clipIndex = 2;
            break;
          case RarityType.Rare:
            clipIndex = 0;
            break;
          case RarityType.Epic:
            clipIndex = 1;
            break;
          case RarityType.Legendary:
            clipIndex = 3;
            break;
          }
        }
      }
      return AnimationUtils.GetAnimationNameByIndex(animation, clipIndex);
    }
  }
}
