/*
 * Constants for the standalone ESX provider: its name, the alarm colors tested by
 * SendHostConnectionEvent, and the identifiers looked up in EventManage.Instance.EventTable for
 * host connection changes and lost datastore access.
 */
namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    class ObjectDefinition
    {
        public const string ProviderName = "StandaloneEsxProvider";

        public enum Color
        {
            gray,
            red,
            yellow,
            green
        };

        public class EventId
        {
            public static readonly VMwareEventIdentifier HostConnectGreenRedEvent = new VMwareEventIdentifier("AlarmStatusChangedEvent", "HostConnectionStateAlarm changed from green to red");
            public static readonly VMwareEventIdentifier HostConnectRedGreenEvent = new VMwareEventIdentifier("AlarmStatusChangedEvent", "HostConnectionStateAlarm changed from red to green");
            public static readonly VMwareEventIdentifier NotAvailableDatastoreEvent = new VMwareEventIdentifier("EventEx", "StoragePathConnectivityLost");
        }
    } 
}
