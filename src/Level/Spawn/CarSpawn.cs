/*
 * Registers this game object with the current level's car spawn manager while it is enabled, and
 * draws its meshes as wireframe gizmos in the spawn's color.
 */
using ru.alvivex.multiplayer_cars.Managers;
using System.Linq;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Spawn
{
	public class CarSpawn : MonoBehaviour
	{
		public Color color;

		void OnEnable()
		{
			// If no level is current, the spawn is neither added nor removed.
			if (GameManager.instance.CurrentLevel)
				GameManager.instance.CurrentLevel.LevelCarSpawnsManager.Add(gameObject);
		}

		void OnDisable()
		{
			if (GameManager.instance.CurrentLevel)
				GameManager.instance.CurrentLevel.LevelCarSpawnsManager.Remove(gameObject);
		}

		void OnDrawGizmos()
		{
			if (isActiveAndEnabled)
			{
				Gizmos.color = color;
			
				// Each mesh is drawn at its own position, but with this spawn's rotation and
				// scale.
				foreach (var meshFilter in GetComponents<MeshFilter>().Concat(GetComponentsInChildren<MeshFilter>()).ToArray())
					Gizmos.DrawWireMesh(meshFilter.sharedMesh, meshFilter.gameObject.transform.position, gameObject.transform.rotation, transform.lossyScale);
			}
		}
	}
}
