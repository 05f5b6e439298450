// Stand-in for UnityEngine.Object (Unity engine): destroyed objects equal null; Destroy, Instantiate (hierarchy clone) and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string _name;

        public string name
        {
            get => this is Component c ? c.gameObject._name : _name;
            set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f) { if (obj) Engine.doomed.Add((obj, Time.time + t)); }
        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Clone(original, position, rotation, parent);

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo Shallow = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Clones the GameObject hierarchy, copies component fields (references into the clone remapped), then wakes it.
        static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            // Only GameObjects and components can be cloned here; Unity's Instantiate also clones
            // other objects, such as materials.
            var src = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var (s, d) in map)
                if (s is Component)
                    for (var t = s.GetType(); t != typeof(Component); t = t.BaseType)
                        if (t != typeof(MonoBehaviour) && t != typeof(Transform))
                            foreach (var f in t.GetFields(Fields))
                            {
                                // Copies every instance field of the script types, private and
                                // readonly ones included. Unity copies only serialized fields,
                                // which are the public ones and those marked [SerializeField].
                                var v = f.GetValue(s);
                                // Unserialized references (dictionaries, delegates...) keep the clone's own initial value, as in Unity.
                                if (v is null || v is Object || v is string || v is Array || IsList(v.GetType()) || v.GetType().IsValueType || Ser(v.GetType()))
                                    f.SetValue(d, Copy(v, map));
                            }
            var rt = root.transform;
            rt.Attach(parent);
            rt.position = position ?? src.transform.position;
            rt.rotation = rotation ?? src.transform.rotation;
            Engine.Refresh(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
        {
            var d = new GameObject(s.name) { tag = s.tag, layer = s.layer, isStatic = s.isStatic, _active = s._active };
            map[s] = d;
            foreach (var c in s.comps) map[c] = c.GetType() == typeof(Transform) ? d.transform : d.Attach(c.GetType());
            Transform st = s.transform, dt = d.transform;
            (dt.lp, dt.lr, dt.ls) = (st.lp, st.lr, st.ls);
            foreach (var ch in st.children) CloneTree(ch.gameObject, map).transform.Attach(dt);
            return d;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool Ser(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum &&
            !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var n = (Array)a.Clone();
                    for (int i = 0; i < n.Length; i++) n.SetValue(Copy(n.GetValue(i), map), i);
                    return n;
                case IList l when IsList(v.GetType()):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Copy(e, map));
                    return nl;
            }
            if (v == null || !Ser(v.GetType())) return v;
            var c = Shallow.Invoke(v, null);
            for (var t = v.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(Fields)) f.SetValue(c, Copy(f.GetValue(c), map));
            return c;
        }
    }
}
