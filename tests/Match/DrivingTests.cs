/*
 * Tests how the player's car turns input into wheel forces. Keyboard axes and touch buttons both
 * feed LevelInputManager, which MoveableCar reads to ramp its acceleration and steering up to
 * their limits. It then applies steering, motor and brake torque to the named WheelColliders. The
 * test also covers the speed cap and the brakes when the throttle is released.
 */
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Utils;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Match
{
    public class DrivingTests : Game
    {
        /// <summary>
        /// Finds a wheel collider of the car by its suffix, such as "Front Left".
        /// </summary>
        static WheelCollider Wheel(GameObject car, string name) =>
            GameObjectUtils.FindDescendentTransform(car.transform, "WheelCollider " + name).GetComponent<WheelCollider>();

        [Fact]
        public void TheKeysAndTouchButtonsDriveTheWheels()
        {
            GameObject car = PlayCity();
            var moveable = car.GetComponent<MoveableCar>();
            var input = Manager.CurrentLevel.LevelInputManager;
            // A new skin replaces the first one; the car drives the new one's wheels.
            car.GetComponent<CarData>().StaticIdent = "muscle";
            moveable.maxRotate = 2;

            // The left touch button overrides the keyboard's horizontal value of 1, so the axis
            // reads -1.
            Host.SetAxis("Vertical", 1);
            Host.SetAxis("Horizontal", 1);
            Host.PointerDown(input.LeftButton.gameObject);
            Assert.Equal(-1, input.GetAxis("Horizontal"));
            // After 0.1 seconds the acceleration and steering are still ramping toward their
            // limits.
            Host.Run(0.1f);
            Assert.InRange(moveable.Accel, 1, moveable.maxAccel - 1);
            Assert.InRange(moveable.Steer, 1 - moveable.maxSteer, -1);
            Host.Run(1);
            Assert.Equal(-moveable.maxSteer, Wheel(car, "Front Left").steerAngle, 3);
            Assert.Equal(moveable.maxAccel, Wheel(car, "Rear Right").motorTorque, 3);
            Assert.Equal(0, Wheel(car, "Rear Right").brakeTorque);
            Assert.Equal(0, Wheel(car, "Front Left").brakeTorque);
            // Held left while standing: maxRotate degrees of yaw each physics step.
            Vector3 heading = car.transform.forward;
            // Over 0.2 seconds this gives ten steps of 2 degrees, so the car turns 20 degrees.
            Host.Run(0.2f);
            Assert.Equal(20, Vector3.Angle(heading, car.transform.forward), 0);

            Host.PointerUp(input.LeftButton.gameObject);
            Host.SetAxis("Horizontal", 0.5f);
            Host.Run(1);
            // After the button is released, the horizontal axis reads 0 even though the keyboard
            // is set to 0.5.
            Assert.Equal(0, input.GetAxis("Horizontal"));
            Assert.Equal(0, Wheel(car, "Front Right").steerAngle, 3);

            // Above maxSpeed the motor torque is cut to zero.
            car.GetComponentInChildren<Rigidbody>().velocity = Vector3.forward * (moveable.maxSpeed + 1);
            Host.Run(0.05f);
            Assert.Equal(0, Wheel(car, "Rear Left").motorTorque);

            Host.SetAxis("Vertical", 0);
            Host.Run(1);
            // Once the throttle is released, the front wheel brakes at maxBrake.
            Assert.Equal(moveable.maxBrake, Wheel(car, "Front Left").brakeTorque);
            Assert.Equal(0, Wheel(car, "Rear Left").motorTorque);
            AssertNoException();
        }
    }
}
