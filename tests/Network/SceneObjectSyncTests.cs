/*
 * Tests NetworkSpawnableObject on the master and on a non-master. The master creates the child
 * instance itself and sends OnInstanceCreated to others and to each player joining while it is
 * shown. A collision hides the instance and sends OnInstanceCollided. The non-master builds
 * nothing until those recorded messages are delivered to its own view.
 */
using ru.alvivex.multiplayer_cars.Level.Spawn;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Network
{
    /// <summary>
    /// A scene's NetworkSpawnableObject (a weapon box's spawn) on the master's machine and on
    /// another player's.
    /// </summary>
    public class SceneObjectSyncTests : Game
    {
        /// <summary>
        /// Builds a spawn around the Coins prefab with the given view id; the step lets the
        /// component start and, on the master, create its instance.
        /// </summary>
        private static GameObject Spawn(int viewId)
        {
            var spawn = new GameObject("WeaponBoxSpawn");
            spawn.AddComponent<NetworkSpawnableObject>().InstancePrefab = Resources.Load<GameObject>("Prefabs/Resources/Coins");
            spawn.GetPhotonView().viewID = viewId;
            Host.Step();
            return spawn;
        }

        /// <summary>
        /// Shown means exactly one child, and that child active.
        /// </summary>
        private static bool Shown(GameObject spawn) => spawn.transform.childCount == 1 && spawn.transform.GetChild(0).gameObject.activeSelf;

        [Fact]
        public void TheMasterMakesTheInstanceAndTellsOfItAndOfAHitTheOthersAndLateJoiners()
        {
            Start();
            Remote.EnterRoom();
            var late = new PhotonPlayer(false, 3, "late");
            var car = new GameObject("Car") { tag = "Car" };
            int sent = PhotonNetwork.Outbox.Count;

            var master = Spawn(1);
            Assert.True(Shown(master));
            var created = PhotonNetwork.Outbox[sent];
            Assert.Equal(("OnInstanceCreated", PhotonTargets.Others), (created.MethodName, created.Target));
            master.GetComponent<NetworkSpawnableObject>().OnPhotonPlayerConnected(late);
            Assert.Equal(("OnInstanceCreated", late), (PhotonNetwork.Outbox[sent + 1].MethodName, PhotonNetwork.Outbox[sent + 1].TargetPlayer));

            Host.Collide(car, master.transform.GetChild(0).gameObject, Vector3.forward);
            Assert.False(Shown(master));
            var hit = PhotonNetwork.Outbox[sent + 2];
            Assert.Equal(("OnInstanceCollided", PhotonTargets.Others), (hit.MethodName, hit.Target));
            master.GetComponent<NetworkSpawnableObject>().OnPhotonPlayerConnected(late);
            // Once the instance is hit, a joining player gets no message, so the outbox stays at
            // three new entries.
            Assert.Equal(sent + 3, PhotonNetwork.Outbox.Count);

            // Another player's machine, where this client is not the master.
            PhotonNetwork.offlineMode = false;
            var other = Spawn(2);
            Assert.Equal(0, other.transform.childCount);
            // The master's recorded messages are replayed onto the non-master's spawn, first
            // showing and then hiding its instance.
            PhotonNetwork.Deliver(created, other.GetPhotonView(), Remote.Other);
            Assert.True(Shown(other));
            PhotonNetwork.Deliver(hit, other.GetPhotonView(), Remote.Other);
            Assert.False(Shown(other));
            Assert.Equal(sent + 3, PhotonNetwork.Outbox.Count);
        }
    }
}
