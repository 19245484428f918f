/*
 * Builds the text of one event property by resolving each configured data source to a value and
 * passing the values, in source order, as arguments to string.Format. The sources can be SNMP trap
 * fields, event metadata or machine data. GetFormattedString is the only entry point. Each private
 * getter reads one field, optionally cuts it down with the source's regex in modifyStringByRegex,
 * logs it and returns it. Numeric trap fields are converted back to integer types after the regex,
 * so format specifiers in the format string still apply to them. All members are static and
 * nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Net;
using System.Text.RegularExpressions;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Core
{
	internal class TrapResourceEventPropertyFormatter
	{
        /// <summary>
        /// Trap field names compared against source.Value in the switch below. A string switch
        /// compares with ordinal, case-sensitive equality, so configured names must match these
        /// exactly.
        /// </summary>
        private const string TRAPPROPERTYNAME_ENTERPRISE = "Enterprise";
        private const string TRAPPROPERTYNAME_AGENTADDRESS = "AgentAddress";
        private const string TRAPPROPERTYNAME_SOURCEADDRESS = "SourceAddress";
        private const string TRAPPROPERTYNAME_TIMESTAMP = "TimeStamp";
        private const string TRAPPROPERTYNAME_COMMUNITY = "Community";
        private const string TRAPPROPERTYNAME_SPECIFICTRAP = "SpecificTrap";
        private const string TRAPPROPERTYNAME_GENERICTRAP = "GenericTrap";
        private const string TRAPPROPERTYNAME_VARIABLEBINDINGS = "VariableBindings";

        /// <summary>
        /// Event-level names; their values come from PropertyFormatData rather than from the trap.
        /// </summary>
        private const string EVENTDATA_EVENTID = "EventId";
        private const string EVENTDATA_EVENTNAME = "EventName";
        private const string EVENTDATA_CATEGORY = "Category";
        private const string EVENTDATA_LOGMESSAGE = "LogMessage";

        /// <summary>
        /// Machine-level names, written with a "Machine." prefix, which keeps them apart from the
        /// trap and event names above.
        /// </summary>
        private const string MACHINEPROPERTYNAME_GUID = "Machine.Guid";
        private const string MACHINEPROPERTYNAME_UUID = "Machine.Uuid";
        private const string MACHINEPROPERTYNAME_IPADDRESS = "Machine.IpAddress";
        private const string MACHINEPROPERTYNAME_NAME = "Machine.Name";
        private const string MACHINEPROPERTYNAME_LOCATION = "Machine.Location";


        /// <summary>
        /// The return data of string.Format() depends on the device type and event type and so on.
        /// And the data may be a disagreement with the column type.
        /// For example, an interface may have the String-typed IP address or the Int32-typed IP address.
        /// In the case of String, everything is OK. In the case of Int32, the string.Format() method
        /// returns a number string as the IP address. It causes an error though the information is the same.
        /// </summary>
        internal static string GetFormattedString(string fStr, PropertyFormatData fData, List<REVendorSpecificDataSourceParameter> sources, string propertyName)
        {
            EventManagerLog.DebugLog("TREPF.GetFormattedString", DLevel.DEBUG, "FormatString:" + fStr);
            string result;
            try
            {
                // Format arguments collect here in the same order as sources, so {0} in fStr is
                // the first source and {1} the second. A source whose Value matches no case adds
                // nothing, which shifts every later argument down by one index.
                List<object> list = new List<object>();
                foreach(REVendorSpecificDataSourceParameter source in sources)
                {
                    try
                    {
                        switch(source.Value)
                        {
                            case TRAPPROPERTYNAME_ENTERPRISE:
                                // Every trap case reads from fData.TrimmedArgs and lets the getter
                                // pick the field and apply the source's regex.
                                list.Add(getEnterprise(fData.TrimmedArgs, source));
                                break;
                            case TRAPPROPERTYNAME_AGENTADDRESS:
                                list.Add(getAgentAddress(fData.TrimmedArgs, source));
                                break;
                            case TRAPPROPERTYNAME_SOURCEADDRESS:
                                list.Add(getSourceAddress(fData.TrimmedArgs, source));
                                break;
                            case TRAPPROPERTYNAME_TIMESTAMP:
                                list.Add(getTimeStamp(fData.TrimmedArgs, source));
                                break;
                            case TRAPPROPERTYNAME_SPECIFICTRAP:
                                list.Add(getSpecificTrap(fData.TrimmedArgs, source));
                                break;
                            case TRAPPROPERTYNAME_GENERICTRAP:
                                list.Add(getGenericTrap(fData.TrimmedArgs, source));
                                break;
                            case TRAPPROPERTYNAME_VARIABLEBINDINGS:
                                // Variable bindings also need fData.Encoding, because a binding
                                // that is neither numeric, an IPAddress nor a string is decoded
                                // from bytes.
                                list.Add(getVariableBindings(fData.TrimmedArgs, source, fData.Encoding));
                                break;
                            case TRAPPROPERTYNAME_COMMUNITY:
                                list.Add(getCommunity(fData.TrimmedArgs, source));
                                break;
                            case EVENTDATA_EVENTID:
                                list.Add(getEventId(fData.EventId, source));
                                break;
                            case EVENTDATA_EVENTNAME:
                                list.Add(getEventName(fData.EventName, source));
                                break;
                            case EVENTDATA_CATEGORY:
                                // Category is added as it is, with no regex applied, so it keeps
                                // its own type for the format string.
                                EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "return:" + fData.Category.ToString());
                                list.Add(fData.Category);
                                break;
                            case EVENTDATA_LOGMESSAGE:
                                list.Add(getLogMessage(fData.LogMessage, source));
                                break;
                            case MACHINEPROPERTYNAME_GUID:
                                // The machine identifier and UUID are added without a regex, so
                                // source.Regex is ignored for these two sources.
                                EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "return:" + fData.Machine.Identifier.ToString());
                                list.Add(fData.Machine.Identifier);
                                break;
                            case MACHINEPROPERTYNAME_UUID:
                                EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "return:" + fData.Machine.Uuid.ToString());
                                list.Add(fData.Machine.Uuid);
                                break;
                            case MACHINEPROPERTYNAME_IPADDRESS:
                                list.Add(getIpAddress(fData.IpAddress, source));
                                break;
                            case MACHINEPROPERTYNAME_NAME:
                                list.Add(getMachineName(fData.Machine.Name, source));
                                break;
                            case MACHINEPROPERTYNAME_LOCATION:
                                list.Add(getLocation(fData.Machine, source));
                                break;
                        }
                    }
                    catch
                    {
                        // For LogMessage or Message an empty string fills the failed slot, so the
                        // message still formats. For example, a TimeStamp regex that captures
                        // "abc" makes Convert.ToUInt64 throw, and that {n} comes out empty. Any
                        // other property rethrows. A rethrown FormatException then reaches the
                        // outer handler below.
                        if (propertyName == "LogMessage" || propertyName == "Message")
                        {
                            list.Add(String.Empty);
                            EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "Exception occurred at reading parameter of " + propertyName + ", source name: " + source.Value + ". Set empty string.");
                        }
                        else
                        {
                            EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "Exception occurred at reading parameter of " + propertyName + ", source name: " + source.Value + ". Rethrow exception.");
                            throw;
                        }
                    }
                }
                // String.Format throws FormatException when fStr is malformed or refers to an
                // index past the end of the list. For example, "{0} at {2}" with two resolved
                // values fails, while unused extra arguments are ignored.
                result = String.Format(fStr, list.ToArray());
            }
            catch (FormatException fe)
            {
                EventManagerLog.DebugLog("TREPF.GetFormattedString", DLevel.ERROR, "Invalid format string:" + fStr);
                EventManagerLog.ExceptionLog("TREPF.GetFormattedString", DLevel.ERROR, fe);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Gets the enterprise.
        /// </summary>
        /// <param name="args">The trap send arguments.</param>
        /// <param name="source">The source.</param>
        private static string getEnterprise(Model.SNMPTrap args, REVendorSpecificDataSourceParameter source)
        {
            string toReturn = modifyStringByRegex(args.Enterprise, source);
            EventManagerLog.DebugLog("TREPF.TrapEnterprise", DLevel.DEBUG, "return:" + toReturn);
            return toReturn;
        }

        /// <summary>
        /// Gets the agent address.
        /// </summary>
        /// <param name="args">The trap send arguments.</param>
        /// <param name="source">The source.</param>
        private static string getAgentAddress(Model.SNMPTrap args, REVendorSpecificDataSourceParameter source)
        {
            // The agent address goes through ToString, so the regex works on its text form rather
            // than on the object.
            string toReturn = modifyStringByRegex(args.AgentAddress.ToString(), source);
            EventManagerLog.DebugLog("TREPF.TrapAgentAddress", DLevel.DEBUG, "return:" + toReturn);
            return toReturn;
        }

        /// <summary>
        /// Gets the source address.
        /// </summary>
        /// <param name="args">The trap send arguments.</param>
        /// <param name="source">The source.</param>
        private static string getSourceAddress(Model.SNMPTrap args, REVendorSpecificDataSourceParameter source)
        {
            string toReturn = modifyStringByRegex(args.SourceAddress.ToString(), source);
            EventManagerLog.DebugLog("TREPF.TrapSourceAddress", DLevel.DEBUG, "return:" + toReturn);
            return toReturn;
        }

        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        /// <param name="args">The trap send arguments.</param>
        /// <param name="source">The source.</param>
        private static UInt64 getTimeStamp(Model.SNMPTrap args, REVendorSpecificDataSourceParameter source)
        {
            // The regex may cut the timestamp text before it is converted back to a number. For
            // example, 123456 with regex "^(\d{3})" gives "123" and then 123. A result that is
            // empty or not digits makes Convert.ToUInt64 throw.
            UInt64 toReturn = Convert.ToUInt64(modifyStringByRegex(args.Timestamp.ToString(), source));
            EventManagerLog.DebugLog("TREPF.TrapTimeStamp", DLevel.DEBUG, "return:" + toReturn.ToString());
            return toReturn;
        }

        /// <summary>
        /// Gets the specific trap.
        /// </summary>
        /// <param name="args">The trap send arguments.</param>
        /// <param name="source">The source.</param>
        private static int getSpecificTrap(Model.SNMPTrap args, REVendorSpecificDataSourceParameter source)
        {
            // Converting back to Int32 throws if the regex leaves non-numeric text or a value
            // outside the Int32 range.
            Int32 toReturn = Convert.ToInt32(modifyStringByRegex(args.SpecificTrap.ToString(), source));
            EventManagerLog.DebugLog("TREPF.TrapSpecificTrap", DLevel.DEBUG, "return:" + toReturn.ToString());
            return toReturn;
        }

        /// <summary>
        /// Gets the generic trap.
        /// </summary>
        /// <param name="args">The trap send arguments.</param>
        /// <param name="source">The source.</param>
        private static int getGenericTrap(Model.SNMPTrap args, REVendorSpecificDataSourceParameter source)
        {
            // Same round trip as the specific trap: the value becomes text, goes through the
            // regex, then becomes Int32 again.
            Int32 toReturn = Convert.ToInt32(modifyStringByRegex(args.GenericTrap.ToString(), source));
            EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "return:" + toReturn.ToString());
            return toReturn;
        }

        /// <summary>
        /// Gets one of the variable binding in trap and determines its value type within
        /// Integer (Int32), UInt32, UInt64, IpAddress, String including OctetString.
        /// </summary>
        /// <param name="args">The trap send arguments.</param>
        /// <param name="source">The source.</param>
        private static object getVariableBindings(Model.SNMPTrap args, REVendorSpecificDataSourceParameter source, System.Text.Encoding enc)
        {
            object retrieved = null;
            // A configured OID takes precedence over Position. The binding is looked up by OID and
            // then indexed by source.Index.
            if (!String.IsNullOrEmpty(source.Oid))
            {
                retrieved = args.SnmpVarBindList[source.Oid][source.Index];
            }
            else if ((source.Position != REVendorSpecificDataSourceParameter.POSITION_INVALID_VALUE) && (args.SnmpVBIndexList.Count > source.Position + 1))
            {
                retrieved = args.SnmpVBIndexList[source.Position + 1].Value;
            }
            //xmlからvalueとotherが入っていない場合で設定がなかった場合、Nullででてくる
            if (retrieved == null)
            {
                // A missing binding is returned as an empty string before any regex runs, so it
                // formats as blank instead of throwing.
                return "";
            }
            // Boxed numeric values are matched by their exact type, then converted back to that
            // type after the regex. A regex can therefore narrow a number while the format
            // argument stays numeric.
            if (retrieved is int)
            {
                Int32 toReturn = Convert.ToInt32(modifyStringByRegex(retrieved.ToString(), source));
                EventManagerLog.DebugLog("TREPF.TrapVariableBindings", DLevel.DEBUG, "return(int):" + toReturn.ToString());
                return toReturn;
            }
            else if (retrieved is uint)
            {
                uint toReturn = Convert.ToUInt32(modifyStringByRegex(retrieved.ToString(), source));
                EventManagerLog.DebugLog("TREPF.TrapVariableBindings", DLevel.DEBUG, "return(int):" + toReturn.ToString());
                return toReturn;
            }
            else if (retrieved is ulong)
            {
                ulong toReturn = Convert.ToUInt64(modifyStringByRegex(retrieved.ToString(), source));
                EventManagerLog.DebugLog("TREPF.TrapVariableBindings", DLevel.DEBUG, "return(int):" + toReturn.ToString());
                return toReturn;
            }
            else if (retrieved is IPAddress)
            {
                // An IPAddress is returned as its text form, not as a number, which is the String
                // case the method summary on GetFormattedString describes.
                string toReturn = modifyStringByRegex(retrieved.ToString(), source);
                EventManagerLog.DebugLog("TREPF.TrapVariableBindings", DLevel.DEBUG, "return(string):" + toReturn);
                return toReturn;
            }
            else if (retrieved is string)
            {
                string toReturn = modifyStringByRegex(retrieved.ToString(), source);
                EventManagerLog.DebugLog("TREPF.TrapVariableBindings", DLevel.DEBUG, "return(string):" + toReturn);
                return toReturn;
            }
            else
            {
                // Any other value is cast to byte[] and decoded with the caller's encoding. A
                // value of some other type makes the cast throw InvalidCastException, which the
                // per-source catch in GetFormattedString handles.
                string value = enc.GetString((byte[])retrieved);
                string toReturn = modifyStringByRegex(value, source);
                EventManagerLog.DebugLog("TREPF.TrapVariableBindings", DLevel.DEBUG, "return(string):" + toReturn);
                return toReturn;
            }
        }

        /// <summary>
        /// Gets the community string.
        /// </summary>
        /// <param name="args">The trap send arguments.</param>
        /// <param name="source">The source.</param>
        private static string getCommunity(Model.SNMPTrap args, REVendorSpecificDataSourceParameter source)
        {
            // The community string is returned as text after the optional regex.
            string toReturn = modifyStringByRegex(args.Community, source);
            EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "return:" + toReturn.ToString());
            return toReturn;
        }

        /// <summary>
        /// Gets the event id.
        /// </summary>
        /// <param name="eventId">Id of the event.</param>
        /// <param name="source">The source.</param>
        private static string getEventId(string eventId, REVendorSpecificDataSourceParameter source)
        {
            // The event id is handled as a string here, so the regex result is passed on without
            // conversion.
            string toReturn = modifyStringByRegex(eventId, source);
            EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "return:" + toReturn.ToString());
            return toReturn;
        }

        /// <summary>
        /// Gets the name of the event.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="source">The source.</param>
        private static string getEventName(string eventName, REVendorSpecificDataSourceParameter source)
        {
            // The event name goes through the same optional regex as the other string sources.
            string toReturn = modifyStringByRegex(eventName, source);
            EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "return:" + toReturn.ToString());
            return toReturn;
        }

        /// <summary>
        /// Gets the log message.
        /// </summary>
        /// <param name="logMessage">The log message.</param>
        /// <param name="source">The source.</param>
        private static string getLogMessage(string logMessage, REVendorSpecificDataSourceParameter source)
        {
            // The log message is itself a source, so a message can embed a regex-cut part of the
            // existing log text.
            string toReturn = modifyStringByRegex(logMessage, source);
            EventManagerLog.DebugLog("TREPF.TrapEnterprise", DLevel.DEBUG, "return:" + toReturn);
            return toReturn;
        }

        /// <summary>
        /// Gets the IP address.
        /// </summary>
        /// <param name="ipAddress">The IP address.</param>
        /// <param name="source">The source.</param>
        private static string getIpAddress(string ipAddress, REVendorSpecificDataSourceParameter source)
        {
            // The regex is applied to the IP address text given in fData.IpAddress, not to the
            // trap's agent or source address.
            string toReturn = modifyStringByRegex(ipAddress, source);
            EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "return:" + ipAddress);
            return toReturn;
        }

        /// <summary>
        /// Gets the name of the machine.
        /// </summary>
        /// <param name="machineName">Name of the machine.</param>
        /// <param name="source">The source.</param>
        private static string getMachineName(string machineName, REVendorSpecificDataSourceParameter source)
        {
            // The machine name goes through the same optional regex before it is returned.
            string toReturn = modifyStringByRegex(machineName, source);
            EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "return:" + machineName);
            return toReturn;
        }

        /// <summary>
        /// Gets the location.
        /// </summary>
        /// <param name="machine">The machine.</param>
        /// <param name="source">The source.</param>
        private static string getLocation(Model.Machine machine, REVendorSpecificDataSourceParameter source)
        {
            // The location is read from the machine object passed in and narrowed by the optional
            // regex like the other strings.
            string toReturn = modifyStringByRegex(machine.Location, source);
            EventManagerLog.DebugLog("TREPF.TrapGenericTrap", DLevel.DEBUG, "return:" + machine.Location.ToString());
            return toReturn;
        }

        /// <summary>
        /// Narrows str to one part chosen by the source's regex. With no regex, or when the regex
        /// does not match, str comes back unchanged. On a match the first capture group wins if the
        /// pattern has one, otherwise the whole match. For example, "1.3.6.1.4.1.9.9" with regex
        /// "\.(\d+)$" returns "9".
        /// </summary>
        private static string modifyStringByRegex(string str, REVendorSpecificDataSourceParameter source)
        {
            EventManagerLog.DebugLog("TREPF.modifyString", DLevel.DEBUG, "called.");
            // デフォルト
            string toReturn = str;
            // 正規表現が設定されているか
            if (source.Regex != "")
            {
                // 正規表現
                Regex r = new Regex(source.Regex);
                // Only the first match is used. When a regex is set, str must not be null, because
                // Regex.Match throws ArgumentNullException on null input. A new Regex is also
                // built on each call, and an invalid pattern throws ArgumentException.
                Match m = r.Match(toReturn);
                // 処理対象であるかどうか
                if (m.Success)
                {
                    // Groups.Count includes group 0, so a value above 1 means the pattern has at
                    // least one capture group. If that group did not take part in the match, its
                    // Value is empty. For example, "(a)?b" on "b" returns an empty string.
                    toReturn = (m.Groups.Count > 1) ? m.Groups[1].Value : m.Value;
                }
            }
            EventManagerLog.DebugLog("TREPF.modifyString", DLevel.DEBUG, "end. return:" + toReturn);

            return toReturn;
        }
	}
}
