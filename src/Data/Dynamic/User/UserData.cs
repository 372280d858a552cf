using System;
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.Data.Static.Car;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Data.Dynamic.User
{
    /// <summary>
    /// The player's profile. Cars and resources are items; soft money, hard money and experience
    /// are the amounts of the resources that GameParams names. Every change raises
    /// UserDataChangedEvent.
    /// </summary>
    [Serializable]
    public class UserData
    {
        public readonly UnityEvent UserDataChangedEvent = new UnityEvent();

        public UserStatisticsData Statistics = new UserStatisticsData();

        [SerializeField] private string _name;
        [SerializeField] private string _currentCarIdent;
        [SerializeField] private List<UserItemData> _items = new List<UserItemData>();

        /// <summary>
        /// Null until the player types a name; a car with no name shows a random nick.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                UserDataChangedEvent.Invoke();
            }
        }

        public string CurrentCarIdent
        {
            get { return _currentCarIdent; }
            set
            {
                _currentCarIdent = value;
                UserDataChangedEvent.Invoke();
            }
        }

        public CarStaticData CurrentCar => GameManager.instance.Static.GetCarByIdent(_currentCarIdent);

        public int SoftMoney
        {
            get { return GetItemAmount(ChestPartItemType.Resource, GameManager.instance.Static.GameParams.SoftResourceIdent); }
            set { AddItemAmount(ChestPartItemType.Resource, GameManager.instance.Static.GameParams.SoftResourceIdent, value - SoftMoney); }
        }

        public int HardMoney => GetItemAmount(ChestPartItemType.Resource, GameManager.instance.Static.GameParams.HardResourceIdent);

        public int Experience => GetItemAmount(ChestPartItemType.Resource, GameManager.instance.Static.GameParams.ExperienceResourceIdent);

        public int Level => GameManager.instance.Static.GameParams.GetLevelByExperience(Experience);

        public bool HasItem(ChestPartItemType type, string ident)
        {
            return GetItemAmount(type, ident) > 0;
        }

        public bool HasItems(List<UserItemData> items)
        {
            return NeedItems(items).Count == 0;
        }

        /// <summary>
        /// What is still missing to pay the items: each one the user has too little of, with the
        /// amount lacking. Social items are paid through the store, so they are never missing.
        /// </summary>
        public List<UserItemData> NeedItems(List<UserItemData> items)
        {
            List<UserItemData> result = new List<UserItemData>();
            foreach (UserItemData item in items)
            {
                int missing = item.Amount - GetItemAmount(item.Type, item.Ident);
                if (item.Type != ChestPartItemType.Social && missing > 0)
                {
                    result.Add(new UserItemData { Type = item.Type, Ident = item.Ident, Amount = missing });
                }
            }

            return result;
        }

        public void AddItems(List<UserItemData> items)
        {
            foreach (UserItemData item in items)
            {
                ChangeItemAmount(item.Type, item.Ident, item.Amount);
            }

            UserDataChangedEvent.Invoke();
        }

        /// <summary>
        /// Social items are paid through the store and are not taken from the user.
        /// </summary>
        public void RemoveItems(List<UserItemData> items)
        {
            foreach (UserItemData item in items)
            {
                if (item.Type != ChestPartItemType.Social)
                {
                    ChangeItemAmount(item.Type, item.Ident, -item.Amount);
                }
            }

            UserDataChangedEvent.Invoke();
        }

        public void AddItemAmount(ChestPartItemType type, string ident, int amount)
        {
            ChangeItemAmount(type, ident, amount);
            UserDataChangedEvent.Invoke();
        }

        public int GetCarsCount()
        {
            return _items.FindAll(item => item.Type == ChestPartItemType.Car && item.Amount > 0).Count;
        }

        private int GetItemAmount(ChestPartItemType type, string ident)
        {
            UserItemData item = _items.Find(i => i.Type == type && i.Ident == ident);
            return item == null ? 0 : item.Amount;
        }

        private void ChangeItemAmount(ChestPartItemType type, string ident, int amount)
        {
            UserItemData item = _items.Find(i => i.Type == type && i.Ident == ident);
            if (item == null)
            {
                item = new UserItemData { Type = type, Ident = ident };
                _items.Add(item);
            }

            item.Amount += amount;
        }
    }
}
