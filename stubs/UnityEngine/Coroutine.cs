// Stand-in for Unity's Coroutine: a stack of nested IEnumerators and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        Coroutine waitFor;
        double resumeTime;
        int readyFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get { return !done && Engine.frameCount >= readyFrame && Time.timeAsDouble >= resumeTime && (waitFor == null || waitFor.done); }
        }

        internal void Advance()
        {
            waitFor = null;
            while (!done)
            {
                if (stack.Count == 0)
                {
                    done = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other && other.done)
                {
                    continue;
                }
                waitFor = current as Coroutine;
                resumeTime = current is WaitForSeconds wait ? Time.timeAsDouble + wait.seconds : 0;
                readyFrame = Engine.frameCount + 1;
                return;
            }
        }
    }
}
