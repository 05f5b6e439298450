// Stand-in for RootMotion.FinalIK.IKSolverHeuristic (Final IK): a bone chain solved toward a target.
using System;
using System.Linq;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public abstract class IKSolverHeuristic : IKSolver
    {
        public Transform target;
        public bool useRotationLimits = true;
        public Bone[] bones = new Bone[0];

        public bool SetChain(Transform[] hierarchy, Transform root)
        {
            bones = hierarchy.Select(t => new Bone { transform = t }).ToArray();
            return true;
        }
    }
}
