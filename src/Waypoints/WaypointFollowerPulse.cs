/*
 * Sits on a runner's child sensor collider and reports other "Player" colliders entering or
 * leaving to the parent WaypointFollower, using this object's name as the direction key. Only a
 * sensor marked isFront passes the other runner along, which lets the parent hand its boost
 * forward on contact.
 */
using UnityEngine;

namespace Waypoints
{
    public class WaypointFollowerPulse : MonoBehaviour
    {
        private WaypointFollower parent;

        public bool isFront;

        void Start()
        {
            parent = GetComponentInParent<WaypointFollower>();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Comparing the collider's Transform with this sensor's parent skips the runner's own
            // body.
            if(collision.tag == "Player" &&
                collision.GetComponent<Transform>() != transform.parent)
            {
                parent.Pulse(name, true, isFront ? collision.GetComponent<WaypointFollower>() : null);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.tag == "Player" &&
                collision.GetComponent<Transform>() != transform.parent)
            {                
                parent.Pulse(name, false, isFront ? collision.GetComponent<WaypointFollower>() : null);
            }
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
