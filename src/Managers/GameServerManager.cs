/*
 * Wraps Photon networking: it starts in offline mode, connects on request, joins or creates rooms
 * tagged with a scene name, and spawns networked objects either through Photon or through a custom
 * instantiate event. OfflineMode is the shared switch: timeouts, failed connections and
 * disconnects all set it, and turning it on disconnects first. ConnectToRoomInternal drives the
 * room flow. It waits for the lobby, joins or creates a room, waits for entry with an offline
 * fallback and raises RoomConnected. It then holds until the room's scene matches the scene
 * manager before resuming the message queue that OnJoinedRoom paused.
 */
#pragma warning disable 618
using System;
using System.Collections;
using System.Linq;
using ExitGames.Client.Photon;
using Photon;
using ru.alvivex.multiplayer_cars.Constants;
using ru.alvivex.multiplayer_cars.Data.Static;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Managers
{
    public class GameServerManager : PunBehaviour, IBaseManager
    {


        /// <summary>
        /// Timeout for the lobby and room waits, compared against differences of
        /// TimeUtils.EpochNow, so it is in that clock's units.
        /// </summary>
        private float _enableOfflineModeAfter = 5;
        /// <summary>
        /// While true, Awake switches to offline mode instead of connecting.
        /// </summary>
        private bool _fullOffline = true;


        public UnityEvent RoomConnected = new UnityEvent();
        public UnityEvent OfflineModeChanged = new UnityEvent();
        public UnityEvent IsOnlineChanged = new UnityEvent();
        /// <summary>
        /// Event code shared by InstantiateManual and OnEvent; both sides must use the same value.
        /// </summary>
        public static byte InstantiateManualEventCode = 0;

        private static readonly string[] availableScenes = new string[] { "City", "Arena", "Skyscraper" };
        private string[] _notPlayedScenes;
        private string _lastSceneName;

        public bool IsMaster
        {
            get { return PhotonNetwork.isMasterClient; }
        }

        public float ServerTime
        {
            get { return (float)PhotonNetwork.time; }
        }

        /// <summary>
        /// Offline mode is excluded explicitly, so a simulated offline session never counts as
        /// online.
        /// </summary>
        public bool IsOnline
        {
            get { return !OfflineMode && PhotonNetwork.connected; }
        }

        public bool OfflineMode
        {
            get { return PhotonNetwork.offlineMode; }
            // Setting the same value does nothing and raises no event. Turning offline on
            // disconnects before the flag changes, while turning it off only clears the flag and
            // leaves connecting to ConnectInternal.
            set
            {
                if (PhotonNetwork.offlineMode == value) return;
                if (value)
                {
                    Debug.Log("connected, so disconnect");
                    PhotonNetwork.Disconnect();
                }
                PhotonNetwork.offlineMode = value;
                OfflineModeChanged.Invoke();
            }
        }

        
        public int CurrentRoomUsersCount
        {
            get { return PhotonNetwork.room == null ? 0 : PhotonNetwork.room.PlayerCount; }
        }

        public int CurrentRoomUsersMaxCount
        {
            get { return PhotonNetwork.room == null ? 0 : PhotonNetwork.room.MaxPlayers; }
        }

        public object CurrentRoomSceneName
        {
            get
            {
                // Reads the curScn property that CreateRoom sets; null outside a room.
                return PhotonNetwork.room == null ? null : PhotonNetwork.room.CustomProperties["curScn"];
            }
        }

        public Room CurrentRoom
        {
            get { return PhotonNetwork.room; }
        }




        private void Awake()
        {
            PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.BestRegion;
            PhotonNetwork.sendRate = 20;
            PhotonNetwork.sendRateOnSerialize = 20;
            PhotonNetwork.logLevel = PhotonLogLevel.Full;
            PhotonNetwork.autoCleanUpPlayerObjects = true;
            PhotonNetwork.automaticallySyncScene = false;
            PhotonNetwork.BackgroundTimeout = 20;
            PhotonNetwork.OnEventCall += OnEvent;

            if (!_fullOffline)
            {
                Connect();
            }
            else
            {
                Disconnect();
            }

        }

        public void Connect()
        {
            // Starts a connection only when offline or not connected, so repeated calls while
            // online do nothing.
            if (OfflineMode || !IsOnline) {
                StartCoroutine(ConnectInternal());
            }
        }
        
        private IEnumerator ConnectInternal() {
            // Offline mode is cleared first, then the coroutine waits until no connection remains
            // before connecting with Game.Version as the game version.
            OfflineMode = false;

            while (IsOnline)
            {
                yield return new WaitForEndOfFrame();
            }

            PhotonNetwork.ConnectUsingSettings(Game.Version);

            yield return null;
        }

        private void Disconnect()
        {
            OfflineMode = true;
        }

        public override void OnConnectedToPhoton()
        {
            IsOnlineChanged.Invoke();
        }

        public override void OnDisconnectedFromPhoton()
        {
            OfflineMode = true;
            IsOnlineChanged.Invoke();
        }

        private void OnConnectedToServer()
        {
            IsOnlineChanged.Invoke();
        }

        public override void OnConnectedToMaster()
        {
			if (!OfflineMode)
			{
                PhotonNetwork.JoinLobby(TypedLobby.Default);
			}
        }

		public void ConnectToRandomRoom()
		{
            StartCoroutine(ConnectToRoomInternal());
		}

		public void ConnectToRoom(string sceneName)
		{
            StartCoroutine(ConnectToRoomInternal(sceneName));
        }

        /// <summary>
        /// A null sceneName means join any room, falling back to a new random-scene room; a given
        /// name always creates a new room for that scene.
        /// </summary>
        IEnumerator ConnectToRoomInternal(string sceneName = null)
        {
            Debug.Log("Connect to room with name = " + sceneName);
            uint waitStartTime = TimeUtils.EpochNow;
            // Waits up to _enableOfflineModeAfter for the lobby, polling every 0.1 s; on timeout
            // it switches to offline mode and carries on.
            while (!OfflineMode && !PhotonNetwork.insideLobby)
            {
                if (TimeUtils.EpochNow - waitStartTime > _enableOfflineModeAfter) {
                    Debug.Log("Disconect from server after timeout");
                    Disconnect();
                    break;
                }
                yield return new WaitForSeconds(0.1f);
            }

            bool needRandomRoom = sceneName == null;

            if (needRandomRoom)
            {
                Debug.Log("Try connect to random room");
                // JoinRandomRoom returning false means the request was not sent, so a room is
                // created at once; a failure reported later arrives in OnPhotonRandomJoinFailed,
                // which also creates one.
                if ((OfflineMode) || !PhotonNetwork.JoinRandomRoom())
                {
                    Debug.Log("Create random room");
                    CreateRandomRoom();
                }
            }
            else
            {
                Debug.Log("Create room");
                CreateRoom(sceneName);
            }


            // If the room is not entered within the timeout, Disconnect turns offline mode on and
            // the same kind of room is created offline. This loop then ends and the next one waits
            // for entry.
            waitStartTime = TimeUtils.EpochNow;
            while (!PhotonNetwork.inRoom)
            {
                if (TimeUtils.EpochNow - waitStartTime > _enableOfflineModeAfter)
                {
                    Disconnect();
                    Debug.Log("Disconnect from server after timeout");
                    if (OfflineMode)
                    {
                        Debug.Log("Create offline room");
                        if (needRandomRoom) {
                            CreateRandomRoom();
                        } else {
                            CreateRoom(sceneName);
                        }
                        break;
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
            Debug.Log("Waiting to connect");
            while (!PhotonNetwork.inRoom)
            {
                yield return new WaitForSeconds(0.1f);
            }
            Debug.Log("Connect!");
            RoomConnected.Invoke();
            
            string currentRoomSceneName = GameManager.instance.GameServer.CurrentRoomSceneName as string;
            string nextOrCurrentSceneName = GameManager.instance.Scenes.GetNextOrCurrentState();

            // Polls every 0.1 s until the room's curScn equals the scene the scene manager reports
            // as next or current.
            while (currentRoomSceneName != nextOrCurrentSceneName)
            {
                yield return new WaitForSeconds(0.1f);
                currentRoomSceneName = GameManager.instance.GameServer.CurrentRoomSceneName as string;
                nextOrCurrentSceneName = GameManager.instance.Scenes.GetNextOrCurrentState();
            }
            // Resumes the message dispatch paused in OnJoinedRoom, so messages received meanwhile
            // are handled only once the scenes match.
            PhotonNetwork.isMessageQueueRunning = true;
            PhotonNetwork.networkingPeer.NewSceneLoaded();

            yield return null;
        }

        private void CreateRandomRoom()
        {
            // On refill, the last played scene is left out so the same scene is not picked twice
            // in a row. Example: after Arena, the new pool is City and Skyscraper.
            if (_notPlayedScenes == null || _notPlayedScenes.Length == 0)
            {
                _notPlayedScenes = (string[])availableScenes.Clone();
                _notPlayedScenes = _notPlayedScenes.Where(s => s != _lastSceneName).ToArray();
            }

            int selectedSceneIndex = UnityEngine.Random.Range(0, _notPlayedScenes.Length);
            string sceneName = _notPlayedScenes[selectedSceneIndex];

            CreateRoom(sceneName);

            // CreateRoom has just set _lastSceneName to the picked scene, so this drops it from
            // the pool and each scene is used once per refill.
            _notPlayedScenes = _notPlayedScenes.Where(s => s != _lastSceneName).ToArray();
        }


        private void CreateRoom(string sceneName)
        {
            _lastSceneName = sceneName;
            RoomOptions options = new RoomOptions();
            options.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
            options.CustomRoomProperties.Add("curScn", sceneName);
            options.CleanupCacheOnLeave = true;
            options.DeleteNullProperties = true;
            options.IsOpen = true;
            options.MaxPlayers = GameManager.instance.Static.GameParams.MaxRealUsersInNewRoom;
            // The room name is the scene name plus a new GUID, so rooms made at the same time differ.
            PhotonNetwork.CreateRoom(sceneName + "_" + Guid.NewGuid(), options, TypedLobby.Default);
        }


		public void ExitRoom()
		{
            PhotonNetwork.LeaveRoom();
		}

        public GameObject Instantiate(BaseStaticData staticData, Vector3 position, Quaternion rotation, object[] instantiationData = null)
        {
            // staticData.Path is the Resources prefab path Photon loads, with group 0. The
            // scene-object variant creates an object owned by the room rather than the local
            // player.
            return PhotonNetwork.Instantiate(staticData.Path, position, rotation, 0 , instantiationData);
        }
        public GameObject InstantiateSceneObject(BaseStaticData staticData, Vector3 position, Quaternion rotation, object[] instantiationData = null)
        {
            return PhotonNetwork.InstantiateSceneObject(staticData.Path, position, rotation, 0, instantiationData);
        }

        public void InstantiateManual(BaseStaticData staticData, Vector3 transformPosition, Quaternion rotation, object[] instantiationData)
        {
            // The payload order (path, position, rotation, new view ID, data) must match the
            // checks in OnEvent. It is sent reliably to all players including the sender and is
            // not cached, so players who join later do not receive it.
            PhotonNetwork.RaiseEvent(InstantiateManualEventCode, new object[] { staticData.Path, transformPosition, rotation, PhotonNetwork.AllocateViewID(), instantiationData }, true, new RaiseEventOptions() { Receivers = ReceiverGroup.All, CachingOption = EventCaching.DoNotCache });
        }

        public void Destroy(GameObject gameObject)
        {
            PhotonView photonView = gameObject.GetComponent<PhotonView>();
            // Only the owner's call destroys the object; calls on objects owned by others do
            // nothing.
            if (photonView.isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }

        public void OnEvent(byte eventCode, object content, int senderId)
        {
            if (eventCode == InstantiateManualEventCode)
            {
                object[] data = content as object[];
                if (data == null || data.Length < 5 || !(data[0] is string) || !(data[1] is Vector3) || !(data[2] is Quaternion) || !(data[3] is int))
                {
                    return;
                }
                string path = data[0] as string;
                Vector3 position = (Vector3)data[1];
                Quaternion rotation = (Quaternion)data[2];
                int viewID = (int)data[3];
                object[] instantiationData = data[4] as object[];

                // A nonpositive ID or one already in use is rejected, so a repeated event cannot
                // create a second copy.
                if (viewID <= 0 || PhotonView.Find(viewID) != null)
                {
                    return;
                }

                GameObject prefab = Resources.Load<GameObject>(path);
                if (prefab == null)
                {
                    return;
                }
                GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);

                // The prefab's own view takes the ID; a second one would leave its scripts on a view without it.
                PhotonView view = go.GetComponent<PhotonView>();
                if (view == null)
                {
                    view = go.AddComponent<PhotonView>();
                }
                view.viewID = viewID;
                view.instantiationData = instantiationData;
            }
        }



        /// <summary>
        /// Both connection failures fall back to offline mode.
        /// </summary>
        public override void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            Disconnect();
        }

        public override void OnConnectionFail(DisconnectCause cause)
        {
            Disconnect();
        }

        public override void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
        }
        public override void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
            Debug.Log("Create random room after failed join");
            CreateRandomRoom();
        }
        public override void OnJoinedRoom()
        {
            // Stays paused until ConnectToRoomInternal sees the matching scene and resumes it.
            PhotonNetwork.isMessageQueueRunning = false;
        }

        public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
        }
    }
}
