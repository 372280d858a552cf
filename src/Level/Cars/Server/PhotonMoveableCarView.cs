/*
 * Streams MoveableCar's control inputs through Photon. On each send the owner writes Accel,
 * AccelTarget, Steer, SteerTarget and Rotate, and other clients read them back into their copy.
 */
using UnityEngine;


namespace ru.alvivex.multiplayer_cars.Level.Cars.Server
{
    [RequireComponent(typeof(PhotonView))]
    public class PhotonMoveableCarView : Photon.MonoBehaviour, IPunObservable
    {
        private MoveableCar _moveableCar;

        private void Awake()
        {
            _moveableCar = GetComponent<MoveableCar>();
        }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.isReading)
            {
                // Values come back in exactly the order they are written below. A field added or
                // moved in one branch must change in the other too, or every later value is read
                // into the wrong property.
                _moveableCar.Accel = (float) stream.ReceiveNext();
                _moveableCar.AccelTarget = (float) stream.ReceiveNext();
                _moveableCar.Steer = (float) stream.ReceiveNext();
                _moveableCar.SteerTarget = (float) stream.ReceiveNext();
                _moveableCar.Rotate = (float) stream.ReceiveNext();
            }
            else
            {
                stream.SendNext(_moveableCar.Accel);
                stream.SendNext(_moveableCar.AccelTarget);
                stream.SendNext(_moveableCar.Steer);
                stream.SendNext(_moveableCar.SteerTarget);
                stream.SendNext(_moveableCar.Rotate);
            }
        }
    }
}
