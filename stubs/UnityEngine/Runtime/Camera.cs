// Stand-in for UnityEngine.Camera (Unity engine): field of view, depth, target texture; renders nothing (blank pixels).
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera tagged MainCamera, else the first enabled one.
        public static Camera main
        {
            get
            {
                var cams = FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        public void Render() { }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var f = Screen.height / 2f / MathF.Tan(fieldOfView * MathF.PI / 360);
            return new Vector3(Screen.width / 2f + l.x * f / l.z, Screen.height / 2f + l.y * f / l.z, l.z);
        }
    }
}
