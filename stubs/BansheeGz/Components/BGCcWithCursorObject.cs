// Stand-in for BansheeGz.BGSpline.Components.BGCcWithCursorObject (BG Curve asset): carries the object the cursor moves.
using UnityEngine;

namespace BansheeGz.BGSpline.Components
{
    public abstract class BGCcWithCursorObject : BGCcWithCursor
    {
        public Transform ObjectToManipulate { get; set; }
    }
}
