/*
 * Tests GameServerManager's manual instantiation event and its network removal. One test sends an
 * instantiation and reads the allocated view id back from the event payload. One delivers
 * malformed or conflicting payloads from another player and expects no car to appear. One checks
 * that only the owner's side sends the Destroy message for a dead car.
 */
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Managers;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Network
{
    /// <summary>GameServerManager's manual instantiation and network removal.</summary>
    public class GameServerSyncTests : Game
    {
        /// <summary>
        /// Counts the cars in the scene by their CarData components.
        /// </summary>
        private static int Cars => Object.FindObjectsOfType<CarData>().Length;

        [Fact]
        public void AManualInstantiationMakesThePrefabWithTheAllocatedIdAndDataOnEveryReceiver()
        {
            Start();
            Remote.EnterRoom();
            var data = new object[] { "bot", 7 };
            int sent = PhotonNetwork.Outbox.Count;

            Manager.GameServer.InstantiateManual(Manager.Static.BaseCar, new Vector3(3, 0, 4), Quaternion.identity, data);
            var item = PhotonNetwork.Outbox[sent];
            // The fourth payload item (index 3) holds the allocated view id, the same slot the
            // malformed cases vary.
            int id = (int)((object[])item.Content)[3];

            var made = PhotonView.Find(id).gameObject;
            Assert.Equal((id, data), (made.GetPhotonView().viewID, made.GetPhotonView().instantiationData));
            Assert.Equal(new Vector3(3, 0, 4), made.transform.position);
            // The made object must carry exactly one PhotonView.
            Assert.Single(made.GetComponents<PhotonView>());
        }

        [Fact]
        public void MalformedPayloadsInvalidIdsAndIdsInUseAreIgnored()
        {
            Start();
            var taken = Remote.OwnCar().GetPhotonView().viewID;
            var car = Remote.Car;
            var at = Vector3.zero;
            var turn = Quaternion.identity;

            // The cases are null, a string, a four-item array, a rotation given as a string, a
            // long id instead of an int, id 0, the own car's id, and an unknown prefab path. None
            // may add a car, so the one car remains and id 2001 stays unused.
            foreach (object content in new object[] { null, "x", new object[] { car, at, turn, 2001 }, new object[] { car, at, "turn", 2001, null },
                new object[] { car, at, turn, 2001L, null }, new object[] { car, at, turn, 0, null }, new object[] { car, at, turn, taken, null },
                new object[] { "Prefabs/None", at, turn, 2001, null } })
            {
                var item = new PhotonNetwork.OutboxItem { Kind = PhotonNetwork.OutboxKind.Event, EventCode = GameServerManager.InstantiateManualEventCode, Content = content };
                PhotonNetwork.Deliver(item, null, Remote.Other);
            }

            Assert.Equal(1, Cars);
            Assert.Null(PhotonView.Find(2001));
            AssertNoException();
        }

        [Fact]
        public void OnlyTheOwnerRemovesADeadCarOverTheNetwork()
        {
            Start();
            var owner = Remote.OwnCar();
            var copy = Remote.Copy(2001);
            owner.GetComponent<CarData>().StaticIdent = copy.GetComponent<CarData>().StaticIdent = "sedan";

            // Killing the copy sends no Destroy and logs no network-remove, and the copy object
            // survives the step.
            copy.GetComponent<Health>().Damage(1000, true);
            Host.Step();
            Assert.True(copy != null);
            Assert.DoesNotContain(PhotonNetwork.Outbox, item => item.Kind == PhotonNetwork.OutboxKind.Destroy);
            Assert.DoesNotContain(Host.Log, line => line.Contains("network-remove"));

            owner.GetComponent<Health>().Damage(1000, false);
            Host.Step();
            Assert.True(owner == null);
            // The owner's death queues exactly one Destroy; delivering it to the copy's view
            // removes the copy after a step.
            var removal = Assert.Single(PhotonNetwork.Outbox, item => item.Kind == PhotonNetwork.OutboxKind.Destroy);
            PhotonNetwork.Deliver(removal, copy.GetPhotonView(), Remote.Other);
            Host.Step();
            Assert.True(copy == null);
        }
    }
}
