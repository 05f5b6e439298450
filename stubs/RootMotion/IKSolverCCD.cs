// Stand-in for RootMotion.FinalIK.IKSolverCCD (Final IK): a small cyclic-coordinate-descent solver. Each pass rotates
// every bone, from the one before the last toward the root, so the last bone moves toward the target (or IKPosition),
// by bone weight × IKPositionWeight. Rotation limits are not modelled.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public class IKSolverCCD : IKSolverHeuristic
    {
        private const int Iterations = 4;

        protected override void OnUpdate()
        {
            if (target) IKPosition = target.position;
            if (bones.Length < 2 || IKPositionWeight <= 0f) return;
            var last = bones[bones.Length - 1].transform;
            if (Vector3.Distance(last.position, IKPosition) < 1e-3f) return; // reached: a long chain (a cable) rests
            for (var it = 0; it < Iterations; it++)
                for (var i = bones.Length - 2; i >= 0; i--)
                {
                    var w = bones[i].weight * IKPositionWeight;
                    if (w <= 0f) continue;
                    var bone = bones[i].transform;
                    var turn = FromTo(last.position - bone.position, IKPosition - bone.position);
                    bone.rotation = Quaternion.Lerp(Quaternion.identity, turn, Math.Min(w, 1f)) * bone.rotation;
                }
        }

        // The shortest rotation turning direction a onto direction b (identity when either is zero or they are opposite).
        private static Quaternion FromTo(Vector3 a, Vector3 b)
        {
            float la = a.magnitude, lb = b.magnitude;
            var s = la * lb + a.x * b.x + a.y * b.y + a.z * b.z;
            if (la < 1e-6f || lb < 1e-6f || s < 1e-6f * la * lb) return Quaternion.identity;
            float x = a.y * b.z - a.z * b.y, y = a.z * b.x - a.x * b.z, z = a.x * b.y - a.y * b.x;
            var n = MathF.Sqrt(x * x + y * y + z * z + s * s);
            return new Quaternion(x / n, y / n, z / n, s / n);
        }
    }
}
