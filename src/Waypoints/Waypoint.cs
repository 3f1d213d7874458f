using UnityEngine;

namespace Waypoints
{
    public class Waypoint : MonoBehaviour
    {
        /// <summary>
        /// Claimed by a follower when it becomes its target and released on arrival; lane changes
        /// avoid busy points.
        /// </summary>
        public bool isBusy { get; set; }
        // Флаг необходимости поворота спрайта в данной точке
        public bool NeedRotate = true;
        // Флаг финиша
        public bool isFinish;
        // Флаг двойной прибыли за финиш
        public bool isDoubleFinish;
        /// <summary>
        /// Written by the owning WaypointChunk whenever its Identifier is set.
        /// </summary>
        public int ChunkID { get; set; }

        void Start()
        {
            isBusy = false;
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
