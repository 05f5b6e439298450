// Stand-in for BansheeGz.BGSpline.Components.BGCcMath (BG Curve asset): the math of the curve on the same object.
using BansheeGz.BGSpline.Curve;

namespace BansheeGz.BGSpline.Components
{
    public class BGCcMath : BGCc
    {
        public BGCurveBaseMath Math => new BGCurveBaseMath(Curve);
    }
}
