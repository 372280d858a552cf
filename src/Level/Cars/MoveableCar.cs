/*
 * Drives a wheel-collider car from LevelInputManager axes or from automatic throttle. Init finds
 * the child rigidbody, the CenterOfMass point, and four named wheel colliders and wheel models by
 * path, so it must run after the car model sits under this object. Each physics step moves Accel,
 * Steer and Rotate toward their targets and writes torque and steering to the colliders. It then
 * copies collider poses onto the wheel models and moves this root to follow the rigidbody. Without
 * a rigidbody the component stays idle.
 */
using ru.alvivex.multiplayer_cars.Data.Static;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Managers.Level;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    /// <summary>
    /// Pairs a visual wheel with its collider and with the model's local rotation at setup, which
    /// is reapplied on top of the collider pose on every step.
    /// </summary>
    public class WheelData
    {
        public Transform WheelTransform;
        public Quaternion StartRoration;
        public WheelCollider Collider;
    }
    public class MoveableCar : MonoBehaviour
    {
        /// <summary>
        /// Assigned from outside. When it is absent or disabled, steering keeps its last target and
        /// throttle is 0, or 1 with isAutoAccelerate.
        /// </summary>
        [HideInInspector] public LevelInputManager LevelInputManager;
        public Transform CenterOfMass;
        public bool isAutoAccelerate;
        /// <summary>
        /// When true the front wheels are driven as well; otherwise only the rear wheels get motor
        /// torque.
        /// </summary>
        public bool isFull;
        
        public float maxSteer = 30.0f;
        public float maxRotate = 1.0f;
        public float MaxSpeedToRotate = 2.0f;
        public float maxAccel = 25.0f;
        public float maxBrake = 50.0f;
        public float maxSpeed = 100.0f;
        
        [Header("Steer")]
        public float SteerSpeed;
        [HideInInspector] public float Steer;
        [HideInInspector] public float SteerTarget;

        [Header("Rotate")]
        public float RotateSpeed;
        [HideInInspector] public float Rotate;

        [Header("Accelerate")]
        public float AccelSpeed;
        [HideInInspector] public float AccelTarget;
        [HideInInspector] public float Accel;

        private WheelCollider[] _wheelCollidersFront;
        private WheelCollider[] _wheelCollidersRear;
        private Transform[] _wheelsFront;
        private Transform[] _wheelsRear;
        private WheelData[] _wheels;
        private Rigidbody _rigidbody;
        private Vector3 _tempVector3;

        private void Start()
        {
            // Runs again when SkinCar calls Init for a new model, and each call looks everything
            // up afresh.
            Init();
        }

        public void Init()
        {
            _rigidbody = GetComponentInChildren<Rigidbody>();
            if (_rigidbody)
            {
                CenterOfMass = gameObject.transform.FindDescendentTransformByPath("CenterOfMass");
                // The marker's local position becomes the rigidbody's centre of mass.
                _rigidbody.centerOfMass = CenterOfMass.localPosition;

                var wheelColliderFrontLeft =
                    gameObject.transform.FindDescendentTransformByPath("WheelCollider Front Left")
                        .GetComponent<WheelCollider>();
                var wheelColliderFrontRight =
                    gameObject.transform.FindDescendentTransformByPath("WheelCollider Front Right")
                        .GetComponent<WheelCollider>();
                var wheelColliderRearLeft =
                    gameObject.transform.FindDescendentTransformByPath("WheelCollider Rear Left")
                        .GetComponent<WheelCollider>();
                var wheelColliderRearRight =
                    gameObject.transform.FindDescendentTransformByPath("WheelCollider Rear Right")
                        .GetComponent<WheelCollider>();

                var wheelFrontLeft = gameObject.transform.FindDescendentTransformByPath("Wheel Front Left");
                var wheelFrontRight = gameObject.transform.FindDescendentTransformByPath("Wheel Front Right");
                var wheelRearLeft = gameObject.transform.FindDescendentTransformByPath("Wheel Rear Left");
                var wheelRearRight = gameObject.transform.FindDescendentTransformByPath("Wheel Rear Right");

                _wheelCollidersFront = new[] {wheelColliderFrontLeft, wheelColliderFrontRight};
                _wheelCollidersRear = new[] {wheelColliderRearLeft, wheelColliderRearRight};
                _wheelsFront = new[] {wheelFrontLeft, wheelFrontRight};
                _wheelsRear = new[] {wheelRearLeft, wheelRearRight};

                // Front wheels fill indices 0 and 1, and the rear ones follow at 2 and 3.
                _wheels = new WheelData[_wheelCollidersFront.Length + _wheelCollidersRear.Length];
                for (int i = 0; i < _wheelCollidersFront.Length; i++)
                {
                    _wheels[i] = SetupWheels(_wheelsFront[i], _wheelCollidersFront[i]);
                }

                for (int i = 0; i < _wheelCollidersRear.Length; i++)
                {
                    _wheels[i + _wheelCollidersRear.Length] = SetupWheels(_wheelsRear[i], _wheelCollidersRear[i]);
                }
            }
        }

        private WheelData SetupWheels(Transform wheel, WheelCollider col)
        {
            return new WheelData
            {
                WheelTransform = wheel,
                StartRoration = wheel.localRotation,
                Collider = col
            };
        }

        private void FixedUpdate()
        {
            if (!_rigidbody)
            {
                return;
            }
            
            if (LevelInputManager && LevelInputManager.isActiveAndEnabled)
            {
                AccelTarget = isAutoAccelerate ? 1 : LevelInputManager.GetAxis("Vertical");
                SteerTarget = LevelInputManager.GetAxis("Horizontal");
            }
            else
            {
                // SteerTarget is left unchanged, so the car keeps steering at its last input.
                AccelTarget = isAutoAccelerate ? 1 : 0;
            }

            var fixedDeltaTime = Time.fixedDeltaTime;
            // An AccelTarget of 1 with maxAccel 25 moves Accel toward 25, which UpdateMove uses
            // directly as motor torque.
            Accel = 
                MathUtils.LinearInterpolate(Accel, 0.0f, AccelTarget * maxAccel, AccelSpeed, fixedDeltaTime);
            Steer = 
                MathUtils.LinearInterpolate(Steer, 0.0f, SteerTarget * maxSteer, SteerSpeed, fixedDeltaTime);
            
            var speed = _rigidbody.velocity.magnitude;
            // In-place turning fades with speed. With MaxSpeedToRotate 2, a speed of 1 gives 0.5,
            // and any speed of 2 or more gives 0.
            var rotateMod = 1f - Mathf.Min(speed / MaxSpeedToRotate, 1.0f);
            Rotate = 
                MathUtils.LinearInterpolate(Rotate, 0.0f, SteerTarget * rotateMod, RotateSpeed, fixedDeltaTime);
            
            UpdateMove();
            UpdateWheels();
            
            // The root takes the child rigidbody's pose plus Rotate * maxRotate degrees of yaw, then the child
            // is reset to the root's origin. This moves physics motion up to the root and keeps
            // the body from drifting away from it.
            _tempVector3.y = Rotate * maxRotate;
            var sourceTransform = _rigidbody.transform;
            transform.SetPositionAndRotation(sourceTransform.position, sourceTransform.rotation * Quaternion.Euler(_tempVector3));
            
            sourceTransform.localPosition = Vector3.zero;
            sourceTransform.localRotation = Quaternion.identity;
        }
        
        private void UpdateWheels()
        {
            foreach (var wheel in _wheels)
            {
                ApplyLocalPositionToVisuals(wheel.Collider, wheel.WheelTransform, wheel.StartRoration);
            }
        }
        
        public void ApplyLocalPositionToVisuals(WheelCollider wheelCollider, Transform visualWheel, Quaternion startRoration)
        {
            wheelCollider.GetWorldPose(out var position, out var quaternion);
            // Combines the collider's world pose with the start rotation, so any rotation the
            // model had relative to its parent is kept.
            visualWheel.transform.SetPositionAndRotation(position, quaternion * startRoration);
        }

        private void UpdateMove()
        {
            // The front wheels' idle brake comes off here, driven or not; no acceleration puts it back.
            foreach (var wheel in _wheelCollidersFront)
            {
                // Steer is an angle in degrees. With the default maxSteer of 30, an axis value of
                // 1 aims it at 30.
                wheel.steerAngle = Steer;
                wheel.brakeTorque = 0.0f;
            }
            
            // With no throttle, all four wheels are held with maxBrake.
            if (Mathf.Approximately(Accel, 0.0f))
            {
                foreach (var wheel in _wheelCollidersRear)
                {
                    wheel.brakeTorque = maxBrake;
                    wheel.motorTorque = 0.0f;
                }
                foreach (var wheel in _wheelCollidersFront)
                {
                    wheel.brakeTorque = maxBrake;
                    wheel.motorTorque = 0.0f;
                }
            } else if (_rigidbody.velocity.magnitude < maxSpeed)
            {
                foreach (var wheel in _wheelCollidersRear)
                {
                    wheel.brakeTorque = 0.0f;
                    wheel.motorTorque = Accel;
                }
                if (isFull)
                {
                    foreach (var wheel in _wheelCollidersFront)
                    {
                        wheel.brakeTorque = 0.0f;
                        wheel.motorTorque = Accel;
                    }
                }
            }
            else
            {
                // At or above maxSpeed the driven wheels coast, with neither torque nor brake.
                foreach (var wheel in _wheelCollidersRear)
                {
                    wheel.brakeTorque = 0.0f;
                    wheel.motorTorque = 0.0f;
                }
                if (isFull)
                {
                    foreach (var wheel in _wheelCollidersFront)
                    {
                        wheel.brakeTorque = 0.0f;
                        wheel.motorTorque = 0.0f;
                    }
                }
            }
        }
    }
}
