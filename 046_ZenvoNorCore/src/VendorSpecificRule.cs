using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// One enterprise's rule from the trap definition files (a VendorSpecificRule node, read by
    /// TrapEventDataReader): turns a received vendor specific SNMP trap into the resource event
    /// of its definition. Variable binding OIDs lose their last OidTrimNumber arcs (the instance
    /// part), so one Param oid reaches every instance through its index.
    /// </summary>
    internal class VendorSpecificRule
    {
        private const string EVENTID = TrapEventDataReader.EVENTID;
        private const string MESSAGE = TrapEventDataReader.MESSAGE;
        private const string LOGMESSAGE = TrapEventDataReader.LOGMESSAGE;
        private const string MACHINE_UUID = "Machine.Uuid";
        private const string MACHINE_NAME = "Machine.Name";

        private readonly Dictionary<string, REVendorSpecificDataSource> sources;
        private readonly string enterprise;
        private readonly int trimCount;
        private readonly System.Text.Encoding encoding;
        private readonly Dictionary<string, TrapEventDefinition> events;
        private readonly string machine;
        private readonly string machineFormat;
        private readonly List<REVendorSpecificDataSourceParameter> machineParams;

        internal VendorSpecificRule(Dictionary<string, REVendorSpecificDataSource> sources, string enterprise, int trimCount, System.Text.Encoding encoding,
            Dictionary<string, TrapEventDefinition> events, string machine, string machineFormat, List<REVendorSpecificDataSourceParameter> machineParams)
        {
            this.sources = sources;
            this.enterprise = enterprise;
            this.trimCount = trimCount;
            this.encoding = encoding;
            this.events = events;
            this.machine = machine;
            this.machineFormat = machineFormat;
            this.machineParams = machineParams;
        }

        internal string Enterprise
        {
            get { return this.enterprise; }
        }

        /// <summary>
        /// Makes the resource event of the trap, or null when its event id has no definition.
        /// </summary>
        internal ResourceEvent MakeResourceEvent(SNMPTrap trap)
        {
            PropertyFormatData fData = new PropertyFormatData();
            fData.TrimmedArgs = this.trim(trap);
            fData.Encoding = this.encoding;
            fData.IpAddress = (trap.AgentAddress ?? trap.SourceAddress ?? IPAddress.None).ToString();

            // A property with a condition (a MatchValue or a SpecificTrap) that holds gives the
            // event id; otherwise the EventId property does.
            string eventId = null;
            foreach (KeyValuePair<string, REVendorSpecificDataSource> source in this.sources)
            {
                if (source.Value.IsExpansionEventIdFormat
                    && TrapResourceEventPropertyFormatter.GetFormattedString(source.Value.MatchValueFormatString, fData, source.Value.MatchValueParamList, source.Key) == source.Value.MatchValue)
                {
                    eventId = TrapResourceEventPropertyFormatter.GetFormattedString(source.Value.FormatString, fData, source.Value.ParamList, EVENTID);
                    break;
                }
            }
            if (eventId == null)
            {
                eventId = this.format(EVENTID, fData);
            }
            TrapEventDefinition definition;
            if (!this.events.TryGetValue(eventId, out definition))
            {
                EventManagerLog.DebugLog("VSR.MakeResourceEvent", DLevel.DEBUG, "EventId(" + eventId + ") is not defined for " + this.enterprise + ".");
                return null;
            }
            fData.EventId = definition.EventId;
            fData.EventName = definition.Message;
            fData.Category = definition.Category;
            fData.MessageReference = definition.MessageReference;
            fData.Machine = this.findMachine(fData);

            fData.PropertyName = LOGMESSAGE;
            fData.LogMessage = this.format(LOGMESSAGE, fData);
            fData.PropertyName = MESSAGE;
            string message = this.format(string.IsNullOrEmpty(definition.MessageReference) ? MESSAGE : definition.MessageReference, fData);

            ResourceEvent resourceEvent = new ResourceEvent();
            resourceEvent.Detail = new ResourceEventDetail();
            resourceEvent.ProviderId = EventHistoryProviderIdType.Reserved_Size8.ToString();
            resourceEvent.Category = definition.Category;
            resourceEvent.Detail.Id = definition.EventId;
            resourceEvent.Detail.Messages = message;
            resourceEvent.Detail.Severity = definition.Severity;
            resourceEvent.Target = fData.Machine != null
                ? new SNMPTargetIdentifier(fData.LogMessage, fData.Machine.Identifier, fData.Machine.Uuid)
                : new SNMPTargetIdentifier(fData.LogMessage);
            resourceEvent.TargetDevice = new SNMPTargetDeviceIdentifier(fData.IpAddress);
            return resourceEvent;
        }

        private string format(string propertyName, PropertyFormatData fData)
        {
            REVendorSpecificDataSource source = this.sources[propertyName];
            return TrapResourceEventPropertyFormatter.GetFormattedString(source.FormatString, fData, source.ParamList, propertyName);
        }

        /// <summary>
        /// A copy of the trap whose variable binding OIDs lost their last trimCount arcs; values
        /// of OIDs that become equal are kept together, in arrival order.
        /// </summary>
        private SNMPTrap trim(SNMPTrap trap)
        {
            SNMPTrap trimmed = new SNMPTrap();
            trimmed.TrapType = trap.TrapType;
            trimmed.Enterprise = trap.Enterprise;
            trimmed.AgentAddress = trap.AgentAddress;
            trimmed.SourceAddress = trap.SourceAddress;
            trimmed.Community = trap.Community;
            trimmed.GenericTrap = trap.GenericTrap;
            trimmed.SpecificTrap = trap.SpecificTrap;
            trimmed.Timestamp = trap.Timestamp;
            Dictionary<string, List<object>> list = new Dictionary<string, List<object>>();
            List<KeyValuePair<string, object>> indexList = new List<KeyValuePair<string, object>>();
            foreach (KeyValuePair<string, object> vb in trap.SnmpVBIndexList ?? new List<KeyValuePair<string, object>>())
            {
                string[] arcs = vb.Key.Split('.');
                string oid = string.Join(".", arcs, 0, Math.Max(1, arcs.Length - this.trimCount));
                if (!list.ContainsKey(oid))
                {
                    list[oid] = new List<object>();
                }
                list[oid].Add(vb.Value);
                indexList.Add(new KeyValuePair<string, object>(oid, vb.Value));
            }
            trimmed.SnmpVarBindList = list;
            trimmed.SnmpVBIndexList = indexList;
            return trimmed;
        }

        /// <summary>
        /// The managed machine named by MachineMatching (CmdbData: Machine.Uuid, Machine.Name or
        /// else Machine.IpAddress, matched with its formatted value); by default the machine with
        /// the trap's agent address.
        /// </summary>
        private Machine findMachine(PropertyFormatData fData)
        {
            try
            {
                string key = fData.IpAddress;
                if (!string.IsNullOrEmpty(this.machineFormat) && this.machineParams != null)
                {
                    key = TrapResourceEventPropertyFormatter.GetFormattedString(this.machineFormat, fData, this.machineParams, this.machine);
                }
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                    IEnumerable<Machine> found;
                    switch (this.machine)
                    {
                        case MACHINE_UUID:
                            found = machineDao.Find(new Guid(key));
                            break;
                        case MACHINE_NAME:
                            found = machineDao.FindByName(key);
                            break;
                        default:
                            found = machineDao.Find(IPAddress.Parse(key));
                            break;
                    }
                    return found.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog("VSR.findMachine", DLevel.INFO, ex);
                return null;
            }
        }
    }
}
