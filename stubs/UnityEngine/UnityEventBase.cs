// Stand-in for Unity's UnityEventBase and UnityAction: the listener list shared by the events.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();

        internal UnityEventBase Clone()
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.listeners = new List<Delegate>(listeners);
            return e;
        }
    }
}
