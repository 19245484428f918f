/*
 * Builds and sends dead/alive resource events for periodic alive monitoring of machines, and
 * registers as a licensed module that also acts as a resource event filter. AllEvents returns one
 * targetless template event per AliveMonitorEventId. SendDeadEvent and SendAliveEvent format a
 * message from a resource string and pass it to makeAliveMonitorEvent, which starts from the same
 * template, attaches a target built from the machine, replaces the message and sets IsVM before
 * SendEvent is called. The enable flag is per instance and is read and written through the two
 * EventEnable overloads, while the lifecycle methods do no work.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Pim.Event
{
    /// <summary>
    /// The attribute registers the module under a fixed name and declares PowerControlModule as its
    /// required option license.
    /// </summary>
    [ModuleAttribute("AliveMonitorEventManager", RequiredLicenses = OptionLicenses.PowerControlModule)]
    public class AliveMonitorEventManager : IModule, IResourceEventFilter
    {
        /// <summary>
        /// Starts true and changes only through EventEnable(bool); the parameterless overload
        /// returns it unchanged.
        /// </summary>
        private bool eventEnableFlag = true;
        /// <summary>
        /// The enum member name fills {0}, so a down event gets the Id "[PeriodicalAliveMonitor]
        /// TargetDown".
        /// </summary>
        private const string EVENT_ID_FORMAT = "[PeriodicalAliveMonitor] {0}";

        /// <summary>
        /// Uses the runtime type, so a derived class would report its own name.
        /// </summary>
        public String Name {
            get
            {
                return GetType().Name;
            }
        }

        /// <summary>
        /// Read from the assembly that contains the runtime type, not from any setting.
        /// </summary>
        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }

        /// <summary>
        /// Install, Uninstall, Load and Unload do no work and always report success.
        /// </summary>
        public bool Install()
        {
            return true;
        }

        public bool Uninstall()
        {
            return true;
        }

        public bool Load()
        {
            return true;
        }


        public bool Unload()
        {
            return true;
        }

        #region IEventListener メンバ

        // フィルタリングの対象とするインターフェース
        public Type[] GetListenerInterface()
        {
            // Only IResourceEventFilter is listed, although the class also implements IModule.
            return new Type[] { typeof(IResourceEventFilter) };
        }
        public string[] GetBaseModuleName()
        {
            // 空のStringを返す
            return new string[] { };
        }

        #endregion

        #region IResourceEventFilter メンバ
        /// <summary>
        /// 通報する/しないを切り替えます
        /// </summary>
        /// <param name="mode">trueならば通報する</param>
        public void EventEnable(bool mode)
        {
            eventEnableFlag = mode;
        }

        /// <summary>
        /// EventHistoryに保存する/しないを切り替えます
        /// true：EventHistory保存する
        /// false：EventHistory保存しない
        /// </summary>
        /// <returns></returns>
        public bool EventEnable()
        {
            return eventEnableFlag;
        }

        /// <summary>
        /// 全イベントを取得する
        /// </summary>
        /// <returns></returns>
        public ResourceEvent[] AllEvents()
        {
            // Every call builds new objects, so each Detail.Time is the moment of this call rather
            // than of an outage.
            return makeAllAliveMonitorEvents();
        }

        /// <summary>
        /// フィルタリング機能は未使用
        /// nullを返します
        /// </summary>
        /// <returns></returns>
        public ResourceEvent[] Filter()
        {
            return null;
        }

        /// <summary>
        /// Both enable-list methods have empty bodies, so the arrays passed in are not kept.
        /// </summary>
        public void AddEnableEvents(ResourceEvent[] item)
        {
        }

        public void RemoveEnableEvents(ResourceEvent[] item)
        {
        }

        #endregion

        /// <summary>
        /// 死活監視イベント発生元情報を生成し返します
        /// </summary>
        /// <param name="deadOrAliveEventId"></param>
        /// <returns></returns>
        private ResourceEvent makeNonTargetAliveMonitorEvent(AliveMonitorEventId deadOrAliveEventId)
        {
            // This template is shared by the AllEvents catalog and by per-machine events, and it
            // sets no Target.
            ResourceEvent resourceEvent = new ResourceEvent();
            resourceEvent.ProviderId = EventHistoryProviderIdType.PeriodicalAliveMonitor.ToString(); 
            resourceEvent.Detail = new ResourceEventDetail();
            resourceEvent.Detail.Id = string.Format(EVENT_ID_FORMAT, deadOrAliveEventId);
            // Time is taken in UTC when the event object is created, not when it is sent.
            resourceEvent.Detail.Time = DateTime.UtcNow;
            // The enum has only two members, so every call takes one of these branches. Both mark
            // the event as an off-device fault and differ only in category, severity and default
            // message.
            if (deadOrAliveEventId == AliveMonitorEventId.TargetDown)
            {
                resourceEvent.Category = EventCategory.TargetDown;
                resourceEvent.AdvancedCategory(AdvancedEventCategory.SurveillanceType.Off_device, AdvancedEventCategory.SubType.Fault);
                resourceEvent.Detail.Severity = Severity.Fatal;
                resourceEvent.Detail.Messages = Pim.Properties.Resources.DeadEventMessage;
            }
            else if (deadOrAliveEventId == AliveMonitorEventId.TargetUp)
            {
                resourceEvent.Category = EventCategory.TargetUp;
                resourceEvent.AdvancedCategory(AdvancedEventCategory.SurveillanceType.Off_device, AdvancedEventCategory.SubType.Fault);
                resourceEvent.Detail.Severity = Severity.Info;
                resourceEvent.Detail.Messages = Pim.Properties.Resources.AliveEventMessage;
            }
            return resourceEvent;
        }


        private ResourceEvent makeAliveMonitorEvent(Machine machine, AliveMonitorEventId deadOrAliveEventId, string detailMessage)
        {
            // Starting from the template keeps the Id, category and severity identical to the
            // AllEvents entry for the same event id.
            ResourceEvent resourceEvent = makeNonTargetAliveMonitorEvent(deadOrAliveEventId);
            // string.Format("{0}", ...) turns a null Name into an empty string. The machine's
            // Identifier becomes the target's settable Guid.
            resourceEvent.Target = new ResouceEventTarget(string.Format("{0}", machine.Name), machine.Identifier, machine.Uuid);
            // This replaces the generic resource message from the template with the caller's
            // machine-specific text.
            resourceEvent.Detail.Messages = detailMessage;
            // Type is tested as a bit flag, so any value containing the Vm bit, even combined with
            // other bits, gives IsVM true and every other value gives false.
            if ((machine.Type & MachineType.Vm) == MachineType.Vm)
            {
                resourceEvent.IsVM = true;
            }
            else
            {
                resourceEvent.IsVM = false;
            }
            return resourceEvent;
        }

        /// <summary>
        /// 死活監視の全イベント発生元情報を生成する
        /// </summary>
        /// <returns></returns>
        private ResourceEvent[] makeAllAliveMonitorEvents()
        {
            List<ResourceEvent> resourceEvents
                    = new List<ResourceEvent>();

            // Enum.GetValues returns members in value order, so the result is TargetDown then
            // TargetUp, two entries in all.
            foreach (AliveMonitorEventId eventId in Enum.GetValues(typeof(AliveMonitorEventId)))
            {
                resourceEvents.Add(makeNonTargetAliveMonitorEvent(eventId));
            }

            return resourceEvents.ToArray();
        }

        internal void SendDeadEvent(Machine machine, string reason)
        {
            // A null machine throws here, before any event is built. The name fills the first
            // format slot and reason fills the second.
            string message = string.Format(ZenvoNor.Provider.Pim.Properties.Resources.DeadEventMessageFormat, machine.Name, reason);
            ResourceEvent resourceEvent = makeAliveMonitorEvent(machine, AliveMonitorEventId.TargetDown, message);
            resourceEvent.SendEvent();
        }

        internal void SendAliveEvent(Machine machine)
        {
            string message = string.Format(ZenvoNor.Provider.Pim.Properties.Resources.AliveEventMessageFormat, machine.Name);
            ResourceEvent resourceEvent = makeAliveMonitorEvent(machine, AliveMonitorEventId.TargetUp, message);
            resourceEvent.SendEvent();
        }

        /// <summary>
        /// The member names become the suffix of Detail.Id and select the branch in
        /// makeNonTargetAliveMonitorEvent.
        /// </summary>
        private enum AliveMonitorEventId
        {
            TargetDown,
            TargetUp
        }

        /// <summary>
        /// Holds the machine name as LogMessage plus the two identifiers, and only Guid can change
        /// after construction.
        /// </summary>
        private class ResouceEventTarget : ITargetIdentifier
        {
            private string m_logMessage;
            private Guid m_guid;
            private Guid m_uuid;

            public string LogMessage
            {
                get { return m_logMessage; }
            }

            public Guid Guid
            {
                get { return m_guid; }
                set { m_guid = value; }
            }

            public Guid Uuid
            {
                get { return m_uuid; }
            }

            public ResouceEventTarget(string logMessage, Guid guid, Guid uuid)
            {
                m_logMessage = logMessage;
                m_guid = guid;
                m_uuid = uuid;
            }
        }

    }
}
