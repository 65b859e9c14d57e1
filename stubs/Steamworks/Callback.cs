// Stand-in for Steamworks.NET's Callback<T> (Steamworks): handlers of a Steam event; the host raises the event.
using System.Collections.Generic;

namespace Steamworks
{
    public class Callback
    {
        internal static List<Callback> all = new List<Callback>();
    }

    public sealed class Callback<T> : Callback
    {
        public delegate void DispatchDelegate(T param);

        DispatchDelegate handler;

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>();
            callback.handler = func;
            all.Add(callback);
            return callback;
        }

        // Host side: calls every created handler of this event
        public static void HostRaise(T value)
        {
            foreach (Callback callback in all.ToArray())
            {
                if (callback is Callback<T>)
                {
                    ((Callback<T>)callback).handler(value);
                }
            }
        }
    }
}
