/*
 * Picks where and how a car spawns. Spawn objects are registered in a list, and one of them is
 * chosen at random. A random point inside the bounds of its child mesh is returned, and the
 * rotation for that point faces the world origin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Level
{
	public class LevelCarSpawnsManager : MonoBehaviour
	{
		private readonly List<GameObject> _spawns = new List<GameObject>();


		public Vector3 GetRandomPosition() {
			// If no spawn has been added, Random.Range(0, 0) gives 0 and the list lookup throws,
			// so at least one spawn must be registered before the first call.
			GameObject spawn = _spawns[Random.Range(0, _spawns.Count)];
			MeshFilter mesh = spawn.GetComponentInChildren<MeshFilter>();
			Bounds bounds = mesh.mesh.bounds;
			// The spawn's world position, the mesh's local offset and a random point within the
			// mesh's own bounds are added together; no rotation or scale is applied to the bounds.
			Vector3 position = new Vector3(
				spawn.transform.position.x + mesh.transform.localPosition.x + Random.Range(bounds.min.x, bounds.max.x),
				spawn.transform.position.y + mesh.transform.localPosition.y + Random.Range(bounds.min.y, bounds.max.y),
				spawn.transform.position.z + mesh.transform.localPosition.z + Random.Range(bounds.min.z, bounds.max.z)
			);
			return position;
		}


		public Quaternion GetRotation(Vector3 position) {
			// Points from the given position toward the world origin, so a car placed at (10, 0,
			// 0) faces along (-10, 0, 0).
			return Quaternion.LookRotation(Vector3.zero - position);
		}


		public void Add(GameObject spawn) {
			_spawns.Add(spawn);
		}


		public void Remove(GameObject spawn) {
			_spawns.Remove(spawn);
		}
	}
}
