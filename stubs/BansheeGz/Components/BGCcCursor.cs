// Stand-in for BansheeGz.BGSpline.Components.BGCcCursor (BG Curve asset): a distance along the curve and its position.
using BansheeGz.BGSpline.Curve;
using UnityEngine;

namespace BansheeGz.BGSpline.Components
{
    public class BGCcCursor : BGCc
    {
        public float Distance { get; set; }
        public Vector3 CalculatePosition() => new BGCurveBaseMath(Curve).CalculatePositionByDistance(Distance);
    }
}
