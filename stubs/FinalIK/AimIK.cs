// Stand-in for RootMotion FinalIK's AimIK component (not the asset's code). No IK solving runs here;
// the solver keeps what is set on it.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }

    [System.Serializable]
    public class IKSolverAim
    {
        public Vector3 IKPosition;
    }
}
