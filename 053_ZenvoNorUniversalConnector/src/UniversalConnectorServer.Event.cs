// The server operations of the resource-event list that the clients call (SendEvent, EnumerateEventInfoList,
// EnumerateCategoryEventInfoList, SetEventInfoList, DummyPolicyActionCondition): no server piece of the tree
// held them. Written from the clients' calls and the pieces they hand on to: the event filters that the
// core registers (IResourceEventFilter.AllEvents), the host's event catalog data and the Target that
// identifies the machine a ResourceEventInformation names.
using System;
using System.Collections.Generic;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// Sends each event information as a resource event of the machine it names.
        /// </summary>
        public void SendEvent(ResourceEventInformation[] resourceEventInformationList)
        {
            foreach (ResourceEventInformation information in resourceEventInformationList)
            {
                Core.ResourceEvent resourceEvent = new Core.ResourceEvent();
                resourceEvent.ProviderId = information.ProviderId;
                resourceEvent.Category = information.Category;
                resourceEvent.AdvancedCategorySurveillance = information.AdvancedCategorySurveillance;
                resourceEvent.AdvancedCategorySurveillanceSub = information.AdvancedCategorySurveillanceSub;
                resourceEvent.IsVM = information.IsVM;
                resourceEvent.Target = new Target(information);
                resourceEvent.Detail = new Core.ResourceEventDetail();
                if (information.Detail != null)
                {
                    resourceEvent.Detail.Id = information.Detail.Id;
                    resourceEvent.Detail.AlertType = information.Detail.AlertType;
                    resourceEvent.Detail.Severity = information.Detail.Severity;
                    resourceEvent.Detail.Time = information.Detail.Time;
                    resourceEvent.Detail.SystemName = information.Detail.SystemName;
                    resourceEvent.Detail.ProviderName = information.Detail.ProviderName;
                    resourceEvent.Detail.OwningName = information.Detail.OwningName;
                    resourceEvent.Detail.Resulted = information.Detail.Resulted;
                    resourceEvent.Detail.Messages = information.Detail.Messages;
                }
                resourceEvent.SendEvent();
            }
        }

        /// <summary>
        /// Lists the events of every registered event filter.
        /// </summary>
        public EventInfo[] EnumerateEventInfoList()
        {
            return EnumerateEventInfo(null);
        }

        /// <summary>
        /// Lists the events of one category of every registered event filter.
        /// </summary>
        public EventInfo[] EnumerateCategoryEventInfoList(EventCategory category)
        {
            return EnumerateEventInfo(category);
        }

        /// <summary>
        /// Stores the given events as the universal connector's event catalog data.
        /// </summary>
        public void SetEventInfoList(EventInfo[] items)
        {
            List<Core.ResourceEvent> events = new List<Core.ResourceEvent>();
            foreach (EventInfo item in items)
            {
                Core.ResourceEvent resourceEvent = new Core.ResourceEvent();
                resourceEvent.ProviderId = item.ProviderId;
                resourceEvent.Category = item.Category;
                resourceEvent.Detail = new Core.ResourceEventDetail();
                resourceEvent.Detail.Id = item.EventId;
                resourceEvent.Detail.Messages = item.EventSource;
                events.Add(resourceEvent);
            }
            lock (UniversalConnectorHost.EventCatalogDataFileName)
            {
                UniversalConnectorHost.writeEventCatalogData(events.ToArray());
            }
        }

        /// <summary>
        /// Hands the condition back; the operation makes PolicyActionCondition known to the clients.
        /// </summary>
        public PolicyActionCondition DummyPolicyActionCondition(PolicyActionCondition c)
        {
            return c;
        }

        private static EventInfo[] EnumerateEventInfo(EventCategory? category)
        {
            List<EventInfo> list = new List<EventInfo>();
            foreach (IEventListener listener in ListenerRegistry.GetInstance(typeof(IResourceEventFilter)).Listeners())
            {
                Core.ResourceEvent[] events = ((IResourceEventFilter)listener).AllEvents();
                if (events == null)
                {
                    continue;
                }
                foreach (Core.ResourceEvent resourceEvent in events)
                {
                    if (category.HasValue && resourceEvent.Category != category.Value)
                    {
                        continue;
                    }
                    EventInfo info = new EventInfo();
                    info.ProviderId = resourceEvent.ProviderId;
                    info.Category = resourceEvent.Category;
                    info.AdvancedCategorySurveillance = resourceEvent.AdvancedCategorySurveillance;
                    info.AdvancedCategorySurveillanceSub = resourceEvent.AdvancedCategorySurveillanceSub;
                    info.EventId = resourceEvent.Detail.Id;
                    info.EventSource = resourceEvent.Detail.Messages;
                    list.Add(info);
                }
            }
            return list.ToArray();
        }
    }
}
