// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessProfile (post-processing stack v2): a list of effect
// settings. AddSettings<T> (as the editor would) lets scene code fill a profile.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (var s in settings) if (s is T t) return t;
            return null;
        }

        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            var s = CreateInstance<T>();
            s.enabled.value = true;
            settings.Add(s);
            return s;
        }
    }
}
