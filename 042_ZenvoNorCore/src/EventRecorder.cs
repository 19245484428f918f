using System;
using System.IO;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    class EventRecorder
    {
        // Event record cache.
        private List<IEvent> eventRecordCache = new List<IEvent>();

        // Type of event handled.
        private Type eventType;

        // Dictionary of event recorder.
        static private Dictionary<Type, EventRecorder> eventRecorder = new Dictionary<Type, EventRecorder>();

        /// <summary>
        /// Get instance of event recorder.
        /// </summary>
        /// <param name="eventType">Type of event</param>
        /// <returns>Instance of event recorder</returns>
        public static EventRecorder GetInstance(Type eventType)
        {
            // Only types that implement IEvent directly or through inheritance are accepted; other
            // types throw ArgumentException.
            Type[] types = eventType.GetInterfaces();
            bool isEventType = false;
            foreach (Type type in types)
            {
                // Check interface.
                if ( type == typeof(IEvent))
                {
                    isEventType = true;
                    break;
                }
            }

            if(!isEventType)
            {
                // Not contain IEvent interface.
                throw new ArgumentException("eventType");
            }

            // Keeps one recorder per event type, created the first time that type is requested.
            lock (eventRecorder)
            {
                if (!eventRecorder.ContainsKey(eventType))
                {
                    // Add Dictionary.
                    eventRecorder.Add(eventType, new EventRecorder(eventType));
                }

                return eventRecorder[eventType];
            }
        }

        /// <summary>
        /// Initializes a new instance of the EventRecorder class.
        /// </summary>
        /// <param name="eventType">Type of event</param>
        private EventRecorder(Type eventType)
        {
            // Assign
            this.eventType = eventType;
        }

        /// <summary>
        /// Get assignment type of event.
        /// </summary>
        public Type EventType
        {
            get { return eventType; }
        }

        /// <summary>
        /// Add a record of event in cache.
        /// </summary>
        /// <param name="item">Resource event</param>
        /// <param name="guid">GUID of CMDB</param>
        /// <param name="uuid">The UUID of the resource you want to get.</param>
        /// <param name="type">Element type</param>
        public Model.EventHistory Add(ResourceEvent item, Guid guid, Guid uuid, ElementType type)
        {
            // The event is cached before it is written to the management log, so the cache holds
            // it even when log creation throws.
            Model.EventHistory eh = Convert(item, guid, uuid, type);

            // Add cache.
            EventCache.Add(eh);
            ManagementLog.Create(eh, item, EventHistoryLevel.Normal);
            return eh;
        }

        /// <summary> 
        /// ResourceEventをModel.EventHistoryにコンバートします。
        /// </summary>
        /// <param name="item">イベント</param>
        /// <param name="guid">VMMSのGUID</param>
        /// <param name="uuid">Uuid</param>
        /// <param name="type">デバイス種別</param>
        /// <returns>コンバート結果</returns>
        private static Model.EventHistory Convert(ResourceEvent item, Guid guid, Guid uuid, ElementType type)
        {
            // Conversion reads item.Detail and item.Target, so a null Detail or Target makes this
            // throw, and the exception is passed on unchanged.
            try
            {
                return new Model.EventHistory()
                {
                    Identifier = Guid.Empty,
                    EventNumber = item.EventNumber,
                    ProviderId = item.ProviderId,
                    DetailId = item.Detail.Id,
                    OccurredDate = item.Detail.Time,
                    AcceptDate = DateTime.UtcNow,
                    TargetId = guid,
                    Uuid = uuid,
                    TargetInformation = item.Target.LogMessage,
                    Message = item.Detail.Messages,
                    AlertType = (int)item.Detail.AlertType,
                    OwningName = item.Detail.OwningName,
                    ProviderName = item.Detail.ProviderName,
                    Resulted = (int)item.Detail.Resulted,
                    Severity = (int)item.Detail.Severity,
                    EventCategory = item.Category,
                    TargetType = type
                };
            }
            catch
            {
                throw;
            }
        }
    }
}
