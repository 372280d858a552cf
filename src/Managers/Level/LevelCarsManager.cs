/*
 * Keeps the level's list of car objects and raises an added or removed event right after each
 * change. This lets the leaderboard, replay and level managers react to cars joining and leaving.
 * OnDestroy drops every listener on both events.
 */
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.Level.Cars;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Managers.Level
{
	public class LevelCarsManager : MonoBehaviour
	{
		public readonly LeveCarsManagerEvent CarAddedEvent = new LeveCarsManagerEvent();

		public readonly LeveCarsManagerEvent CarRemovedEvent = new LeveCarsManagerEvent();

		private readonly List<GameObject> _cars = new List<GameObject>();


		private void OnDestroy() {
			CarAddedEvent.RemoveAllListeners();
			CarRemovedEvent.RemoveAllListeners();
		}


		/// <summary>
		/// Returns the live list, not a copy, so a caller that sorts or edits it changes the
		/// manager's own order; the leaderboard sorts it in place.
		/// </summary>
		public List<GameObject> GetAllCars() {
			return _cars;
		}


		public GameObject GetGodCar() {
			// Returns the last car whose CarData has IsGod set, or null if there is none.
			return _cars.FindLast((car) => { return car.GetComponent<CarData>().IsGod; });
		}


		public void AddCar(GameObject car) {
			_cars.Add(car);
			CarAddedEvent.Invoke(car);
		}


		public void RemoveCar(GameObject car) {
			_cars.Remove(car);
			CarRemovedEvent.Invoke(car);
		}
	}


	public class LeveCarsManagerEvent : UnityEvent<GameObject>
	{
	}
}
