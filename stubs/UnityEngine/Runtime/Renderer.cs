// Stand-in for UnityEngine.Renderer, SkinnedMeshRenderer and LineRenderer (Unity engine): enabled flag, material, line points.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }
}
