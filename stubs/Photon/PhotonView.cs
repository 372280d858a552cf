// Stand-in for Photon PUN classic's PhotonView and the GameObject.GetPhotonView() extension (Photon stand-in).
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    [SerializeField]
    private int viewIdField;
    private object[] instantiationDataField;
    private bool didAwake;

    // The player who owns the view (0: a scene view, owned by the master client). Setting viewID sets it to viewID / 1000, as PUN does.
    public int ownerId;
    public int instantiationId;

    public int viewID
    {
        get { return viewIdField; }
        set
        {
            PhotonNetwork.UnregisterView(this);
            ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
            viewIdField = value;
            if (didAwake)
            {
                PhotonNetwork.RegisterView(this);
            }
        }
    }

    public object[] instantiationData
    {
        get { return instantiationDataField ?? PhotonNetwork.PendingInstantiationData(instantiationId); }
        set { instantiationDataField = value; }
    }

    public bool isMine => ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient);

    private void Awake()
    {
        didAwake = true;
        PhotonNetwork.RegisterView(this);
    }

    private void OnDestroy()
    {
        PhotonNetwork.UnregisterView(this);
    }

    // Sets the IDs without registering (PhotonNetwork.Instantiate registers the copies).
    internal void Prepare(int id, int instId)
    {
        viewIdField = id;
        ownerId = id / PhotonNetwork.MAX_VIEW_IDS;
        instantiationId = instId;
    }

    public static PhotonView Find(int viewID)
    {
        return PhotonNetwork.FindView(viewID);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, null, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, PhotonTargets.Others, targetPlayer, parameters);
    }

    public override string ToString()
    {
        return "View (" + viewID + ") on " + (gameObject != null ? gameObject.name : "GO==null") + (ownerId == 0 ? " (scene)" : "");
    }
}

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}
