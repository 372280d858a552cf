/*
 * Synchronizes the position, velocity and optionally the rotation of a networked object. The owner
 * writes them in OnPhotonSerializeView. Remote copies apply the velocities at once and store
 * position and rotation as targets, which Update eases toward between packets.
 */
using UnityEngine;


namespace ru.alvivex.multiplayer_cars.Level.Cars.Server
{
    [RequireComponent(typeof(PhotonView))]
    public class PhotonPositionView : Photon.MonoBehaviour, IPunObservable
    {
        public float LerpSpeed = 10.0f;
        public bool SynchronizeRotation = true;

        private Vector3 _newPosition;
        private Quaternion _newRotation;
        private Rigidbody _rigidbody;

        private double _lastSync;

        void Awake()
        {
            Init();
        }
        
        public void Init()
        {
            // The search includes children, so the rigidbody may sit below this object. Init can
            // be called again to find it anew.
            _rigidbody = GetComponentInChildren<Rigidbody>();
        }

        void Update()
        {
            if (!photonView.isMine)
            {
                // Easing happens only within one send interval after the last packet, for example
                // 0.05 s at a sendRate of 20. After that the object holds still until the next
                // packet.
                if (_lastSync + 1d / PhotonNetwork.sendRate >= PhotonNetwork.time)
                {
                    // Each frame moves the object by Time.deltaTime * LerpSpeed of the remaining
                    // gap, about 0.17 at 60 fps with the default of 10.
                    transform.position = Vector3.Lerp(transform.position, _newPosition,
                        Time.deltaTime * LerpSpeed);
                    if (SynchronizeRotation)
                    {
                        transform.rotation = Quaternion.Lerp(transform.rotation, _newRotation,
                            Time.deltaTime * LerpSpeed);
                    }
                }
            }
        }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.isWriting)
            {
                stream.SendNext(transform.position);
                // Reads skip a value exactly where writes skip it, so both sides must agree on
                // having a rigidbody and on SynchronizeRotation.
                if (_rigidbody) stream.SendNext(_rigidbody.velocity);
                if (SynchronizeRotation)
                {
                    stream.SendNext(transform.rotation);
                    if (_rigidbody) stream.SendNext(_rigidbody.angularVelocity);
                }
            }
            else
            {
                _newPosition = (Vector3)stream.ReceiveNext();
                if (_rigidbody) _rigidbody.velocity = (Vector3) stream.ReceiveNext();
                if (SynchronizeRotation)
                {
                    _newRotation = (Quaternion)stream.ReceiveNext();
                    if (_rigidbody) _rigidbody.angularVelocity = (Vector3) stream.ReceiveNext();
                }
                _lastSync = PhotonNetwork.time;
            }
        }
    }
}
