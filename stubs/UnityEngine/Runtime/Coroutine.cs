// Stand-in for UnityEngine.Coroutine, YieldInstruction, WaitForSeconds, CustomYieldInstruction and WaitForSecondsRealtime (Unity engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        float until = -1;
        public WaitForSecondsRealtime(float time) => seconds = time;
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + seconds;
                return !Engine.Due(until, Time.realtimeSinceStartup);
            }
        }
    }

    // A running coroutine: a stack of iterators (yielded IEnumerators run nested) and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> stack = new();
        object wait;
        float until;
        int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Ready => Time.frameCount > frame && wait switch
        {
            WaitForSeconds => Engine.Due(until, Time.time),
            CustomYieldInstruction c => !c.keepWaiting,
            Coroutine c => c.done,
            _ => true
        };

        // Runs to the next yield (or the end); an exception ends the coroutine and is logged, as in Unity.
        internal void Step()
        {
            try
            {
                while (!done)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        done = stack.Count == 0;
                        continue;
                    }
                    wait = top.Current;
                    if (wait is IEnumerator nested) { stack.Push(nested); continue; }
                    frame = Time.frameCount;
                    if (wait is WaitForSeconds w) until = Time.time + w.seconds;
                    else if (wait is CustomYieldInstruction c) _ = c.keepWaiting;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                // The exception is written to standard error, not to Unity's Console as
                // Debug.LogException does.
                Console.Error.WriteLine(e);
            }
        }
    }
}
