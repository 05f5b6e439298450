// Stand-in for RootMotion.FinalIK.IKSolver (Final IK): the IK position and its weight; Update runs the solver.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public abstract class IKSolver
    {
        [Serializable]
        public class Point
        {
            public Transform transform;
            public float weight = 1f;
        }

        [Serializable] public class Bone : Point { }

        public Vector3 IKPosition;
        public float IKPositionWeight = 1f;
        public void SetIKPosition(Vector3 position) => IKPosition = position;
        public void Update() => OnUpdate();
        protected abstract void OnUpdate();
    }
}
