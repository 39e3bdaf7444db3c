// Stand-in for Unity's UnityEngine.Coroutine and yield instructions: a coroutine's stack of enumerators, stepped by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waiting;
        internal bool done;
        internal int frame;

        // Runs until the next yield that waits; returns true once finished.
        internal bool Step()
        {
            while (true)
            {
                if (waiting != null)
                {
                    if (waiting()) return false;
                    waiting = null;
                }
                var top = stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        if (stack.Count > 0) continue;
                        return done = true;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    return done = true;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case Coroutine other:
                        waiting = () => !other.done;
                        break;
                    case AsyncOperation op:
                        waiting = () => !op.isDone;
                        break;
                    case WaitForSeconds w:
                        var end = Time.time + w.seconds;
                        waiting = () => Time.time < end;
                        break;
                    case WaitForSecondsRealtime r:
                        // Unity's WaitForSecondsRealtime measures real elapsed time, but here
                        // unscaledTime only grows by the fixed step of each EngineLoop frame, so
                        // the wait counts simulated frames, not wall-clock time.
                        var realEnd = Time.unscaledTime + r.waitTime;
                        waiting = () => Time.unscaledTime < realEnd;
                        break;
                }
                return false;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) => waitTime = time;
    }
}
