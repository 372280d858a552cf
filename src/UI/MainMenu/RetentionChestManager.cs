/*
 * Drives the retention chest on the main menu. The chest shows either a collect prompt or a
 * countdown, and the countdown is refreshed every second while the chest is locked. Coin
 * animations play around the reward. InitCurrentReward freezes the soft-money counter, then
 * ShowChestReward counts coins up while the reward menu is shown. Hiding clears the coins,
 * restarts the counter for the clearing time, and shows the rate prompt before the base hide runs.
 * Start adds the coins component before base.Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using ru.alvivex.multiplayer_cars.Constants;
using ru.alvivex.multiplayer_cars.Data.Dynamic.User;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.UI.MainMenu
{
    public class RetentionChestManager : BaseChestMainMenuManager
    {
        private MainMenuCoinsManager _coinsManager;
        private Coroutine _updateChestCoroutine;

        protected override string GetChestIdent()
        {
            return "RetentionChest";
        }

        protected override ChestStaticData GetChestStaticData()
        {
            return GameManager.instance.Static.GameParams.GetRetentionChestData();
        }

        protected override string[] GetChestMenuIdents()
        {
            return new[] { "OpenRetentionChest", "RewardRetentionChest" };
        }

        private void Start()
        {
            _coinsManager = gameObject.AddComponent<MainMenuCoinsManager>();

            base.Start();
        }

        /// <summary>
        /// Stops the countdown and detaches InitChest from chest updates, so a disabled menu is
        /// neither ticked nor refreshed.
        /// </summary>
        private void OnDisable()
        {
            ClearUpdateChestCoroutine();
            GameManager.instance.ChestsManager.onUpdated.RemoveListener(InitChest);
        }

        protected override void InitChestInternal(bool chestEnabled)
        {
            // The label sits at Popup.Panel.Text under the child named by GetChestIdent, so
            // renaming either object breaks this lookup.
            var chestLabel = GameObjectUtils.FindDescendentTransformByPath(GameObjectUtils.FindDescendentTransformByPath(transform, GetChestIdent()).gameObject.transform, "Popup.Panel.Text").gameObject;
            var chestData = GetChestStaticData();

            if (chestEnabled)
            {
                chestLabel.GetComponent<TextMeshProUGUI>().text = chestData.Name + "!<br> " + LocalizationManager.GetTranslation("Click_to_collect");
                // Once the chest can be collected the text no longer changes, so the per-second
                // refresh stops.
                ClearUpdateChestCoroutine();
            }
            else
            {
                var userData = GameManager.instance.Dynamic.God;
                var time = GameManager.instance.ChestsManager.GetChestRemainTime(chestData, userData);
                chestLabel.GetComponent<TextMeshProUGUI>().text = chestData.Name + "<br>" + LocalizationManager.GetTranslation("Through_time").Replace("%time%", TimeUtils.format(time));

                // Starts the countdown refresh; repeated calls while locked reuse the coroutine
                // that is already running.
                StartUpdateChestCoroutine();               
            }
        }

        protected override void HideChest()
        {
            _coinsManager.ClearCoins(OnStartClearCoins, OnHideChestComplete);
        }

        protected void OnHideChestComplete()
        {
            PaperPlaneTools.RateBox.Instance.Show();

            base.HideChest();
        }

        protected override void InitCurrentReward()
        {
            // Freezing the soft-money display here keeps the balance from changing before the coin
            // animation plays; OnStartClearCoins restarts it.
            GetComponent<MainMenuManager>().StopUpdateSoftMoney();

            base.InitCurrentReward();
        }

        protected override void ShowChestReward(List<UserItemData> reward, Action callback)
        {
            // The coin count is the first reward item's amount. Any other items are ignored, and
            // an empty list makes First throw.
            var coinsCount = reward.First().Amount;
            
            _coinsManager.AddCoins(coinsCount, OnAddCoinsStart, OnAddCoin, callback);
        }

        private void OnAddCoinsStart()
        {
            ShowSomeMenu("RewardRetentionChestMenu", true);
        }

        private void OnAddCoin(int index)
        {
            // The +000 format pads to three digits with a leading plus, e.g. 7 becomes +007 and
            // 1234 stays +1234.
            GameObjectUtils.FindDescendentTransformByPathOnRootTransform("CoinsCountField").gameObject.GetComponent<TextMeshProUGUI>().text = index.ToString("+000");
        }

        private IEnumerator UpdateChest()
        {
            while (true)
            {
                yield return new WaitForSeconds(1.0f);

                InitChest();
            }
        }

        /// <summary>
        /// clearCoinsTime from the coins manager becomes the soft-money counter's update time, and
        /// the reward menu is hidden as clearing starts.
        /// </summary>
        private void OnStartClearCoins(float clearCoinsTime)
        {
            GetComponent<MainMenuManager>().StartUpdateSoftMoney(clearCoinsTime);
            ShowSomeMenu("RewardRetentionChestMenu", false);
        }

        /// <summary>
        /// Runs on every locked refresh, so the null check keeps a single coroutine instead of
        /// starting another on each call.
        /// </summary>
        private void StartUpdateChestCoroutine()
        {
            if (_updateChestCoroutine == null)
            {
                _updateChestCoroutine = StartCoroutine(UpdateChest());
            }
        }

        /// <summary>
        /// Nulling the handle lets StartUpdateChestCoroutine start a fresh loop later.
        /// </summary>
        private void ClearUpdateChestCoroutine()
        {
            if (_updateChestCoroutine != null)
            {
                StopCoroutine(_updateChestCoroutine);

                _updateChestCoroutine = null;
            }
        }
    }
}
