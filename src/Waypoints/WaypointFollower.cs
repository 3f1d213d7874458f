/*
 * Moves a runner sprite along the loops of the WaypointChunks that share its parent, with each
 * chunk acting as a lane. Until Follow picks a chunk and steps past the nearest point there,
 * CurrentFollowIndex stays at -1 and FixedUpdate does nothing. Each physics step moves toward the
 * current waypoint at Speed plus a decaying SpeedForce boost. Reaching the waypoint frees it and
 * advances; at points with NeedRotate false, the runner tries to switch to a free neighbouring
 * lane. It then pays out on finish points and marks the next point busy. Sensor pulses pass
 * SpeedForce between runners, and a HelpAthlete object trails the runner for its first isFirst
 * trigger contacts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Waypoints
{
    // Следовать
    public class WaypointFollower : MonoBehaviour
    {
        public float TimeoutChangeChunk = 1f;

        public ParticleSystem.EmissionModule particleSystem;
        public float Speed { get; set; }
        public WaypointChunk[] Chunks;
        public SpriteRenderer spriteRenderer;
        public MoneyAnimation PrefabMoneyGrowth;
        public GameInfo GameInfo;

        public int isFirst = 0;
        private Transform Help;

        Dictionary<string, bool> PulseDirection;

        public bool DebugCurrentFollower;

        Vector3 CurrentWaypointPosition;
        Vector3 LastPosition;

        int LastWaypointChunkIndex;
        float CurrentTimeoutChangeChunk;
        float _SpeedForce;
        bool NoRotate;        

        void Awake()
        {
            GameInfo = GetComponentInParent<GameInfo>();
            particleSystem = GetComponent<ParticleSystem>().emission;
            particleSystem.enabled = false;

            // This runs after the emission module is fetched, because the SpeedForce setter
            // toggles it.
            SpeedForce = 0;
            PulseDirection = new Dictionary<string, bool>();
            // Pulse stores into this dictionary under the sensor object's name.
            PulseDirection["Up"] = PulseDirection["Back"] = PulseDirection["Right"] = PulseDirection["Left"] = false;
            CurrentTimeoutChangeChunk = 0;

            spriteRenderer = GetComponent<SpriteRenderer>();
            // Neighbouring indices in this array are treated as neighbouring lanes by
            // ChangeDirection.
            Chunks = transform.parent.gameObject.GetComponentsInChildren<WaypointChunk>();
            // The chunk setter ignores -1, so the chunk index keeps its default of 0. Only
            // CurrentFollowIndex becomes -1, which is enough to keep FixedUpdate idle.
            CurrentFollowIndex = CurrentWaypointChunkIndex = -1;
        }

        void Start()
        {
            ActivateTutor();
        }

        // Получение кол-ва сегментов
        public int ChunksLength { get { return Chunks.Length; } }

        // Получение последней скорости
        public float LastSpeed
        {
            get
            {
                if(GameInfo.current == null)
                    return 0;

                // Example: SpeedLevel 40 gives 1 + 0.4 * 2.5 = 2, and a BonusSpeedFactor of 1.5
                // makes it 3 units per second.
                return ((1f + GameInfo.current.location[GameInfo.current.CurrentLocation].SpeedLevel / 100f * 2.5f)) * GameInfo.current.BonusSpeedFactor;
            }
        }

        private void ActivateTutor()
        {
            // The helper is looked up only while tutorial contacts remain. OnTriggerEnter2D
            // re-runs this by name after a delay.
            if (isFirst > 0)
            {
                GameObject help = GameObject.Find("HelpAthlete");
                if (help != null)
                {
                    Help = help.transform;
                }
            }
        }

        // Проталкивающий по направлению
        public void Pulse(string direction, bool isTriggered, WaypointFollower target)
        {
            PulseDirection[direction] = isTriggered;

            // The front sensor touching a runner ahead hands this runner's boost on to it.
            if (isTriggered && target != null)
            {
                // The boost is moved, not shared. If this runner has 1.2 and the target 0.3, the
                // target ends with 1.5 and this runner with 0.
                target.SpeedForce += SpeedForce;
                SpeedForce = 0;
            }
        }

        // Получить ускорение
        public float SpeedForce
        {
            get { return _SpeedForce; }
            set
            {
                _SpeedForce = value;

                // Without a current game state, the value is still stored but the particles are
                // left as they are.
                if (GameInfo.current == null) return;

                // Emission turns on above 0.5, or whenever a speed bonus over 1 is active. It
                // turns off only below 0.1, so between those values it keeps its previous state.
                if((_SpeedForce > 0.5 && particleSystem.enabled == false) || GameInfo.current.BonusSpeedFactor > 1)
                {
                    particleSystem.enabled = true;
                }
                else if(_SpeedForce < 0.1 && particleSystem.enabled == true)
                {                    
                    particleSystem.enabled = false;
                }
            }
        }

        void FixedUpdate()
        {
            // Подтягиваение скорости
            Speed = LastSpeed;

            // -1 in either index means the runner is not following yet.
            if (CurrentWaypointChunkIndex >= 0 && CurrentFollowIndex >= 0)
            {
                CurrentWaypointPosition = Chunks[CurrentWaypointChunkIndex].GetWaypoint(CurrentFollowIndex).transform.position;

                if (Vector3.Distance(transform.position, CurrentWaypointPosition) < 0.5f)
                {
                    // The point is freed before the next target is chosen, so other runners' lane
                    // checks can see it as free.
                    Chunks[CurrentWaypointChunkIndex].GetWaypoint(CurrentFollowIndex).isBusy = false;

                    if (Chunks[CurrentWaypointChunkIndex].GetWaypoint(CurrentFollowIndex).NeedRotate == false)
                    {
                        ChangeDirection();
                    }
                    else
                    {
                        Speed = LastSpeed;

                        // Перелетаем на новый след.
                        CurrentFollowIndex++;
                    }

                    // Проверка точки на Финиш
                    if (Chunks[CurrentWaypointChunkIndex].GetWaypoint(CurrentFollowIndex - 1).isFinish)
                        Finish();

                    // The new target is claimed, so runners considering a lane change treat it as
                    // blocked.
                    Chunks[CurrentWaypointChunkIndex].GetWaypoint(CurrentFollowIndex).isBusy = true;
                    CurrentWaypointPosition = Chunks[CurrentWaypointChunkIndex].GetWaypoint(CurrentFollowIndex).transform.position;
                }

                // The step length is speed times timestep: a base of 2 plus a boost of 1 at 0.02 s
                // moves 0.06 units.
                transform.position = Vector3.MoveTowards(transform.position, CurrentWaypointPosition, (SpeedForce + Speed) * Time.fixedDeltaTime);

                if (Chunks[CurrentWaypointChunkIndex].GetWaypoint(CurrentFollowIndex).NeedRotate == true)
                {
                    Vector3 direction = CurrentWaypointPosition - transform.position;

                    // Minus 90 makes the local up axis point along the path.
                    float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90;

                    Quaternion target = Quaternion.AngleAxis(angle, Vector3.forward);

                    // The turn rate scales with speed: at 3 units per second and 0.02 s, each step
                    // covers 0.12 of the remaining angle.
                    transform.localRotation = Quaternion.Slerp(transform.rotation, target, Time.fixedDeltaTime * 2.0f * (SpeedForce + Speed));
                }
                else
                {
                    // At lane-change points the sprite faces 0° or 180° depending on which side of
                    // x = 0 it is on.
                    if (transform.position.x > 0)
                        transform.localRotation = Quaternion.AngleAxis(0, Vector3.forward);
                    else
                        transform.localRotation = Quaternion.AngleAxis(180, Vector3.forward);
                }

                // The boost decays 1.5% per step, halving in about 46 steps. Because the setter
                // runs each step, the particles stop once the boost drops under 0.1.
                SpeedForce = SpeedForce > 0 ? SpeedForce * 0.985f : 0;

                // Обновить вспомогатель
                if (isFirst > 0 && Help != null)
                {
                    // Keeps the helper 0.35 units to the right of the runner and 1.5 units below
                    // it.
                    Help.position = new Vector3(transform.position.x + 0.35f, transform.position.y - 1.5f, 0);
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Any trigger contact uses up one tutorial step. The last step destroys the helper.
            // Earlier steps move it far off screen, drop the reference, and find it again after 3
            // seconds.
            if(isFirst > 0 && Help != null)
            {
                isFirst--;
                if (isFirst <= 0)
                {
                    Destroy(Help.gameObject);
                }
                else
                {
                    Help.transform.position = new Vector3(9999999, 999999, 9999999);
                    Help = null;

                    Invoke("ActivateTutor", 3f);
                }
            }
        }

        // Финиш
        void Finish()
        {
            // Credits the same amount that the spawned money animation then displays.
            GameInfo.MoneyUp(GameInfo.AthleteMoneyGrowth);

            MoneyAnimation mv = Instantiate(PrefabMoneyGrowth, transform.parent, false);
            mv.transform.position = transform.position;
            mv.Money = GameInfo.AthleteMoneyGrowth;
        }

        // Смена направления
        void ChangeDirection()
        {
            // Lane choice order: keep this lane if its next point is free, else the next chunk,
            // else the previous one, else keep going with one unit less boost.
            if(Chunks[CurrentWaypointChunkIndex].GetWaypoint(CurrentFollowIndex + 1).isBusy == false)
            {
                CurrentFollowIndex++;
                return;
            }


            if (CurrentWaypointChunkIndex < ChunksLength - 1 && Chunks[CurrentWaypointChunkIndex + 1].GetWaypoint(CurrentFollowIndex + 1).isBusy == false)
            {
                // The setter re-snaps CurrentFollowIndex to the nearest point in the new chunk,
                // and the += 1 then aims one point past it.
                CurrentWaypointChunkIndex++;
                CurrentFollowIndex += 1;
                return;
            }

            if (CurrentWaypointChunkIndex > 0 && Chunks[CurrentWaypointChunkIndex - 1].GetWaypoint(CurrentFollowIndex + 1).isBusy == false)
            {
                CurrentWaypointChunkIndex--;
                CurrentFollowIndex += 1;
                return;
            }

            CurrentFollowIndex++;
            SpeedForce -= 1f;
        }



        private int _CurrentWaypointChunkIndex;

        //  Индекс перегона
        public int CurrentWaypointChunkIndex
        { 
            get => _CurrentWaypointChunkIndex; 
            set { 
                // Out-of-range values are ignored, keeping the previous chunk. A valid value snaps
                // the follow index to the point nearest the runner.
                if(value >= 0 && value < Chunks.Length) {
                    _CurrentWaypointChunkIndex = value;
                    CurrentFollowIndex = Chunks[_CurrentWaypointChunkIndex].FindWaypointAroundPosition(transform.position);
                } 
            } 
        }
        
        // Следующий индекс точки перегона
        public int CurrentFollowIndex { get; set; }

        // Следить по индексу
        public void Follow(int value = 0, bool NeedForce = true)
        {
            Speed = LastSpeed;

            if (NeedForce)
            {
                SpeedForce = LastSpeed;
            }
            else
            {
                SpeedForce = 0;
            }

            CurrentWaypointChunkIndex = value;

            CurrentFollowIndex++;
        }

        // Получить случайный индекс перегона
        private int RandomChunk()
        {
            // Returns the last chunk's index: 2 when there are three chunks.
            return Chunks.Length - 1;
        }
    }
}
