/*
 * Collects the Waypoint components under this object at Awake and treats them as a closed loop:
 * indices wrap with modulo, and the gizmo joins the last point back to the first. Setting
 * Identifier writes the value into each collected waypoint's ChunkID, so it only reaches waypoints
 * after Awake has filled Data. WaypointFollower uses FindWaypointAroundPosition to join the loop
 * at the nearest point, then walks it with GetWaypoint.
 */
using UnityEngine;

namespace Waypoints
{
    public class WaypointChunk : MonoBehaviour
    {
        public bool NeedDebug = true;

        private Waypoint[] Data;
        private int identifier;

        void Awake()
        {
            Data = GetComponentsInChildren<Waypoint>();
            // Going through the property rather than the field writes 0 into every waypoint's
            // ChunkID at once.
            Identifier = 0;
        }

        // Идентификатор перегона
        public int Identifier
        {
            get
            {
                return identifier;
            }

            set
            {
                identifier = value;

                for (int index = 0; index < Data.Length; index++)
                {
                    Data[index].ChunkID = identifier;
                }
            }
        }

        // Поиск точки перегона, ближайшей к указанной позиции
        public int FindWaypointAroundPosition(Vector3 Position)
        {
            // An empty Data array still returns 0, because the loop never runs.
            if(Data == null) return -1;

            int CurIndex = 0;            
            // The comparison is strict, so a tie keeps the earlier index. If every point is
            // farther than 100000 units away, index 0 is returned.
            float CurDist = 100000;
            float dist;

            for (int index = 0; index < Data.Length; index++)
            {
                dist = Vector3.Distance(Position, Data[index].transform.position);
                if (CurDist > dist)
                {
                    CurDist = dist;
                    CurIndex = index;
                }
            }
            return CurIndex;
        }

        // Получение точки по индексу
        public Waypoint GetWaypoint(int index)
        {            
            // Wraps past the end: with 5 points, index 7 gives point 2. Followers can therefore
            // keep incrementing their index around the loop.
            return Data[index % Data.Length];
        }

        void FixedUpdate()
        {
        }

        private void OnDrawGizmosSelected()
        {
            if (!NeedDebug) return;

            // In the editor this can run before Awake, so Data is filled on demand.
            if (Data == null)
                Awake();

            DebugDraw();
        }

        void DebugDraw()
        {
            for (int i = 0; i < Data.Length; i++)
            {
                // The last point links back to index 0 to draw the closed loop.
                Gizmos.DrawLine(Data[i].transform.position, Data[i == Data.Length - 1 ? 0 : i + 1].transform.position);
            }
        }
    }
}
