/*
 * Manages the weapons a car carries. AddWeapon appends weapon data to a list, and
 * UpdateCurrentWeapon looks only at the last entry. A non-wearable entry is spawned, fired once
 * and dropped from the list. A wearable entry becomes the current weapon if none is held, and
 * otherwise waits in the list. The current weapon is instantiated under the mount transform that
 * Init maps for its position, so Init (run from Start) must come before any weapon is created.
 * When the current weapon raises EmptyEvent, it is cleared and the last waiting entry is taken up.
 */
using System.Collections.Generic;
using DG.Tweening;
using ru.alvivex.multiplayer_cars.Data.Static;
using ru.alvivex.multiplayer_cars.Level.Weapons;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.Events;
using static ru.alvivex.multiplayer_cars.Data.Static.WeaponStaticData;
using WeaponPositions = System.Collections.Generic.Dictionary<ru.alvivex.multiplayer_cars.Level.Cars.WeaponPosition, UnityEngine.Transform>;

namespace ru.alvivex.multiplayer_cars.Level.Cars {
    public class WeaponChangedEvent : UnityEvent<WeaponStaticData> { }
    public class FireEvent : UnityEvent { }
    public class BattleCar : PunBehaviour {
        /// <summary>
        /// One mount transform per WeaponPosition value, filled by Init; CreateWeapon reads it by
        /// key.
        /// </summary>
        private WeaponPositions _weaponPositions;
        /// <summary>
        /// Weapons not yet in use. A wearable entry stays here while another weapon is current.
        /// </summary>
        private readonly List<WeaponStaticData> _weapons = new List<WeaponStaticData>();
        private GameObject _currentWeapon;
        private WeaponStaticData _currentWeaponData;
        public readonly WeaponChangedEvent OnWeaponChanged = new WeaponChangedEvent();
        public readonly FireEvent OnFire = new FireEvent();

        public WeaponStaticData CurrentWeaponData {
            get { return _currentWeaponData; }
            // Assigning a different value destroys the old weapon object, spawns one for the new
            // data (none for null) and raises OnWeaponChanged, with null when the weapon runs out.
            // Assigning the same value does nothing.
            private set {
                if (_currentWeaponData != value)
                {
                    ClearWeapon();
                    _currentWeaponData = value;
                    _currentWeapon = CreateWeapon(_currentWeaponData);
                    OnWeaponChanged.Invoke(_currentWeaponData);
                }
            }
        }

        private void Start() {
            Init();
        }

        public void Init() {
            _weaponPositions = new WeaponPositions();

            foreach (WeaponPosition weaponPosition in System.Enum.GetValues(typeof(WeaponPosition)))
            {
                // Each mount is looked up by a child path equal to the enum value's name.
                _weaponPositions[weaponPosition] = gameObject.transform.FindDescendentTransformByPath(weaponPosition.ToString());
            }
        }

        public bool CanFire {
            // Relies on _currentWeapon being set whenever _currentWeaponData is, which the
            // CurrentWeaponData setter keeps.
            get { return _currentWeaponData != null && !_currentWeapon.GetComponent<BaseWeapon>().IsFiring; }
        }

        public void AddWeapon(WeaponStaticData weaponStaticData) {
            _weapons.Add(weaponStaticData);
            UpdateCurrentWeapon();
        }

        private void UpdateCurrentWeapon() {
            var weaponStaticData = _weapons.Count > 0 ? _weapons[_weapons.Count - 1] : null;
            if (weaponStaticData != null)
            {
                if(!weaponStaticData.Wearable)
                {
                    // This instance is fired with no delay, but it is not stored, subscribed to
                    // EmptyEvent or scaled in.
                    CreateWeapon(weaponStaticData).GetComponent<BaseWeapon>().Fire(0);
                    _weapons.Remove(weaponStaticData);
                }
                else
                {
                    if(CurrentWeaponData == null)
                    {
                        CurrentWeaponData = weaponStaticData;
                        _weapons.Remove(weaponStaticData);
                    }
                }
            }
        }

        private void ClearWeapon() {
            if (_currentWeapon != null)
            {
                // Unsubscribing before Destroy keeps the removed weapon from calling
                // OnWeaponEmpty.
                _currentWeapon.GetComponent<BaseWeapon>().EmptyEvent -= OnWeaponEmpty;
                Destroy(_currentWeapon);
                _currentWeapon = null;
            }
        }

        private GameObject CreateWeapon(WeaponStaticData weaponStaticData) {
            GameObject weapon = null;
            if (weaponStaticData != null)
            {
                var weaponRoot = _weaponPositions[weaponStaticData.Position];
                weapon = Instantiate(weaponStaticData.Prefab, weaponRoot.transform);
                weapon.GetComponent<BaseWeapon>().WeaponStaticData = weaponStaticData;
                weapon.GetComponent<BaseWeapon>().Owner = gameObject;
                if (weaponStaticData.Wearable)
                {
                    weapon.GetComponent<BaseWeapon>().EmptyEvent += OnWeaponEmpty;
                    // Wearable weapons grow from zero to full scale over 0.25 seconds with
                    // DOTween.
                    weapon.transform.localScale = Vector3.zero;
                    weapon.transform.DOScale(Vector3.one, .25f);
                }
            }
            return weapon;
        }

        public void Fire(float startDeltaTime = 0) {
            if(CanFire)
            {
                var weapon = _currentWeapon.GetComponent<BaseWeapon>();
                weapon.Fire(startDeltaTime);
                OnFire.Invoke();
            }
        }

        private void OnWeaponEmpty() {
            // Setting null destroys the spent weapon first, so UpdateCurrentWeapon finds no
            // current weapon and can install the last waiting wearable.
            CurrentWeaponData = null;
            UpdateCurrentWeapon();
        }
    }
}
