using System;
using System.Collections.Generic;

namespace EventFramework
{
    /// <summary>
    /// Keeps the callbacks registered for each event id and calls each one when that id is posted.
    /// </summary>
    public class EventDispatcher : Singleton<EventDispatcher>
    {
        private Dictionary<EventID, Action<object>> listeners = new Dictionary<EventID, Action<object>>();

        public void RegisterListener(EventID eventID, Action<object> callback)
        {
            if (listeners.ContainsKey(eventID))
            {
                listeners[eventID] += callback;
            }
            else
            {
                listeners.Add(eventID, callback);
            }
        }

        public void PostEvent(EventID eventID, object param)
        {
            if (listeners.ContainsKey(eventID))
            {
                listeners[eventID](param);
            }
        }
    }
}
