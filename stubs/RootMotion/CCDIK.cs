// Stand-in for RootMotion.FinalIK.CCDIK (Final IK): runs its CCD solver every LateUpdate while enabled.
namespace RootMotion.FinalIK
{
    public class CCDIK : UnityEngine.MonoBehaviour
    {
        public IKSolverCCD solver = new IKSolverCCD();
        private void LateUpdate() => solver.Update();
    }
}
