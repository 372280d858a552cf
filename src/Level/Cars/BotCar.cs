/*
 * Drives a car as a bot on the client that owns its PhotonView. While Type is anything but None,
 * every physics step steers the car toward a target along a NavMesh path by setting its
 * SteerTarget. Bots that are not Pacifist also pick a new target whenever the current one is gone,
 * inactive or past its five-second limit, and they fire at enemies in range. Targets are chosen in
 * a fixed order: a random collider on layer 13 within the seek distance, then the first other car
 * within the enemy seek distance, then a random collider on layer 12. Type also decides whether
 * the car's own input manager is enabled.
 */
using ru.alvivex.multiplayer_cars.Data.Static;
using ru.alvivex.multiplayer_cars.Level.Loot;
using ru.alvivex.multiplayer_cars.Level.Spawn;
using ru.alvivex.multiplayer_cars.Managers;
using UnityEngine;
using UnityEngine.Events;
using static ru.alvivex.multiplayer_cars.Utils.Vector3Utils;
using System.Linq;
using UnityEngine.AI;
using ru.alvivex.multiplayer_cars.Utils;
using Layers = ru.alvivex.multiplayer_cars.Level.Cars.Utils.Layers;

namespace ru.alvivex.multiplayer_cars.Level.Cars {
    public class BotCarEnabledChanged : UnityEvent<BotType> { }
    public class BotCar : PunBehaviour {

        /// <summary>
        /// Radius for the layer 13 and layer 12 searches.
        /// </summary>
        private float _seekDistance = 20.0f;
        /// <summary>
        /// Radius for finding enemy cars; the bot shoots only once the target is closer than
        /// _shootDistance.
        /// </summary>
        private float _enemySeekDistance = 15.0f;
        private float _shootDistance = 5.0f;

        /// <summary>
        /// Seconds of Time.time a non-default state lasts before FixedUpdate picks again.
        /// </summary>
        private float _stateTime = 5.0f;

        private BotType _type;
        private MoveableCar _moveableCar;
        private BattleCar _battleCar;
        /// <summary>
        /// Reused on every path query and drawn in OnDrawGizmos.
        /// </summary>
        private NavMeshPath _tempPath;
        private Collider[] _tempColliders;
        private BotState _currentState;
        private GameObject _currentTarget;
        private Vector3 _nextSubTarget;
        private float _currentStateTimeLimit;

        public readonly BotCarEnabledChanged TypeChangedEvent = new BotCarEnabledChanged();

        public BotType Type {
            get { return _type; }
            set
            {
                if(_type != value)
                {
                    _type = value;
                    // Manual input is enabled only while Type is None; TypeChangedEvent fires only
                    // on a real change.
                    if(_moveableCar.LevelInputManager)
                    {
                        _moveableCar.LevelInputManager.enabled = _type == BotType.None;
                    }
                    UpdateLevelInputManager();
                    TypeChangedEvent.Invoke(value);
                }
            }
        }

        private void Awake() {
            _moveableCar = gameObject.GetComponent<MoveableCar>();
            _battleCar = gameObject.GetComponent<BattleCar>();
            _tempPath = new NavMeshPath();
            // The buffer has room for several colliders per player's car, the bot's own among them.
            _tempColliders = new Collider[GameManager.instance.Static.GameParams.MaxRoomPlayers * 16];

            UpdateCurrentState(BotState.Default, null);
        }

        private void OnEnable()
        {
            UpdateLevelInputManager();
        }

        private void OnDisable()
        {
            // Disabling the bot does not hand input back by itself: the input manager still
            // follows Type alone.
            UpdateLevelInputManager();
        }

        private void UpdateLevelInputManager()
        {
            if (_moveableCar.LevelInputManager)
            {
                _moveableCar.LevelInputManager.enabled = Type == BotType.None;
            }
        }

