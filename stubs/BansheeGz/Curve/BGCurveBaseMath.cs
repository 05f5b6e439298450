// Stand-in for BansheeGz.BGSpline.Curve.BGCurveBaseMath (BG Curve asset): lengths and positions along the polyline.
using UnityEngine;

namespace BansheeGz.BGSpline.Curve
{
    public class BGCurveBaseMath
    {
        private readonly BGCurve _curve;
        public BGCurveBaseMath(BGCurve curve) { _curve = curve; }

        // The distance along the curve to point pointIndex; the whole length for -1 (or the last point).
        public float GetDistance(int pointIndex = -1)
        {
            var end = pointIndex < 0 ? _curve.PointsCount - 1 : pointIndex;
            var d = 0f;
            for (var i = 1; i <= end; i++) d += Vector3.Distance(_curve[i - 1].PositionWorld, _curve[i].PositionWorld);
            return d;
        }

        // The point at distance along the curve, clamped to its ends.
        public Vector3 CalculatePositionByDistance(float distance)
        {
            if (_curve.PointsCount == 0) return Vector3.zero;
            var from = _curve[0].PositionWorld;
            for (var i = 1; i < _curve.PointsCount; i++)
            {
                var to = _curve[i].PositionWorld;
                var length = Vector3.Distance(from, to);
                if (distance <= length) return distance <= 0f ? from : from + (to - from) * (distance / length);
                distance -= length;
                from = to;
            }
            return from;
        }
    }
}
