/*
 * Wraps the global gxEventSystem registry. Each registration is forwarded there and also kept in a
 * per-instance list of hash/handler pairs, so UnregisterAllEvents or the finalizer can take back
 * exactly what this instance added. Event names become their string hash code, and that int is the
 * key gxEventSystem receives.
 */
using LanraZo;
using System.Collections.Generic;



namespace LanraZo
{
    /// <summary>
    /// Records every name/handler pair it registers so they can be removed again later. Each
    /// instance keeps its own record.
    /// </summary>
    public class gxEventClass
    {
        public gxEventClass()
        {

        }

         ~gxEventClass()
        {
            UnregisterAllEvents();
        }
        public void RegisterEvent(string eventName, gxEventHandler handler)
        {
            int eventHash = eventName.GetHashCode();
            // Duplicates are kept: registering the same pair twice records two entries.
            handlers.Add(new KeyValuePair<int, gxEventHandler>(eventHash, handler));
            gxEventSystem.RegisterEvent(eventHash, handler);
        }

        public void UnregisterEvent(string eventName, gxEventHandler handler)
        {
            int eventHash = eventName.GetHashCode();
            // Walks backward so RemoveAt does not shift entries not yet visited. Every matching
            // entry is unregistered, once each.
            for (int i = handlers.Count - 1; i >= 0; i--)
            {
                KeyValuePair<int, gxEventHandler> kv = handlers[i];
                if (eventHash == kv.Key && handler == kv.Value)
                {
                    gxEventSystem.UnregisterEvent(kv.Key, kv.Value);
                    handlers.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Removes the handlers registered through this instance.
        /// </summary>
        public void UnregisterAllEvents()
        {
            foreach (KeyValuePair<int, gxEventHandler> kv in handlers)
            {
                gxEventSystem.UnregisterEvent(kv.Key, kv.Value);
            }
            // Cleared after the loop, since changing the list inside the foreach would throw.
            handlers.Clear();
        }
        
        List<KeyValuePair<int, gxEventHandler>> handlers = new List<KeyValuePair<int, gxEventHandler>>();
    }
}
