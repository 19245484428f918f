/*
 * Builds and sends dead/alive events for periodic BMC alive monitoring, and registers as a
 * licensed module that also acts as a resource event filter. AllEvents returns one targetless
 * template per AliveMonitorEventId, with BMC categories and BMC default messages. SendDeadEvent
 * and SendAliveEvent format a machine message, and makeAliveMonitorEvent copies the template,
 * attaches a target built from the machine and replaces the message before SendEvent. Every event
 * from this class has IsVM false. The enable flag is per instance and is reached only through the
 * EventEnable overloads.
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
    /// required option license, like AliveMonitorEventManager.
    /// </summary>
    [ModuleAttribute("BmcAliveMonitorEventManager", RequiredLicenses = OptionLicenses.PowerControlModule)]
    public class BmcAliveMonitorEventManager : IModule, IResourceEventFilter
    {
        /// <summary>
        /// Starts true and changes only through EventEnable(bool); the parameterless overload
        /// returns it as stored.
        /// </summary>
        private bool eventEnableFlag = true;
        /// <summary>
        /// The enum member name fills {0}, so an alive event gets the Id
        /// "[PeriodicalBmcAliveMonitor] TargetUp", separate from the plain alive monitor's Ids.
        /// </summary>
        private const string EVENT_ID_FORMAT = "[PeriodicalBmcAliveMonitor] {0}";

        /// <summary>
        /// Uses the runtime type name, so a derived class would report its own name.
        /// </summary>
        public String Name {
            get
            {
                return GetType().Name;
            }
        }

        /// <summary>
        /// Read from the assembly that contains the runtime type.
        /// </summary>
        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }

        /// <summary>
        /// The four lifecycle methods do no work and always return true.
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
            // Each call creates new events stamped with the current UTC time.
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
        /// BMCに問合せを行った際にBMC管理対象がいずれかであることが
        /// わかっていて、管理対象のMachineの情報がとれていない場合の
        /// 死活監視イベント発生元情報を生成し返します
        /// </summary>
        /// <param name="deadOrAliveEventId"></param>
        /// <returns></returns>
        private ResourceEvent makeNonTargetAliveMonitorEvent(AliveMonitorEventId deadOrAliveEventId)
        {
            ResourceEvent resourceEvent = new ResourceEvent();
            resourceEvent.ProviderId = EventHistoryProviderIdType.PeriodicalBmcAliveMonitor.ToString(); 
            // IsVM is fixed to false here, and makeAliveMonitorEvent never changes it, so every
            // event from this class, with or without a target, reports a non-VM source.
            resourceEvent.IsVM = false;
            resourceEvent.Detail = new ResourceEventDetail();
            // For example, TargetDown gives "[PeriodicalBmcAliveMonitor] TargetDown".
            resourceEvent.Detail.Id = string.Format(EVENT_ID_FORMAT, deadOrAliveEventId);
            resourceEvent.Detail.Time = DateTime.UtcNow;

            // The enum has two members, so one branch always runs. TargetDown maps to BmcDead with
            // Fatal severity and TargetUp maps to BmcAlive with Info, and both are filed as
            // off-device faults.
            if (deadOrAliveEventId == AliveMonitorEventId.TargetDown)
            {
                resourceEvent.Category = EventCategory.BmcDead;
                resourceEvent.AdvancedCategory(AdvancedEventCategory.SurveillanceType.Off_device, AdvancedEventCategory.SubType.Fault);
                resourceEvent.Detail.Severity = Severity.Fatal;
                resourceEvent.Detail.Messages = Pim.Properties.Resources.BmcDeadEventMessage;
            }
            else if (deadOrAliveEventId == AliveMonitorEventId.TargetUp)
            {
                resourceEvent.Category = EventCategory.BmcAlive;
                resourceEvent.AdvancedCategory(AdvancedEventCategory.SurveillanceType.Off_device, AdvancedEventCategory.SubType.Fault);
                resourceEvent.Detail.Severity = Severity.Info;
                resourceEvent.Detail.Messages = Pim.Properties.Resources.BmcAliveEventMessage;
            }
            return resourceEvent;
        }


        /// <summary>
        /// 死活監視イベント発生元情報を生成し返します
        /// </summary>
        /// <param name="machine"></param>
        /// <param name="deadOrAliveEventId"></param>
        /// <returns></returns>
        private ResourceEvent makeAliveMonitorEvent(Machine machine, AliveMonitorEventId deadOrAliveEventId, string detailMessage)
        {
            // Reusing the template keeps the Id, category, severity and IsVM equal to the matching
            // AllEvents entry.
            ResourceEvent resourceEvent = makeNonTargetAliveMonitorEvent(deadOrAliveEventId);
            // string.Format("{0}", ...) turns a null Name into an empty string. Identifier and
            // Uuid come straight from the machine.
            resourceEvent.Target = new ResouceEventTarget(string.Format("{0}", machine.Name), machine.Identifier, machine.Uuid);
            // This overwrites the BMC default message from the template with the caller's
            // machine-specific text.
            resourceEvent.Detail.Messages = detailMessage;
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

            // Enum.GetValues yields TargetDown then TargetUp, so AllEvents always returns exactly
            // two events.
            foreach (AliveMonitorEventId eventId in Enum.GetValues(typeof(AliveMonitorEventId)))
            {
                resourceEvents.Add(makeNonTargetAliveMonitorEvent(eventId));
            }

            return resourceEvents.ToArray();
        }

        internal void SendDeadEvent(Machine machine, string reason)
        {
            // The DeadEventMessageFormat resource is the same one AliveMonitorEventManager uses,
            // so only the category and Id show that this came from a BMC. A null machine throws
            // here.
            string message = string.Format(ZenvoNor.Provider.Pim.Properties.Resources.DeadEventMessageFormat, machine.Name, reason);
            ResourceEvent resourceEvent = makeAliveMonitorEvent(machine, AliveMonitorEventId.TargetDown, message);
            resourceEvent.SendEvent();
        }

        internal void SendAliveEvent(Machine machine)
        {
            // This also shares AliveEventMessageFormat with AliveMonitorEventManager, with the
            // machine name as the only argument.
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
        /// Holds the machine name as LogMessage plus the two identifiers, and only Guid is writable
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
