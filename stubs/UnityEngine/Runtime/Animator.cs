// Stand-in for UnityEngine.Animator (Unity engine): bool/int/float/trigger parameters, and (host API) events sent and moves
// played when one turns on (an event only while its parameter stays on; a trigger's always).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> values = new();
        readonly List<(int id, float delay, string message)> events = new();
        internal static readonly List<(Animator animator, int id, float due, string message)> pending = new();
        readonly List<(int id, float time, Vector3 offset)> motions = new();
        internal static readonly List<(Animator animator, float last, float end, Vector3 step)> moving = new();

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (var c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public bool GetBool(int id) => Get(id) != 0;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public int GetInteger(int id) => (int)Get(id);
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public float GetFloat(int id) => Get(id);
        public float GetFloat(string name) => Get(StringToHash(name));
        public void SetBool(int id, bool value) => Set(id, value ? 1 : 0);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetInteger(int id, int value) => Set(id, value);
        public void SetInteger(string name, int value) => Set(StringToHash(name), value);
        public void SetFloat(int id, float value) => Set(id, value);
        public void SetFloat(string name, float value) => Set(StringToHash(name), value);
        public void SetTrigger(int id) => TurnedOn(id);
        public void SetTrigger(string name) => TurnedOn(StringToHash(name));

        // Host API: when `parameter` turns on, send `message` to this object after `delay` seconds (an animation event).
        public void AddEvent(string parameter, float delay, string message) => events.Add((StringToHash(parameter), delay, message));

        // Host API: when `parameter` turns on, the object moves by `offset` over `time` seconds (a clip that moves it).
        public void AddMotion(string parameter, float time, Vector3 offset) => motions.Add((StringToHash(parameter), time, offset));

        float Get(int id) => values.TryGetValue(id, out var v) ? v : 0;

        void Set(int id, float value)
        {
            var old = Get(id);
            values[id] = value;
            if (old == 0 && value != 0) TurnedOn(id);
            // Turned off: its clip is left, and an event the clip had not reached yet is never sent.
            if (old != 0 && value == 0) pending.RemoveAll(p => ReferenceEquals(p.animator, this) && p.id == id);
        }

        void TurnedOn(int id)
        {
            foreach (var e in events) if (e.id == id) pending.Add((this, id, Time.time + e.delay, e.message));
            foreach (var m in motions) if (m.id == id) moving.Add((this, Time.time, Time.time + m.time, m.offset / m.time));
        }

        internal static void Fire()
        {
            for (var i = moving.Count - 1; i >= 0; i--)
            {
                var (animator, last, end, step) = moving[i];
                var now = Math.Min(Time.time, end);
                if (animator && animator.enabled) animator.transform.position += step * (now - last);
                if (!animator || now >= end) moving.RemoveAt(i);
                else moving[i] = (animator, now, end, step);
            }
            foreach (var p in pending.ToArray())
                if (Engine.Due(p.due, Time.time))
                {
                    pending.Remove(p);
                    if (p.animator && p.animator.enabled) Engine.Send(p.animator.gameObject, p.message);
                }
        }
    }
}
