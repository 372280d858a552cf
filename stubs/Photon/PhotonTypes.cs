// Stand-in for Photon PUN classic's small types: PhotonPlayer, PhotonStream, PhotonMessageInfo, Room, RoomOptions, TypedLobby, RaiseEventOptions, the enums, ServerSettings, NetworkingPeer, PunRPC, IPunObservable, ExitGames.Client.Photon.Hashtable and OperationResponse (Photon stand-in).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    // As Photon's: a missing key reads as null.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }
    }

    public class OperationResponse
    {
    }
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    OthersBuffered = 4
}

public enum ReceiverGroup : byte
{
    Others = 0,
    All = 1,
    MasterClient = 2
}

public enum EventCaching : byte
{
    DoNotCache = 0
}

public enum DisconnectCause
{
    ExceptionOnConnect = 1023
}

public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full
}

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute
{
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public class ServerSettings
{
    public enum HostingOption
    {
        NotSet = 0,
        BestRegion = 4
    }

    public HostingOption HostType = HostingOption.NotSet;
}

public class NetworkingPeer
{
    // PUN drops the views of the last scene that were destroyed with it.
    public void NewSceneLoaded()
    {
        int removed = PhotonNetwork.PruneDestroyedViews();
        if (removed > 0 && PhotonNetwork.logLevel >= PhotonLogLevel.Informational)
        {
            UnityEngine.Debug.Log("New level loaded. Removed " + removed + " scene view IDs from last level.");
        }
    }
}

public class PhotonPlayer
{
    public readonly bool IsLocal;

    /// <summary>
    /// The name argument is discarded here; PUN's PhotonPlayer keeps it as the player's name.
    /// </summary>
    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        IsLocal = isLocal;
        ID = actorID;
    }

    public int ID { get; internal set; }

    public bool IsMasterClient => PhotonNetwork.MasterClientId == ID;
}

public struct PhotonMessageInfo
{
    /// <summary>
    /// The constructor keeps none of its arguments here, so an info carries no sender, timestamp or
    /// view to read; PUN's exposes all three.
    /// </summary>
    public PhotonMessageInfo(PhotonPlayer player, int timestamp, PhotonView view)
    {
    }
}

// Written by the owner's copy, read by the others: new PhotonStream(false, writer.ToArray()) reads what a writer sent.
public class PhotonStream
{
    private readonly bool write;
    private readonly List<object> data;
    private int currentItem;

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting => write;

    public bool isReading => !write;

    public void SendNext(object obj)
    {
        if (!write)
        {
            UnityEngine.Debug.LogError("Error: you cannot write/send to this stream for you are reading!");
            return;
        }
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (write)
        {
            UnityEngine.Debug.LogError("Error: you cannot read this stream for you are writing!");
            return null;
        }
        return data[currentItem++];
    }

    public object[] ToArray()
    {
        return data.ToArray();
    }
}

public class Room
{
    public readonly ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();
    internal readonly bool AutoCleanUp;

    internal Room(RoomOptions options)
    {
        options = options ?? new RoomOptions();
        MaxPlayers = options.MaxPlayers;
        AutoCleanUp = options.CleanupCacheOnLeave;
        if (options.CustomRoomProperties != null)
        {
            foreach (KeyValuePair<object, object> pair in options.CustomRoomProperties)
            {
                CustomProperties[pair.Key] = pair.Value;
            }
        }
    }

    public int MaxPlayers { get; set; }

    // Remote players are not faked: the local player is the room's only one.
    public int PlayerCount => 1;
}

public class RoomOptions
{
    public byte MaxPlayers;
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
    /// <summary>
    /// IsOpen and DeleteNullProperties are never read here; the Room built from these options keeps
    /// only MaxPlayers, CleanupCacheOnLeave and the custom properties.
    /// </summary>
    public bool IsOpen = true;
    public bool CleanupCacheOnLeave = PhotonNetwork.autoCleanUpPlayerObjects;
    public bool DeleteNullProperties;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RaiseEventOptions
{
    public ReceiverGroup Receivers;
    public EventCaching CachingOption;
}
