// Stand-in for Cinemachine: a virtual camera holds only the lens field of view that GameManager sets.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings { public float FieldOfView; }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens;
    }
}
