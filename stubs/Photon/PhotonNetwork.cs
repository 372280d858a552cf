// Stand-in for Photon PUN classic's PhotonNetwork (Photon stand-in).
//
// There is no Photon server: offline mode is played for real (rooms, master client, instantiation,
// view IDs, RPCs and events to the local player, callbacks sent by name to every active script);
// ConnectUsingSettings fails on the next engine frame with OnFailedToConnectToPhoton(ExceptionOnConnect)
// then OnDisconnectedFromPhoton. As in PUN, RPCs, events and Instantiate need a room
// (offline: set offlineMode = true, then CreateRoom or JoinRandomRoom).
//
// Test API (not PUN's; remote players are not faked):
//   PhotonNetwork.Outbox      every RPC, event and network destroy meant for other players, in the order
//                             sent (also when no one else is in the room). An OutboxItem has Kind (Rpc,
//                             Event, Destroy), ViewId, MethodName, Args, Target, TargetPlayer (an RPC
//                             sent to one player, else null), EventCode, Content, Options.
//   PhotonNetwork.Deliver(item, receiver, sender)
//                             plays an item on this client as received from sender: Rpc calls the
//                             [PunRPC] methods of that name on the receiver's GameObject (a trailing
//                             PhotonMessageInfo gets sender, time and the receiver); Event calls
//                             OnEventCall(code, content, sender.ID) (receiver unused, may be null);
//                             Destroy removes the receiver's GameObject. While isMessageQueueRunning is
//                             false, deliveries are held, and played when it is set true, as PUN holds
//                             incoming messages.
//   A remote copy: new PhotonPlayer(false, 2, "other") and view.ownerId = 2 (isMine is then false;
//   setting viewID sets ownerId = viewID / 1000 as PUN does, so set ownerId after it).
//   PhotonStream: new PhotonStream(true, null), SendNext..., ToArray(); new PhotonStream(false, thatArray)
//   reads the values back; a test calls OnPhotonSerializeView itself (nothing is serialized per frame).
//   UnityEngine.Host.Reset() clears all of this state.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    public enum OutboxKind
    {
        Rpc,
        Event,
        Destroy
    }

    public class OutboxItem
    {
        public OutboxKind Kind;
        public int ViewId;
        public string MethodName;
        public object[] Args;
        public PhotonTargets Target;
        public PhotonPlayer TargetPlayer;
        public byte EventCode;
        public object Content;
    }

    public const int MAX_VIEW_IDS = 1000;

    public static readonly List<OutboxItem> Outbox = new List<OutboxItem>();
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
    public static EventCallback OnEventCall;
    /// <summary>
    /// Nothing reads this here; PUN's ConnectUsingSettings uses its hosting type and app settings
    /// to pick a server, while this stub's connect attempt always fails.
    /// </summary>
    public static ServerSettings PhotonServerSettings;
    /// <summary>
    /// sendRate and sendRateOnSerialize are only stored here; in PUN they pace outgoing packages
    /// and OnPhotonSerializeView calls, and no packages leave this stub.
    /// </summary>
    public static int sendRate;
    public static int sendRateOnSerialize;
    public static PhotonLogLevel logLevel;
    public static bool autoCleanUpPlayerObjects;
    /// <summary>
    /// Only stored: nothing here ever loads a scene because of it, while PUN loads the master
    /// client's level on joining clients when it is true.
    /// </summary>
    public static bool automaticallySyncScene;
    /// <summary>
    /// Only stored: no connection exists here, so nothing times out in the background as PUN's
    /// connection does after this many seconds.
    /// </summary>
    public static float BackgroundTimeout;

    private static bool offline;
    private static bool connecting;
    private static bool queueRunning;
    private static int lastUsedViewSubId;
    private static int lastUsedViewSubIdStatic;
    private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    private static readonly List<int> manualViewIds = new List<int>();
    private static readonly List<GameObject> instantiated = new List<GameObject>();
    private static readonly Dictionary<int, object[]> pendingData = new Dictionary<int, object[]>();
    private static readonly List<System.Action> held = new List<System.Action>();
    private static readonly Dictionary<System.Type, MethodInfo[]> rpcMethods = new Dictionary<System.Type, MethodInfo[]>();
    private static readonly Dictionary<(System.Type, string), List<MethodInfo>> callbacks = new Dictionary<(System.Type, string), List<MethodInfo>>();

    static PhotonNetwork()
    {
        ResetState();
        Host.Resetting += ResetState;
        Host.Frame += OnFrame;
    }

    public static PhotonPlayer player { get; private set; }

    public static Room room { get; private set; }

    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline)
            {
                return;
            }
            connecting = false;
            offline = value;
            room = null;
            player.ID = -1;
            if (value)
            {
                SendMonoMessage("OnConnectedToMaster", null, false);
            }
        }
    }

    /// <summary>
    /// True only in offline mode here, since no server connection ever succeeds; PUN also reports
    /// true while connected to a Photon server.
    /// </summary>
    public static bool connected => offline;

    public static bool insideLobby => false;

    public static bool inRoom => room != null;

    // Offline, the local player is the master client, as in PUN.
    public static bool isMasterClient => offline;

    internal static int MasterClientId => offline ? player.ID : 0;

    // Server time in seconds; here the engine's unscaled clock, in whole milliseconds like Photon's.
    public static double time => (uint)ServerTimestamp / 1000.0;

    private static int ServerTimestamp => (int)(Time.unscaledTime * 1000);

    public static bool isMessageQueueRunning
    {
        get { return queueRunning; }
        set
        {
            queueRunning = value;
            while (queueRunning && held.Count > 0)
            {
                System.Action next = held[0];
                held.RemoveAt(0);
                next();
            }
        }
    }

    /// <summary>
    /// The game version is ignored here, and the call returns true though no server exists; PUN
    /// uses the version to keep players of different builds apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connecting)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: Connecting");
            return false;
        }
        if (offline)
        {
            Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
            offlineMode = false;
        }
        isMessageQueueRunning = true;
        connecting = true;
        return true;
    }

    private static void OnFrame()
    {
        if (!connecting)
        {
            return;
        }
        connecting = false;
        Debug.LogWarning("Connect to Photon failed: ExceptionOnConnect. No Photon server can be reached.");
        SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect, true);
        SendMonoMessage("OnDisconnectedFromPhoton", null, false);
    }

    public static void Disconnect()
    {
        if (offline || connecting)
        {
            offlineMode = false;
            SendMonoMessage("OnDisconnectedFromPhoton", null, false);
            return;
        }
        Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed. State: PeerCreated");
    }

    /// <summary>
    /// Always false here with no OnJoinedLobby callback, since no master server connection is ever
    /// made.
    /// </summary>
    public static bool JoinLobby(TypedLobby typedLobby)
    {
        return false;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!offline)
        {
            Debug.LogError("CreateRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        return EnterOfflineRoom(roomOptions, "CreateRoom");
    }

    public static bool JoinRandomRoom()
    {
        if (!offline)
        {
            Debug.LogError("JoinRandomRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        return EnterOfflineRoom(null, "JoinRandomRoom");
    }

    private static bool EnterOfflineRoom(RoomOptions roomOptions, string operation)
    {
        if (room != null)
        {
            Debug.LogError(operation + " failed. In offline mode you still have to leave a room to enter another.");
            return false;
        }
        room = new Room(roomOptions);
        player.ID = 1;
        SendMonoMessage("OnCreatedRoom", null, false);
        SendMonoMessage("OnJoinedRoom", null, false);
        return true;
    }

    public static bool LeaveRoom()
    {
        if (!offline)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: PeerCreated");
            return false;
        }
        if (room != null && room.AutoCleanUp)
        {
            foreach (GameObject go in instantiated.ToArray())
            {
                if (go != null)
                {
                    RemoveLocally(go);
                }
            }
            instantiated.Clear();
            manualViewIds.Clear();
            lastUsedViewSubId = 0;
            lastUsedViewSubIdStatic = 0;
        }
        room = null;
        SendMonoMessage("OnLeftRoom", null, false);
        return true;
    }

    /// <summary>
    /// The group argument is ignored here; PUN assigns the new object's views to that interest
    /// group.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        return NetworkInstantiate(prefabName, position, rotation, data, false);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        return NetworkInstantiate(prefabName, position, rotation, data, true);
    }

    private static GameObject NetworkInstantiate(string prefabName, Vector3 position, Quaternion rotation, object[] data, bool sceneObject)
    {
        string what = sceneObject ? "InstantiateSceneObject" : "Instantiate";
        if (!inRoom)
        {
            Debug.LogError("Failed to " + what + " prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + (offline ? "ConnectedToMaster" : "PeerCreated"));
            return null;
        }
        if (sceneObject && !isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to " + what + " prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
        if (prefabViews.Length == 0)
        {
            Debug.LogError("Failed to " + what + " prefab:" + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }
        int[] ids = new int[prefabViews.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = AllocateViewID(sceneObject ? 0 : player.ID);
        }
        int instantiationId = ids[0];

        // As PUN does: the prefab's views carry the IDs while it is copied, so the copies' Awake see them.
        int[] oldIds = new int[prefabViews.Length];
        int[] oldInstantiationIds = new int[prefabViews.Length];
        GameObject go;
        pendingData[instantiationId] = data;
        try
        {
            for (int i = 0; i < prefabViews.Length; i++)
            {
                oldIds[i] = prefabViews[i].viewID;
                oldInstantiationIds[i] = prefabViews[i].instantiationId;
                prefabViews[i].Prepare(ids[i], instantiationId);
            }
            go = (GameObject)Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            for (int i = 0; i < prefabViews.Length; i++)
            {
                prefabViews[i].Prepare(oldIds[i], oldInstantiationIds[i]);
            }
            pendingData.Remove(instantiationId);
        }

        PhotonView[] goViews = go.GetComponentsInChildren<PhotonView>(true);
        for (int i = 0; i < goViews.Length && i < ids.Length; i++)
        {
            goViews[i].Prepare(ids[i], instantiationId);
            goViews[i].instantiationData = data;
            RegisterView(goViews[i]);
        }
        instantiated.Add(go);

        PhotonMessageInfo info = new PhotonMessageInfo(player, ServerTimestamp, goViews[0]);
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            SendMessageTo(mb, "OnPhotonInstantiate", info, true);
        }
        return go;
    }

    // Only the owner (or the master for a scene view) removes an object over the network; outside a room, only locally.
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
            return;
        }
        PhotonView[] goViews = targetGo.GetComponentsInChildren<PhotonView>(true);
        if (goViews.Length == 0)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo);
            return;
        }
        PhotonView viewZero = goViews[0];
        if (inRoom)
        {
            if (!viewZero.isMine)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + viewZero);
                return;
            }
            if (viewZero.instantiationId < 1)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + viewZero + ". Not Destroying GameObject or PhotonViews!");
                return;
            }
            // Recorded in the Outbox only: no other client receives it, and nothing is removed
            // from a room's server-side event cache as in PUN.
            Outbox.Add(new OutboxItem { Kind = OutboxKind.Destroy, ViewId = viewZero.viewID, Target = PhotonTargets.Others });
        }
        RemoveLocally(targetGo);
    }

    private static void RemoveLocally(GameObject go)
    {
        foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
        {
            UnregisterView(view);
        }
        instantiated.Remove(go);
        Object.Destroy(go);
    }

    // A view ID of the local player, kept from automatic allocation until the room is left.
    public static int AllocateViewID()
    {
        int id = AllocateViewID(player.ID);
        manualViewIds.Add(id);
        return id;
    }

    private static int AllocateViewID(int ownerId)
    {
        bool scene = ownerId == 0;
        int subId = scene ? lastUsedViewSubIdStatic : lastUsedViewSubId;
        for (int i = 1; i < MAX_VIEW_IDS; i++)
        {
            subId = subId % (MAX_VIEW_IDS - 1) + 1;
            int id = ownerId * MAX_VIEW_IDS + subId;
            if (!views.ContainsKey(id) && !manualViewIds.Contains(id))
            {
                if (scene)
                {
                    lastUsedViewSubIdStatic = subId;
                }
                else
                {
                    lastUsedViewSubId = subId;
                }
                return id;
            }
        }
        throw new System.Exception("AllocateViewID() failed. User " + ownerId + " is out of subIds, as all viewIDs are used.");
    }

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, PhotonPlayer targetPlayer, object[] parameters)
    {
        if (!connected)
        {
            Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
            return;
        }
        if (room == null)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }
        if (view.viewID < 1)
        {
            Debug.LogError("Illegal view ID:" + view.viewID + " method: " + methodName + " GO:" + view.gameObject.name);
        }
        bool local;
        bool remote;
        if (targetPlayer != null)
        {
            local = targetPlayer.ID == player.ID;
            remote = !local;
        }
        else
        {
            bool toMaster = target == PhotonTargets.MasterClient;
            local = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered && (!toMaster || isMasterClient);
            remote = !toMaster || !isMasterClient;
        }
        if (remote)
        {
            // Remote calls are only recorded: none is sent, and an OthersBuffered call is not kept
            // in a room cache for later joiners as PUN keeps it.
            Outbox.Add(new OutboxItem { Kind = OutboxKind.Rpc, ViewId = view.viewID, MethodName = methodName, Args = parameters, Target = target, TargetPlayer = targetPlayer });
        }
        if (local)
        {
            ExecuteRpc(view, methodName, parameters, player);
        }
    }

    private static void ExecuteRpc(PhotonView view, string methodName, object[] args, PhotonPlayer sender)
    {
        args = args ?? new object[0];
        int receivers = 0;
        bool nameFound = false;
        foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
        {
            if (mb == null)
            {
                continue;
            }
            foreach (MethodInfo method in RpcMethods(mb.GetType()))
            {
                if (method.Name != methodName)
                {
                    continue;
                }
                nameFound = true;
                ParameterInfo[] ps = method.GetParameters();
                object[] callArgs = args;
                if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo))
                {
                    callArgs = new object[args.Length + 1];
                    args.CopyTo(callArgs, 0);
                    callArgs[args.Length] = new PhotonMessageInfo(sender, ServerTimestamp, view);
                }
                if (!Matches(ps, callArgs))
                {
                    continue;
                }
                receivers++;
                method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
            }
        }
        if (receivers == 0)
        {
            string types = string.Join(", ", System.Array.ConvertAll(args, a => a == null ? "null" : a.GetType().Name));
            if (nameFound)
            {
                Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s): " + types);
            }
            else
            {
                Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @RPC(JS) property! Args: " + types);
            }
        }
    }

    private static bool Matches(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length != args.Length)
        {
            return false;
        }
        for (int i = 0; i < ps.Length; i++)
        {
            System.Type type = ps[i].ParameterType;
            bool ok = args[i] == null ? !type.IsValueType || System.Nullable.GetUnderlyingType(type) != null : type.IsInstanceOfType(args[i]);
            if (!ok)
            {
                return false;
            }
        }
        return true;
    }

    private static MethodInfo[] RpcMethods(System.Type type)
    {
        MethodInfo[] methods;
        if (!rpcMethods.TryGetValue(type, out methods))
        {
            methods = System.Array.FindAll(type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance), m => m.IsDefined(typeof(PunRPC), true));
            rpcMethods[type] = methods;
        }
        return methods;
    }

    // Delivered to this client's OnEventCall when the receivers include it; recorded in the Outbox when they include others.
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom || eventCode >= 200)
        {
            Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and the eventCode must be less than 200 (0..199).");
            return false;
        }
        // sendReliable and options.CachingOption are never read here; PUN uses them for reliable
        // delivery and for caching the event in the room.
        ReceiverGroup receivers = options == null ? ReceiverGroup.Others : options.Receivers;
        bool toMasterOnly = receivers == ReceiverGroup.MasterClient && isMasterClient;
        if (!toMasterOnly)
        {
            Outbox.Add(new OutboxItem { Kind = OutboxKind.Event, EventCode = eventCode, Content = eventContent });
        }
        if ((receivers == ReceiverGroup.All || toMasterOnly) && OnEventCall != null)
        {
            OnEventCall(eventCode, eventContent, player.ID);
        }
        return true;
    }

    public static void Deliver(OutboxItem item, PhotonView receiver, PhotonPlayer sender)
    {
        if (!queueRunning)
        {
            held.Add(() => Deliver(item, receiver, sender));
            return;
        }
        switch (item.Kind)
        {
            case OutboxKind.Rpc:
                ExecuteRpc(receiver, item.MethodName, item.Args, sender);
                break;
            case OutboxKind.Event:
                if (OnEventCall != null)
                {
                    OnEventCall(item.EventCode, item.Content, sender.ID);
                }
                break;
            case OutboxKind.Destroy:
                RemoveLocally(receiver.gameObject);
                break;
        }
    }

    internal static void RegisterView(PhotonView view)
    {
        int id = view.viewID;
        if (id == 0)
        {
            return;
        }
        PhotonView listed;
        if (views.TryGetValue(id, out listed) && listed != null && !ReferenceEquals(listed, view))
        {
            Debug.LogError("PhotonView ID duplicate found: " + id + ". New: " + view + " old: " + listed + ". Maybe one wasn't destroyed on scene load?! Check for 'DontDestroyOnLoad'. Destroying old entry, adding new.");
        }
        views[id] = view;
    }

    internal static void UnregisterView(PhotonView view)
    {
        PhotonView listed;
        if (views.TryGetValue(view.viewID, out listed) && ReferenceEquals(listed, view))
        {
            views.Remove(view.viewID);
        }
    }

    internal static PhotonView FindView(int viewID)
    {
        PhotonView view;
        return views.TryGetValue(viewID, out view) && view != null ? view : null;
    }

    internal static int PruneDestroyedViews()
    {
        List<int> dead = views.Where(pair => pair.Value == null).Select(pair => pair.Key).ToList();
        dead.ForEach(id => views.Remove(id));
        return dead.Count;
    }

    internal static object[] PendingInstantiationData(int instantiationId)
    {
        object[] data;
        pendingData.TryGetValue(instantiationId, out data);
        return data;
    }

    // As PUN: a Unity SendMessage of the callback to every GameObject that has an active script.
    private static void SendMonoMessage(string methodName, object arg, bool hasArg)
    {
        foreach (GameObject go in Object.FindObjectsOfType<MonoBehaviour>().Select(mb => mb.gameObject).Distinct().ToList())
        {
            if (go == null)
            {
                continue;
            }
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                SendMessageTo(mb, methodName, arg, hasArg);
            }
        }
    }

    // Unity's message rules: found by name, private ones included, most derived first; one parameter or none.
    private static void SendMessageTo(MonoBehaviour mb, string methodName, object arg, bool hasArg)
    {
        if (mb == null)
        {
            return;
        }
        List<MethodInfo> candidates;
        (System.Type, string) key = (mb.GetType(), methodName);
        if (!callbacks.TryGetValue(key, out candidates))
        {
            candidates = new List<MethodInfo>();
            for (System.Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == methodName && m.GetParameters().Length <= 1 && m.GetBaseDefinition() == m)
                    {
                        candidates.Add(m);
                    }
                }
            }
            callbacks[key] = candidates;
        }
        foreach (MethodInfo m in candidates)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && !(hasArg && ps[0].ParameterType.IsInstanceOfType(arg)))
            {
                continue;
            }
            try
            {
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, ps.Length == 1 ? new object[] { arg } : null, null);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            return;
        }
    }

    private static void ResetState()
    {
        offline = false;
        connecting = false;
        queueRunning = true;
        room = null;
        player = new PhotonPlayer(true, -1, "");
        OnEventCall = null;
        PhotonServerSettings = new ServerSettings();
        sendRate = 20;
        sendRateOnSerialize = 10;
        logLevel = PhotonLogLevel.ErrorsOnly;
        autoCleanUpPlayerObjects = true;
        automaticallySyncScene = false;
        BackgroundTimeout = 60f;
        lastUsedViewSubId = 0;
        lastUsedViewSubIdStatic = 0;
        views.Clear();
        manualViewIds.Clear();
        instantiated.Clear();
        pendingData.Clear();
        held.Clear();
        Outbox.Clear();
        rpcMethods.Clear();
        callbacks.Clear();
    }
}
