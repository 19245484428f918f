/*
 * Migrates monitoring policies and some settings from the previous installation's registry values
 * and XML rule files into the configuration database. Execute first runs ConvertRegistryPolicy. It
 * reads each old policy and its orders from the registry, and SysmonEventConverter maps each
 * order's report ID to raw events. ConvertRaw turns those events into PolicySetting objects:
 * performance counters, VM event names, or ESM events looked up by EsmEventsConverter. Each
 * setting is stored with action orders built by Convert and ConvertAction. Execute then runs
 * registryToDB, which copies polling, community, mapping-retry and VM cost values into
 * GeneralParameter rows, one transaction per group. Most read and store failures are logged or
 * swallowed, so one bad item does not stop the rest.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using PolicyAction = ZenvoNor.Model.PolicyAction;
using PolicySetting = ZenvoNor.Model.PolicySetting;
using Microsoft.Win32;
using System.IO;
using System.Xml.Serialization;
using ZenvoNor;

using ZenvoNor.ConfigurationManagement;
using GeneralParameterDao = ZenvoNor.ConfigurationManagement.Dao.GeneralParameter;
using PolicyParameters = ZenvoNor.Model.PolicyParameters;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// Cmdbコンバートの内、Registry情報の移行処理を行うクラスです。
    /// Cmdb標準コンバートクラスのメソッドにより使用されます。
    /// </summary>
    internal class RegistryConvert
    {
        /// <summary>
        /// In-memory copy of one policy subkey read by GetOldPolicy: its name, its type string and
        /// its orders. ConvertRegistryPolicy maps the type string to a new policy type, with "VMS",
        /// "VM" and everything else handled differently. GetOldPolicy sets only Name and Type.
        /// </summary>
        private class OldPolicy
        {
            private string name;
            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            private string type;
            public string Type
            {
                get { return type; }
                set { type = value; }
            }

            private string description;
            public string Description
            {
                get { return description; }
                set { description = value; }
            }

            /// <summary>
            /// ToArray builds a new array on each read. Callers iterating it cannot change the
            /// stored list, and orders added later do not appear in an array already taken.
            /// </summary>
            public OldPolicyOrder[] Order
            {
                get { return orders.ToArray(); }
            }

            public void AddOrder(OldPolicyOrder item)
            {
                orders.Add(item);
            }

            public void AddOrderRange(OldPolicyOrder[] items)
            {
                orders.AddRange(items);
            }

            /// <summary>
            /// Created inline, so AddOrder and AddOrderRange work right after construction without
            /// any setup.
            /// </summary>
            private List<OldPolicyOrder> orders = new List<OldPolicyOrder>();
        }

        /// <summary>
        /// One order subkey of an old policy. RMEventId is the report ID that ConvertEvent expands
        /// into settings. Report, SetStatus and Action are what Convert turns into the action list,
        /// in that sequence.
        /// </summary>
        private struct OldPolicyOrder
        {
            public uint RMEventId;
            public string Type;
            public bool Report;
            public string SetStatus;
            public string Action;
        }

        /// <summary>
        /// A source/ID pair naming one monitored event, plus a description used for setting text.
        /// ID is the text form that CheckSuppress and ConvertVmEventOldToNew compare on; Number is
        /// the numeric form that ConvertNew compares masked catalogue IDs against. No Equals or
        /// GetHashCode override is shown, so instances used as dictionary keys compare by
        /// reference.
        /// </summary>
        private class rawEvent
        {
            private string source;
            private string id;
            private uint number;
            private string description;

            public string Source
            {
                get { return source; }
            }

            public string ID
            {
                get { return id; }
            }

            public uint Number
            {
                get { return number; }
            }

            public string Description
            {
                get { return description; }
            }

            /// <summary>
            /// Numeric constructor: ID becomes eight upper-case hex digits, zero padded, so 26
            /// (0x1A) gives "0000001A", while Number keeps the raw value 26.
            /// </summary>
            public rawEvent(string source, uint id, string description)
            {
                this.source = source;
                this.id = id.ToString("X8");
                this.number = id;
                this.description = description;
            }

            /// <summary>
            /// Text constructor: ID is kept exactly as given and Number is 0. An ESM lookup in
            /// ConvertNew for such an event therefore only matches a catalogue entry whose masked
            /// ID is 0.
            /// </summary>
            public rawEvent(string source, string id, string description)
            {
                this.source = source;
                this.id = id;
                this.number = 0;
                this.description = description;
            }
        }

        /// <summary>
        /// Loads the old monitoring rule files once and answers two questions for ConvertEvent.
        /// ConvertReportId gives the raw events a report ID stands for. CheckSuppress gives the
        /// recovery events that suppress a given failure event.
        /// </summary>
        private class SysmonEventConverter
        {
            /// <summary>
            /// The rule arrays start empty, not null, so the loops in ConvertReportId and
            /// CheckSuppress still run when a file was not loaded; they then yield only custom or
            /// placeholder events and no suppressions.
            /// </summary>
            private ESMFilterRule[] esmFilterRules = new ESMFilterRule[] { };
            private VMFilterRule[] vmFilterRules = new VMFilterRule[] { };
            private SuppressRulesESMSuppress[] esmSuppress = new SuppressRulesESMSuppress[] { };
            private SuppressRulesVMSuppress[] vmSuppress = new SuppressRulesVMSuppress[] { };

            /// <summary>
            /// Reads the rule folder from a registry value, then loads three XML files in turn: ESM
            /// filter rules, VM filter rules, then suppression rules. For each, the user file name
            /// is opened first; if that throws an IOException, which includes a missing file, the
            /// default name is opened instead. The ESM load has no catch of its own, so a failure
            /// there ends the constructor through the outer catch before the other two files are
            /// read.
            /// </summary>
            public SysmonEventConverter()
            {
                try
                {
                    XmlSerializer xmlSerializer;
                    RegistryKey oldRegistry = Registry.LocalMachine;
                    RegistryKey registryConfig = oldRegistry.OpenSubKey(@"SOFTWARE\CALTETIX\RM\Service\Common");
                    string folderName = (string)registryConfig.GetValue("ConfigFilePath");

                    // An empty or missing ConfigFilePath logs an error and returns, leaving all
                    // four rule arrays empty.
                    if (string.IsNullOrEmpty(folderName))
                    {
                        LogWriter.Error(Converter.GetMethodName(), "Not Found Old Sysmon ConfigFilePath");
                        return;
                    }

                    // A folder value without a trailing backslash gets one appended, so the file
                    // names below can be concatenated directly.
                    if (folderName[folderName.Length - 1] != '\\')
                    {
                        folderName = folderName + @"\";
                    }

                    FileStream stream = null;
                    string filename = folderName + "UserEsmFilterRules.xml";
                    try
                    {
                        LogWriter.Information(Converter.GetMethodName(), string.Format("Open Old Sysmon file: {0}", filename));
                        stream = new FileStream(filename, FileMode.Open);
                    }
                    catch (IOException)
                    {
                        // Falls back to the default ESM file when the user file cannot be opened;
                        // if this open also fails, the exception goes to the outer catch.
                        filename = folderName + "EsmFilterRules.xml";
                        LogWriter.Information(Converter.GetMethodName(), string.Format("Open Old Sysmon file: {0}", filename));
                        stream = new FileStream(filename, FileMode.Open);
                    }

                    xmlSerializer = new XmlSerializer(typeof(ESMFilterRules));
                    ESMFilterRules esmConfig = (ESMFilterRules)xmlSerializer.Deserialize(stream);
                    stream.Close();

                    // The rule array replaces its empty default only when deserialization produced
                    // an object.
                    if (esmConfig != null)
                    {
                        esmFilterRules = esmConfig.Data;
                    }

                    try
                    {
                        // VM rules have their own catch: any failure here is logged, vmFilterRules
                        // keeps its prior value, and the suppression file is still tried.
                        filename = folderName + "UserVmFilterRules.xml";
                        try
                        {
                            LogWriter.Information(Converter.GetMethodName(), string.Format("Open Old Sysmon file: {0}", filename));
                            stream = new FileStream(filename, FileMode.Open);
                        }
                        catch (IOException)
                        {
                            filename = folderName + "VmFilterRules.xml";
                            LogWriter.Information(Converter.GetMethodName(), string.Format("Open Old Sysmon file: {0}", filename));
                            stream = new FileStream(filename, FileMode.Open);
                        }

                        xmlSerializer = new XmlSerializer(typeof(VMFilterRules));
                        VMFilterRules vmConfig = (VMFilterRules)xmlSerializer.Deserialize(stream);
                        stream.Close();

                        if (vmConfig != null)
                        {
                            LogWriter.Information(Converter.GetMethodName(), string.Format("Open Old Sysmon file: {0}", filename));
                            vmFilterRules = vmConfig.Data;
                        }
                    }
                    catch (Exception e)
                    {
                        LogWriter.Exception(Converter.GetMethodName(), e);
                    }

                    try
                    {
                        // The suppression file supplies both the ESM and the VM suppression lists.
                        // A failure here is logged and leaves both lists at their prior values.
                        filename = folderName + "UserSuppressRules.xml";
                        try
                        {
                            LogWriter.Information(Converter.GetMethodName(), string.Format("Open Old Sysmon file: {0}", filename));
                            stream = new FileStream(filename, FileMode.Open);
                        }
                        catch (IOException)
                        {
                            filename = folderName + "SuppressRules.xml";
                            LogWriter.Information(Converter.GetMethodName(), string.Format("Open Old Sysmon file: {0}", filename));
                            stream = new FileStream(filename, FileMode.Open);
                        }

                        xmlSerializer = new XmlSerializer(typeof(SuppressRules));
                        SuppressRules suppressConfig = (SuppressRules)xmlSerializer.Deserialize(stream);
                        stream.Close();

                        if (suppressConfig != null)
                        {
                            esmSuppress = suppressConfig.ESMData;
                            vmSuppress = suppressConfig.VMData;
                        }
                    }
                    catch (Exception e)
                    {
                        LogWriter.Exception(Converter.GetMethodName(), e);
                    }

                }
                catch (Exception e)
                {
                    LogWriter.Exception(Converter.GetMethodName(), e);
                }
            }

            /// <summary>
            /// Maps an old report ID to the raw events it covered. The first switch picks a
            /// category text for the known IDs, or null otherwise, which becomes the description of
            /// every rule-matched event. Custom performance IDs add fixed SystemMonitorPerf events
            /// on top of any rule matches. If nothing matched at all, one placeholder event is
            /// added, so the returned array is never empty.
            /// </summary>
            public rawEvent[] ConvertReportId(uint reportId)
            {
                string category;
                switch (reportId)
                {
                    case 0x00000001: category = Resource.PolicyReportCategory1; break;
                    case 0x00000002: category = Resource.PolicyReportCategory2; break;
                    case 0x00000003: category = Resource.PolicyReportCategory3; break;
                    case 0x00000004: category = Resource.PolicyReportCategory4; break;
                    case 0x00000005: category = Resource.PolicyReportCategory5; break;
                    case 0x00000006: category = Resource.PolicyReportCategory6; break;
                    case 0x00000007: category = Resource.PolicyReportCategory7; break;
                    case 0x00000008: category = Resource.PolicyReportCategory8; break;
                    case 0x00000009: category = Resource.PolicyReportCategory9; break;
                    case 0x80000001: category = Resource.PolicyReportCategory80000001; break;
                    case 0x80000004: category = Resource.PolicyReportCategory80000004; break;
                    case 0x80000009: category = Resource.PolicyReportCategory80000009; break;
                    case 0x20000009: category = Resource.PolicyReportCategory20000009; break;
                    case 0x2000000B: category = Resource.PolicyReportCategory2000000B; break;
                    default: category = null; break;
                }

                List<rawEvent> rawEvents = new List<rawEvent>();

                // Only enabled ESM rules whose report ID equals the requested one contribute, one
                // event per listed source. A rule listing three sources yields three events that
                // share the rule's ID.
                foreach (ESMFilterRule item in esmFilterRules)
                {
                    if (item != null && item.ReportEnable && item.Report.ReportID == reportId)
                    {
                        foreach (ESMFilterRuleSource source in item.Sources)
                        {
                            rawEvents.Add(new rawEvent(source.Name, item.ID, category));
                        }
                    }
                }

                foreach (VMFilterRule item in vmFilterRules)
                {
                    // VM rules carry a single source each and use VMID as the event ID.
                    if (item != null && item.ReportEnable && item.Report.ReportID == reportId)
                    {
                        rawEvents.Add(new rawEvent(item.Sources.Source.Name, item.VMID, category));
                    }
                }

                // Custom 監視
                switch (reportId)
                {
                    // Machine custom IDs 0x10000001 to 0x1000000A become SystemMonitorPerf events
                    // whose ID is the same hex text without prefix. Their description is the
                    // machine custom label followed by 1 to 10; for example, 0x1000000A gives ID
                    // "1000000A" and suffix "10".
                    case 0x10000001: rawEvents.Add(new rawEvent("SystemMonitorPerf", "10000001", Resource.PolicyMachineCustom + "1")); break;
                    case 0x10000002: rawEvents.Add(new rawEvent("SystemMonitorPerf", "10000002", Resource.PolicyMachineCustom + "2")); break;
                    case 0x10000003: rawEvents.Add(new rawEvent("SystemMonitorPerf", "10000003", Resource.PolicyMachineCustom + "3")); break;
                    case 0x10000004: rawEvents.Add(new rawEvent("SystemMonitorPerf", "10000004", Resource.PolicyMachineCustom + "4")); break;
                    case 0x10000005: rawEvents.Add(new rawEvent("SystemMonitorPerf", "10000005", Resource.PolicyMachineCustom + "5")); break;
                    case 0x10000006: rawEvents.Add(new rawEvent("SystemMonitorPerf", "10000006", Resource.PolicyMachineCustom + "6")); break;
                    case 0x10000007: rawEvents.Add(new rawEvent("SystemMonitorPerf", "10000007", Resource.PolicyMachineCustom + "7")); break;
                    case 0x10000008: rawEvents.Add(new rawEvent("SystemMonitorPerf", "10000008", Resource.PolicyMachineCustom + "8")); break;
                    case 0x10000009: rawEvents.Add(new rawEvent("SystemMonitorPerf", "10000009", Resource.PolicyMachineCustom + "9")); break;
                    case 0x1000000A: rawEvents.Add(new rawEvent("SystemMonitorPerf", "1000000A", Resource.PolicyMachineCustom + "10")); break;

                    // Group custom IDs 0x11000001 to 0x11000005 follow the same pattern, using the
                    // group custom label with suffixes 1 to 5.
                    case 0x11000001: rawEvents.Add(new rawEvent("SystemMonitorPerf", "11000001", Resource.PolicyGroupCustom + "1")); break;
                    case 0x11000002: rawEvents.Add(new rawEvent("SystemMonitorPerf", "11000002", Resource.PolicyGroupCustom + "2")); break;
                    case 0x11000003: rawEvents.Add(new rawEvent("SystemMonitorPerf", "11000003", Resource.PolicyGroupCustom + "3")); break;
                    case 0x11000004: rawEvents.Add(new rawEvent("SystemMonitorPerf", "11000004", Resource.PolicyGroupCustom + "4")); break;
                    case 0x11000005: rawEvents.Add(new rawEvent("SystemMonitorPerf", "11000005", Resource.PolicyGroupCustom + "5")); break;
                }

                // Placeholder when nothing matched: source "Dummy ReportId", ID from the numeric
                // constructor, and the unpadded hex ID in the description. For example, 0x2A gives
                // ID "0000002A" and description "Dummy ReportId:2A". ConvertRaw sends this source
                // to the ESM lookup, which yields a custom setting unless a catalogue entry
                // matches.
                if (rawEvents.Count < 1)
                {
                    rawEvents.Add(new rawEvent("Dummy ReportId", reportId, string.Format("Dummy ReportId:{0}", reportId.ToString("X"))));
                }

                return rawEvents.ToArray();
            }

            /// <summary>
            /// Collects enabled ESM and VM suppression rules whose source name equals the event's
            /// source and whose failure ID equals the event's ID. The failure ID is normalized by
            /// building a rawEvent from it, so it is compared in the same form as event IDs. Each
            /// match contributes its recovery event, described "without event", mapped to the
            /// rule's wait time. An empty dictionary means the event is not suppressed, and
            /// ConvertEvent converts it directly.
            /// </summary>
            public Dictionary<rawEvent, int> CheckSuppress(rawEvent item)
            {
                Dictionary<rawEvent, int> supList = new Dictionary<rawEvent, int>();

                foreach (SuppressRulesESMSuppress supress in esmSuppress)
                {
                    if (supress != null && supress.Enable &&
                        supress.Sources.Source.Name == item.Source &&
                        new rawEvent(supress.Sources.Source.Name, supress.ID.Failure, "").ID == item.ID)
                    {
                        // Keys are fresh rawEvent instances compared by reference, so two rules
                        // naming the same recovery event add two entries instead of colliding in
                        // Add.
                        supList.Add(new rawEvent(supress.Sources.Source.Name, supress.ID.Recovery, "without event"), supress.WaitTime);
                    }
                }

                foreach (SuppressRulesVMSuppress supress in vmSuppress)
                {
                    if (supress != null && supress.Enable &&
                        supress.Sources.Source.Name == item.Source &&
                        new rawEvent(supress.Sources.Source.Name, supress.VMID.Failure, "").ID == item.ID)
                    {
                        supList.Add(new rawEvent(supress.Sources.Source.Name, supress.VMID.Recovery, "without event"), supress.WaitTime);
                    }
                }

                return supList;
            }
        }

        /// <summary>
        /// Loads the new installation's ESM event catalogue and maps a raw event's source and
        /// numeric ID to SystemMonitorEvent settings. Only ConvertEsmproEventOldToNew creates it,
        /// and it is kept in a static field.
        /// </summary>
        private class EsmEventsConverter
        {
            private ESMEvents esmEvents;
            public EsmEventsConverter()
            {
                try
                {
                    XmlSerializer xmlSerializer;
                    string Path = null;

                    // The catalogue path is InstallDir from the registry plus conf\EsmEvents.xml.
                    // An empty InstallDir logs an error and leaves esmEvents null.
                    using (RegistryKey registry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM"))
                    {
                        Path = (string)registry.GetValue("InstallDir");
                    }

                    if (string.IsNullOrEmpty(Path))
                    {
                        LogWriter.Error(Converter.GetMethodName(), "not found New PVM install dir...");
                        return;
                    }

                    if (Path[Path.Length - 1] != '\\')
                    {
                        Path = Path + @"\";
                    }

                    FileStream stream = null;
                    string filename = Path + "conf\\EsmEvents.xml";
                    LogWriter.Information(Converter.GetMethodName(), string.Format("Open New PVM file: {0}", filename));
                    stream = new FileStream(filename, FileMode.Open);

                    xmlSerializer = new XmlSerializer(typeof(ESMEvents));
                    esmEvents = (ESMEvents)xmlSerializer.Deserialize(stream);
                    stream.Close();
                }
                catch (Exception e)
                {
                    LogWriter.Exception(Converter.GetMethodName(), e);
                }
            }

            /// <summary>
            /// Walks every category, OS type, source and event of the catalogue. For sources whose
            /// name equals the raw event's source, it parses each event ID, masks it, and compares
            /// it with Number. Each hit becomes a setting, and there can be several because one
            /// source may appear under several categories or OS types. When nothing matched,
            /// including when esmEvents is null and enumeration throws into the outer catch, a
            /// single custom setting is returned, so the result has at least one entry.
            /// </summary>
            public PolicySettingCollection ConvertNew(rawEvent item)
            {
                PolicySettingCollection collection = new PolicySettingCollection();
                PolicySetting setting;

                try
                {
                    foreach (ESMEventsCategory category in esmEvents.Category)
                    {
                        if (category.OSType != null)
                        {
                            foreach (ESMEventsCategoryOSType os in category.OSType)
                            {
                                if (os.Source != null)
                                {
                                    foreach (ESMEventsCategoryOSTypeSource source in os.Source)
                                    {
                                        // Source names are compared with ==, which is exact and
                                        // case-sensitive; null source event lists are skipped.
                                        if (source.Event != null && source.value == item.Source)
                                        {
                                            foreach (ESMEventsCategoryOSTypeSourceEvent sourceEvent in source.Event)
                                            {
                                                int id = 0;
                                                try
                                                {
                                                    // Substring(2) drops a two-character prefix before
                                                    // hex parsing. For example, "0x8000001A" parses to
                                                    // the 32-bit pattern 0x8000001A, which is negative
                                                    // as an int. The 0xFFFF mask then leaves 0x1A = 26,
                                                    // matching a raw event with Number 26. The two
                                                    // sources named in the switch keep 19 bits (0x7FFFF)
                                                    // instead of 16.
                                                    id = System.Convert.ToInt32(sourceEvent.EventID.Substring(2), 16);
                                                    switch (source.value)
                                                    {
                                                        case "ESM Mylex Service":
                                                        case "ESM Storage Service":
                                                            id = id & 0x7FFFF; break;
                                                        default:
                                                            id = id & 0xFFFF; break;
                                                    }

                                                    if (id == item.Number)
                                                    {
                                                        setting = new PolicySetting();
                                                        setting.ProviderId = "SystemMonitorEvent";
                                                        // EventId keeps the catalogue's original ID text, so
                                                        // source S with "0x8000001A" gives "S[0x8000001A]",
                                                        // not the masked value.
                                                        setting.EventId = string.Format("{0}[{1}]", source.value, sourceEvent.EventID);
                                                        collection.Add(setting);
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    // A malformed ID skips only that one catalogue
                                                    // event; the exception is logged and the loop
                                                    // continues with the next.
                                                    LogWriter.Exception(Converter.GetMethodName() + "-loop", e);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    LogWriter.Exception(Converter.GetMethodName(), e);
                }

                // Fallback custom setting: EventId is source[0x plus ID], so source S with ID
                // "0000001A" gives "S[0x0000001A]". The description and the log line both name the
                // source and ID.
                if (collection.Count < 1)
                {
                    setting = new PolicySetting();
                    setting.ProviderId = "SystemMonitorEvent";
                    setting.EventId = string.Format("{0}[0x{1}]", item.Source, item.ID);
                    setting.Description = string.Format("Custom : Source[{0}] ID[{1}]", item.Source, item.ID);
                    collection.Add(setting);
                    LogWriter.Information(Converter.GetMethodName(), string.Format("Custom Event: {0}", setting.Description));
                }

                return collection;
            }
        }

        /// <summary>
        /// Holds the ESM converter once ConvertEsmproEventOldToNew has created it. It is kept even
        /// if the catalogue failed to load, so EsmEvents.xml is read at most once per process.
        /// </summary>
        static private RegistryConvert.EsmEventsConverter esmEventConverter = null;

        /// <summary>
        /// Cmdbのコンバート（Registryの情報の移行）を実行します。
        /// </summary>
        internal static void Execute()
        {
            // Policies are converted before the remaining registry values. An exception escaping
            // either step is wrapped in DbConverterException with this method's name and the
            // original message. Most failures inside both steps are caught there and never reach
            // this handler.
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "RegistryConvert.Execute start", LogLevel.TRACE);

                //関数で下請け
                //Policy変換
                ConvertRegistryPolicy();

                //関数で下請け
                //その他のレジストリ 変換
                registryToDB();

                LogWriter.End(Converter.GetMethodName(), LogLevel.TRACE);
            }
            catch (Exception ex)
            {
                throw new DbConverterException(Converter.GetMethodName(), ex.Message, ex);
            }
        }

        /// <summary>
        /// Creates or reuses one new policy per old registry policy and stores an order for each
        /// setting derived from its old orders. A single SysmonEventConverter is built up front, so
        /// the rule files are read once for all policies. A failure for one setting, or for a whole
        /// policy, is swallowed and the loop moves on.
        /// </summary>
        private static void ConvertRegistryPolicy()
        {
            LogWriter.Start(Converter.GetMethodName(), "ConvertRegistryPolicy start", LogLevel.TRACE);

            OldPolicy[] oldPolicys = GetOldPolicy();

            SysmonEventConverter eventConverter = new SysmonEventConverter();

            foreach (OldPolicy oldItem in oldPolicys)
            {
                Model.Policy newPolicy = new Model.Policy();
                // Guid.Empty marks this instance as not yet found in the store. The check after
                // the search uses it to choose between creating and reusing.
                newPolicy.Identifier = Guid.Empty;

                // Type mapping: "VMS" keeps the name and becomes a VmServer policy. "VM" becomes a
                // Custom policy named with a VM_ prefix, so "Web" becomes "VM_Web". Any other
                // type, including null, becomes Custom with the name unchanged.
                if (oldItem.Type != "VMS")
                {
                    newPolicy.Type = PolicyType.Custom;

                    if (oldItem.Type == "VM")
                    {
                        newPolicy.Name = string.Format("VM_{0}", oldItem.Name);
                    }
                    else
                    {
                        newPolicy.Name = oldItem.Name;
                    }
                }
                else
                {
                    newPolicy.Name = oldItem.Name;
                    newPolicy.Type = PolicyType.VmServer;
                }

                try
                {
                    // An existing policy with the same name and type replaces the new instance, so
                    // the orders below are added to that stored policy instead of a duplicate.
                    PolicyCollection nowPolicys = DataAccessBase<Model.Policy, PolicyCollection>.Enumerate();

                    foreach (Model.Policy nowPolicy in nowPolicys)
                    {
                        if (nowPolicy.Name == newPolicy.Name && nowPolicy.Type == newPolicy.Type)
                        {
                            newPolicy = nowPolicy;
                            break;
                        }
                    }

                    if (newPolicy.Identifier == Guid.Empty)
                    {
                        ZenvoNor.DataAccess.Policy.Create(newPolicy);
                        LogWriter.Information(Converter.GetMethodName(), string.Format("Create Policy: {0}", newPolicy.Name));
                    }
                    else
                    {
                        LogWriter.Information(Converter.GetMethodName(), string.Format("Update Policy: {0}", newPolicy.Name));
                    }

                    // Each old order can expand into several settings. Each setting gets its own
                    // freshly built action array from Convert, so no action objects are shared
                    // between stored orders.
                    foreach (OldPolicyOrder order in oldItem.Order)
                    {
                        PolicySettingCollection newItem = ConvertEvent(order.RMEventId, eventConverter);

                        foreach (PolicySetting setting in newItem)
                        {
                            try
                            {
                                PolicyActionOrder[] actionOrders = Convert(order);
                                ZenvoNor.DataAccess.Policy.CreateOrder(newPolicy, setting, actionOrders);
                            }
                            catch (Exception e)
                            {
                                // 登録できなかった設定は無視
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // 登録できなかったポリシーは無視
                }
            }

            LogWriter.End(Converter.GetMethodName(), LogLevel.TRACE);
        }

        /// <summary>
        /// Reads the old policy tree: one subkey per policy, holding PolicyName and PolicyType, and
        /// under it one subkey per order. Each order subkey holds RMEventId, Report, ActSeqStatus,
        /// ActSeqRecover and PolicyType. An exception anywhere ends the whole enumeration through
        /// the outer catch, and only policies completed before it are returned. A missing Policy
        /// key gives an empty array.
        /// </summary>
        private static OldPolicy[] GetOldPolicy()
        {
            List<OldPolicy> oldPolicys = new List<OldPolicy>();

            try
            {
                using (RegistryKey temp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\base\Core\Policy"))
                {
                    string[] subKeys = temp.GetSubKeyNames();

                    foreach (string subKey in subKeys)
                    {
                        RegistryKey registrys = temp.OpenSubKey(subKey);

                        try
                        {
                            OldPolicy oldItem = new OldPolicy();

                            oldItem.Name = (string)registrys.GetValue("PolicyName");
                            oldItem.Type = (string)registrys.GetValue("PolicyType");

                            string[] orderKeys = registrys.GetSubKeyNames();

                            foreach (string orderKey in orderKeys)
                            {
                                RegistryKey registry = registrys.OpenSubKey(orderKey);

                                try
                                {
                                    OldPolicyOrder oldOrder = new OldPolicyOrder();

                                    // The registry returns a DWORD as int. The unchecked double
                                    // cast keeps the bit pattern, so -2147483647 becomes
                                    // 0x80000001, one of the IDs ConvertReportId knows.
                                    oldOrder.RMEventId = (uint)(int)registry.GetValue("RMEventId");
                                    // Any non-zero Report value turns on the report action, which
                                    // Convert places first.
                                    if ((int)registry.GetValue("Report") != 0)
                                    {
                                        oldOrder.Report = true;
                                    }
                                    else
                                    {
                                        oldOrder.Report = false;
                                    }
                                    oldOrder.SetStatus = (string)registry.GetValue("ActSeqStatus");
                                    oldOrder.Action = (string)registry.GetValue("ActSeqRecover");
                                    // A failed read of the per-order PolicyType is ignored and
                                    // leaves Type at its default of null.
                                    try
                                    {
                                        oldOrder.Type = (string)registry.GetValue("PolicyType");
                                    }
                                    catch(Exception e)
                                    {
                                    }

                                    oldItem.AddOrder(oldOrder);
                                }
                                finally
                                {
                                    if (registry != null)
                                    {
                                        registry.Dispose();
                                    }
                                }
                            }
                            // A policy is added only after all of its orders were read, so a
                            // policy whose order read threw is not returned.
                            oldPolicys.Add(oldItem);
                        }
                        finally
                        {
                            if (registrys != null)
                            {
                                registrys.Dispose();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }

            return oldPolicys.ToArray();
        }

        /// <summary>
        /// Turns one old report ID into the settings stored for an order. With no suppression, a
        /// raw event converts directly. When suppression rules apply, it becomes one composite
        /// setting built by WaitWithoutEvent from its own settings, the recovery settings and the
        /// longest wait. Afterwards, if two or more settings with an EventId remain, they are
        /// merged into one composite.
        /// </summary>
        private static PolicySettingCollection ConvertEvent(uint rmEventId, SysmonEventConverter converter)
        {
            PolicySettingCollection newItems = new PolicySettingCollection();

            rawEvent[] rawItems = converter.ConvertReportId(rmEventId);
            // The header formats the report ID as unpadded upper-case hex, so 0x80000001 gives
            // "80000001" and 5 gives "5".
            string header = string.Format(Resource.PolicyReportCategory, rmEventId.ToString("X"));
            int esmCount = 0;

            foreach (rawEvent item in rawItems)
            {
                Dictionary<rawEvent, int> items = converter.CheckSuppress(item);

                if (items.Count < 1)
                {
                    PolicySettingCollection collection = ConvertRaw(item);
                    foreach (PolicySetting setting in collection)
                    {
                        // esmCount counts settings across all raw events of this report ID, so
                        // only the first gets the unnumbered header. For example, two raw events
                        // yielding one and two settings give header, header-1 and header-2.
                        if (esmCount == 0)
                        {
                            setting.Description = string.Format("{0}  {1}", header, item.Description);
                        }
                        else
                        {
                            setting.Description = string.Format("{0}-{1}  {2}", header, esmCount.ToString(), item.Description);
                        }
                        esmCount++;
                        newItems.Add(setting);
                    }
                }
                else
                {
                    // Suppressed path: every recovery event is converted and pooled, and the
                    // largest wait wins; waits of 30 and 60 give 60.
                    int waitTime = 0;
                    PolicySettingCollection collection = new PolicySettingCollection();

                    foreach (rawEvent sub in items.Keys)
                    {
                        PolicySettingCollection collection1 = ConvertRaw(sub);
                        foreach (PolicySetting subsub in collection1)
                        {
                            collection.Add(subsub);
                        }

                        if (waitTime < items[sub])
                        {
                            waitTime = items[sub];
                        }
                    }

                    // The failure event's own settings, the pooled recovery settings and the wait
                    // are turned into named parameters. The composite setting carries them in
                    // ExtendedParameters, with EventId and ProviderId left null.
                    PolicySettingCollection collection2 = ConvertRaw(item);
                    Dictionary<string, string> parameters = ZenvoNor.DataAccess.Policy.WaitWithoutEvent(collection2, collection, waitTime);

                    PolicySetting com_setting = new PolicySetting();
                    com_setting.EventId = null;
                    com_setting.ProviderId = null;
                    if (esmCount == 0)
                    {
                        com_setting.Description = string.Format("{0}  {1}", header, item.Description);
                    }
                    else
                    {
                        com_setting.Description = string.Format("{0}-{1}  {2}", header, esmCount.ToString(), item.Description);
                    }
                    esmCount++;

                    foreach (string name in parameters.Keys)
                    {
                        com_setting.ExtendedParameters.Add(name, parameters[name]);
                    }

                    newItems.Add(com_setting);
                }
            }

            // With no settings, the empty collection goes back, and the caller's loop stores no
            // order for this report ID.
            if (newItems.Count < 1)
            {
                return newItems;
            }

            // Collects the settings that name a concrete event. Composite settings built above
            // have a null EventId and stay out of the merge.
            PolicySettingCollection deleteItems = new PolicySettingCollection();

            foreach (PolicySetting setting in newItems)
            {
                if (!string.IsNullOrEmpty(setting.EventId))
                {
                    deleteItems.Add(setting);
                }
            }

            // A single concrete setting is left as it is; merging happens only for two or more.
            if (deleteItems.Count < 2)
            {
                return newItems;
            }

            // Merge step: the concrete settings are removed and one composite, with no recovery
            // settings and zero wait, is appended in their place using the first one's
            // description. For example, A and B (concrete) plus C (composite) become C followed by
            // the merged A+B.
            foreach (PolicySetting setting in deleteItems)
            {
                newItems.Remove(setting);
            }

            PolicySetting final_setting = new PolicySetting();

            final_setting.EventId = null;
            final_setting.ProviderId = null;
            final_setting.Description = deleteItems[0].Description;

            Dictionary<string, string> parameter1 = ZenvoNor.DataAccess.Policy.WaitWithoutEvent(deleteItems, new PolicySettingCollection(), 0);

            foreach (string name in parameter1.Keys)
            {
                final_setting.ExtendedParameters.Add(name, parameter1[name]);
            }

            newItems.Add(final_setting);

            return newItems;
        }

        /// <summary>
        /// Routes a raw event by source. SmonVMService IDs go to the fixed VM event table.
        /// SystemMonitorPerf events map one-to-one, with the source as provider and the ID as event
        /// ID. Every other source is looked up in the ESM catalogue.
        /// </summary>
        private static PolicySettingCollection ConvertRaw(rawEvent item)
        {
            PolicySettingCollection newSettings = new PolicySettingCollection();
            PolicySetting setting = new PolicySetting();

            switch (item.Source)
            {
                case "SmonVMService":
                    return ConvertVmEventOldToNew(item);
                case "SystemMonitorPerf":
                    setting.ProviderId = item.Source;
                    setting.EventId = item.ID;
                    setting.Description = item.Description;
                    newSettings.Add(setting);
                    break;
                default:
                    return ConvertEsmproEventOldToNew(item);
            }

            return newSettings;
        }

        /// <summary>
        /// Builds the action list for one old order in a fixed sequence: report, then status
        /// action, then recovery action. Each action's index is the number added before it. For
        /// example, Report on, SetStatus SysSetPvmFaultedStatus and Action RebootServer give
        /// indices 0, 1 and 2; with Report off, the status action gets 0. An order with nothing set
        /// gets a single no-action entry at index 0.
        /// </summary>
        private static PolicyActionOrder[] Convert(OldPolicyOrder old)
        {
            List<PolicyActionOrder> newActions = new List<PolicyActionOrder>();
            PolicyActionOrder actionOrder;

            if (old.Report)
            {
                actionOrder = ConvertAction("PvmReport", newActions.Count);
                if (actionOrder != null)
                {
                    newActions.Add(actionOrder);
                }
            }

            if (!string.IsNullOrEmpty(old.SetStatus))
            {
                actionOrder = ConvertAction(old.SetStatus, newActions.Count);
                if (actionOrder != null)
                {
                    newActions.Add(actionOrder);
                }
            }

            if (!string.IsNullOrEmpty(old.Action))
            {
                actionOrder = ConvertAction(old.Action, newActions.Count);
                if (actionOrder != null)
                {
                    newActions.Add(actionOrder);
                }
            }

            if (newActions.Count == 0)
            {
                newActions.Add(noActionSetting(0));
            }

            return newActions.ToArray();
        }

        /// <summary>
        /// Translates one old action name into a new action order at the given index. Machine
        /// actions carry parameter templates: target machine or target group placeholders, Null
        /// placeholders and fixed boolean flags, numbered from 0. Listed migration names without a
        /// mapping, and any unknown name, produce a no-action entry at the same index, so indices
        /// stay consecutive in Convert.
        /// </summary>
        private static PolicyActionOrder ConvertAction(string oldActionName, int index)
        {
            PolicyActionOrder actionOrder = new PolicyActionOrder();
            actionOrder.PolicyAction = new PolicyAction();
            actionOrder.PolicyAction.ActionIndex = index;

            switch (oldActionName)
            {
                case "PvmReport":
                    actionOrder.PolicyAction.Type = PolicyActionType.System;
                    actionOrder.PolicyAction.Action = "PvmReport";
                    actionOrder.PolicyAction.Description = Resource.PolicyReportAction;
                    return actionOrder;
                // Status actions are delegated to helpers that build the action with a single
                // machine parameter at index 0.
                case "SysSetPvmDegradedStatus":
                    return SetDegradedStautsAtPolicySetting(index, Resource.PolicySetDegradedStatus);
                case "SysSetPvmFaultedStatus":
                    return SetFaultStautsAtPolicySetting(index, Resource.PolicySetFaultedStatus);
                case "SysSetPvmReadyStatus":
                    return SetReadyStautsAtPolicySetting(index, Resource.PolicySetReadyStatus);

                // Power-on, shutdown and reboot of one server take the target machine at 0 and a
                // Null placeholder at 1.
                case "PowerOnServer":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "StartupMachine";
                    actionOrder.PolicyAction.Description = Resource.PolicyPowerOnServer;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetTargetMahineParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(1));
                    return actionOrder;
                case "ShutdownServer":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "ShutdownMachine";
                    actionOrder.PolicyAction.Description = Resource.PolicyShutdownServer;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetTargetMahineParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(1));
                    return actionOrder;
                case "RebootServer":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "RebootMachine";
                    actionOrder.PolicyAction.Description = Resource.PolicyRebootServer;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetTargetMahineParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(1));
                    return actionOrder;

                // Three old names collapse into one take-over action that carries only the target
                // machine parameter.
                case "ReplaceServer":
                case "TakeOverServer":
                case "TransferServer":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "TakeOverMachine";
                    actionOrder.PolicyAction.Description = Resource.PolicyTakeOverServer;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetTargetMahineParameterAtPolicySetting(0));
                    return actionOrder;
                // Pool and group moves put the target group at 0. Moving to a group adds Null
                // placeholders at 1 and 2; moving to the pool adds one at 1.
                case "MoveFromPoolToGroup":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "MoveFromPoolToGroup";
                    actionOrder.PolicyAction.Description = Resource.PolicyMoveFromPoolToGroup;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetTargetGroupParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(1));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(2));
                    return actionOrder;
                case "MoveFromGroupToPool":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "MoveFromGroupToPool";
                    actionOrder.PolicyAction.Description = Resource.PolicyMoveFromGroupToPool;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetTargetGroupParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(1));
                    return actionOrder;

                // Virtual machine creation targets a group at 0 and carries Null placeholders at 1
                // to 4.
                case "CreateVirtualMachine":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "CreateMachineToGroup";
                    actionOrder.PolicyAction.Description = Resource.PolicyCreateVirtualMachine;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetTargetGroupParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(1));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(2));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(3));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(4));
                    return actionOrder;
                case "DeleteVirtualMachine":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "DeleteVirtualMachine";
                    actionOrder.PolicyAction.Description = Resource.PolicyDeleteVirtualMachine;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetTargetGroupParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(1));
                    return actionOrder;
                // These four names map to a no-action entry rather than a machine action.
                case "MigrateVirtualMachine":
                case "MigrateVirtualMachineWithMode":
                case "MoveVirtualMachine":
                case "MoveVirtualMachineAndPowerOn":
                    return noActionSetting(index);

                // The three FailoverVMServer variants share the target machine at 0, Null at 1 and
                // flags at 2 to 6 with 3, 5 and 6 false. They differ only in flags 2 and 4:
                // migrate uses true/false, move uses true/true, and clone or redirect uses
                // false/true.
                case "MigrateVirtualMachineServer":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "FailoverVMServer";
                    actionOrder.PolicyAction.Description = Resource.PolicyMigrateVirtualMachineServer;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetTargetMahineParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(1));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(2, true));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(3, false));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(4, false));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(5, false));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(6, false));
                    return actionOrder;
                case "MoveVirtualMachineServer":
                case "MoveVirtualMachineServerAndPowerOn":
                case "MoveVirtualMachineServerAndPowerOnWithoutClone":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "FailoverVMServer";
                    actionOrder.PolicyAction.Description = Resource.PolicyMoveVirtualMachineServer;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetTargetMahineParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(1));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(2, true));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(3, false));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(4, true));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(5, false));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(6, false));
                    return actionOrder;

                case "CloneVirtualMachineServerAndPowerOn":
                case "RedirectDiskVirtualMachineServerAndPowerOn":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "FailoverVMServer";
                    actionOrder.PolicyAction.Description = Resource.PolicyCloneVirtualMachineServerAndPowerOn;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetTargetMahineParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(1));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(2, false));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(3, false));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(4, true));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(5, false));
                    actionOrder.Parameters.Add(SetBoolParameterAtPolicySetting(6, false));
                    return actionOrder;
                // Group-wide power actions put a Null placeholder at 0 and the target group at 1,
                // the reverse of the single-server actions.
                case "PowerOnServerInGroup":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "StartupMachine";
                    actionOrder.PolicyAction.Description = Resource.PolicyPowerOnServerInGroup;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetTargetGroupParameterAtPolicySetting(1));
                    return actionOrder;
                case "ShutdownServerInGroup":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "ShutdownMachine";
                    actionOrder.PolicyAction.Description = Resource.PolicyShutdownServerInGroup;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetTargetGroupParameterAtPolicySetting(1));
                    return actionOrder;
                case "SuspendServerInGroup":
                    actionOrder.PolicyAction.Type = PolicyActionType.Machine;
                    actionOrder.PolicyAction.Action = "SuspendMachine";
                    actionOrder.PolicyAction.Description = Resource.PolicySuspendServerInGroup;
                    actionOrder.Parameters = new PolicyParametersCollection();
                    actionOrder.Parameters.Add(SetNullParameterAtPolicySetting(0));
                    actionOrder.Parameters.Add(SetTargetGroupParameterAtPolicySetting(1));
                    return actionOrder;

                default:
                    return noActionSetting(index);
            }
        }

        /// <summary>
        /// No-action entry: type None, action text "no action" and the no-action description at the
        /// given index. Used for old actions without a counterpart and for orders with no actions
        /// at all.
        /// </summary>
        public static PolicyActionOrder noActionSetting(int index)
        {
            PolicyActionOrder actionOrder = new PolicyActionOrder();
            actionOrder.PolicyAction = new PolicyAction();
            actionOrder.PolicyAction.ActionIndex = index;
            actionOrder.PolicyAction.Description = Resource.PolicyNoAction;
            actionOrder.PolicyAction.Type = PolicyActionType.None;
            actionOrder.PolicyAction.Action = "no action";

            return actionOrder;
        }

        /// <summary>
        /// Status-setting action with one String parameter at index and sub-index 0 holding the
        /// Common placeholder value. The fault and degraded helpers below differ only in action
        /// name.
        /// </summary>
        public static PolicyActionOrder SetReadyStautsAtPolicySetting(int index, string description)
        {
            PolicyActionOrder actionOrder = new PolicyActionOrder();
            actionOrder.PolicyAction = new PolicyAction();
            actionOrder.PolicyAction.ActionIndex = index;
            actionOrder.PolicyAction.Description = description;
            actionOrder.PolicyAction.Type = PolicyActionType.Machine;
            actionOrder.PolicyAction.Action = "SetReadyStatus";

            actionOrder.Parameters = new PolicyParametersCollection();
            PolicyParameters parameter = new PolicyParameters();
            parameter.ParameterIndex = 0;
            parameter.Type = PolicyParametersType.String;
            parameter.SubIndex = 0;
            parameter.Description = "machine";
            parameter.Parameter = DataAccess.Policy.PolicyParametersTypeString.Common.ToString();
            actionOrder.Parameters.Add(parameter);

            return actionOrder;
        }

        public static PolicyActionOrder SetFaultStautsAtPolicySetting(int index, string description)
        {
            PolicyActionOrder actionOrder = new PolicyActionOrder();
            actionOrder.PolicyAction = new PolicyAction();
            actionOrder.PolicyAction.ActionIndex = index;
            actionOrder.PolicyAction.Description = description;
            actionOrder.PolicyAction.Type = PolicyActionType.Machine;
            actionOrder.PolicyAction.Action = "SetFaultedStatus";

            actionOrder.Parameters = new PolicyParametersCollection();
            PolicyParameters parameter = new PolicyParameters();
            parameter.ParameterIndex = 0;
            parameter.Type = PolicyParametersType.String;
            parameter.SubIndex = 0;
            parameter.Description = "machine";
            parameter.Parameter = DataAccess.Policy.PolicyParametersTypeString.Common.ToString();
            actionOrder.Parameters.Add(parameter);

            return actionOrder;
        }

        public static PolicyActionOrder SetDegradedStautsAtPolicySetting(int index, string description)
        {
            PolicyActionOrder actionOrder = new PolicyActionOrder();
            actionOrder.PolicyAction = new PolicyAction();
            actionOrder.PolicyAction.ActionIndex = index;
            actionOrder.PolicyAction.Description = description;
            actionOrder.PolicyAction.Type = PolicyActionType.Machine;
            actionOrder.PolicyAction.Action = "SetDegradedStatus";

            actionOrder.Parameters = new PolicyParametersCollection();
            PolicyParameters parameter = new PolicyParameters();
            parameter.ParameterIndex = 0;
            parameter.Type = PolicyParametersType.String;
            parameter.SubIndex = 0;
            parameter.Description = "machine";
            parameter.Parameter = DataAccess.Policy.PolicyParametersTypeString.Common.ToString();
            actionOrder.Parameters.Add(parameter);

            return actionOrder;
        }

        /// <summary>
        /// Target machine placeholder: a String parameter holding the Common value, sub-index 0.
        /// </summary>
        public static PolicyParameters SetTargetMahineParameterAtPolicySetting(int index)
        {
            PolicyParameters parameter = new PolicyParameters();
            parameter.ParameterIndex = index;
            parameter.Description = "TargetMachine";
            parameter.Type = PolicyParametersType.String;
            parameter.SubIndex = 0;
            parameter.Parameter = DataAccess.Policy.PolicyParametersTypeString.Common.ToString();
            return parameter;
        }

        /// <summary>
        /// Target group placeholder: a String parameter holding the Group value, sub-index 0.
        /// </summary>
        public static PolicyParameters SetTargetGroupParameterAtPolicySetting(int index)
        {
            PolicyParameters parameter = new PolicyParameters();
            parameter.ParameterIndex = index;
            parameter.Description = "TargetGroup";
            parameter.Type = PolicyParametersType.String;
            parameter.SubIndex = 0;
            parameter.Parameter = DataAccess.Policy.PolicyParametersTypeString.Group.ToString();
            return parameter;
        }

        /// <summary>
        /// Null placeholder. Unlike the target helpers, its sub-index equals its parameter index,
        /// so index 3 gives SubIndex 3.
        /// </summary>
        public static PolicyParameters SetNullParameterAtPolicySetting(int index)
        {
            PolicyParameters parameter = new PolicyParameters();
            parameter.ParameterIndex = index;
            parameter.Description = "Null";
            parameter.Type = PolicyParametersType.String;
            parameter.SubIndex = index;
            parameter.Parameter = DataAccess.Policy.PolicyParametersTypeString.Null.ToString();
            return parameter;
        }

        /// <summary>
        /// Boolean parameter: Description is bool.ToString(), "True" or "False", while Parameter
        /// holds upper-case "TRUE" or "FALSE". Sub-index equals the index.
        /// </summary>
        public static PolicyParameters SetBoolParameterAtPolicySetting(int index, bool flag)
        {
            PolicyParameters parameter = new PolicyParameters();
            parameter.ParameterIndex = index;
            parameter.Description = flag.ToString();
            parameter.Type = PolicyParametersType.Boolean;
            parameter.SubIndex = index;
            if (flag)
            {
                parameter.Parameter = "TRUE";
            }
            else
            {
                parameter.Parameter = "FALSE";
            }
            return parameter;
        }

        #region VMServer
        /// <summary>
        /// Vmwareイベント変換(イベントID→文字列)
        /// </summary>
        /// <param name="item">変換イベント</param>
        private static PolicySettingCollection ConvertVmEventOldToNew(rawEvent item)
        {
            // Expands one old VM event ID into event names for VMwareProvider. Power events give
            // one setting. Each alarm ID gives two or three settings, one for each prior state
            // leading to the same target state; for example, 0000000402-0006 covers gray, green
            // and yellow to red. Case bodies add all but their last setting; the one left after
            // the switch is added at the end.
            PolicySettingCollection collection = new PolicySettingCollection();
            PolicySetting setting = new PolicySetting();
            setting.ProviderId = "VMwareProvider";

            switch (item.ID)
            {
                case "0000000201-0000": // VM on VMS in DC is powered off
                    setting.EventId = "VM on VMS in DC is powered off";
                    break;
                case "0000000202-0000": // VM on VMS in DC is powered on
                    setting.EventId = "VM on VMS in DC is powered on";
                    break;
                case "0000000402-0002": // Alarm Host connection state on VMS changed from gray to red
                    setting.EventId = "Alarm Host connection state on VMS changed from gray to red";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Host connection state on VMS changed from green to red";
                    break;
                case "0000000402-0004": // Alarm Host connection state on VMS changed from gray to green
                    setting.EventId = "Alarm Host connection state on VMS changed from gray to green";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Host connection state on VMS changed from red to green";
                    break;
                case "0000000402-0006": // Alarm Host CPU Usage on VMS changed from gray to red
                    setting.EventId = "Alarm Host CPU Usage on VMS changed from gray to red";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Host CPU Usage on VMS changed from green to red";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Host CPU Usage on VMS changed from yellow to red";
                    break;
                case "0000000402-0008": // Alarm Host CPU Usage on VMS changed from gray to green
                    setting.EventId = "Alarm Host CPU Usage on VMS changed from gray to green";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Host CPU Usage on VMS changed from yellow to green";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Host CPU Usage on VMS changed from red to green";
                    break;
                case "0000000402-0010": // Alarm Host Memory Usage on VMS changed from gray to red
                    setting.EventId = "Alarm Host Memory Usage on VMS changed from gray to red";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Host Memory Usage on VMS changed from green to red";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Host Memory Usage on VMS changed from yellow to red";
                    break;
                case "0000000402-0012": // Alarm Host Memory Usage on VMS changed from gray to green
                    setting.EventId = "Alarm Host Memory Usage on VMS changed from gray to green";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Host Memory Usage on VMS changed from yellow to green";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Host Memory Usage on VMS changed from red to green";
                    break;
                case "0000000402-0014": // Alarm Virtual Machine Heartbeat on VM changed from gray to red
                    setting.EventId = "Alarm Virtual Machine Heartbeat on VM changed from gray to red";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Virtual Machine Heartbeat on VM changed from green to red";
                    break;
                case "0000000402-0016": // Alarm Virtual Machine Heartbeat on VM changed from gray to green
                    setting.EventId = "Alarm Virtual Machine Heartbeat on VM changed from gray to green";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Virtual Machine Heartbeat on VM changed from red to green";
                    break;
                case "0000000402-0018": // Alarm Virtual Machine CPU Usage on VM changed from yellow to red
                    setting.EventId = "Alarm Virtual Machine CPU Usage on VM changed from yellow to red";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Virtual Machine CPU Usage on VM changed from green to red";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Virtual Machine CPU Usage on VM changed from gray to red";
                    break;
                case "0000000402-0020": // Alarm Virtual Machine CPU Usage on VM changed from gray to green
                    setting.EventId = "Alarm Virtual Machine CPU Usage on VM changed from gray to green";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Virtual Machine CPU Usage on VM changed from yellow to green";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Virtual Machine CPU Usage on VM changed from red to green";
                    break;
                case "0000000402-0022": // Alarm Virtual Machine Memory Usage on VM changed from gray to red
                    setting.EventId = "Alarm Virtual Machine Memory Usage on VM changed from gray to red";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Virtual Machine Memory Usage on VM changed from green to red";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Virtual Machine Memory Usage on VM changed from yellow to red";

                    break;
                case "0000000402-0024": // Alarm Virtual Machine Memory Usage on VM changed from gray to green
                    setting.EventId = "Alarm Virtual Machine Memory Usage on VM changed from gray to green";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Virtual Machine Memory Usage on VM changed from yellow to green";
                    collection.Add(setting);

                    setting = new PolicySetting();
                    setting.ProviderId = "VMwareProvider";
                    setting.EventId = "Alarm Virtual Machine Memory Usage on VM changed from red to green";

                    break;
                // An unknown ID still yields one setting, with EventId "ConvertError: " followed
                // by the ID, so the caller gets at least one entry.
                default:
                    setting.EventId = string.Format("ConvertError: {0}", item.ID);
                    break;
            }

            collection.Add(setting);
            return collection;
        }
        #endregion
        #region EsmPro
        /// <summary>
        /// Esmproイベント変換(ESMイベントID→Esmproイベント名称)
        /// </summary>
        /// <param name="item">変換イベント</param>
        private static PolicySettingCollection ConvertEsmproEventOldToNew(rawEvent item)
        {
            // The converter is created on the first ESM lookup; later lookups reuse it whether or
            // not its catalogue loaded.
            if (esmEventConverter == null)
            {
                esmEventConverter = new EsmEventsConverter();
            }
            return esmEventConverter.ConvertNew(item);
        }

        #endregion


        #region Registory
        /// <summary>
        /// registryの移行処理を行います。
        /// </summary>
        private static void registryToDB()
        {
            // Copies four groups of registry values into GeneralParameter rows. Each group is read
            // first, keeping defaults when the read throws, then written in its own transaction.
            // Commit is reached only when all of that group's Create calls returned without
            // throwing; otherwise the transaction is disposed uncommitted and the next group still
            // runs.
            LogWriter.Start(Converter.GetMethodName(), "registryToDB start", LogLevel.TRACE);

            // パフォーマンス監視間隔
            int i_polling = 0;
            string polling_after = "0";
            try
            {
                // If PollingAvailable reads but Polling throws, the first value is kept and the
                // interval stays 0. If the key is missing, both keep "0" and 0.
                using (RegistryKey temp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\INFORMATION\PVMINFSRV"))
                {
                    int a = (int)temp.GetValue("PollingAvailable");
                    polling_after = a.ToString();
                    i_polling = (int)temp.GetValue("Polling");
                }
            }
            catch
            {
            }

            // パフォーマンス監視間隔
            {
                Transaction transaction = Cmdb.Default.GetTransaction();
                try
                {
                    GeneralParameterDao dao = transaction.GetDao<GeneralParameterDao>();
                    try
                    {
                        // パフォーマンス監視設定変更
                        GeneralParameter temp = new GeneralParameter();
                        temp.ParameterKey = "PollingAvailable";
                        temp.Description = "PollingAvailable. by CmdbConverter";
                        temp.Value = polling_after;
                        temp.Identifier = Guid.Empty;
                        dao.Create(temp);

                        // パフォーマンス監視間隔
                        temp = new GeneralParameter();
                        temp.ParameterKey = "Polling";
                        temp.Description = "Polling. by CmdbConverter";
                        temp.Value = i_polling.ToString();
                        temp.Identifier = Guid.Empty;
                        dao.Create(temp);

                        // Commit is reached only after both polling rows were created without an
                        // exception.
                        transaction.Commit();
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }

            // シリアル接続
            {
                // "public" is kept when opening or reading the ActionSequence key throws.
                string community = "public";
                try
                {
                    using (RegistryKey temp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence"))
                    {
                        community = (string)temp.GetValue("CommunityName");
                    }
                }
                catch
                {
                }

                {
                    Transaction transaction = Cmdb.Default.GetTransaction();
                    try
                    {
                        GeneralParameterDao dao = transaction.GetDao<GeneralParameterDao>();
                        try
                        {
                            // シリアル接続
                            GeneralParameter temp = new GeneralParameter();
                            temp.ParameterKey = "CommunityName";
                            temp.Description = "CommunityName. by CmdbConverter";
                            temp.Value = community.ToString();
                            temp.Identifier = Guid.Empty;
                            dao.Create(temp);

                            transaction.Commit();
                        }
                        catch
                        {
                        }
                    }
                    finally
                    {
                        if (transaction != null)
                        {
                            transaction.Dispose();
                        }
                    }
                }
            }

            // ESM Map Timeout
            {
                // Empty defaults mean a retry value that is missing or unreadable is not written
                // at all, unlike the other groups, which write defaults.
                string mapRetry = "", mapWait = "";
                try
                {
                    using (RegistryKey temp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence"))
                    {
                        mapRetry = (string)temp.GetValue("ESMMapRetryCount");
                        mapWait = (string)temp.GetValue("ESMMapRetryWait");
                    }
                }
                catch
                {
                }

                {
                    Transaction transaction = Cmdb.Default.GetTransaction();
                    try
                    {
                        GeneralParameterDao dao = transaction.GetDao<GeneralParameterDao>();
                        try
                        {
                            GeneralParameter temp;

                            if (!string.IsNullOrEmpty(mapRetry))
                            {
                                temp = new GeneralParameter();
                                temp.ParameterKey = "MappingRetryCount";
                                temp.Description = "MappingRetryCount. by CmdbConverter";
                                temp.Value = mapRetry;
                                temp.Identifier = Guid.Empty;
                                dao.Create(temp);
                            }
                            if (!string.IsNullOrEmpty(mapWait))
                            {
                                temp = new GeneralParameter();
                                temp.ParameterKey = "MappingRetryWait";
                                temp.Description = "MappingRetryWait. by CmdbConverter";
                                // The wait value is multiplied by 1000 before storing, so "5"
                                // becomes "5000". A non-numeric value throws, the commit is
                                // skipped, and neither mapping value is stored.
                                temp.Value = (int.Parse(mapWait) * 1000).ToString();
                                temp.Identifier = Guid.Empty;
                                dao.Create(temp);
                            }
                            transaction.Commit();
                        }
                        catch
                        {
                        }
                    }
                    finally
                    {
                        if (transaction != null)
                        {
                            transaction.Dispose();
                        }
                    }
                }
            }

            {
                // Defaults used when the VM provider key cannot be read: cost 10 and capacity 400.
                int cost = 10, capacity = 400;
                try
                {
                    using (RegistryKey temp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\VMProvider"))
                    {
                        cost = (int)temp.GetValue("VMDefaultCost");
                        capacity = (int)temp.GetValue("VMSDefaultCapacity");
                    }
                }
                catch
                {
                    // Both defaults are restored on any failure, so a cost that was read is
                    // discarded when the capacity read throws.
                    cost = 10;
                    capacity = 400;
                }

                {
                    Transaction transaction = Cmdb.Default.GetTransaction();
                    try
                    {
                        GeneralParameterDao dao = transaction.GetDao<GeneralParameterDao>();
                        try
                        {
                            GeneralParameter temp;

                            temp = new GeneralParameter();
                            temp.ParameterKey = "VMDefaultCost";
                            temp.Description = "VMDefaultCost. by CmdbConverter";
                            temp.Value = cost.ToString();
                            temp.Identifier = Guid.Empty;
                            dao.Create(temp);

                            temp = new GeneralParameter();
                            temp.ParameterKey = "VMSDefaultCapacity";
                            temp.Description = "VMSDefaultCapacity. by CmdbConverter";
                            temp.Value = capacity.ToString();
                            temp.Identifier = Guid.Empty;
                            dao.Create(temp);

                            transaction.Commit();
                        }
                        catch
                        {
                        }
                    }
                    finally
                    {
                        if (transaction != null)
                        {
                            transaction.Dispose();
                        }
                    }
                }
            }

            LogWriter.End(Converter.GetMethodName(), LogLevel.TRACE);
        }
        #endregion
    }
}
