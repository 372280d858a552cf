/*
 * Runs one chest in the main-menu scene: a tappable chest body that, when the user can afford it,
 * opens a chest menu, grants the chest's reward and plays an opening animation before a subclass
 * displays the reward. While idle, tapping the body calls Open. Open rewires the body, once the
 * menu fade finishes, to OpenChest. OpenChest drops those hooks, grants the reward through the
 * chests manager and, after the animation, shows the reward and closes, which wires Open again.
 * While the chest cannot be opened, InitChest listens for chest and user data changes so the jump
 * animation and subclass view refresh once it becomes affordable.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using ru.alvivex.multiplayer_cars.Data.Dynamic.User;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.multiplayer_cars.UI.MainMenu
{
    public class BaseChestMainMenuManager : BaseMainMenuManager
    {
        /// <summary>
        /// Items returned by the chests manager for the chest just opened; OpenChest checks it and
        /// TakeChestReward passes it on after the animation, so overrides of InitCurrentReward must
        /// fill it.
        /// </summary>
        protected List<UserItemData> CurrentReward;
        /// <summary>
        /// Scale tween from the latest Show or Hide, kept so the next call can kill it before
        /// starting its own.
        /// </summary>
        private Tweener _showHideTween;

        /// <summary>
        /// A language change re-runs InitChest so subclass text is refreshed; the first Close puts
        /// the chest into its idle state with menus hidden and the body wired to Open.
        /// </summary>
        protected void Start()
        {
            LocalizationManager.OnLocalizeEvent += InitChest;
            Close();
        }

        /// <summary>
        /// Both the data listeners and the localization handler are removed so global events no
        /// longer call into this destroyed component.
        /// </summary>
        void OnDestroy()
        {
            RemoveListeners();
            LocalizationManager.OnLocalizeEvent -= InitChest;
        }

        /// <summary>
        /// Removing first means repeated InitChest calls while the chest stays unaffordable never
        /// stack duplicate subscriptions.
        /// </summary>
        void AddListeners()
        {
            RemoveListeners();
            GameManager.instance.ChestsManager.onUpdated.AddListener(InitChest);
            GameManager.instance.Dynamic.God.UserDataChangedEvent.AddListener(InitChest);
        }

        void RemoveListeners()
        {
            GameManager.instance.ChestsManager.onUpdated.RemoveListener(InitChest);
            GameManager.instance.Dynamic.God.UserDataChangedEvent.RemoveListener(InitChest);
        }

        /// <summary>
        /// Besides the base menu fade-out and camera switch, fades out every chest menu, reconnects
        /// the body tap to Open and re-evaluates whether the chest can be opened.
        /// </summary>
        public override void Close()
        {
            base.Close();
            foreach (string chestMenuIdent in GetChestMenuIdents())
            {
                ShowSomeMenu(chestMenuIdent + "Menu", false);
            }
            var chest = GameObjectUtils.FindDescendentTransformByPath(GameObjectUtils
                    .FindDescendentTransformByPath(gameObject.transform, GetChestIdent()).gameObject.transform, "Body")
                .gameObject;
            chest.GetComponent<ObjectButton>().onClick.AddListener(Open);
            InitChest();
        }

        /// <summary>
        /// Enabling the DOTweenVisualManager on Body.Container runs its configured tweens, the jump
        /// that signals the chest can be opened; disabling it stops them.
        /// </summary>
        protected void UpdateChestJumpAnimation(bool enabled)
        {
            GameObjectUtils
                .FindDescendentTransformByPath(gameObject.transform, GetChestIdent() + ".Body.Container")
                .gameObject.GetComponent<DOTweenVisualManager>().enabled = enabled;
        }

        /// <summary>
        /// Subclasses must override; the base throws. The name is both the chest object under this
        /// GameObject and part of the menu and camera names.
        /// </summary>
        protected virtual string GetChestIdent()
        {
            throw new NotImplementedException();
        }

        protected override string GetCameraIdent()
        {
            return GetChestIdent();
        }

        /// <summary>
        /// Affordable: jump on and stop listening. Not affordable: listen to chests-manager and
        /// user-data updates so this runs again, for example after the user gains currency.
        /// </summary>
        protected virtual void InitChest()
        {
            var userData = GameManager.instance.Dynamic.God;
            var chestStaticData = GetChestStaticData();
            bool canOpen = GameManager.instance.ChestsManager.CanOpenChest(chestStaticData, userData);
            UpdateChestJumpAnimation(canOpen);
            if (canOpen)
            {
                RemoveListeners();
            }
            else
            {
                AddListeners();
            }

            InitChestInternal(canOpen);
        }

        /// <summary>
        /// Hook for subclasses to update their view; chestEnabled is the CanOpenChest result.
        /// </summary>
        protected virtual void InitChestInternal(bool chestEnabled)
        {
            
        }

        public override void Open()
        {
            var userData = GameManager.instance.Dynamic.God;
            var chestStaticData = GetChestStaticData();

            // The first price entry picks the message: matching the soft resource ident gives
            // "Not_enough_soft", anything else "Not_enough_hard"; Yes opens the soft money shop in
            // both cases. A chest with an empty price list returns with no dialog.
            if (!GameManager.instance.ChestsManager.CanOpenChest(chestStaticData, userData))
            {
                if (chestStaticData.Price.Count > 0)
                {
                    string ident = "Not_enough_hard";
                    if (chestStaticData.Price[0].Ident == GameManager.instance.Static.GameParams.SoftResourceIdent)
                    {
                        ident = "Not_enough_soft";
                    }

                    var dialogWindow = GameManager.instance.Ui.OpenWindow(typeof(DialogWindow))
                        .GetComponent<DialogWindow>();
                    dialogWindow.DescriptionText = LocalizationManager.GetTranslation(ident);
                    dialogWindow.YesCallback = () =>
                    {
                        GameManager.instance.Ui.OpenWindow(typeof(Windows.Shop.SoftMoneyShopWindow));
                    };
                }
                return;
            }
            
            base.Open();

            var chestBody = GameObjectUtils
                .FindDescendentTransformByPath(gameObject.transform, GetChestIdent() + ".Body").gameObject;
            // Removed so a tap on the body while the open menu fades in does not re-enter Open.
            chestBody.GetComponent<ObjectButton>().onClick.RemoveListener(Open);

            var chestMenuIdent = "Open" + GetChestIdent() + "Menu";
            
            // OpenChest is connected to both the body and the reward button only after the fade
            // completes, so neither works while the menu is still appearing.
            ShowSomeMenu(chestMenuIdent, true, () =>
            {
                chestBody.GetComponent<ObjectButton>().onClick.AddListener(OpenChest);
                GameObjectUtils.FindDescendentTransformByPathOnRootTransform(chestMenuIdent + ".GetChestRewardButton")
                    .GetComponent<Button>().onClick.AddListener(OpenChest);
            });
        }

        void OpenChest()
        {
            var chestBody = GameObjectUtils
                .FindDescendentTransformByPath(gameObject.transform, GetChestIdent() + ".Body").gameObject;
            // Both hooks are dropped first so a second tap, or a tap on the other control, cannot
            // open the chest twice.
            chestBody.GetComponent<ObjectButton>().onClick.RemoveListener(OpenChest);

            GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("Open" + GetChestIdent() + "Menu" + ".GetChestRewardButton")
                .gameObject.GetComponent<Button>().onClick.RemoveListener(OpenChest);
            
            ShowSomeMenu("Open" + GetChestIdent() + "Menu", false);
            UpdateChestJumpAnimation(false);
            
            InitCurrentReward();
            // A null or empty reward skips the animation and goes straight to Close.
            if (CurrentReward != null && CurrentReward.Count > 0)
            {
                var animation = GameObjectUtils
                    .FindDescendentTransformByPath(chestBody.transform, "Container.Animation").gameObject
                    .GetComponent<Animation>();
                
                var animationClipName = GetAnimationClipName(animation);
                Debug.Log(animationClipName);

                animation.Play(animationClipName);
                // TakeChestReward runs only once the clip has finished playing.
                AnimationUtils.WaitForAnimationComplete(animation, TakeChestReward);
            }
            else
            {
                Close();
            }
        }
        
        protected virtual string GetAnimationClipName(Animation animation)
        {
            return AnimationUtils.GetRandomAnimationName(animation);
        }

        /// <summary>
        /// AddChestToUser grants the chest to the current user and returns the items received.
        /// </summary>
        protected virtual void InitCurrentReward()
        {
            CurrentReward =
                GameManager.instance.ChestsManager.AddChestToUser(GetChestStaticData(), GameManager.instance.Dynamic.God);
        }

        /// <summary>
        /// HideChest, and by default Close, runs only after the subclass reports that the reward
        /// display is done.
        /// </summary>
        public void TakeChestReward()
        {
            ShowChestReward(CurrentReward, () =>
            {
                HideChest();
            });
        }
        
        protected virtual void ShowChestReward(List<UserItemData> reward, Action onComplete)
        {
            throw new NotImplementedException();
        }
        
        protected virtual void HideChest()
        {
            Close();
        }

        protected virtual string[] GetChestMenuIdents()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The first chest menu ident doubles as the base menu, so base Open and Close fade
        /// "{ident}Menu" for it.
        /// </summary>
        protected override string GetMenuIdent()
        {
            return GetChestMenuIdents()[0];
        }

        protected virtual ChestStaticData GetChestStaticData()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Scales the chest container to full size over 0.5 s; Hide shrinks it to zero the same
        /// way.
        /// </summary>
        public override void Show()
        {
            var chestContainer = GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, GetChestIdent()).gameObject;
            ClearShowHideTween();

            _showHideTween = chestContainer.transform.DOScale(1, 0.5f);
        }
        
        public override void Hide()
        {
            var chestContainer = GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, GetChestIdent()).gameObject;
            ClearShowHideTween();

            _showHideTween = chestContainer.transform.DOScale(0, 0.5f);
        }
        
        /// <summary>
        /// Killing the old tween leaves the scale where it stopped, so the next tween starts from
        /// there instead of two tweens fighting.
        /// </summary>
        private void ClearShowHideTween()
        {
            if (_showHideTween != null)
            {
                _showHideTween.Kill();
                _showHideTween = null;
            }
        }
    }
}
