// Stand-in for BansheeGz.BGSpline.Components.BGCcWithCursor (BG Curve asset): a component driven by the BGCcCursor on
// the same object.
using BansheeGz.BGSpline.Curve;
using UnityEngine;

namespace BansheeGz.BGSpline.Components
{
    [RequireComponent(typeof(BGCcCursor))]
    public abstract class BGCcWithCursor : BGCc
    {
        public BGCcCursor Cursor => GetComponent<BGCcCursor>();
    }
}
