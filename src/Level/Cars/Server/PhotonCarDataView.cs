/*
 * Mirrors a car's CarData over Photon. Local changes to the user name, static ident and medals
 * raise CarData events, which are sent to the other players as RPCs, and the RPC handlers write
 * the values into their copy. During play medals travel as increments. OnSynchronize sends the
 * absolute medal count, the name and the ident to one player, so that player starts from the full
 * state.
 */
using UnityEngine;


namespace ru.alvivex.multiplayer_cars.Level.Cars.Server
{
    public class PhotonCarDataView : ExtendedPunBehaviour
    {
        private CarData _carData;

        private void Awake()
        {
            // CarData must be on the same object, since its events are subscribed here.
            _carData = GetComponent<CarData>();

            _carData.MedalsAddedEvent += OnMedalsAddedEvent;
            _carData.UserNameChangedEvent += OnUserNameChangedEvent;
            _carData.StaticIdentChangedEvent += OnStaticIdentChangedEvent;
        }

        private void OnUserNameChangedEvent(string newName)
        {
            MineRPC(nameof(OnUserName), PhotonTargets.Others, newName);
        }

        [PunRPC]
        public void OnUserName(string userName)
        {
            _carData.UserName = userName;
        }

        private void OnStaticIdentChangedEvent(string newStaticIdent)
        {
            MineRPC(nameof(OnStaticIdent), PhotonTargets.Others, newStaticIdent);
        }

        [PunRPC]
        public void OnStaticIdent(string staticIdent)
        {
            _carData.StaticIdent = staticIdent;
        }

        private void OnMedalsAddedEvent(int addedMedals)
        {
            MineRPC(nameof(OnMedalsAdded), PhotonTargets.Others, addedMedals);
        }

        [PunRPC]
        public void OnMedals(int count)
        {
            // Overwrites the count, unlike OnMedalsAdded, which adds to it.
            _carData.Medals = count;
        }

        [PunRPC]
        public void OnMedalsAdded(int addedMedals)
        {
            // Each message adds its increment, so the result depends on every message being
            // applied once.
            _carData.AddMedals(addedMedals);
        }

        protected override void OnSynchronize(PhotonPlayer player)
        {
            MineRPC(nameof(OnMedals), player, _carData.Medals);
            MineRPC(nameof(OnUserName), player, _carData.UserName);
            MineRPC(nameof(OnStaticIdent), player, _carData.StaticIdent);
        }
    }
}
