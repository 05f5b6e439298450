using RootMotion.FinalIK;
using UnityEngine;

public class MechIK : MonoBehaviour
{

    public CCDIK RightLeg;
    public CCDIK LeftLeg;
    public Transform RightLegTarget;
    public Transform LeftLegTarget;
    public Transform Root;
    public LayerMask GroundMask;

    private void Update()
    {
        FixLeftLeg();
        FixRightLeg();

    }
    
    private void FixLeftLeg()
    {
        var ik = LeftLeg;
        var hitDown = new RaycastHit();
        // Casts 2 units down from half a unit to Root's left, which is minus right.
        // On a miss (no ground within 2 units) the target stays where it was.
        if (Physics.Raycast(Root.position - Root.right * .5f, Vector3.down, out hitDown, 2f, GroundMask))
            LeftLegTarget.position = hitDown.point;
        ik.solver.target = LeftLegTarget;
    }
    private void FixRightLeg()
    {
        var ik = RightLeg;
        var hitDown = new RaycastHit();
        if (Physics.Raycast(Root.position + Root.right * .5f, Vector3.down, out hitDown, 2f, GroundMask))
            RightLegTarget.position = hitDown.point;
        ik.solver.target = RightLegTarget;
    }
}
