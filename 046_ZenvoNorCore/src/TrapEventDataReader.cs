/*
 * Builds SNMP trap event definitions and vendor-specific rules, keyed by enterprise, from XML in
 * the configuration directory: first `TrapEventList.xml`, then each `.xml` file in its `snmptrap`
 * subdirectory. Licenses are read from the CMDB first; if that read throws, the constructor
 * returns with both lists null and `Enable` false. Each file is loaded into the shared `doc`
 * field, then three steps run in a fixed order. `makeAllEventListWithEnterpriseKey` parses events
 * into a temporary map. `makeVendorSpecificRuleList` builds rules for licensed, complete vendor
 * nodes and prunes events from that map. `makeAvailableEventList` copies into `AllEventList` only
 * enterprises that got a rule. Bad entries are logged and skipped, not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text; 
using System.Xml;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    internal class TrapEventDataReader
    {
        /// <summary>
        /// Main definition file, looked up directly in the configuration directory; it is optional.
        /// </summary>
        private const string XMLFILENAME = "TrapEventList.xml";
        private const string XMLSUBFILENAME = "*.xml";
        /// <summary>
        /// Name of the subdirectory under the configuration directory; each `.xml` file in it is
        /// processed after the main file.
        /// </summary>
        private const string XMLSUBREALTIVEPATH = "snmptrap";
        /// <summary>
        /// `MESSAGE`, `EVENTID` and `LOGMESSAGE` are the property names a vendor rule must define
        /// (see `PropertyNameList`); `DEVICELOCATION` is not among the required ones.
        /// </summary>
        internal const string MESSAGE = "Message";
        internal const string EVENTID = "EventId";
        internal const string LOGMESSAGE = "LogMessage";
        internal const string DEVICELOCATION = "DeviceLocation";
        /// <summary>
        /// Holds whichever file is currently being processed; both parsing helpers query it, so it
        /// must be loaded before they run.
        /// </summary>
        private XmlDocument doc;
        /// <summary>
        /// Becomes true once any file loads and passes through the three build steps. It stays
        /// false if the license read fails or every load throws.
        /// </summary>
        internal bool Enable;
        #region プロパティ
        /// <summary>
        /// Outer key is the `Enterprise` element text and inner key is the event's `eventId`
        /// attribute. It stays null when no main file loads and no sub file is found.
        /// </summary>
        private Dictionary<string, Dictionary<string, TrapEventDefinition>> allEventList;
        internal Dictionary<string, Dictionary<string, TrapEventDefinition>> AllEventList
        {
            get { return allEventList; }
        }
        /// <summary>
        /// Keyed by enterprise text. It holds only rules whose license check passed and whose
        /// properties include every name in `PropertyNameList`.
        /// </summary>
        private Dictionary<string, VendorSpecificRule> vendorSpecificRuleList;
        internal Dictionary<string, VendorSpecificRule> VendorSpecificRuleList
        {
            get { return vendorSpecificRuleList; }
        }
        /// <summary>
        /// Read once in the constructor; `hasLicense` scans it for every vendor rule.
        /// </summary>
        private License[] licList;
        /// <summary>
        /// Required `ResourceEventProperty` names checked by `isValidSourceData`; extra properties
        /// are allowed.
        /// </summary>
        internal readonly List<string> PropertyNameList = new List<string> { TrapEventDataReader.MESSAGE, TrapEventDataReader.EVENTID, TrapEventDataReader.LOGMESSAGE };
        #endregion プロパティ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal TrapEventDataReader()
        {
            try
            {
                // The transaction is used only to read licenses and is disposed in the `finally`
                // block even when the read throws.
                var trans = Cmdb.Default.GetTransaction();
                try
				{
	                var licenseDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.License>();
	                licList = licenseDao.GetLicenses();
				}
                finally
                {
                    if (trans != null)
                    {
                        trans.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Returning here skips all XML, so no rule can be built without license data;
                // `Enable` stays false.
                EventManagerLog.ExceptionLog("TrapEventDataReader#1", DLevel.ERROR, ex);
                return;
            }
            doc = new XmlDocument();
            string basePath = Utility.GetConfDirectoryPath();
            string mainPath = Path.Combine(basePath, XMLFILENAME);
            if (File.Exists(mainPath))
            {
                try
                {
                    // A load or parse error jumps to the catch below. The lists may then stay null
                    // and are created later only if sub files exist.
                    doc.Load(mainPath);
                    // The order matters: rules need the parsed events of the same `doc`, and the
                    // available list reads both the rule keys and the pruned event map.
                    var tempEventList = makeAllEventListWithEnterpriseKey();
                    // The rule list must exist before `makeVendorSpecificRuleList` adds to it;
                    // `allEventList` is created just before `makeAvailableEventList` writes to it.
                    vendorSpecificRuleList = new Dictionary<string, VendorSpecificRule>();
                    makeVendorSpecificRuleList(tempEventList);
                    allEventList = new Dictionary<string, Dictionary<string, TrapEventDefinition>>();
                    makeAvailableEventList(tempEventList);
                    Enable = true;
                }
                catch (Exception ex)
                {
                    EventManagerLog.ExceptionLog("TrapEventDataReader", DLevel.ERROR, ex);
                }
            }
            try
            {
    		    // `Directory.GetFiles` throws if the `snmptrap` directory is missing, which skips
    		    // all sub files via the outer catch. The `Where` filter drops names like `a.xmlx`
    		    // that the `*.xml` pattern can also match on Windows.
    		    string[] subDirectoryPathList = Directory.GetFiles(Path.Combine(basePath, XMLSUBREALTIVEPATH), XMLSUBFILENAME)
                    .Where(f => f.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase)).ToArray();
                // The lists are created only if still null, so when the main file succeeded, sub
                // files add to the same lists.
                if (subDirectoryPathList.Length > 0 && vendorSpecificRuleList == null)
                {
                    vendorSpecificRuleList = new Dictionary<string, VendorSpecificRule>();
                }
                if (subDirectoryPathList.Length > 0 && allEventList == null)
                {
                    allEventList = new Dictionary<string, Dictionary<string, TrapEventDefinition>>();
                }
                foreach (var pathName in subDirectoryPathList)
                {
                    try
                    {
                        // Each sub file replaces the contents of `doc`. A failure skips only that
                        // file and logs its path, so other files still load.
                        doc.Load(pathName);
                        var tempEventList = makeAllEventListWithEnterpriseKey();
                        // Across files, the first file that defines an enterprise keeps it. A
                        // later duplicate rule throws in `Add` and is caught per node, and
                        // `makeAvailableEventList` skips keys it already has.
                        makeVendorSpecificRuleList(tempEventList);
                        makeAvailableEventList(tempEventList);
                        Enable = true;
                    }
                    catch (Exception ex)
                    {
                        EventManagerLog.MessageLog("TrapEventDataReader#2", DLevel.ERROR, pathName);
                        EventManagerLog.ExceptionLog("TrapEventDataReader#2", DLevel.ERROR, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog("TrapEventDataReader#3", DLevel.ERROR, ex);
            }
        }
        /// <summary>
        /// trap情報全体をエンタープライズをキーにしてデータ化する。
        /// 不正データの場合、そのデータは読みとらない
        /// </summary>
        /// <returns>ターゲットtrap一覧</returns>
        private Dictionary<string, Dictionary<string, TrapEventDefinition>> makeAllEventListWithEnterpriseKey()
        {
            // Returned even after an error, so the caller gets whatever was parsed before the
            // failure.
            var tempList = new Dictionary<string, Dictionary<string, TrapEventDefinition>>();
            try
            {
                // The `//` path finds `VendorSpecificRule` elements at any depth in the document.
                XmlNodeList venNodeList = doc.SelectNodes("//VendorSpecificRule");
                if (venNodeList.Count == 0)
                {
                    EventManagerLog.DebugLog("TEDR.makeAllEventListWithEnterPriseKey", DLevel.DEBUG, "Vendor specific rule data does not exist. continue.");
                }
                else
                {
                    foreach (XmlNode venNode in venNodeList)
                    {
                        try
                        {
                            // The `Enterprise` text becomes the outer key. Without it, the whole
                            // vendor node and its events are skipped.
                            XmlNode enterpriseNode = venNode.SelectSingleNode("./Enterprise");
                            if (enterpriseNode == null)
                            {
                                EventManagerLog.DebugLog("TEDR.makeAllEventListWithEnterPriseKey", DLevel.DEBUG, "Enterprise data does not exist. continue.");
                                continue;
                            }
                            XmlNodeList eventNodeList = venNode.SelectNodes("./Events/Event");
                            if (eventNodeList.Count == 0)
                            {
                                EventManagerLog.DebugLog("TEDR.makeAllEventListWithEnterPriseKey", DLevel.DEBUG, "Specified enterprise does not have event nodes. continue.");
                                continue;
                            }
                            // The map is filled event by event; an enterprise whose events all
                            // fail still gets an empty map below.
                            var eventList = new Dictionary<string, TrapEventDefinition>();
                            foreach (XmlNode eventNode in eventNodeList)
                            {
                                try
                                {
                                    var evidNode = eventNode.SelectSingleNode("./@eventId");
                                    var msgNode = eventNode.SelectSingleNode("./Message");
                                    var catNode = eventNode.SelectSingleNode("./Category");
                                    var severityNode = eventNode.SelectSingleNode("./Severity");
                                    var msgRefNode = eventNode.SelectSingleNode("./MessageReference");
                                    // The `eventId` attribute, `Message` and `Category` are
                                    // required; `Severity`, `MessageReference` and
                                    // `NodeInformation` are optional.
                                    if (evidNode == null || msgNode == null || catNode == null)
                                    {
                                        EventManagerLog.DebugLog("TEDR.makeAllEventListWithEnterPriseKey", DLevel.DEBUG, "XML does not have eventId attr or Message elem or Category elem. continue.");
                                        continue;
                                    }
                                    // Non-numeric text makes `Convert.ToInt32` throw. The
                                    // per-event catch drops just this event.
                                    int category = Convert.ToInt32(catNode.InnerText);
                                    // For example, a category of 99 is skipped when
                                    // `EventCategory` defines no member with that value.
                                    if (!Enum.IsDefined(typeof(EventCategory), category))
                                    {
                                        EventManagerLog.DebugLog("TEDR.makeAllEventListWithEnterPriseKey", DLevel.DEBUG, "Specified category data(" + category + ") is not defined. continue.");
                                        continue;
                                    }
                                    string msgRef = "";
                                    if (msgRefNode != null)
                                    {
                                        msgRef = msgRefNode.InnerText;
                                    }
                                    string evid = evidNode.Value;
                                    string msg = msgNode.InnerText;
                                    // Defaults to 1 when `Severity` is absent. A given value is
                                    // not range-checked before the constructor casts it.
                                    int severity = 1;
                                    if (severityNode != null)
                                    {
                                        severity = Convert.ToInt32(severityNode.InnerText);
                                    }
                                    var ted = new TrapEventDefinition(evid, msg, category, msgRef, severity);
                                    XmlNode infoNode = eventNode.SelectSingleNode("./NodeInformation");
                                    if (infoNode != null)
                                    {
                                        // An invalid `NodeInformation` is only logged; the event
                                        // is still added. If `SetNodeIdentifier` throws instead,
                                        // the per-event catch drops the event.
                                        if (!ted.SetNodeIdentifier(infoNode))
                                        {
                                            EventManagerLog.DebugLog("TEDR.makeAllEventListWithEnterPriseKey", DLevel.DEBUG, "Specified EventId(" + evid + ") Node Identifier Information was invalid.");
                                        }
                                    }
                                    // A duplicate `eventId` within one enterprise throws
                                    // `ArgumentException` in `Add`; it is caught, so the first
                                    // definition is kept.
                                    eventList.Add(evid, ted);
                                }
                                catch (Exception exEvent)
                                {
                                    EventManagerLog.ExceptionLog("TEDR.makeAllEventListWithEnterPriseKey", DLevel.ERROR, exEvent);
                                }
                            }
                            // A second node with the same enterprise text in one file throws here
                            // and is caught, so the first enterprise's events are kept.
                            tempList.Add(enterpriseNode.InnerText, eventList);
                        }
                        catch (Exception exEnterprise)
                        {
                            EventManagerLog.ExceptionLog("TEDR.makeAllEventListWithEnterPriseKey", DLevel.ERROR, exEnterprise);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog("TEDR.makeAllEventListWithEnterPriseKey", DLevel.ERROR, ex);
            }
            return tempList;
        }
        /// <summary>
        /// ベンダ固有のルールのリストを作成する
        /// </summary>
        /// <param name="tempEventList">イベントリスト</param>
        private void makeVendorSpecificRuleList(Dictionary<string, Dictionary<string, TrapEventDefinition>> tempEventList)
        {
            try
            {
                // Queries the same `doc` the events came from, so each rule pairs with the events
                // parsed from its own file.
                XmlNodeList venNodeList = doc.SelectNodes("//VendorSpecificRule");
                // Only logs; with no nodes the loop below simply does nothing.
                if (venNodeList.Count == 0)
                {
                    EventManagerLog.DebugLog("TEDR.makeVendorSpecificRuleList", DLevel.DEBUG, "XML does not have VendorSpecificRule nodes. return.");
                }
                foreach (XmlNode venNode in venNodeList)
                {
                    try
                    {
                        var enterpriseNode = venNode.SelectSingleNode("./Enterprise");
                        // The `value` attribute on `Enterprise` selects the license bit checked by
                        // `hasLicense`; it is required.
                        var licenseNode = venNode.SelectSingleNode("./Enterprise/@value");
                        var trimNode = venNode.SelectSingleNode("./OidTrimNumber");
                        var cpNode = venNode.SelectSingleNode("./CodePage");
                        var machineNode = venNode.SelectSingleNode("./MachineMatching/CmdbData");
                        var machineFormatNode = venNode.SelectSingleNode("./MachineMatching/FormatString");
                        var machineParamNodeList = venNode.SelectNodes("./MachineMatching/Params/Param");
                        var propertyNodeList = venNode.SelectNodes("./ResourceEventProperties/ResourceEventProperty");
                        if (enterpriseNode == null || licenseNode == null || trimNode == null || propertyNodeList.Count == 0)
                        {
                            EventManagerLog.DebugLog("TEDR.makeVendorSpecificRuleList", DLevel.DEBUG, "Current VendorSpecificRule node does not have enough nodes to make rule. continue.");
                            continue;
                        }
                        string enterprise = enterpriseNode.InnerText;
                        // Unlicensed vendors are skipped without a log entry.
                        if (!this.hasLicense(licenseNode.Value))
                        {
                            continue;
                        }
                        // Non-numeric `OidTrimNumber` throws, and the per-node catch drops the
                        // whole rule.
                        int trimCount = Convert.ToInt32(trimNode.InnerText);
                        // Defaults to ASCII. `CodePage` is a numeric code page, and an invalid or
                        // unavailable one silently keeps ASCII through the empty catch.
                        var cp = System.Text.Encoding.ASCII;
                        if (cpNode != null)
                        {
                            try
                            {
                                cp = System.Text.Encoding.GetEncoding(Convert.ToInt32(cpNode.InnerText));
                            }
                            catch { }
                        }
                        // `MachineMatching` is optional; absent parts are passed to the rule as
                        // null.
                        string machine = machineNode != null ? machineNode.InnerText : null;
                        string machineFormat = machineFormatNode != null ? machineFormatNode.InnerText : null;
                        List<REVendorSpecificDataSourceParameter> machineParams = null;
                        if (machineParamNodeList.Count != 0)
                        {
                            machineParams = new List<REVendorSpecificDataSourceParameter>();
                            foreach (XmlNode paramNode in machineParamNodeList)
                            {
                                var param = REVendorSpecificDataSourceParameter.ParameterFactory(paramNode, "TEDR.makeVendorSpecificRuleList");
                                if (param == null)
                                {
                                    EventManagerLog.DebugLog("TEDR.makeVendorSpecificRuleList", DLevel.DEBUG, "Current Param node does not have oid attr for VariableBindings. break.");
                                    break;
                                }
                                machineParams.Add(param);
                            }
                            // If any `Param` fails, the loop above stops early and the count
                            // comparison drops the whole rule. For example, 3 nodes but only 1
                            // built means the rule is skipped despite the "break" wording in the
                            // log.
                            if (machineParams.Count < machineParamNodeList.Count)
                            {
                                EventManagerLog.DebugLog("TEDR.makeVendorSpecificRuleList", DLevel.DEBUG, "Not all MachineMatching/Params/Param node is valid. break.");
                                continue;
                            }
                        }
                        // Maps each property name to its format, parameters and optional
                        // condition.
                        var sources = new Dictionary<string, REVendorSpecificDataSource>();
                        foreach (XmlNode propertyNode in propertyNodeList)
                        {
                            var propertyNameNode = propertyNode.SelectSingleNode("./PropertyName");
                            var formatNode = propertyNode.SelectSingleNode("./FormatString");
                            var paramNodeList = propertyNode.SelectNodes("./Params/Param");
                            var condNode = propertyNode.SelectSingleNode("./Condition");
                            var specificNode = propertyNode.SelectSingleNode("./SpecificTrap");
                            // Without `PropertyName`, a property that has `Condition` or
                            // `SpecificTrap` uses its `FormatString` text as its name.
                            if (propertyNameNode == null)
                            {
                                if (condNode != null || specificNode != null)
                                {
                                    propertyNameNode = formatNode;
                                }
                            }
                            // `break` ends the whole property loop: later properties are not read,
                            // but those already collected still reach `isValidSourceData`.
                            if (propertyNameNode == null || formatNode == null || paramNodeList.Count == 0)
                            {
                                EventManagerLog.DebugLog("TEDR.makeVendorSpecificRuleList", DLevel.DEBUG, "Current ResourceEventProperty node does not have PropertyName elem or FormatString elem or Params/Param elem. break.");
                                break;
                            }
                            string propertyName = propertyNameNode.InnerText;
                            string format = formatNode.InnerText;
                            var paramList = new List<REVendorSpecificDataSourceParameter>();
                            string cond = "";
                            string condFormat = "";
                            var condParamList = new List<REVendorSpecificDataSourceParameter>();
                            // Builds one parameter from a `Param` node, appends it to the given
                            // list, and returns false when the factory yields null.
                            Func<XmlNode, List<REVendorSpecificDataSourceParameter>, bool> chkParam = (pNode, targetList) =>
                            {
                                var param = REVendorSpecificDataSourceParameter.ParameterFactory(pNode, "TEDR.makeVendorSpecificRuleList");
                                if (param == null)
                                {
                                    EventManagerLog.DebugLog("TEDR.makeVendorSpecificRuleList", DLevel.DEBUG, "Current Param node does not have oid attr for VariableBindings. break.");
                                    return false;
                                }
                                targetList.Add(param);
                                return true;
                            };
                            foreach (XmlNode paramNode in paramNodeList)
                            {
                                if (!chkParam(paramNode, paramList))
                                {
                                    break;
                                }
                            }
                            // A count shortfall means a parameter failed, which also ends the
                            // property loop.
                            if(paramList.Count < paramNodeList.Count)
                            {
                                EventManagerLog.DebugLog("TEDR.makeVendorSpecificRuleList", DLevel.DEBUG, "Not all ResourceEventProperty node is valid. break.");
                                break;
                            }
                            // When both are given, `Condition` wins and `SpecificTrap` is ignored.
                            if (specificNode != null && condNode != null)
                            {
                                specificNode = null;
                            }
                            // `SpecificTrap` becomes a condition whose match value is the element
                            // text. Its format is `"{0}"` with one parameter built from the
                            // literal `"SpecificTrap"`. Empty text ends the loop.
                            if (specificNode != null)
                            {
                                cond = specificNode.InnerText;
                                condFormat = "{0}";
                                condParamList.Add(new REVendorSpecificDataSourceParameter("", "", "SpecificTrap", 0));
                                if (cond == "")
                                {
                                    EventManagerLog.DebugLog("TEDR.makeVendorSpecificRuleList", DLevel.DEBUG, "Not all ResourceEventProperty node is valid. break. [SpecificTrap]");
                                    break;
                                }
                            }
                            else if (condNode != null)
                            {
                                var matchNode = condNode.SelectSingleNode("./MatchValue");
                                var condFormatNode = condNode.SelectSingleNode("./FormatString");
                                var condParamNodeList = condNode.SelectNodes("./Params/Param");

                                // A `Condition` needs `MatchValue`, `FormatString` and at least
                                // one `Param`.
                                if (matchNode == null || condFormatNode == null || condParamNodeList.Count == 0)
                                {
                                    EventManagerLog.DebugLog("TEDR.makeVendorSpecificRuleList", DLevel.DEBUG, "Current Condition node does not have MatchValue elem or FormatString elem or Params/Param elem. break. [Condition]");
                                    break;
                                }
                                cond = matchNode.InnerText;
                                condFormat = condFormatNode.InnerText;
                                foreach (XmlNode condParamNode in condParamNodeList)
                                {
                                    if (!chkParam(condParamNode, condParamList))
                                    {
                                        break;
                                    }
                                }
                                // An empty match value or format, or any failed parameter, ends
                                // the property loop.
                                if (cond == "" || condFormat == "" || condParamList.Count < condParamNodeList.Count)
                                {
                                    EventManagerLog.DebugLog("TEDR.makeVendorSpecificRuleList", DLevel.DEBUG, "Not all ResourceEventProperty node is valid. break. [Condition]");
                                    break;
                                }
                            }
                            try
                            {
                                // A repeated property name throws `ArgumentException`. The first
                                // definition is kept, a warning is logged and the loop continues.
                                sources.Add(propertyName, new REVendorSpecificDataSource(format, paramList, cond, condFormat, condParamList));
                            }
                            catch (ArgumentException)
                            {
                                EventManagerLog.DebugLog("TEDR.makeVendorSpecificRuleList", DLevel.WARNING, string.Format("Duplicate definitions({0}).", propertyName));
                            }
                        }
                        // A rule is built only when every name in `PropertyNameList` is present
                        // among the collected properties.
                        if (isValidSourceData(sources))
                        {
                            var badEvents = new List<string>();
                            var badMsg = new List<string>();
                            // This throws `KeyNotFoundException` when the file produced no event
                            // map for this enterprise, for example when it has no `Events/Event`
                            // nodes. The per-node catch then drops the rule.
                            foreach (var evt in tempEventList[enterprise])
                            {
                                // Events whose `MessageReference` names no collected property are
                                // removed. `badMsg` limits the operation log to one entry per
                                // missing name; for example, two events both referencing an absent
                                // `"X"` give one log entry and two removals.
                                if (!string.IsNullOrEmpty(evt.Value.MessageReference))
                                {
                                    if(!sources.ContainsKey(evt.Value.MessageReference))
                                    {
                                        if (!badMsg.Contains(evt.Value.MessageReference))
                                        {
                                            EventManagerLog.OperationLog(EventManagerLog.makeTrapModelForOperationLog(),
                                                string.Format(SNMPTrapReceiver.Resource.NoExistPropertyName, evt.Value.MessageReference),
                                                EventHistoryProviderIdType.TrapEvent, EventHistoryLevel.Error);
                                            badMsg.Add(evt.Value.MessageReference);
                                        }
                                        badEvents.Add(evt.Key);
                                    }
                                }
                            }
                            // Removal happens after enumeration because changing a dictionary
                            // while enumerating it throws.
                            foreach (var evt in badEvents)
                            {
                                // Prunes the caller's map in place; `makeAvailableEventList` later
                                // copies this pruned map.
                                tempEventList[enterprise].Remove(evt);
                            }
                            // The rule receives the same inner dictionary that
                            // `makeAvailableEventList` later stores in `AllEventList`, so both
                            // refer to one object. A duplicate enterprise from an earlier file
                            // throws here and is caught, keeping the earlier rule.
                            vendorSpecificRuleList.Add(enterprise, new VendorSpecificRule(sources, enterprise, trimCount, cp, GetVendorSpecificEventList(enterprise, tempEventList), machine, machineFormat, machineParams));
                        }
                    }
                    catch (Exception ex)
                    {
                        EventManagerLog.ExceptionLog("TEDR.makeVendorSpecificRuleList", DLevel.ERROR, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog("TEDR.makeVendorSpecificRuleList", DLevel.ERROR, ex);
            }
        }
        /// <summary>
        /// エンタープライズに対応するイベントリストを取得する
        /// </summary>
        /// <param name="enterprise">エンタープライズ</param>
        /// <param name="tempEventList">イベントリスト</param>
        /// <returns>エンタープライズに対応するイベントリスト</returns>
        internal Dictionary<string, TrapEventDefinition> GetVendorSpecificEventList(string enterprise, Dictionary<string, Dictionary<string, TrapEventDefinition>> tempEventList)
        {
            // Returns the stored inner map itself, not a copy, or a new empty map when the
            // enterprise has no events.
            if (tempEventList.ContainsKey(enterprise))
            {
                return tempEventList[enterprise];
            }
            return new Dictionary<string, TrapEventDefinition>();
        }
        /// <summary>
        /// 必要なパラメータが存在しているかを確認する
        /// </summary>
        /// <param name="sources">パラメータ</param>
        /// <returns>有無</returns>
        private bool isValidSourceData(Dictionary<string, REVendorSpecificDataSource> sources)
        {
            // Fails on the first required name missing from `sources`.
            foreach (string name in PropertyNameList)
            {
                if (!sources.ContainsKey(name))
                {
                    EventManagerLog.DebugLog("TEDR.isValidSourceData", DLevel.DEBUG, "XML does not have all parameter types.");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// アクティブなイベントリストを作成する
        /// </summary>
        /// <param name="tempEventList">全イベント</param>
        private void makeAvailableEventList(Dictionary<string, Dictionary<string, TrapEventDefinition>> tempEventList)
        {
            // Iterates every rule collected so far, including those from earlier files. The
            // `ContainsKey` check keeps the first map stored and avoids a duplicate-key throw.
            // Enterprises with events but no rule are never added.
            foreach (string enterprise in vendorSpecificRuleList.Keys)
            {
                if (tempEventList.ContainsKey(enterprise) && !allEventList.ContainsKey(enterprise))
                {
                    allEventList.Add(enterprise, tempEventList[enterprise]);
                }
            }
        }
        /// <summary>
        /// ライセンスを保持しているかを確認する
        /// </summary>
        /// <param name="licenseAttr">ライセンスを指す値</param>
        /// <returns>有無</returns>
        private bool hasLicense(string licenseAttr)
        {
            try
            {
                // An empty attribute never grants a license.
                if (licenseAttr == string.Empty)
                {
                    return false;
                }
                // `"-"` maps to 0; any other value `n` maps to bit `1 << n`, so `"3"` gives 8. C#
                // masks shift counts to 5 bits, so `"33"` also gives 2. Non-numeric text throws
                // and the catch returns false.
                int optionVal = (licenseAttr == "-") ? 0 : 1 << Convert.ToInt32(licenseAttr);
                // The computed bit must be a defined `OptionLicenses` value, so for example `"31"`
                // fails unless the enum defines that bit.
                if (!Enum.IsDefined(typeof(OptionLicenses), optionVal))
                {
                    return false;
                }
                OptionLicenses option = (OptionLicenses)optionVal;
                foreach (License lic in licList)
                {
                    // True when a single license holds every bit of `option`. If 0 is defined, any
                    // one license satisfies `"-"`, because masking with 0 gives 0; with no
                    // licenses at all, the result is false.
                    if ((lic.Option & option) == option)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog("TEDR.hasLicense", DLevel.ERROR, ex);
                return false;
            }
        }
    }
}
