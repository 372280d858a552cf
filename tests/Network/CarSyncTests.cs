/*
 * Checks Photon synchronisation between a car's owner and a copy that stands for the same car on
 * another machine. MakeCars builds both, and changes to the owner queue messages in
 * PhotonNetwork.Outbox. Remote.DeliverFrom then replays the outbox from a given index onto a copy.
 * Tests record outbox counts before and after each step, so anything a copy sends back, or any
 * extra message, shows as a changed count.
 */
using System.Linq;
using ru.alvivex.multiplayer_cars.Level.Bullets;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Level.Cars.Server;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Network
{
    /// <summary>
    /// The owner's car on this machine and its copy as another player's machine has it: what the
    /// owner's views send (PhotonNetwork.Outbox) is played on the copy.
    /// </summary>
    public class CarSyncTests : Game
    {
        /// <summary>
        /// Set by MakeCars, which every test calls first.
        /// </summary>
        private GameObject _owner;
        private GameObject _copy;

        private void MakeCars()
        {
            Start();
            _owner = Remote.OwnCar();
            _copy = Remote.Copy(2001);
        }

        /// <summary>
        /// From full health of 100, Damage(30) then Heal(10) leaves 80. Together with ident sedan,
        /// name Ann, 3 medals, the Pacifist type and a rocket launcher, this is exactly the state
        /// AssertCopyLikeOwner expects.
        /// </summary>
        private void ChangeOwner()
        {
            var data = _owner.GetComponent<CarData>();
            data.StaticIdent = "sedan";
            data.UserName = "Ann";
            data.AddMedals(3);
            _owner.GetComponent<BotCar>().Type = BotType.Pacifist;
            _owner.GetComponent<BattleCar>().AddWeapon(Manager.Static.GetWeaponByIdent("RocketLauncher"));
            _owner.GetComponent<Health>().Damage(30, false);
            _owner.GetComponent<Health>().Heal(10);
        }

        private void AssertCopyLikeOwner()
        {
            var data = _copy.GetComponent<CarData>();
            // The three CarData values are compared as one tuple so a mismatch shows all of them.
            Assert.Equal(("sedan", "Ann", 3), (data.StaticIdent, data.UserName, data.Medals));
            Assert.NotNull(_copy.GetComponentInChildren<Rigidbody>());
            Assert.Equal(BotType.Pacifist, _copy.GetComponent<BotCar>().Type);
            Assert.Equal("RocketLauncher", _copy.GetComponent<BattleCar>().CurrentWeaponData?.Ident);
            Assert.Equal(80, _copy.GetComponent<Health>().CurrentHealth);
        }

        [Fact]
        public void WhatTheOwnerChangesReachesTheCopyAndIsNotSentBack()
        {
            MakeCars();
            // Marks where ChangeOwner's messages begin, so only those are delivered to the copy.
            int sent = PhotonNetwork.Outbox.Count;

            ChangeOwner();
            int count = PhotonNetwork.Outbox.Count;
            Remote.DeliverFrom(sent, _copy);

            AssertCopyLikeOwner();
            Assert.Equal(80, _owner.GetComponent<Health>().CurrentHealth);
            // Delivery must not grow the outbox: the copy applies the state without sending it on.
            Assert.Equal(count, PhotonNetwork.Outbox.Count);
            AssertNoException();
        }

        [Fact]
        public void AShotReachesTheCopyWithTheTimeElapsedSinceIt()
        {
            MakeCars();
            ChangeOwner();
            // Index 0 replays everything the owner has sent so far, so the copy holds the rocket
            // launcher before the shot.
            Remote.DeliverFrom(0, _copy);
            int sent = PhotonNetwork.Outbox.Count;

            _owner.GetComponent<BattleCar>().Fire();
            Host.Run(0.3f);
            Remote.DeliverFrom(sent, _copy);

            // The rocket launcher's first rocket leaves 0.2 s after the shot: the copy, 0.3 s late, launches at once.
            Assert.Single(Object.FindObjectsOfType<Bullet>(), b => b.Owner == _copy);
            // The copy is still armed but cannot fire while its replayed shot is under way.
            Assert.True(_copy.GetComponent<BattleCar>().CurrentWeaponData != null && !_copy.GetComponent<BattleCar>().CanFire);
            // The shot itself sends exactly one message.
            Assert.Equal(sent + 1, PhotonNetwork.Outbox.Count);
        }

        [Fact]
        public void APlayerJoiningLaterGetsTheCurrentStateFromTheOwnerOnly()
        {
            MakeCars();
            ChangeOwner();
            var views = _owner.GetComponents<ExtendedPunBehaviour>().Concat(_copy.GetComponents<ExtendedPunBehaviour>()).ToList();
            int sent = PhotonNetwork.Outbox.Count;

            // The local player connecting sends nothing; only a different player, id 3, makes the
            // views send.
            views.ForEach(view => view.OnPhotonPlayerConnected(PhotonNetwork.player));
            Assert.Equal(sent, PhotonNetwork.Outbox.Count);
            views.ForEach(view => view.OnPhotonPlayerConnected(new PhotonPlayer(false, 3, "late")));
            // A fresh copy that receives only the messages sent for the joiner must still end up
            // like the owner.
            var joinersCopy = Remote.Copy(2002);
            Remote.DeliverFrom(sent, joinersCopy);
            _copy = joinersCopy;

            AssertCopyLikeOwner();
            // Every message sent for the joiner carries the owner's view id, so the first copy's
            // views sent nothing.
            Assert.All(PhotonNetwork.Outbox.Skip(sent), item => Assert.Equal(_owner.GetPhotonView().viewID, item.ViewId));
        }

        [Fact]
        public void TheStreamsCarryTheDrivingAndTheCopyEasesTowardThePose()
        {
            MakeCars();
            _owner.GetComponent<CarData>().StaticIdent = "sedan";
            _copy.GetComponent<CarData>().StaticIdent = "sedan";
            var car = _owner.GetComponent<MoveableCar>();
            (car.Accel, car.AccelTarget, car.Steer, car.SteerTarget, car.Rotate) = (10, 1, -15, -0.5f, 0.25f);
            _owner.transform.SetPositionAndRotation(new Vector3(6, 0, 0), Quaternion.Euler(0, 90, 0));
            var body = _owner.GetComponentInChildren<Rigidbody>();
            (body.velocity, body.angularVelocity) = (new Vector3(0, 0, 3), new Vector3(0, 1, 0));

            // For each observed view, the owner's state is written into a stream and its bytes are
            // read into the copy's view as if sent by Remote.Other.
            foreach (var type in new[] { typeof(PhotonMoveableCarView), typeof(PhotonPositionView) })
            {
                var writer = new PhotonStream(true, null);
                ((IPunObservable)_owner.GetComponent(type)).OnPhotonSerializeView(writer, new PhotonMessageInfo(PhotonNetwork.player, 0, _owner.GetPhotonView()));
                ((IPunObservable)_copy.GetComponent(type)).OnPhotonSerializeView(new PhotonStream(false, writer.ToArray()), new PhotonMessageInfo(Remote.Other, 0, _copy.GetPhotonView()));
            }
            var copyCar = _copy.GetComponent<MoveableCar>();
            Assert.Equal((10f, 1f, -15f, -0.5f, 0.25f), (copyCar.Accel, copyCar.AccelTarget, copyCar.Steer, copyCar.SteerTarget, copyCar.Rotate));
            var copyBody = _copy.GetComponentInChildren<Rigidbody>();
            Assert.Equal((new Vector3(0, 0, 3), new Vector3(0, 1, 0)), (copyBody.velocity, copyBody.angularVelocity));

            // One step later the copy's x lies between 0.5 and 6 and its forward.x between 0.1 and
            // 1. This shows it moved part of the way toward the owner's pose at x 6, yaw 90
            // (forward.x 1), without jumping there.
            Host.Step();
            float x = _copy.transform.position.x;
            float turn = (_copy.transform.rotation * Vector3.forward).x;
            Assert.True(x > 0.5f && x < 6 && turn > 0.1f && turn < 1, x + " " + turn);
        }
    }
}
