using System;
using RootMotion.FinalIK;
using UnityEngine;

public class SpiderlingIK : MonoBehaviour
{
    public Leg[] Legs;
    public Transform Root;
    public float RootHeight;
    public LayerMask GroundMask;
    public float Spread;
    public float Weight;
    public bool UseConstrains;
    [Serializable]
    public struct Leg
    {
        public CCDIK LegIK;
        public Transform Target;
        public LegDirection Direction;
    }

    public enum LegDirection
    {
        UpperLeft,
        LowerLeft,
        UpperRight,
        LowerRight
    }
    void Update()
    {
        foreach (var leg in Legs)
        {
            FixLeg(leg);
        }

        // The root moves after the legs, so leg casts use the root position from before this move.
        FixRoot();
    }

    private void FixRoot()
    {
        var hitDown = new RaycastHit();
        // Starts 2 units above and casts 5, finding ground down to 3 units below the object.
        // On a miss the root stays where it was.
        if (Physics.Raycast(transform.position + Vector3.up * 2, Vector3.down, out hitDown, 5f, GroundMask))
            Root.position = hitDown.point + Vector3.up * RootHeight;
    }

    private void FixLeg(Leg ik)
    {
        var vector = Vector3.zero;
        switch (ik.Direction)
        {
            case LegDirection.UpperLeft:
                vector = -Root.transform.right + Root.transform.forward;
                break;
            case LegDirection.LowerLeft:
                vector = -Root.transform.right - Root.transform.forward;
                break;
            case LegDirection.UpperRight:
                vector = Root.transform.right + Root.transform.forward;
                break;
            case LegDirection.LowerRight:
                vector = Root.transform.right - Root.transform.forward;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        var hitDown = new RaycastHit();
        // Subtracting the vector samples the opposite corner. UpperLeft casts at right-back. The
        // vector's length is √2, so the offset is about 1.41 × Spread.
        // On a miss the target stays where it was.
        if (Physics.Raycast(Root.transform.position - vector * Spread, Vector3.down, out hitDown, 5f, GroundMask))
            ik.Target.position = hitDown.point;
        ik.LegIK.solver.target = ik.Target;
        ik.LegIK.solver.IKPositionWeight = Weight;
        ik.LegIK.solver.useRotationLimits = UseConstrains;
        ik.LegIK.solver.SetIKPosition(ik.Target.position);
    }
}
