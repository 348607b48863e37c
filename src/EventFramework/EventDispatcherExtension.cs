using System;
using UnityEngine;

namespace EventFramework
{
    /// <summary>
    /// Wrappers over the EventDispatcher singleton. The MonoBehaviour argument is never passed on,
    /// so callbacks are keyed only by eventID.
    /// </summary>
    public static class EventDispatcherExtension
    {
        /// <summary>
        /// Thêm listener bất kỳ
        /// </summary>
        /// <param name="listener"></param>
        /// <param name="eventID"></param>
        /// <param name="callback"></param>
        public static void RegisterListener(this MonoBehaviour listener, EventID eventID, Action<object> callback)
        {
            EventDispatcher.Instance.RegisterListener(eventID, callback);
        }

        /// <summary>
        /// Gửi event --> gửi tới các listener đã đky với eventID
        /// </summary>
        /// <param name="listener"></param>
        /// <param name="eventID"></param>
        /// <param name="param"></param>
        public static void PostEvent(this MonoBehaviour listener, EventID eventID, object param)
        {
            EventDispatcher.Instance.PostEvent(eventID, param);
        }

        public static void PostEvent(this MonoBehaviour sender, EventID eventID)
        {
            // Same as posting with a null parameter.
            EventDispatcher.Instance.PostEvent(eventID, null);
        }
    }
}
