using UnityEngine;

namespace Tests.Support
{
    /// <summary>
    /// Two machines in one process: the started game's room (or one made as the game makes it), and
    /// copies of the owner's objects that another player owns, fed from PhotonNetwork.Outbox.
    /// </summary>
    public static class Remote
    {
        public static readonly PhotonPlayer Other = new PhotonPlayer(false, 2, "other");

        public const string Car = "Prefabs/BaseCars/BaseCar";

        /// <summary>In a room with the message queue running, as after the room's scene is loaded.</summary>
        public static void EnterRoom()
        {
            if (!PhotonNetwork.inRoom)
            {
                PhotonNetwork.CreateRoom(null, new RoomOptions(), null);
            }
            PhotonNetwork.isMessageQueueRunning = true;
        }

        /// <summary>In a room, the base car as this player instantiates it.</summary>
        public static GameObject OwnCar()
        {
            EnterRoom();
            return PhotonNetwork.Instantiate(Car, Vector3.zero, Quaternion.identity, 0, null);
        }

        /// <summary>The base car as another player's Instantiate makes it on this machine.</summary>
        public static GameObject Copy(int viewId)
        {
            GameObject copy = Object.Instantiate(Resources.Load<GameObject>(Car));
            copy.GetPhotonView().viewID = viewId; // owned by player viewId / 1000
            return copy;
        }

        /// <summary>Plays every outbox item from index on the receiver, as sent by the other player.</summary>
        public static void DeliverFrom(int index, GameObject receiver)
        {
            var items = PhotonNetwork.Outbox.GetRange(index, PhotonNetwork.Outbox.Count - index);
            foreach (PhotonNetwork.OutboxItem item in items)
            {
                PhotonNetwork.Deliver(item, receiver.GetPhotonView(), Other);
            }
        }
    }
}
