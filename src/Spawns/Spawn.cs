using UnityEngine;

namespace Spawns
{
    public class Spawn : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Spa1wn()
        {
        }
    }
}
