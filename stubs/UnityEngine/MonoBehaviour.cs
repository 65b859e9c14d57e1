// Stand-in for UnityEngine's MonoBehaviour and coroutines (Unity engine): the host calls the life-cycle methods by name; coroutines, yield instructions and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            IEnumerator routine = (IEnumerator)Host.Call(this, methodName, value);
            return Host.StartCoroutine(this, routine, methodName);
        }

        // By name only the coroutines started by that name stop, like Unity.
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Host.coroutines.ToArray())
            {
                if (c.owner == this && c.methodName == methodName)
                {
                    Host.StopCoroutine(c);
                }
            }
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, methodName = methodName, at = Time.time + time });
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        // What it waits for: the current yield value, the frame it was yielded in, the time it ends.
        internal object waitFor;
        internal int frame;
        internal float until;
        // The coroutine waiting for this one to finish.
        internal Coroutine waiter;
    }
}
