// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled; a MonoBehaviour gets OnEnable/OnDisable.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour m) Engine.Sync(m);
            }
        }
    }
}
