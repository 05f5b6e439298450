// Stand-in for BansheeGz.BGSpline.Curve.BGCurvePointI (BG Curve asset): a point of a curve.
namespace BansheeGz.BGSpline.Curve
{
    public interface BGCurvePointI
    {
        UnityEngine.Vector3 PositionWorld { get; }
    }
}
