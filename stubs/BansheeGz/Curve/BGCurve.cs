// Stand-in for BansheeGz.BGSpline.Curve.BGCurve (BG Curve asset): a polyline through world-space points; scene code
// adds them with AddPoint (non-Unity; the editor does it in the asset).
using System.Collections.Generic;
using UnityEngine;

namespace BansheeGz.BGSpline.Curve
{
    public class BGCurve : MonoBehaviour
    {
        private class Point : BGCurvePointI
        {
            public Vector3 PositionWorld { get; set; }
        }

        [SerializeField] private List<Vector3> _points = new List<Vector3>();
        public int PointsCount => _points.Count;
        public BGCurvePointI this[int i] => new Point { PositionWorld = _points[i] };
        public void AddPoint(Vector3 worldPosition) => _points.Add(worldPosition);
    }
}
