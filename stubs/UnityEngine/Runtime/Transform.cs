// Stand-in for UnityEngine.Transform (Unity engine): local pose (rotations kept at unit length, as Unity keeps them),
// parenting that keeps the world pose, world/local conversions.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// (no comment for this line)
    /// </summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = Quaternion.Norm(value); }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position { get => _parent ? _parent.TransformPoint(lp) : lp; set => lp = _parent ? _parent.InverseTransformPoint(value) : value; }
        public Quaternion rotation
        {
            get => _parent ? _parent.rotation * lr : lr;
            set => lr = Quaternion.Norm(_parent ? Quaternion.Inverse(_parent.rotation) * value : value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// The scale is the product of the parents' scales, axis by axis, whatever rotations lie
        /// between them. Unity's lossyScale comes from the world matrix, so under a rotated,
        /// unevenly scaled parent it can differ from this.
        /// </summary>
        public Vector3 lossyScale => _parent ? Vector3.Scale(_parent.lossyScale, ls) : ls;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent ? _parent.root : this;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/')) if (t) t = t.children.Find(c => c.name == part);
            return t;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            var rot = rotation;
            Attach(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p ? p.lossyScale : Vector3.one;
                ls = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            Engine.Refresh(gameObject);
        }

        internal void Attach(Transform p)
        {
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
        }

        // Takes over another transform's pose and place in the hierarchy (AddComponent<RectTransform>).
        internal void Take(Transform o)
        {
            (lp, lr, ls, _parent) = (o.lp, o.lr, o.ls, o._parent);
            if (_parent) _parent.children[_parent.children.IndexOf(o)] = this;
            children.AddRange(o.children);
            foreach (var c in children) c._parent = this;
            o.destroyed = true;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var w = lp + lr * Vector3.Scale(ls, p);
            return _parent ? _parent.TransformPoint(w) : w;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(lr) * ((_parent ? _parent.InverseTransformPoint(p) : p) - lp);
            return new Vector3(l.x / ls.x, l.y / ls.y, l.z / ls.z);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => lr = Quaternion.Norm(lr * Quaternion.Euler(eulers));
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
        }
    }
}
