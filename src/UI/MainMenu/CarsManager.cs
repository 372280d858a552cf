/*
 * Runs the car selection section of the main menu: a carousel showing one car model at a time,
 * with buttons to browse, select, unlock or tune. Start caches scene objects by path, wires the
 * buttons and places the user's current car before closing the section. Browsing clones the
 * BaseCarContainer template at a side anchor, slides it to the centre and slides the old container
 * out the other way, destroying it. _currentCar and _currentCarContainer track the car last
 * placed, and the lock panel, select panel and arrows are derived from it and the user's owned
 * cars.
 */
using DG.Tweening;
using I2.Loc;
using ru.alvivex.multiplayer_cars.Data.Dynamic.User;
using ru.alvivex.multiplayer_cars.Data.Static.Car;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.multiplayer_cars.UI.MainMenu
{
    public class CarsManager : BaseMainMenuManager
    {
        /// <summary>
        /// Found in Start; UpdateButtons toggles the panels and arrow buttons from the displayed
        /// car.
        /// </summary>
        private GameObject _selectPanel;
        private GameObject _lockPanel;
        private GameObject _scrollPanel;

        private GameObject _prevCarButton;
        private GameObject _nextCarButton;
        private GameObject _selectButton;
        private GameObject _tuningButton;
        private GameObject _unlockButton;
        private GameObject _closeButton;
        private GameObject _carsContainer;

        /// <summary>
        /// World positions of the three anchors under CarsContainer, read once in Start; a
        /// container is placed at offset -1 (Prev), 0 (Current) or +1 (Next).
        /// </summary>
        private Vector3 _prevCarPosition;
        private Vector3 _currentCarPosition;
        private Vector3 _nextCarPosition;

        /// <summary>
        /// ShowCar reads both before replacing them, so they must already be set, as Start does
        /// through BaseShowCar, before any browsing.
        /// </summary>
        private CarStaticData _currentCar;
        private GameObject _currentCarContainer;

        private TextMeshProUGUI _carsCountText;

        /// <summary>
        /// Scale tween from the latest Show or Hide, killed before the next one starts.
        /// </summary>
        private Tweener _showHideTween;

        void Start()
        {
            _carsContainer = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("CarsContainer").gameObject;
            
            _prevCarPosition = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsContainer.PrevCarPosition").position;
            _currentCarPosition = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsContainer.CurrentCarPosition").position;
            _nextCarPosition = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsContainer.NextCarPosition").position;

            _scrollPanel = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsMenu.ScrollPanel").gameObject;
            _selectPanel = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsMenu.SelectPanel").gameObject;
            _lockPanel = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsMenu.LockPanel").gameObject;

            _prevCarButton = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsMenu.PrevCarButton").gameObject;
            _prevCarButton.GetComponent<Button>().onClick.AddListener(showPrevCar);

            _nextCarButton = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsMenu.NextCarButton").gameObject;
            _nextCarButton.GetComponent<Button>().onClick.AddListener(showNextCar);

            _unlockButton = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsMenu.UnlockButton").gameObject;
            _unlockButton.GetComponent<Button>().onClick.AddListener(UnlockCar);

            _selectButton = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsMenu.SelectButton").gameObject;
            _selectButton.GetComponent<Button>().onClick.AddListener(SelectCar);

            _tuningButton = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsMenu.TuningButton").gameObject;
            _tuningButton.GetComponent<Button>().onClick.AddListener(TuningCar);
            
            _closeButton = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsMenu.CloseButton").gameObject;
            _closeButton.GetComponent<Button>().onClick.AddListener(ShowGodCarAndClose);

            _carsCountText = GameObjectUtils
                .FindDescendentTransformByPathOnRootTransform("CarsMenu.CarsCountPanel.CarsCount").GetComponent<TextMeshProUGUI>();
            
            // Places the user's current car straight at the centre with no slide; Close then hides
            // the menu and lowers the camera until Open is called.
            UpdateCarsCount();
            UserData userData = GameManager.instance.Dynamic.God;

            CarStaticData currentCar = GameManager.instance.Static.GetCarByIdent(userData.CurrentCarIdent);

            BaseShowCar(currentCar, 0);

            Close();
        }

        /// <summary>
        /// Returns the carousel to the user's current car and hands over to the AllCarsChestManager
        /// on this same GameObject.
        /// </summary>
        void UnlockCar()
        {
            ShowGodCarAndClose();
            GetComponent<AllCarsChestManager>().Open();
        }

        void ShowGodCar()
        {
            UserData userData = GameManager.instance.Dynamic.God;

            // Reference comparison: no slide when the displayed car is already the user's current
            // one.
            if (userData.CurrentCar != _currentCar)
            {
                ShowCar(userData.CurrentCar);
            }
        }

        void ShowGodCarAndClose()
        {
            ShowGodCar();
            Close();
        }

        /// <summary>
        /// Reachable only through the select panel, which UpdateButtons shows only for owned cars.
        /// </summary>
        void SelectCar()
        {
            GameManager.instance.Dynamic.God.CurrentCarIdent = _currentCar.Ident;
            Close();
        }

        void TuningCar()
        {
            var window = GameManager.instance.Ui.OpenWindow(typeof(WarningWindow)).GetComponent<BaseInfoWindow>();
            window.DescriptionText = LocalizationManager.GetTranslation("Tuning_maintence");
        }

        /// <summary>
        /// Open runs first and its Show refreshes the buttons; ShowCar then plays the unlock and
        /// hides the scroll panel.
        /// </summary>
        public void ShowCarUnlock(CarStaticData carStaticData)
        {
            Open();
            ShowCar(carStaticData, true);
        }
        
        /// <summary>
        /// Direction follows catalogue index: a higher index sends the old container to Next and
        /// brings the new one from Prev; a lower or equal index does the reverse. Example: from
        /// index 2 to 5, the old car slides to Next and is destroyed after one second, while car 5
        /// appears at Prev and slides to the centre.
        /// </summary>
        void ShowCar(CarStaticData carStaticData, bool showUnlock = false)
        {
            Debug.Log(carStaticData.Ident + " -> " + _currentCar.Ident);
            int newCarIndex = GameManager.instance.Static.GetCarIndex(carStaticData);
            int currentCarIndex = GameManager.instance.Static.GetCarIndex(_currentCar);
            moveCarContainer(_currentCarContainer,
                newCarIndex > currentCarIndex ? 1 : -1);

            BaseShowCar(carStaticData, newCarIndex > currentCarIndex ? -1 : 1, showUnlock);

            // BaseShowCar has replaced _currentCarContainer, so this slides the new container to
            // the centre.
            moveCarContainer(_currentCarContainer, 0);
        }

        /// <summary>
        /// Every call clones the template, so the caller must move the previous container away to
        /// have it destroyed.
        /// </summary>
        void BaseShowCar(CarStaticData carStaticData, int offset = 0, bool showUnlock = false)
        {
            var content = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("CarsContainer").gameObject;
            var carContainerCopy =
                Instantiate(
                    GameObjectUtils.FindDescendentTransformByPathOnRootTransform("CarsContainer.BaseCarContainer")
                        .gameObject,
                    content.transform);
            carContainerCopy.SetActive(true);
            
            Vector3 targetPosition = _currentCarPosition;
            if (offset == -1)
            {
                targetPosition = _prevCarPosition;
            } else if (offset == 1)
            {
                targetPosition = _nextCarPosition;
            }

            carContainerCopy.transform.position = targetPosition;

            // showUnlock forces the locked look even for an owned car, so the unlock animation
            // starts from the locked state.
            bool isLocked = !GameManager.instance.Dynamic.God.HasItem(ChestPartItemType.Car,
                                carStaticData.Ident) || showUnlock;

            var carContainer = GameObjectUtils
                .FindDescendentTransformByPath(carContainerCopy.transform, "CarContainer").gameObject;
            Instantiate(carStaticData.Prefab, carContainer.transform);
            _currentCar = carStaticData;
            _currentCarContainer = carContainerCopy;

            UnlockCarManager unlockCarManager = _currentCarContainer.GetComponent<UnlockCarManager>();
            unlockCarManager.ShowLock(isLocked, _currentCar.RarityType);
            if (showUnlock)
            {
                unlockCarManager.Play();
            }
            // During an unlock the scroll panel stays hidden.
            UpdateButtons(!showUnlock);
        }

        void UpdateButtons(bool showScroll = true)
        {
            // Panels follow real ownership, not showUnlock, so the select panel shows after a car
            // has been unlocked.
            bool isUnlocked =
                GameManager.instance.Dynamic.God.HasItem(ChestPartItemType.Car,
                    _currentCar.Ident);
            
            bool isLocked = !isUnlocked;
            _lockPanel.SetActive(isLocked);
            _selectPanel.SetActive(isUnlocked);
            
            if (showScroll)
            {
                _scrollPanel.SetActive(true);
                // An arrow appears only when the neighbour lookup returns a car, so no arrow is
                // offered where the catalogue lookup finds nothing.
                var prevCar = GameManager.instance.Static.GetCarByIdentAndOffset(_currentCar.Ident, -1);
                _prevCarButton.SetActive(prevCar != null);

                var nextCar = GameManager.instance.Static.GetCarByIdentAndOffset(_currentCar.Ident, +1);
                _nextCarButton.SetActive(nextCar != null);
            }
            else
            {
                _scrollPanel.SetActive(false);
            }
        }

        void moveCarContainer(GameObject carContainer, int offset)
        {
            var targetPosition = _currentCarPosition;
            if (offset == -1)
            {
                targetPosition = _prevCarPosition;
            } else if (offset == 1)
            {
                targetPosition = _nextCarPosition;
            }

            // The move takes one second; a container sent to a side anchor is destroyed when it
            // arrives, leaving only the centred one.
            var tween = carContainer.transform.DOMove(targetPosition, 1);
            if (offset != 0)
            {
                tween.OnComplete(() => Destroy(carContainer));
            }
        }

        void showNextCar()
        {
            CarStaticData nextCar = GameManager.instance.Static.GetCarByIdentAndOffset(_currentCar.Ident, +1);
            if (nextCar != null)
            {
                ShowCar(nextCar);
            }
        }

        void showPrevCar()
        {
            CarStaticData prevCar = GameManager.instance.Static.GetCarByIdentAndOffset(_currentCar.Ident, -1);
            if (prevCar != null)
            {
                ShowCar(prevCar);
            }
        }

        /// <summary>
        /// Owned cars over catalogue size, for example 3 owned out of 12 gives "3/12".
        /// </summary>
        void UpdateCarsCount()
        {
            _carsCountText.text = GameManager.instance.Dynamic.God.GetCarsCount().ToString() + "/" +
                                  GameManager.instance.Static.CarsStatic.Length.ToString();
        }

        protected override string GetCameraIdent()
        {
            return "Cars";
        }

        protected override string GetMenuIdent()
        {
            return "Cars";
        }

        /// <summary>
        /// Show can run before Start has cached _carsContainer, and Unity's null check skips it
        /// then. Buttons and count are refreshed because ownership may have changed while the
        /// section was closed.
        /// </summary>
        public override void Show()
        {
            if (_carsContainer)
            {
                clearShowHideTween();

                _showHideTween = _carsContainer.transform.DOScale(1, 0.5f);
                UpdateButtons();
                UpdateCarsCount();
            }
        }
        
        public override void Hide()
        {
            if (_carsContainer)
            {
                clearShowHideTween();
                // Shrinks only to 0.1, not to zero as the chest does.
                _showHideTween = _carsContainer.transform.DOScale(0.1f, 0.5f);
            }
        }

        /// <summary>
        /// Pausing and killing leaves the scale where it stopped, so the next tween starts from the
        /// current size.
        /// </summary>
        private void clearShowHideTween()
        {
            if (_showHideTween != null)
            {
                _showHideTween.Pause();
                _showHideTween.Kill();
                _showHideTween = null;
            }
        }
    }
}
