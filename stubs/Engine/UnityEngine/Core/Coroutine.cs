// Stand-in for Unity's coroutines and yield instructions: null, WaitForSeconds, WaitForEndOfFrame,
// CustomYieldInstruction, AsyncOperation, nested IEnumerators and other coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        internal AsyncOperation(bool done = false)
        {
            isDone = done;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeTime;
        int yieldFrame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame => waitingOn is WaitForEndOfFrame;

        /// <summary>Whether what the coroutine last yielded lets it go on now.</summary>
        internal bool IsReady
        {
            get
            {
                if (Time.frameCount <= yieldFrame && !WaitsForEndOfFrame) return false;
                switch (waitingOn)
                {
                    case WaitForSeconds _: return Time.time >= resumeTime;
                    case CustomYieldInstruction custom: return !custom.keepWaiting;
                    case AsyncOperation operation: return operation.isDone;
                    case Coroutine other: return other.finished;
                    default: return true;
                }
            }
        }

        internal void Stop()
        {
            finished = true;
            stack.Clear();
        }

        /// <summary>Runs the routine until it yields something to wait on, or ends.</summary>
        internal void Step()
        {
            while (!finished)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    Finish();
                    return;
                }
                if (finished) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is CustomYieldInstruction custom)
                {
                    if (!custom.keepWaiting) continue;
                    waitingOn = custom;
                    yieldFrame = Time.frameCount;
                    return;
                }
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait) resumeTime = Time.time + wait.seconds;
                waitingOn = current;
                yieldFrame = Time.frameCount;
                return;
            }
        }

        void Finish()
        {
            finished = true;
            stack.Clear();
            owner.coroutines.Remove(this);
        }
    }
}