        private void FixedUpdate() {
            if (!photonView.isMine || _type == BotType.None)
                return;

            if (_type != BotType.Pacifist)
            {
                // A destroyed target compares equal to false through Unity's object check, so a
                // destroyed, deactivated or timed-out target all start a new search.
                if (_currentTarget == false || _currentTarget.activeSelf == false || _currentStateTimeLimit < Time.time)
                {
                    // Because of this reset, a search that finds nothing leaves the bot in Default
                    // with no target, and the search runs again on the next step.
                    UpdateCurrentState(BotState.Default, null);
                    
                    // A nonzero count picks a random hit for FindStar; hits beyond the buffer's
                    // length are not returned.
                    var lootCount = Physics.OverlapSphereNonAlloc(transform.position, _seekDistance, _tempColliders, Layers.onlyIncluding(new[] { 13 }));
                    if (lootCount > 0)
                        UpdateCurrentState(BotState.FindStar, _tempColliders[Random.Range(0, lootCount)].gameObject);
                    else
                    {
                        var enemyCount = Physics.OverlapSphereNonAlloc(transform.position, _enemySeekDistance, _tempColliders, Layers.onlyIncluding(new[] { (int)Data.Static.Layers.Cars, 10 }));
                        GameObject foundedEnemy = null;
                        if (enemyCount > 0)
                        {
                            // Takes the first hit that is not the bot itself. The car is the
                            // parent of the object holding the nearest Rigidbody at or above the
                            // collider, and the bot's own colliders are skipped by comparing that
                            // car with this object.
                            for (int i = 0; i < enemyCount; i++)
                            {
                                var collider = _tempColliders[i];
                                if (collider.transform.parent)
                                {
                                    var rigidBody = collider.GetComponentInParent<Rigidbody>();
                                    if (rigidBody != null)
                                    {
                                        var car = rigidBody.transform.parent.gameObject;
                                        if (car != gameObject)
                                        {
                                            foundedEnemy = car;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (foundedEnemy != null)
                        {
                            // Whether the bot can fire right now decides the attack state. The
                            // state is not rechecked until the next search, though Fire checks
                            // CanFire again.
                            if (_battleCar.CanFire)
                            {
                                UpdateCurrentState(BotState.AttackWithWeapon, foundedEnemy);
                            }
                            else
                            {
                                UpdateCurrentState(BotState.AttackWithoutWeapon, foundedEnemy);
                            }
                        }
                        else
                        {
                            var weaponBoxCount = Physics.OverlapSphereNonAlloc(transform.position, _seekDistance, _tempColliders, Layers.onlyIncluding(new[] { 12 }));
                            if (weaponBoxCount > 0)
                            {
                                UpdateCurrentState(BotState.FindWeapon, _tempColliders[Random.Range(0, weaponBoxCount)].gameObject);
                            }
                        }
                    }
                }

                if(_currentState == BotState.AttackWithWeapon)
                {
                    // A target is shot at as soon as it is closer than _shootDistance: at 4 units
                    // the car fires, and at 6 it only drives on.
                    var distance = Vector3.Distance(transform.position, _currentTarget.transform.position);
                    if (distance < _shootDistance)
                    {
                        _battleCar.Fire();
                    }
                }
            }
            // Runs for every non-None type, so a Pacifist still steers toward whatever target it
            // holds.
            UpdatePath();
        }

        private void OnDrawGizmosSelected() {
            Gizmos.color = Color.magenta;
            Gizmos.DrawWireSphere(gameObject.transform.position, _enemySeekDistance);

            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(gameObject.transform.position, _shootDistance);

            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(gameObject.transform.position, _seekDistance);
        }

        private void OnDrawGizmos() {
            // Outside play mode Awake has not made the path.
            if (_tempPath == null)
                return;
            for (int i = 0; i < _tempPath.corners.Length - 1; i++)
            {
                // Red arrows join successive path corners; the green ones show the aim point and
                // the car's heading.
                DrawArrow.ForGizmoLine(_tempPath.corners[i], _tempPath.corners[i + 1], Color.red, 0.25f, 20f, 1f);
            }
            DrawArrow.ForGizmoLine(_nextSubTarget, transform.position + transform.forward, Color.green, 0.25f, 20f, 1f);
            DrawArrow.ForGizmoLine(transform.position, transform.position + transform.forward, Color.green, 0.25f, 20f, 1f);
        }

        private void UpdateCurrentState(BotState nextState, GameObject nextTarget)
        {
            _currentState = nextState;
            _currentTarget = nextTarget;
            // Default never expires. A FindWeapon state entered at Time.time 12 ends once
            // Time.time passes 17.
            if (_currentState != BotState.Default)
                _currentStateTimeLimit = Time.time + _stateTime;
            else
                _currentStateTimeLimit = float.MaxValue;
        }

        private void UpdatePath()
        {
            if (_currentTarget != null)
            {
                var target = _currentTarget.transform.position;
                // The path starts one unit ahead of the car. The car aims at the corner after the
                // start, so it follows the path around obstacles.
                if (NavMesh.CalculatePath(transform.position + transform.forward, target, NavMesh.AllAreas, _tempPath))
                {
                    _nextSubTarget = _tempPath.corners[1];
                }
                else
                {
                    _nextSubTarget = target;
                }
            }
            else
            {
                // With no target the bot steers toward the world origin.
                _nextSubTarget = Vector3.zero;
            }

            var angle = AngleSigned(transform.forward, _nextSubTarget - transform.position, transform.up);
            // Steering is the sign of the angle times its size capped at maxSteer and divided by
            // maxSteer, so it stays between -1 and 1. With maxSteer 30, an angle of -12 gives -0.4
            // and an angle of 50 gives 1.
            var nextSteering = (angle >= 0 ? 1 : -1) * (Mathf.Min(_moveableCar.maxSteer, Mathf.Abs(angle)) / _moveableCar.maxSteer);

            _moveableCar.SteerTarget = nextSteering;
        }
    }
}
