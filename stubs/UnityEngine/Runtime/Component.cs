// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject; forwards the GameObject's lookups.
namespace UnityEngine
{
    /// <summary>
    /// Forwards lookups to its GameObject; unlike Unity, CompareTag accepts undefined tags
    /// silently.
    /// </summary>
    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public bool CompareTag(string tag) => _gameObject.tag == tag;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }
}
