// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, tags and the scene-wide Find functions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new();
        internal bool template, _active = true;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => _active;
        public bool activeInHierarchy => !destroyed && _active && (transform._parent ? transform._parent.gameObject.activeInHierarchy : !template);
        internal bool ActiveChain => _active && (!transform._parent || transform._parent.gameObject.ActiveChain);

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            _name = name;
            Attach(typeof(Transform));
            Engine.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            for (var b = type; b != null; b = b.BaseType)
                foreach (RequireComponent r in b.GetCustomAttributes(typeof(RequireComponent), false))
                    foreach (var q in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                        if (q != null && !comps.Exists(q.IsInstanceOfType)) AddComponent(q);
            if (type.IsInstanceOfType(transform)) return transform;
            var c = Attach(type);
            if (c is MonoBehaviour m) Engine.Sync(m);
            return c;
        }

        // Creates a component without any message; a Transform type replaces the current transform.
        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            if (c is Transform t)
            {
                if (transform != null) { t.Take(transform); comps[0] = t; }
                else comps.Add(t);
                transform = t;
            }
            else comps.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || ActiveChain) Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> list, bool all)
        {
            foreach (var c in g.comps) if (c is T t) list.Add(t);
            foreach (var ch in g.transform.children) if (all || ch.gameObject._active) Collect(ch.gameObject, list, all);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t; t = t._parent)
                foreach (var c in t.gameObject.comps) if (c is T r) return r;
            return default;
        }

        /// <summary>
        /// Matches the exact name only; Unity also accepts a hierarchy path written with '/'.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live<GameObject>().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live<GameObject>().FirstOrDefault(g => g.tag == tag);
    }
}
