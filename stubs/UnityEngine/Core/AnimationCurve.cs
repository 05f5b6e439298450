// Stand-in for UnityEngine.AnimationCurve (Unity engine): keys with flat tangents, as EaseInOut makes them;
// Evaluate interpolates between neighbouring keys (cubic Hermite) and holds the end values outside them. Serialized, so a
// clone keeps its curve.
namespace UnityEngine
{
    [System.Serializable]
    public class AnimationCurve
    {
        readonly (float t, float v)[] keys;
        AnimationCurve(params (float, float)[] keys) => this.keys = keys;

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve((timeStart, valueStart), (timeEnd, valueEnd));

        public float Evaluate(float time)
        {
            int n = keys.Length - 1, i = 0;
            if (time <= keys[0].t) return keys[0].v;
            if (time >= keys[n].t) return keys[n].v;
            while (time > keys[i + 1].t) i++;
            float s = (time - keys[i].t) / (keys[i + 1].t - keys[i].t), h = s * s * (3 - 2 * s);
            return keys[i].v + (keys[i + 1].v - keys[i].v) * h;
        }
    }
}
