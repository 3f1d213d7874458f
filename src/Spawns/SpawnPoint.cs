using SimpleUtils;

using UnityEngine;

using Waypoints;



namespace Spawns
{
    /// <summary>
    /// Spawns athletes from a prefab at random intervals until their number reaches the current
    /// location's AthleteLevel. Update adds up frame time and calls Spawn once the rolled interval
    /// has passed. Spawn can also be called with saved AthleteData to restore one athlete's
    /// position, rotation, chunk, follow index and skin. CurrentSportmans goes up on both paths and
    /// is never lowered here.
    /// </summary>
    public class SpawnPoint : MonoBehaviour
    {
        public float MinSpawnTime = 0.5f;

        public float MaxSpawnTime = 1.5f;

        public int CurrentMaxSprotmans;

        public int CurrentSportmans = 0;



        private float RolledSpawnTime;

        private WaypointFollower Sportman;

        private float CurrentTime;



        private bool isDestroyed;



        private void Awake()
        {
            // The first delay is rolled here; after that, each timed spawn rolls the next one.
            // With the defaults it lies between 0.5 and 1.5 seconds.
            RolledSpawnTime = SimpleMath.GetRandomNumber(MinSpawnTime, MaxSpawnTime);
            CurrentTime = 0;

            // Loaded once and reused by every Instantiate; Resources.Load returns null if nothing
            // exists at this path.
            Sportman = Resources.Load<WaypointFollower>("Sportmans/Sportman");
        }



        private void Update()
        {
            if (GameInfo.current == null) return;

            // The limit is read every frame, so a higher AthleteLevel lets timed spawning resume
            // with no reset.
            CurrentMaxSprotmans = (int)GameInfo.current.location[GameInfo.current.CurrentLocation].AthleteLevel;

            // For example, with a limit of 3 and 3 athletes spawned, the timer stops advancing.
            if (CurrentSportmans >= CurrentMaxSprotmans) return;

            // The timer is reset before Spawn, and the frame that spawns adds no deltaTime.
            if (CurrentTime >= RolledSpawnTime)
            {
                CurrentTime = 0;

                Spawn();
            }

            else CurrentTime += Time.deltaTime;
        }



        public void Spawn(AthleteData athleteData = null)
        {
            // Update stops at the limit using >=, while this guard refuses only when the count
            // already exceeds AthleteLevel, so a call made at exactly the limit still spawns.
            // After OnDestroy every call returns here.
            if (isDestroyed || CurrentSportmans > GameInfo.current.location[GameInfo.current.CurrentLocation].AthleteLevel) return;

            if (athleteData == null)
            {
                var sportman = Instantiate(Sportman, transform.position, Quaternion.identity, transform.parent);

                // 2 marks the athlete spawned while the count is 0; all later ones get 0.
                sportman.isFirst = CurrentSportmans == 0 ? 2 : 0;

                // A float between 0 and ChunksLength; the cast below truncates it, for example 3.7
                // becomes chunk 3.
                var firstIndex = SimpleMath.GetRandomNumber(0, sportman.ChunksLength);

                // While the count is 0 to 4, new athletes start at index 1; from the sixth athlete
                // on, the start index is random.
                sportman.Follow(CurrentSportmans < 5 ? 1 : (int)firstIndex, true);

                // Only generated spawns roll a new delay; restoring from saved data leaves the
                // timer as it is.
                RolledSpawnTime = SimpleMath.GetRandomNumber(MinSpawnTime, MaxSpawnTime);
            }

            else
            {
                // Uses the saved x and y with z fixed at 0, and rebuilds the rotation from the
                // four stored quaternion components.
                var sportman = Instantiate(Sportman, new Vector3(athleteData.x, athleteData.y, 0), new Quaternion(athleteData.rx, athleteData.ry, athleteData.rz, athleteData.rw), transform.parent);

                sportman.isFirst = 0;

                sportman.Follow(athleteData.ChunkIndex, false);

                sportman.CurrentFollowIndex = athleteData.FollowIndex;

                sportman.GetComponent<Sportman>().CurrentSkin = athleteData.Skin;
            }

            // Restored athletes count toward the limit too.
            CurrentSportmans++;
        }

        private void OnDestroy()
        {
            isDestroyed = true;
        }
    }
}
