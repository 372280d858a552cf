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
        private const string Car = "Prefabs/BaseCars/BaseCar";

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
            int id = (int)((object[])item.Content)[3];

            var made = PhotonView.Find(id).gameObject;
            Assert.Equal((id, data), (made.GetPhotonView().viewID, made.GetPhotonView().instantiationData));
            Assert.Equal(new Vector3(3, 0, 4), made.transform.position);
            Assert.Single(made.GetComponents<PhotonView>());

            // The other receivers: another player's machine, where the ID is still free.
            Object.Destroy(made);
            Host.Step();
            PhotonNetwork.Deliver(item, null, Remote.Other);
            Assert.Equal((id, data), (PhotonView.Find(id).gameObject.GetPhotonView().viewID, PhotonView.Find(id).instantiationData));
            Assert.Equal(1, Cars);
        }

        [Fact]
        public void MalformedPayloadsInvalidIdsAndIdsInUseAreIgnored()
        {
            Start();
            Remote.EnterRoom();
            var taken = PhotonNetwork.Instantiate(Car, Vector3.zero, Quaternion.identity, 0, null).GetPhotonView().viewID;
            var at = Vector3.zero;
            var turn = Quaternion.identity;

            foreach (object content in new object[] { null, "x", new object[] { Car, at, turn, 2001 }, new object[] { Car, at, "turn", 2001, null },
                new object[] { Car, at, turn, 2001L, null }, new object[] { Car, at, turn, 0, null }, new object[] { Car, at, turn, taken, null },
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
            Remote.EnterRoom();
            var owner = PhotonNetwork.Instantiate(Car, Vector3.zero, Quaternion.identity, 0, null);
            var copy = Remote.Copy(Car, 2001);
            owner.GetComponent<CarData>().StaticIdent = copy.GetComponent<CarData>().StaticIdent = "sedan";

            copy.GetComponent<Health>().Damage(1000, true);
            Host.Step();
            Assert.True(copy != null);
            Assert.DoesNotContain(PhotonNetwork.Outbox, item => item.Kind == PhotonNetwork.OutboxKind.Destroy);
            Assert.DoesNotContain(Host.Log, line => line.Contains("network-remove"));

            owner.GetComponent<Health>().Damage(1000, false);
            Host.Step();
            Assert.True(owner == null);
            var removal = Assert.Single(PhotonNetwork.Outbox, item => item.Kind == PhotonNetwork.OutboxKind.Destroy);
            PhotonNetwork.Deliver(removal, copy.GetPhotonView(), Remote.Other);
            Host.Step();
            Assert.True(copy == null);
        }
    }
}
