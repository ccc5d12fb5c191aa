// Stand-in for Dreamteck Splines: a straight track along +z stands in for the spline. While follow is
// set, the follower moves its object at a fixed speed each frame.
using UnityEngine;

namespace Dreamteck.Splines
{
    public class SplineFollower : MonoBehaviour
    {
        public bool follow;
        public float followSpeed = 10f;

        void Update()
        {
            if (follow) transform.position.z += followSpeed * Engine.frameTime;
        }
    }
}
