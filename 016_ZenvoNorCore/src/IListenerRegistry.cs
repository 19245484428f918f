/*
 * Contract for a per-type set of event listeners that can be added, removed and copied out.
 */
using System;

namespace ZenvoNor.Core
{
    public interface IListenerRegistry
    {
        Type Key { get; }
        void AddListener(IEventListener listener);
        void RemoveListener(IEventListener listener);
        IEventListener[] Listeners();
    }
}
