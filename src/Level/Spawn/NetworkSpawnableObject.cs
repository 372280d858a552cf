/*
 * This is a networked version of SpawnableObject that keeps its spawned instance matched across a
 * Photon room. Only the master client creates the instance, and it tells the other clients by RPC
 * to create theirs. A collision with an existing instance is also sent to the others by RPC and
 * then applied locally. A player who joins later gets the creation RPC if the instance is active.
 * Of the Photon callbacks implemented here, only player connection and room creation have bodies.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Spawn
{
	[RequireComponent(typeof(PhotonView))]
	public class NetworkSpawnableObject : SpawnableObject, IPunCallbacks
	{
		#region Components

		private PhotonView _photonView;

		#endregion

		#region Fields

		private IPunCallbacks _punCallbacksImplementation;

		#endregion

		#region Unity

		protected override void Start()
		{
			// The view is fetched before base.Start runs, so it is already set during base
			// startup.
			_photonView = GetComponent<PhotonView>();

			base.Start();

			// This is cleared after base.Start, so it overrides whatever the base set.
			_interactiveOnVisible = false;
		}

		#endregion

		#region Logic

		protected override void CreateInstance()
		{
			// Non-master clients do nothing here; they create the instance only when the
			// OnInstanceCreated RPC arrives.
			if (PhotonNetwork.isMasterClient)
			{
				_photonView.RPC("OnInstanceCreated", PhotonTargets.Others);
				base.CreateInstance();
			}
		}

		protected override void CollideIntance()
		{
			// Receivers apply the collision through base, so they do not send it on again.
			if (Instance)
			{
				_photonView.RPC("OnInstanceCollided", PhotonTargets.Others);
				base.CollideIntance();
			}
		}

		#endregion

		#region Networking

		/// <summary>
		/// The RPC handlers call the base methods directly, skipping the overrides, so receivers
		/// neither check master status nor send more RPCs.
		/// </summary>
		[PunRPC]
		protected void OnInstanceCreated()
		{
			base.CreateInstance();
		}

		[PunRPC]
		protected void OnInstanceCollided()
		{
			base.CollideIntance();
		}

		#endregion

		#region AbstractMethods

		public void OnPhotonPlayerConnected(PhotonPlayer player)
		{
			// Only the master answers, and a joining master client is skipped.
			if (!PhotonNetwork.isMasterClient || player.IsMasterClient)
				return;

			// The RPC goes to the new player alone, and only if the instance exists and is active.
			if (Instance != null && Instance.activeInHierarchy)
				_photonView.RPC("OnInstanceCreated", player);
		}

		public void OnMasterClientSwitched(PhotonPlayer newMaster)
		{

		}

		#endregion

		#region ImplementationVoids

		public void OnCreatedRoom()
		{
			// The room's creator is its master client, so the master check in CreateInstance
			// passes.
			CreateInstance();
		}

		public void OnJoinedRoom()
		{

		}

		public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
		{

		}

		public void OnPhotonRandomJoinFailed(object[] codeAndMsg)
		{

		}

		public void OnConnectedToMaster()
		{

		}

		public void OnPhotonMaxCccuReached()
		{

		}

		public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
		{

		}

		public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
		{

		}

		public void OnUpdatedFriendList()
		{

		}

		public void OnCustomAuthenticationFailed(string debugMessage)
		{

		}

		public void OnCustomAuthenticationResponse(Dictionary<string, object> data)
		{

		}

		public void OnWebRpcResponse(ExitGames.Client.Photon.OperationResponse response)
		{

		}

		public void OnOwnershipRequest(object[] viewAndPlayer)
		{

		}

		public void OnLobbyStatisticsUpdate()
		{

		}

		public void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer)
		{

		}

		public void OnOwnershipTransfered(object[] viewAndPlayers)
		{

		}

		public void OnConnectedToPhoton()
		{

		}

		public void OnLeftRoom()
		{

		}

		public void OnPhotonCreateRoomFailed(object[] codeAndMsg)
		{

		}

		public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
		{

		}

		public void OnJoinedLobby()
		{

		}

		public void OnLeftLobby()
		{

		}

		public void OnFailedToConnectToPhoton(DisconnectCause cause)
		{

		}

		public void OnConnectionFail(DisconnectCause cause)
		{

		}

		public void OnDisconnectedFromPhoton()
		{

		}

		public void OnPhotonInstantiate(PhotonMessageInfo info)
		{

		}

		public void OnReceivedRoomListUpdate()
		{

		}

		#endregion
	}

}
