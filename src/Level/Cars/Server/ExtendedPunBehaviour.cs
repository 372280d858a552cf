/*
 * Base class for networked car components. When another player joins, OnSynchronize lets a
 * subclass send its current state. The MineRPC overloads send only from the client that owns this
 * PhotonView, so copies that replay a received change do not send it back.
 */
using Photon;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars.Server
{
    [RequireComponent(typeof(PhotonView))]
    public class ExtendedPunBehaviour : PunBehaviour
    {
        public override void OnPhotonPlayerConnected(PhotonPlayer player)
        {
            // A local player here means this client itself joined, so nothing is sent to itself.
            if (player.IsLocal)
            {
                return;
            }
            OnSynchronize(player);
        }

        protected void RPC(string methodName, PhotonTargets target, params object[] parameters)
        {
            photonView.RPC(methodName, target, parameters);
        }
        
        protected void MineRPC(string methodName, PhotonTargets target, params object[] parameters)
        {
            if (photonView.isMine)
            {
                photonView.RPC(methodName, target, parameters);
            }
        }
        
        protected void MineRPC(string methodName, PhotonPlayer target, params object[] parameters)
        {
            if (photonView.isMine)
            {
                photonView.RPC(methodName, target, parameters);
            }
        }

        protected virtual void OnSynchronize(PhotonPlayer player)
        {
            
        }
    }
}
