/*
 * Keeps a room filled up to the configured player limit with bot cars while this client is the
 * master, and turns cars into bots when the game goes offline. Start hooks the room connection,
 * offline-mode and car-removal events, and each of these leads to UpdateBots, MakeAllUsersBot or
 * RemoveAllBots, which adjust two shared counters. _expectedBotsCount is the number of bots wanted
 * and _currentBotsCount the number spawned or counted so far. AddBotsInternal spawns one bot per
 * second until the two match, and each new bot takes a car ident and a nickname that no car in the
 * level already uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.Data.Static.Car;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Utils;
using ru.alvivex.multiplayer_cars.Utils.Fake;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Level
{
    public class LevelBotsManager : MonoBehaviour
    {
        /// <summary>
        /// Bots spawned or adopted so far; the spawning coroutine raises it by one for each bot it
        /// creates.
        /// </summary>
        int _currentBotsCount = 0;
        /// <summary>
        /// Bots wanted; AddBots raises it, and the spawning coroutine keeps running until the
        /// current count reaches it.
        /// </summary>
        int _expectedBotsCount = 0;
        Coroutine _addBotsCoroutine;
        /// <summary>
        /// Lets UpdateBots notice that this client has just become master, so it can derive both
        /// counters again from the cars already in the level.
        /// </summary>
        bool _isMasterClientAtLastUpdate = false;

        void Start()
        {
            // If the room is already joined, bot setup runs now; otherwise it waits for the
            // RoomConnected event.
            if (GameManager.instance.GameServer.CurrentRoom != null)
            {
                OnRoomConnected();
            }
            else
            {
                GameManager.instance.GameServer.RoomConnected.AddListener(OnRoomConnected);
            }
            GameManager.instance.GameServer.OfflineModeChanged.AddListener(OnOfflineModeChanged);

            GameManager.instance.CurrentLevel.LevelCarsManager.CarRemovedEvent.AddListener(OnCarRemoved);
        }

        void OnDisable()
        {
            // Bots are destroyed and the counters zeroed while the manager is going away, before
            // its listeners are detached.
            RemoveAllBots();

            GameManager.instance.GameServer.RoomConnected.RemoveListener(OnRoomConnected);
            GameManager.instance.GameServer.OfflineModeChanged.RemoveListener(OnOfflineModeChanged);

            GameManager.instance.CurrentLevel.LevelCarsManager.CarRemovedEvent.RemoveListener(OnCarRemoved);
        }

        void OnDestroy()
        {

        }

        void OnRoomConnected()
        {
            UpdateBots();
        }

        void OnCarRemoved(GameObject car)
        {
            // Only a bot car lowers both counters, which leaves room for one more bot when
            // UpdateBots recomputes the gap below.
            if (car.GetComponent<BotCar>().Type != BotType.None)
            {
                _expectedBotsCount--;
                _currentBotsCount--;
            }

            UpdateBots();
        }

        void UpdateBots()
        {
            // Only the master client spawns bots; other clients just clear the flag, so that
            // gaining master later triggers a fresh count.
            if (GameManager.instance.GameServer.IsMaster)
            {
                int currentUsersCount = GameManager.instance.GameServer.CurrentRoomUsersCount;
                
                if (!_isMasterClientAtLastUpdate)
                {
                    _isMasterClientAtLastUpdate = true;
                    // On becoming master, cars beyond the user count are taken to be bots already
                    // present. Example: 5 cars and 3 users give 2, and both counters start at 2,
                    // so those bots are not spawned again.
                    _expectedBotsCount = Math.Max(0, GameManager.instance.CurrentLevel.LevelCarsManager.GetAllCars().Count - currentUsersCount);
                    _currentBotsCount = _expectedBotsCount;
                }

                int expectedBotsCount = _expectedBotsCount;
                int maxRoomPlayers = GameManager.instance.Static.GameParams.MaxRoomPlayers;
                // Free slots left after users and bots. Example: a limit of 8 with 3 users and 2
                // expected bots gives 3; a zero or negative result adds nothing.
                int neededAmountOfBots = maxRoomPlayers - currentUsersCount - expectedBotsCount;

                AddBots(neededAmountOfBots);
            }
            else
            {
                _isMasterClientAtLastUpdate = false;
            }
        }

        public void AddBot()
        {
            AddBots(1);
        }

        void AddBots(int count)
        {
            if (count <= 0)
            {
                return;
            }

            Debug.Log("Add " + count + " bots");

            // Raising the target and then restarting the coroutine makes a call during spawning
            // extend the running batch instead of starting a second parallel one.
            _expectedBotsCount += count;
            if (_addBotsCoroutine != null)
            {
                StopCoroutine(_addBotsCoroutine);
                _addBotsCoroutine = null;
            }
            _addBotsCoroutine = StartCoroutine(AddBotsInternal());
        }

        IEnumerator AddBotsInternal()
        {
            // One bot per pass, with a one-second pause after each, until the current count meets
            // the target.
            while (_currentBotsCount != _expectedBotsCount)
            {
                _currentBotsCount++;
                AddBotInternal();
                yield return new WaitForSeconds(1.0f);
            }

            yield return null;
        }

        void AddBotInternal()
        {
            BaseCarStaticData baseCar = GameManager.instance.Static.BaseCar;

            CarStaticData carStaticData = null;

            // Draws random cars until one has an ident that no car in the level uses, so each bot
            // differs from every car present; this relies on at least one ident still being free.
            while (carStaticData == null)
            {
                carStaticData = GameManager.instance.Static.GetRandomCar();

                foreach (GameObject carObject in GameManager.instance.CurrentLevel.LevelCarsManager.GetAllCars())
                {
                    CarData carData = carObject.GetComponent<CarData>();
                    if (carStaticData.Ident == carData.StaticIdent)
                    {
                        carStaticData = null;
                        break;
                    }
                }
            }

            string userName = null;

            // Same redraw for the nickname, checked against the user names of all cars in the
            // level.
            while (userName == null)
            {
                userName = FakeUserNicks.GetRandom();

                foreach (GameObject carObject in GameManager.instance.CurrentLevel.LevelCarsManager.GetAllCars())
                {
                    CarData carData = carObject.GetComponent<CarData>();
                    if (userName == carData.UserName)
                    {
                        userName = null;
                        break;
                    }
                }
            }

            // The rotation is looked up for the chosen spawn point, so both come from the same
            // place.
            Vector3 randomSpawnPosition = GameManager.instance.CurrentLevel.LevelCarSpawnsManager.GetRandomPosition();
            Quaternion randomSpawnRotation = GameManager.instance.CurrentLevel.LevelCarSpawnsManager.GetRotation(randomSpawnPosition);

            GameObject newBotCar = GameManager.instance.GameServer.InstantiateSceneObject(baseCar, randomSpawnPosition, randomSpawnRotation);
            // Setup is skipped when the server returns no object.
            if (newBotCar)
            {
                newBotCar.GetComponent<BotCar>().Type = BotType.Default;
                newBotCar.GetComponent<MoveableCar>().isAutoAccelerate = true;
                newBotCar.GetComponent<CarData>().StaticIdent = carStaticData.Ident;
                if (!String.IsNullOrEmpty(userName))
                {
                    newBotCar.GetComponent<CarData>().UserName = userName;
                } 
            }
        }

        void OnOfflineModeChanged()
        {
            // Only the switch into offline mode converts cars; leaving offline mode does nothing
            // here.
            if (GameManager.instance.GameServer.OfflineMode)
            {
                MakeAllUsersBot();
            }
        }

        void MakeAllUsersBot()
        {
            List<GameObject> cars = GameManager.instance.CurrentLevel.LevelCarsManager.GetAllCars();

            // Counters restart from zero and any pending spawning stops, because the counts are
            // rebuilt from the converted cars below.
            _currentBotsCount = 0;
            _expectedBotsCount = 0;

            if (_addBotsCoroutine != null)
            {
                StopCoroutine(_addBotsCoroutine);
                _addBotsCoroutine = null;
            }

            cars.ForEach((car) =>
            {
                CarData carData = car.GetComponent<CarData>();
                // Every car whose CarData is not marked IsGod becomes an auto-accelerating bot and
                // counts as both spawned and expected, so no extra bots are added for it.
                if (!carData.IsGod)
                {
                    BotCar botCar = car.GetComponent<BotCar>();
                    botCar.Type = BotType.Default;
                    MoveableCar moveableCar = car.GetComponent<MoveableCar>();
                    moveableCar.isAutoAccelerate = true;

                    _currentBotsCount++;
                    _expectedBotsCount++;
                }
            });
        }

        void RemoveAllBots()
        {
            GameManager.instance.CurrentLevel.LevelCarsManager.GetAllCars().ForEach((car) =>
            {
                CarData carData = car.GetComponent<CarData>();
                // Destroys only cars marked as bots that are not the IsGod car; afterwards the
                // counters and any pending spawning are cleared.
                if (!carData.IsGod && car.GetComponent<BotCar>().Type != BotType.None)
                {
                    Destroy(car);
                }
            });

            _currentBotsCount = 0;
            _expectedBotsCount = 0;

            if (_addBotsCoroutine != null)
            {
                StopCoroutine(_addBotsCoroutine);
                _addBotsCoroutine = null;
            }
        }
    }
}
