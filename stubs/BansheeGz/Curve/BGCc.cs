// Stand-in for BansheeGz.BGSpline.Curve.BGCc (BG Curve asset): base of the curve's components; Curve is the BGCurve
// on the same object.
using System;
using UnityEngine;

namespace BansheeGz.BGSpline.Curve
{
    [RequireComponent(typeof(BGCurve))]
    public abstract class BGCc : MonoBehaviour
    {
        [AttributeUsage(AttributeTargets.Class)]
        public class CcDescriptor : Attribute
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string Image { get; set; }
        }

        public BGCurve Curve => GetComponent<BGCurve>();
    }
}
