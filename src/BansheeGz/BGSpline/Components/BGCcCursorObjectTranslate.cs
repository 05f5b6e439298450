/*
 * Every frame, including in edit mode, moves the ObjectToManipulate transform onto the curve and
 * chooses how by the curve's point count: with no points the object stays put, with one point it
 * is placed on that point, and with more points it goes to the cursor's position and
 * ObjectTranslated is raised.
 */
using BansheeGz.BGSpline.Curve;
using UnityEngine;


namespace BansheeGz.BGSpline.Components
{
    [BGCc.CcDescriptor(Description = "Translate an object to the position, the cursor provides.", Name = "Translate Object By Cursor", Image = "Assets/BansheeGz/BGCurve/Icons/Components/BGCcCursorObjectTranslate123.png")] 
    [HelpURL("https://docs.example/BGCurve/Cc/BGCcCursorObjectTranslate")]
    [ExecuteInEditMode]
    [AddComponentMenu("BansheeGz/BGCurve/Components/BGCcTranslateObject")]
    public class BGCcCursorObjectTranslate : BGCcWithCursorObject
    {
        /// <summary>
        /// Raised only after a cursor-driven move, so not for the single-point placement.
        /// </summary>
        public event System.EventHandler ObjectTranslated;

        void Update()
        {
            var manipulated = ObjectToManipulate;

            if (manipulated == null)
            {
                return;
            }

            // With one point, the object is set to that point's world position without using the
            // cursor.
            switch (Curve.PointsCount)
            {
                case 0:
                    return;
                case 1:
                    manipulated.position = Curve[0].PositionWorld;
                    return;
                default:
                    manipulated.position = Cursor.CalculatePosition();
                    if (ObjectTranslated != null)
                    {
                        // Passes null event args, so handlers must not read them.
                        ObjectTranslated(this, null);
                    }

                    break;
            }
        }
    }
}
