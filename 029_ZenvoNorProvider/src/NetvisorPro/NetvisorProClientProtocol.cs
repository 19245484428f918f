/*
 * Wraps a WBEM-over-HTTP service that manages VLANs, VLAN-to-port binds, load-balancer
 * virtual/real server binds and device inventory. Read operations build WQL strings, send them
 * through ExecuteQuery, and turn each returned CIM instance into a model object by matching
 * property names. Write operations build PARAMVALUE arrays and call InvokeMethod on a controller
 * class. Both overrides turn WBEMException into NetvisorProException, and InvokeMethod also stores
 * the parsed code in NvErrorCode so callers can decide on a retry. Apply and cancel calls are
 * serialized per device IP through a process-wide lock table; afterwards the bind record is
 * re-read and the call throws if its status or message shows failure, read according to
 * NvProVersion.
 */
using System;
using ZenvoNor.WBEM;
using System.Collections.Generic;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Text.RegularExpressions;

using ZenvoNor;
using ZenvoNor.Provider.NetworkProvider;
using System.Net;
using System.Globalization;
using System.Threading;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// Client for one service endpoint. Its instance state is only the version selector and the
    /// last error code, while the per-device locks are static and shared by every instance.
    /// NvProVersion must hold one of the two recognized versions before an apply or cancel call
    /// whose status check finds a bind record, because any other value makes those checks throw
    /// ConnectionException.
    /// </summary>
    public class NetvisorProClientProtocol : WbemHttpClientProtocol
    {
        /// <summary>
        /// Selects how bind messages and statuses are read; it is read and written only through
        /// NvProVersion.
        /// </summary>
        private eNvProVersion nvProVersion;
        /// <summary>
        /// Backing store for NvErrorCode. Only InvokeMethod writes it, when it converts a
        /// WBEMException; successful calls leave it unchanged.
        /// </summary>
        private int nvErrorCode;
        /// <summary>
        /// Guards additions to and lookups in lockObjects. It is static, so every client instance in the
        /// process shares it.
        /// </summary>
        public static object lockObjectsTransaction = new object();
        /// <summary>
        /// Maps a device IP string to the monitor object that serializes apply and cancel calls
        /// against that device. Entries are added on first use and never removed, so the table
        /// grows by one entry for each distinct IP string seen in the process. Keys are compared as
        /// exact strings, so two different spellings of the same address get separate locks.
        /// </summary>
        private static Dictionary<string, object> lockObjects = new Dictionary<string, object>();
        /// <summary>
        /// Returns the table itself to the assembly, not a copy. AddLockObject and getLockObject
        /// take lockObjectsTransaction around every access they make to it.
        /// </summary>
        internal static Dictionary<string, object> LockObjects
        {
            get { return lockObjects; }
        }

        /// <summary>
        /// Makes sure a lock object exists for the IP before getLockObject reads it. The
        /// ContainsKey check means repeated calls for the same IP do nothing. Holding
        /// lockObjectsTransaction stops two threads from both adding the same key, which would make
        /// Dictionary.Add throw. A null IP makes the dictionary throw ArgumentNullException.
        /// </summary>
        private void AddLockObject(string IpAddress)
        {
            lock (lockObjectsTransaction)
            {
                if (!LockObjects.ContainsKey(IpAddress))
                {
                    LockObjects.Add(IpAddress, new Object());
                }
            }
        }

        /// <summary>
        /// Returns the monitor for one device. The indexer throws KeyNotFoundException if
        /// AddLockObject has not run for this IP, so every caller calls AddLockObject first. The
        /// shared lock is released before the caller locks the returned object, so waiting on one
        /// device does not block lookups for other devices.
        /// </summary>
        private object getLockObject(string IpAddress)
        {
            lock (lockObjectsTransaction)
            {
                return LockObjects[IpAddress];
            }
        }

        /// <summary>
        /// Escapes a value for use inside single quotes in WQL. Backslashes are doubled before
        /// quotes are escaped; in the other order, the backslash added in front of a quote would be
        /// doubled as well. For example O'a\b becomes O\'a\\b. Null is returned as null, and string
        /// concatenation then inserts nothing, so the query compares against an empty literal.
        /// </summary>
        private static string escapeWql(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Sets the inherited Timeout from the caller's value. Nothing else is set here, so
        /// NvProVersion starts at the enum's default value.
        /// </summary>
        public NetvisorProClientProtocol(int wbemTimeOut)
        {
            Timeout = wbemTimeOut;
        }

        #region private method

        /// <summary>
        /// Reads a bind record's message text and throws when it reports an error; a normal return
        /// means the message holds no recognized error. The rules depend on NvProVersion. For
        /// NetvisorProV, any non-empty single-line message is an error. For NetvisorPro, only a
        /// command-information block or a trailing negative error code counts. Any other version
        /// value throws ConnectionException, even for an empty message.
        /// </summary>
        private void throwNetvisorProExceptionByBindErrorMessage(string message)
        {
            // Multiline lets ^ match at the start of the Command line inside the larger message.
            // For text containing "Command : set x\nMessage : denied", group 1 captures "set x"
            // and group 2 captures "denied".
            string pattern_commandResult = @"^Command : (.*)\nMessage : (.*)";
            // Matches a negative number at the very end of the text, either in parentheses or
            // after errno=. "failed (-12)" fills group 1 with "-12", and "failed errno=-5" fills
            // group 2 with "-5".
            string pattern_errorCode = @"(?:\((-\d+)\)|errno=(-\d+))$";
            string command = "";
            string message_detail = "";
            string errorCode = "";
            string errorString = "";

            switch (NvProVersion)
            {
                case eNvProVersion.NetvisorProV:
                    // Messages that contain a newline, and empty messages, skip this throw and
                    // reach break.
                    if (message.Length > 0 && message.IndexOf("\n") == -1)
                    {
                        throw new NetvisorProException
                        (
                            NetvisorProErrorType.NetvisorProCommandErr,
                            0,
                            string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorNetvisorPro, message)
                        );
                    }
                    break;

                case eNvProVersion.NetvisorPro:
                    // Both captures are read without checking Success. When the marker text is
                    // present, the Command and Message lines must be present too, or reading
                    // Captures[0] throws ArgumentOutOfRangeException.
                    if (message.IndexOf("Error Command Information") >= 0)
                    {
                        Match matchCommandResult = Regex.Match(message, pattern_commandResult, RegexOptions.Multiline);
                        command = matchCommandResult.Groups[1].Captures[0].Value;
                        message_detail = matchCommandResult.Groups[2].Captures[0].Value;
                        throw new NetvisorProException
                        (
                            NetvisorProErrorType.NetvisorProCommandErr,
                            0,
                            string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorCommand, command, message_detail)
                        );
                    }
                    // Checked only after the command-block case, so a message with both forms is
                    // reported as a command error.
                    if (Regex.IsMatch(message, pattern_errorCode, RegexOptions.Singleline))
                    {
                        Match matchErrorCode = Regex.Match(message, pattern_errorCode, RegexOptions.Singleline);
                        // Only one alternative of the pattern can succeed, so group 2 is read only
                        // when group 1 failed. The minus sign is kept, so "-12" parses to -12.
                        errorCode = (matchErrorCode.Groups[1].Success ? matchErrorCode.Groups[1].Captures[0].Value : matchErrorCode.Groups[2].Captures[0].Value);
                        // Enum.GetName returns null when the number has no named member in
                        // NetvisorProMessageCode, and the formatted text then holds an empty name
                        // in its place.
                        message_detail = System.Enum.GetName(typeof(NetvisorProMessageCode), int.Parse(errorCode));
                        errorString = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorWbem, errorCode, message_detail);
                        throw new NetvisorProException
                        (
                            NetvisorProErrorType.NetvisorProMessageErr,
                            int.Parse(errorCode),
                            string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorNetvisorPro, errorString)
                        );
                    }
                    // Neither pattern matched, so the message is not treated as an error.
                    break;
                // Reached for any version value other than the two handled above.
                default:
                    throw new ConnectionException
                    (
                        string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorSubsystem)
                    );
            }
        }

        /// <summary>
        /// Re-reads the bind records for one VLAN, device and port after an apply or cancel, and
        /// throws if any record shows the operation did not take effect. apply is true after
        /// applyVLANBind and false after cancelVLANBind. An empty result throws nothing, so a
        /// missing record counts as success.
        /// </summary>
        private void throwNetvisorProExceptionByVLANBindCondition(string vlanName,
                                                                  string deviceIp,
                                                                  string portName,
                                                                  bool apply)
        {
            List<VlanBind> vlanBinds = GetVlanBind(vlanName, deviceIp, portName);
            foreach (VlanBind vlanBind in vlanBinds)
            {
                // The message check runs first, so a record whose text reports an error throws a
                // message-based exception even when its status alone would pass.
                throwNetvisorProExceptionByBindErrorMessage(vlanBind.Message);
                // After an apply, a record still INITIAL has not changed; after a cancel, a record
                // still APPLIED has not changed. PROCESSING, ERROR and CANCELING fail in both
                // directions. For example, apply=true with status APPLIED passes, while
                // apply=false with the same status fails.
                if ((apply && vlanBind.Status == (int)VlanBindStatus.INITIAL) ||
                   (!apply && vlanBind.Status == (int)VlanBindStatus.APPLIED) ||
                   (vlanBind.Status == (int)VlanBindStatus.PROCESSING) ||
                   (vlanBind.Status == (int)VlanBindStatus.ERROR) ||
                   (vlanBind.Status == (int)VlanBindStatus.CANCELING))
                {
                    NetvisorProProviderLog.NetMessageLog(NetworkUtility.GetMethodName(), ZenvoNor.DLevel.NORMAL, vlanBind.Message);
                    switch (NvProVersion)
                    {
                        // NetvisorProV throws only when the record carries message text. A failing
                        // status with an empty message is logged, and the loop moves on to the
                        // next record.
                        case eNvProVersion.NetvisorProV:
                            if (vlanBind.Message.Length > 0)
                            {
                                throw new NetvisorProException
                                (
                                    NetvisorProErrorType.NetvisorProCommandErrMsg,
                                    0,
                                    string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorNetvisorPro, vlanBind.Message)
                                );
                            }
                            break;

                        // NetvisorPro throws a generic status error for any failing status,
                        // whatever the message says.
                        case eNvProVersion.NetvisorPro:
                            throw new NetvisorProException
                                (
                                NetvisorProErrorType.Unknown,
                                0,
                                string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorNetvisorPro, ZenvoNor.Provider.Resources.ErrorVlanStatus)
                                );

                        default:
                            throw new ConnectionException
                            (
                                string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorSubsystem)
                            );
                    }
                }
            }
        }

        /// <summary>
        /// Same post-operation check as the VLAN version, for virtual-server/real-server binds,
        /// with statuses compared against VlanBindStatus values. PROCESSING and ERROR are not
        /// failures here. After an apply, only CANCELING or INITIAL fails; after a cancel, only
        /// CANCELING or APPLIED fails.
        /// </summary>
        private void throwNetvisorProExceptionByVSRSBindCondition(string virtualServerName,
                                                                  string virtualServerPort,
                                                                  string realServerName,
                                                                  int realServerPort,
                                                                  bool apply)
        {
            // The query matches on virtual server name and port and on real server name and port.
            // The virtual and real server IPs are not part of the filter.
            List<VsRsBind> vsRsBinds = GetVsRsBind(virtualServerName, virtualServerPort, realServerName, realServerPort);
            foreach (VsRsBind vsRsBine in vsRsBinds)
            {
                throwNetvisorProExceptionByBindErrorMessage(vsRsBine.Message);
                if ((apply && (vsRsBine.Status == (int)VlanBindStatus.CANCELING ||
                                        vsRsBine.Status == (int)VlanBindStatus.INITIAL)) ||
                    (!apply && (vsRsBine.Status == (int)VlanBindStatus.CANCELING ||
                                         vsRsBine.Status == (int)VlanBindStatus.APPLIED)))
                {
                    NetvisorProProviderLog.NetMessageLog(NetworkUtility.GetMethodName(), ZenvoNor.DLevel.NORMAL, vsRsBine.Message);
                    switch (NvProVersion)
                    {
                        // As in the VLAN check, NetvisorProV fails only when message text is
                        // present; otherwise the next record is checked.
                        case eNvProVersion.NetvisorProV:
                            if (vsRsBine.Message.Length > 0)
                            {
                                throw new NetvisorProException
                                (
                                    NetvisorProErrorType.NetvisorProCommandErrMsg,
                                    0,
                                    string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorNetvisorPro, vsRsBine.Message)
                                );
                            }
                            break;

                        case eNvProVersion.NetvisorPro:
                            throw new NetvisorProException
                                (
                                NetvisorProErrorType.Unknown,
                                0,
                                string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorNetvisorPro, ZenvoNor.Provider.Resources.ErrorLoadBalancerStatus)
                                );

                        default:
                            throw new ConnectionException
                           (
                               string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorSubsystem)
                           );
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs a WQL query through the base protocol and rethrows service failures as
        /// NetvisorProException. When the error DESCRIPTION parses as an integer, the result is a
        /// NetvisorProErr carrying that number and its NetvisorProErrorCode name. Otherwise it is a
        /// WbemErr built from the numeric CODE and the raw DESCRIPTION. Unlike InvokeMethod, this
        /// method does not update NvErrorCode.
        /// </summary>
        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public override CIM ExecuteQuery(string wql)
        {
            int errorCode = 0;
            string description = "";

            try
            {
                return base.ExecuteQuery(wql);
            }
            catch (WBEMException ex)
            {
                try
                {
                    // A DESCRIPTION such as "602" takes this path. Text such as "Invalid query"
                    // makes int.Parse throw FormatException and moves control to the catch below.
                    // The NetvisorProException thrown here is not a FormatException, so it passes
                    // straight out.
                    errorCode = int.Parse(ex.ERROR.DESCRIPTION);
                    description = Enum.GetName(typeof(NetvisorProErrorCode), errorCode);
                    throw new NetvisorProException(NetvisorProErrorType.NetvisorProErr, errorCode, description);
                }
                catch (FormatException)
                {
                    // If CODE is not numeric either, this parse throws, and that exception
                    // replaces the one being built.
                    errorCode = int.Parse(ex.ERROR.CODE);
                    description = ex.ERROR.DESCRIPTION;
                    throw new NetvisorProException(NetvisorProErrorType.WbemErr, errorCode, description);
                }
                finally
                {
                    // The finally block runs on both paths and logs whatever code and description
                    // were reached before the throw. On the FormatException path, errorCode is
                    // still 0 if CODE could not be parsed.
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(),
                                                       ZenvoNor.DLevel.NORMAL,
                                                       string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorWbem, errorCode, description));
                }
            }
        }

        /// <summary>
        /// Calls a method through the base protocol, adds call and timing traces, and converts
        /// WBEMException the same way ExecuteQuery does. It also stores the code in NvErrorCode, so
        /// a caller that catches the exception can inspect it. Exceptions of other types pass
        /// through unchanged and leave NvErrorCode as it was.
        /// </summary>
        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public override CIM InvokeMethod(string objectPath, string method, PARAMVALUE[] parameters)
        {
            string description = "";

            try
            {
                // Builds a trace string of NAME=Item pairs joined by commas, for example
                // "vlanName=v1,vlanID=10". "null" is logged when no parameter array is passed.
                string paramstr = "null";
                int index = 0;
                if (parameters != null)
                {
                    string[] list = new string[parameters.Length];
                    foreach (PARAMVALUE pv in parameters)
                    {
                        list[index] = string.Format("{0}={1}",pv.NAME,pv.Item);
                        index++;
                    }
                    paramstr = string.Join(",", list);
                }
                // open and close are left out of tracing, so session setup and teardown produce no
                // start, end or timing lines. method must not be null, because CompareTo is called
                // on it.
                if (method.CompareTo("open") != 0 && method.CompareTo("close") != 0)
                {
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(3),
                                                        DLevel.METHOD,
                                                        string.Format("-----> InvokeMethod Start : Method={0}, {1}", method,paramstr));
                }
                // Elapsed time is measured with wall-clock DateTime.Now, so a clock adjustment
                // during the call shifts the logged duration.
                DateTime startTime = DateTime.Now;
                CIM cim = base.InvokeMethod(objectPath, method, parameters);
                if (method.CompareTo("open") != 0 && method.CompareTo("close") != 0)
                {
                    TimeSpan processTime = (DateTime.Now) - startTime;
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(3),
                                                        DLevel.METHOD,
                                                        string.Format("<----- InvokeMethod End   : Method={0}", method));
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(3),
                                                        DLevel.INOUT,
                                                       string.Format(CultureInfo.CurrentCulture, ">>>>> " + ZenvoNor.Provider.Resources.TraceProcessTime, processTime));
                }
                return cim;
            }
            catch (WBEMException ex)
            {
                NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(),
                                                        ZenvoNor.DLevel.NORMAL,
                                                        ex);
                try
                {
                    // Stored in the property before throwing; CancelVsRsBind reads it to decide
                    // whether to retry.
                    NvErrorCode = int.Parse(ex.ERROR.DESCRIPTION);
                    description = Enum.GetName(typeof(NetvisorProErrorCode), NvErrorCode);
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(),
                                                       ZenvoNor.DLevel.NORMAL,
                                                       string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorWbem, NvErrorCode, description));
                    throw new NetvisorProException(NetvisorProErrorType.NetvisorProErr,
                                                   NvErrorCode,
                                                   string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorWbem, NvErrorCode, description));
                }
                catch (FormatException)
                {
                    // For a non-numeric DESCRIPTION the code comes from the WBEM CODE field
                    // instead. For example, CODE "5" with DESCRIPTION "Invalid class" gives
                    // NvErrorCode 5 and a WbemErr.
                    NvErrorCode = int.Parse(ex.ERROR.CODE);
                    description = ex.ERROR.DESCRIPTION;
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(),
                                                       ZenvoNor.DLevel.NORMAL,
                                                       string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorWbem, NvErrorCode, description));
                    throw new NetvisorProException(NetvisorProErrorType.WbemErr,
                                                   NvErrorCode,
                                                   string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.ErrorWbem, NvErrorCode, description));
                }
            }
        }

        #region Operation of API -controller

        /// <summary>
        /// Calls open on NVP_APIController with no parameters; InvokeMethod does not trace this
        /// method.
        /// </summary>
        public void Open()
        {
            InvokeMethod("NVP_APIController", "open", null);
        }

        /// <summary>
        /// Calls close on the same controller. A failure is converted and rethrown like any other
        /// method call.
        /// </summary>
        public void Close()
        {
            InvokeMethod("NVP_APIController", "close", null);
        }

        #endregion

        #region Operation of API -VLAN Controller

        #region Method

        #region CreateVlan

        /// <summary>
        /// Creates a VLAN. The ID and type are sent as decimal text typed uint16 and uint8, so the
        /// service decides what to do with values outside those ranges. objects is always sent with
        /// a null value.
        /// </summary>
        public void CreateVlan(string vlanName, int vlanId, int vlanType, List<string> typeSettings)
        {
            PARAMVALUE[] parameters = new PARAMVALUE[]{
                new PARAMVALUE("vlanName",PARAMVALUEPARAMTYPE.@string, vlanName),
                new PARAMVALUE("vlanID",PARAMVALUEPARAMTYPE.uint16,vlanId.ToString()),
                new PARAMVALUE("type",PARAMVALUEPARAMTYPE.uint8,vlanType.ToString()),
                new PARAMVALUE("objects",PARAMVALUEPARAMTYPE.@string,null)
            };

            InvokeMethod("NVP_APIVLANController", "createVLAN", parameters);
        }

        #endregion

        #region DeleteVlan

        /// <summary>
        /// Deletes a VLAN by name only, with no device lock and no status check afterwards.
        /// </summary>
        public void DeleteVlan(string vlanName)
        {
            PARAMVALUE[] parameters = new PARAMVALUE[]{
                new PARAMVALUE("vlanName",PARAMVALUEPARAMTYPE.@string, vlanName)
            };

            InvokeMethod("NVP_APIVLANController", "deleteVLAN", parameters);
        }

        #endregion

        #region CreateVlanBind

        /// <summary>
        /// Creates one port bind. The interface is sent as a one-element VALUEARRAY built by
        /// getVlanBindParameter. Unlike apply and cancel, this takes no device lock and checks no
        /// status afterwards.
        /// </summary>
        public void CreateVlanBind(string vlanName, string deviceIp, string portName, bool tagType)
        {
            string[] valueArray = new string[]{
                getVlanBindParameter(deviceIp, portName, tagType)
            };

            PARAMVALUE[] parameters = new PARAMVALUE[]{
                new PARAMVALUE("vlanName",PARAMVALUEPARAMTYPE.@string, vlanName),
                new PARAMVALUE("interfaces",PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(valueArray))
            };

            InvokeMethod("NVP_APIVLANController", "createVLANBind", parameters);
        }

        #endregion

        #region ApplyVlanBind

        /// <summary>
        /// Applies one port bind under the device lock, then checks the stored bind record for that
        /// VLAN, device and port. update is always sent as false.
        /// </summary>
        public void ApplyVlanBind(string vlanName, string deviceIp, string portName, bool tagType)
        {
            string[] valueArray = new string[]{
                getVlanBindParameter(deviceIp, portName, tagType)
            };

            PARAMVALUE[] parameters = new PARAMVALUE[]{
                new PARAMVALUE("vlanName",PARAMVALUEPARAMTYPE.@string, vlanName),
                new PARAMVALUE("interfaces",PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(valueArray)),
                new PARAMVALUE("update",PARAMVALUEPARAMTYPE.boolean,"false")
            };

            // The finally block runs the status check even when applyVLANBind throws. If the check
            // throws, its exception replaces the original one; if the check passes, the original
            // exception continues.
            try
            {
                // The lock object must exist before getLockObject reads it. Holding it around the
                // call serializes apply and cancel calls to the same device across every client
                // instance in the process, while calls to different devices run in parallel.
                AddLockObject(deviceIp);
                lock (getLockObject(deviceIp))
                {
                    InvokeMethod("NVP_APIVLANController", "applyVLANBind", parameters);
                }
            }
            finally
            {
                // With apply = true, a record still INITIAL, or one in PROCESSING, ERROR or
                // CANCELING, counts as a failure.
                throwNetvisorProExceptionByVLANBindCondition(vlanName, deviceIp, portName, true);
            }
        }
        #endregion

        #region CancelVlanBind

        /// <summary>
        /// Cancels a bind under the same device lock as apply. tagType is part of the interface
        /// string that is sent, but not of the query used by the status check.
        /// </summary>
        public void CancelVlanBind(string vlanName, string deviceIp, string portName, bool tagType)
        {
            string[] valueArray = new string[]{
                getVlanBindParameter(deviceIp, portName, tagType)
            };

            PARAMVALUE[] parameters = new PARAMVALUE[]{
                new PARAMVALUE("vlanName",PARAMVALUEPARAMTYPE.@string, vlanName),
                new PARAMVALUE("interfaces",PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(valueArray))
            };

            try
            {
                AddLockObject(deviceIp);
                lock (getLockObject(deviceIp))
                {
                    InvokeMethod("NVP_APIVLANController", "cancelVLANBind", parameters);
                }
            }
            finally
            {
                // With apply = false, a record still APPLIED counts as a failure, along with the
                // transitional and error statuses.
                throwNetvisorProExceptionByVLANBindCondition(vlanName, deviceIp, portName, false);
            }
        }
        #endregion

        #region DeleteVlanBind

        /// <summary>
        /// Removes a bind with no device lock and no status check.
        /// </summary>
        public void DeleteVlanBind(string vlanName, string deviceIP, string portName, bool tagType)
        {
            string[] valueArray = new string[]{
                getVlanBindParameter(deviceIP, portName, tagType)
            };

            PARAMVALUE[] parameters = new PARAMVALUE[]{
                new PARAMVALUE("vlanName",PARAMVALUEPARAMTYPE.@string, vlanName),
                new PARAMVALUE("interfaces",PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(valueArray))
            };

            InvokeMethod("NVP_APIVLANController", "deleteVLANBind", parameters);
        }

        #endregion

        #region getVlanBindParameter

        /// <summary>
        /// Formats the interface descriptor as device IP, port name and tag mode, separated by
        /// commas. For example, deviceIp "d", portName "p" and tagType false give "d,p,Untagged".
        /// Commas inside the inputs are not escaped.
        /// </summary>
        private string getVlanBindParameter(string deviceIp, string portName, bool tagType)
        {
            string vlanBindString = "";
            vlanBindString = deviceIp + "," + portName + ",";
            if (tagType)
            {
                vlanBindString += "Tagged";
            }
            else
            {
                vlanBindString += "Untagged";
            }

            return vlanBindString;
        }

        #endregion

        #endregion

        #endregion

        #region Operation of API -Load Balance Controller

        #region CreateVsRsBind
        /// <summary>
        /// Creates a VS/RS bind in one call. The device is identified by IP only, and deviceGroup
        /// and deviceName are sent as null. virtualServerPort is passed through as text, while
        /// realServerPort, weight and the type fields are converted to decimal strings. No lock is
        /// taken and no status check follows.
        /// </summary>
        public void CreateVsRsBind(string deviceIp,
                                   string virtualServerName, 
                                   string virtualServerIp, 
                                   string virtualServerPort,
                                   string realServerName, 
                                   string realServerIp, 
                                   int realServerPort,
                                   int loadBalanceType, 
                                   int sessionType, 
                                   string cookie, 
                                   int weight, 
                                   int protocol)
        {
            PARAMVALUE[] parameters = new PARAMVALUE[]{
                new PARAMVALUE("deviceGroup",PARAMVALUEPARAMTYPE.@string,null),
                new PARAMVALUE("deviceName",PARAMVALUEPARAMTYPE.@string,null),
                new PARAMVALUE("deviceIPAddress",PARAMVALUEPARAMTYPE.@string,deviceIp),
                new PARAMVALUE("vsName",PARAMVALUEPARAMTYPE.@string,virtualServerName),
                new PARAMVALUE("vsIPAddress",PARAMVALUEPARAMTYPE.@string,virtualServerIp),
                new PARAMVALUE("vsPort",PARAMVALUEPARAMTYPE.uint16,virtualServerPort),
                new PARAMVALUE("vsType",PARAMVALUEPARAMTYPE.uint8,loadBalanceType.ToString()),
                new PARAMVALUE("sessionType",PARAMVALUEPARAMTYPE.uint8,sessionType.ToString()),
                getCookieParameter(sessionType, cookie),
                new PARAMVALUE("rsName",PARAMVALUEPARAMTYPE.@string,realServerName),
                new PARAMVALUE("rsIPAddress",PARAMVALUEPARAMTYPE.@string,realServerIp),
                new PARAMVALUE("rsPort",PARAMVALUEPARAMTYPE.uint16,realServerPort.ToString()),
                new PARAMVALUE("rsWeight",PARAMVALUEPARAMTYPE.uint16,weight.ToString()),
                new PARAMVALUE("protocol",PARAMVALUEPARAMTYPE.uint8,protocol.ToString())
            };
            InvokeMethod("NVP_APILBController", "createVSRSBind", parameters);
        }

        /// <summary>
        /// Always returns a cookie parameter, so the request keeps the same parameter list. Its
        /// value is the given cookie only for the COOKIE session type and null for every other
        /// type, so a cookie passed with another session type is dropped.
        /// </summary>
        private PARAMVALUE getCookieParameter(int sessionType, string cookie)
        {
            PARAMVALUE parameter = null;
            if (sessionType == (int)VIRTUAL_SERVER_SESSION_TYPE.COOKIE)
            {
                parameter = new PARAMVALUE("cookie", PARAMVALUEPARAMTYPE.@string, cookie);
            }
            else
            {
                parameter = new PARAMVALUE("cookie", PARAMVALUEPARAMTYPE.@string, null);
            }
            return parameter;
        }
        #endregion

        #region ApplyVsRsBind
        /// <summary>
        /// Applies a VS/RS bind. deviceIp is not sent to the service; it only selects the device
        /// lock. The virtual and real server IPs are sent, but the status check that follows does
        /// not use them.
        /// </summary>
        public void ApplyVsRsBind(string virtualServerName,
                                  string virtualServerIp,
                                  string virtualServerPort,
                                  string realServerName, 
                                  string realServerIp, 
                                  int realServerPort,
                                  string deviceIp)
        {
            PARAMVALUE[] parameters = new PARAMVALUE[]{
                new PARAMVALUE("vsName",PARAMVALUEPARAMTYPE.@string,virtualServerName),
                new PARAMVALUE("vsIPAddress",PARAMVALUEPARAMTYPE.@string,virtualServerIp),
                new PARAMVALUE("vsPort",PARAMVALUEPARAMTYPE.uint16,virtualServerPort),
                new PARAMVALUE("rsName",PARAMVALUEPARAMTYPE.@string,realServerName),
                new PARAMVALUE("rsIPAddress",PARAMVALUEPARAMTYPE.@string,realServerIp),
                new PARAMVALUE("rsPort",PARAMVALUEPARAMTYPE.uint16,realServerPort.ToString())
            };

            // Same lock-then-check structure as ApplyVlanBind: an exception from the check in
            // finally replaces one from the call.
            try
            {
                AddLockObject(deviceIp);
                lock (getLockObject(deviceIp))
                {
                    InvokeMethod("NVP_APILBController", "applyVSRSBind", parameters);
                }
            }
            finally
            {
                throwNetvisorProExceptionByVSRSBindCondition(virtualServerName, virtualServerPort, realServerName, realServerPort, true);
            }
        }
        #endregion

        #region CancelVsRsBind
        /// <summary>
        /// Cancels a VS/RS bind under the device lock, retries once on specific error codes, and
        /// then checks the bind status.
        /// </summary>
        public void CancelVsRsBind(string virtualServerName, 
                                   string virtualServerIp, 
                                   string virtualServerPort,
                                   string realServerName,
                                   string realServerIp,
                                   int realServerPort,
                                   string deviceIp)
        {
            PARAMVALUE[] parameters = new PARAMVALUE[]{
                new PARAMVALUE("vsName",PARAMVALUEPARAMTYPE.@string,virtualServerName),
                new PARAMVALUE("vsIPAddress",PARAMVALUEPARAMTYPE.@string,virtualServerIp),
                new PARAMVALUE("vsPort",PARAMVALUEPARAMTYPE.uint16,virtualServerPort),
                new PARAMVALUE("rsName",PARAMVALUEPARAMTYPE.@string,realServerName),
                new PARAMVALUE("rsIPAddress",PARAMVALUEPARAMTYPE.@string,realServerIp),
                new PARAMVALUE("rsPort",PARAMVALUEPARAMTYPE.uint16,realServerPort.ToString())
            };

            try
            {
                AddLockObject(deviceIp);
                lock (getLockObject(deviceIp))
                {
                    // The inner try lets the method react to specific error codes while still
                    // holding the device lock, so the retry cannot interleave with another
                    // operation on the same device.
                    try
                    {
                        InvokeMethod("NVP_APILBController", "cancelVSRSBind", parameters);
                    }
                    catch
                    {
                        // NvErrorCode was set when InvokeMethod converted the failed call. Code
                        // 602 under NetvisorProV, or 793 under NetvisorPro, triggers exactly one
                        // more attempt. Any other failure is not rethrown from this catch, and the
                        // result then depends only on the status check in finally. Successful
                        // calls do not reset the property, so a failure that was not a
                        // WBEMException is compared against the code left by the most recent
                        // converted failure on this instance.
                        if (((NvProVersion == ZenvoNor.Provider.NetworkProvider.eNvProVersion.NetvisorProV) && NvErrorCode == 602) ||
                            ((NvProVersion == ZenvoNor.Provider.NetworkProvider.eNvProVersion.NetvisorPro) && NvErrorCode == 793))
                        {
                            // Cancel Retry
                            NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(),
                                                       ZenvoNor.DLevel.FINE,
                                                       string.Format(CultureInfo.CurrentCulture, ZenvoNor.Provider.Resources.RetryCanceling));
                            // An exception from the retry leaves the catch and propagates, after
                            // the status check in finally has run; if that check throws, its
                            // exception replaces this one.
                            InvokeMethod("NVP_APILBController", "cancelVSRSBind", parameters);
                        }
                    }
                }
            }
            finally
            {
                // With apply = false, a record still APPLIED or CANCELING throws.
                throwNetvisorProExceptionByVSRSBindCondition(virtualServerName, virtualServerPort, realServerName, realServerPort, false);
            }
        }
        #endregion

        #region DeleteVsRsBind
        /// <summary>
        /// Deletes a VS/RS bind with no device lock and no status check.
        /// </summary>
        public void DeleteVsRsBind(string virtualServerName, 
                                   string virtualServerIp, 
                                   string virtualServerPort, 
                                   string realServerName, 
                                   string realServerIp, 
                                   int realServerPort)
        {
            PARAMVALUE[] parameters = new PARAMVALUE[]{
                new PARAMVALUE("vsName",PARAMVALUEPARAMTYPE.@string,virtualServerName),
                new PARAMVALUE("vsIPAddress",PARAMVALUEPARAMTYPE.@string,virtualServerIp),
                new PARAMVALUE("vsPort",PARAMVALUEPARAMTYPE.uint16,virtualServerPort),
                new PARAMVALUE("rsName",PARAMVALUEPARAMTYPE.@string,realServerName),
                new PARAMVALUE("rsIPAddress",PARAMVALUEPARAMTYPE.@string, realServerIp),
                new PARAMVALUE("rsPort",PARAMVALUEPARAMTYPE.uint16,realServerPort.ToString())
            };
            // Any failure arrives here already converted by InvokeMethod, with NvErrorCode set for
            // a WBEM error.
            InvokeMethod("NVP_APILBController", "deleteVSRSBind", parameters);
        }
        #endregion

        #region GetVlan
        public List<Vlan> GetVlan()
        {
            // Returns every VLAN the service reports.
            return getVlan("SELECT * FROM NVP_VLAN");
        }

        /// <summary>
        /// GetVlan
        /// </summary>
        public List<Vlan> GetVlan(string vlanName, int vlanId, int vlanType)
        {
            // All three values are compared as quoted text. For example, name "v'1", id 10 and
            // type 2 give name = 'v\'1' AND id = '10' AND type = '2'.
            return getVlan("SELECT * FROM NVP_VLAN WHERE name = '" + escapeWql(vlanName) + "' AND id = '" + vlanId + "' AND type = '" + vlanType + "'");
        }

        public List<Vlan> GetVlan(string vlanName)
        {
            // Filters by name only; a null name becomes an empty literal.
            return getVlan("SELECT * FROM NVP_VLAN WHERE name = '" + escapeWql(vlanName) + "'");
        }

        /// <summary>
        /// The shared shape of every reader in this class. Each item of the instance-method return
        /// value is either a plain instance or an object with a path whose instance is unwrapped,
        /// and other item types are skipped. A null item array yields an empty list. A failure
        /// while converting any single instance ends the whole read with that exception.
        /// </summary>
        private List<Vlan> getVlan(string wql)
        {
            List<Vlan> vlans = new List<Vlan>();

            CIM cim = ExecuteQuery(wql);
            Object[] objs = cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.IRETURNVALUE.Items;
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is INSTANCE)
                    {
                        vlans.Add(convertVlan((INSTANCE)objs[i]));
                    }
                    else if (objs[i] is VALUEOBJECTWITHPATH)
                    {
                        INSTANCE instance = ((VALUEOBJECTWITHPATH)objs[i])._Instance;
                        vlans.Add(convertVlan(instance));
                    }
                }
            }

            return vlans;
        }

        /// <summary>
        /// Builds a Vlan from property name/value pairs. At least three properties are required and
        /// their order does not matter. An unrecognized name throws ConnectionException. A repeated
        /// name keeps its last value, so with duplicates a required name can be missing and keep
        /// its default of "" or 0. id and type must be decimal text, or int.Parse throws.
        /// </summary>
        private Vlan convertVlan(INSTANCE instance)
        {
            Object[] objs = instance.Items;

            string name = "";
            int id = 0;
            int type = 0;

            if (objs.Length < 3)
            {
                throw new ConnectionException("number of fields of VLAN is different. : " + objs.Length);
            }
            // Every item is cast to PROPERTY, so an item of any other type throws
            // InvalidCastException.
            for (int i = 0; i < objs.Length; i++)
            {
                switch (((PROPERTY)objs[i]).NAME)
                {
                    case "name":
                        name = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "id":
                        id = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "type":
                        type = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    default:
                        throw new ConnectionException("unknown field exists in VLAN. : " + ((PROPERTY)objs[i]).NAME);
                }
            }

            return new Vlan(name, id, type);
        }
        #endregion

        #region GetVlanBind
        /// <summary>
        /// GetVlanBind
        /// </summary>
        public List<VlanBind> GetVlanBind()
        {
            // Returns every VLAN bind.
            return getVlanBind("SELECT * FROM NVP_VLANBind");
        }

        /// <summary>
        /// GetVlanBind
        /// </summary>
        public List<VlanBind> GetVlanBind(string vlanName)
        {
            // Returns all binds of one VLAN across all devices and ports.
            return getVlanBind("SELECT * FROM NVP_VLANBind WHERE vlanName = '" + escapeWql(vlanName) + "'");
        }

        /// <summary>
        /// GetVlanBind
        /// </summary>
        public List<VlanBind> GetVlanBind(IPAddress deviceIp)
        {
            // The textual form from IPAddress.ToString is inserted without escaping; deviceIp must
            // not be null.
            return getVlanBind("SELECT * FROM NVP_VLANBind WHERE ipaddress = '" + deviceIp.ToString() + "'");
        }

        /// <summary>
        /// GetVlanBind
        /// </summary>
        public List<VlanBind> GetVlanBind(string vlanName, IPAddress deviceIp)
        {
            // Narrows to one VLAN on one device; the IP is inserted unescaped, as above.
            return getVlanBind("SELECT * FROM NVP_VLANBind WHERE vlanName = '" + escapeWql(vlanName) + "' AND ipaddress = '" + deviceIp.ToString() + "'");
        }

        /// <summary>
        /// GetVlanBind
        /// </summary>
        public List<VlanBind> GetVlanBind(IPAddress deviceIp, string portName)
        {
            // Matches one port on one device across all VLANs.
            return getVlanBind("SELECT * FROM NVP_VLANBind WHERE  ipaddress = '"
                                + deviceIp.ToString() + "' AND interfaceName = '" + escapeWql(portName) + "'");
        }

        /// <summary>
        /// GetVlanBind
        /// </summary>
        public List<VlanBind> GetVlanBind(IPAddress deviceIp, string portName, bool status)
        {
            string wql = "";
            wql = "SELECT * FROM NVP_VLANBind WHERE  ipaddress = '"
                   + deviceIp.ToString() + "' AND interfaceName = '" + escapeWql(portName) + "'";
            // true selects binds that are applied or being processed; false selects binds that are
            // initial or in error. Statuses are compared as the decimal text of the enum values.
            if (status)
            {
                wql += " AND (status = '" + ((int)VlanBindStatus.APPLIED).ToString()
                    + "' Or status = '" + ((int)VlanBindStatus.PROCESSING).ToString() + "')";
            }
            else
            {
                wql += " AND (status = '" + ((int)VlanBindStatus.INITIAL).ToString()
                    + "' Or status = '" + ((int)VlanBindStatus.ERROR).ToString() + "')";
            }
            return getVlanBind(wql);
        }

        /// <summary>
        /// GetVlanBind
        /// </summary>
        public List<VlanBind> GetVlanBind(string vlanName, string deviceIp, string portName)
        {
            // The overload used by the VLAN status check after apply and cancel. deviceIp is a
            // string here and is escaped like the other values.
            return getVlanBind("SELECT * FROM NVP_VLANBind WHERE vlanName = '" + escapeWql(vlanName) + "' AND ipaddress = '"
                                + escapeWql(deviceIp) + "' AND interfaceName = '" + escapeWql(portName) + "'");
        }

        /// <summary>
        /// GetVlanBind
        /// </summary>
        public List<VlanBind> GetVlanBind(string vlanName, string deviceIp, string portName, string tagType)
        {
            // Matches the tag column against the given text, its lower-case form and its
            // upper-case form. For example, "Tagged" matches 'Tagged', 'tagged' or 'TAGGED', but
            // not 'tAgged'. tagType must not be null, because ToLower is called on it, and both
            // case conversions use the current culture.
            return getVlanBind("SELECT * FROM NVP_VLANBind WHERE vlanName = '" + escapeWql(vlanName) + "' AND ipaddress = '"
                                + escapeWql(deviceIp) + "' AND interfaceName = '" + escapeWql(portName) + "' AND (Tag = '" + escapeWql(tagType) + "' Or Tag = '"
                                + escapeWql(tagType.ToLower()) + "' Or Tag = '" + escapeWql(tagType.ToUpper()) + "')");
        }

        /// <summary>
        /// Same unwrapping as getVlan; a null item array yields an empty list.
        /// </summary>
        private List<VlanBind> getVlanBind(string wql)
        {
            List<VlanBind> vlanBinds = new List<VlanBind>();

            CIM cim = ExecuteQuery(wql);
            Object[] objs = cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.IRETURNVALUE.Items;
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is INSTANCE)
                    {
                        vlanBinds.Add(convertVlanBind((INSTANCE)objs[i]));
                    }
                    else if (objs[i] is VALUEOBJECTWITHPATH)
                    {
                        INSTANCE instance = ((VALUEOBJECTWITHPATH)objs[i])._Instance;
                        vlanBinds.Add(convertVlanBind(instance));
                    }
                }
            }

            return vlanBinds;
        }

        /// <summary>
        /// Needs at least six properties. tag goes through bool.Parse, which accepts "true" or
        /// "false" in any case and throws on anything else. A null message stays "", so the Length
        /// checks in the status helpers never see null; other null text values are stored as null.
        /// </summary>
        private VlanBind convertVlanBind(INSTANCE instance)
        {
            Object[] objs = instance.Items;

            string vlanName = "";
            string portName = "";
            string deviceIp = "";
            bool tagType = false;
            int vlanStatus = 0;
            string message = "";

            if (objs.Length < 6)
            {
                throw new ConnectionException("number of fields of VLANBind is different. : " + objs.Length);
            }
            for (int i = 0; i < objs.Length; i++)
            {
                switch (((PROPERTY)objs[i]).NAME)
                {
                    case "vlanName":
                        vlanName = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "interfaceName":
                        portName = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "ipaddress":
                        deviceIp = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "tag":
                        tagType = bool.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "status":
                        vlanStatus = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "message":
                        if (((PROPERTY)objs[i]).VALUE != null)
                        {
                            message = ((PROPERTY)objs[i]).VALUE;
                        }
                        break;
                    default:
                        throw new ConnectionException("unknown field exists in VLANBind. : " + ((PROPERTY)objs[i]).NAME);
                }
            }

            return new VlanBind(vlanName, portName, deviceIp, tagType, vlanStatus, message);
        }
        #endregion

        #region GetVirtualServer
        /// <summary>
        /// 
        /// SELECT * FROM NVP_VirtualServer
        /// 
        ///+--------------+----------------+-------+------------+---------------------+
        ///| name         | ipaddress      | type  | deviceName | deviceGroupName     |
        ///+--------------+----------------+-------+------------+---------------------+
        ///| virtualServer| "192.168.0.1"  | "2"   | "l-dev01"  | "groupName"         |
        ///+--------------+----------------+-------+------------+---------------------+
        ///
        /// </summary>
        public List<VirtualServer> GetVirtualServer()
        {
            // Returns every virtual server.
            return getVirtualServer("SELECT * FROM NVP_VirtualServer");
        }

        /// <summary>
        ///+----------------------+
        ///| Parameter of wql     |
        ///+----------------------+
        ///| deviceName = '%s'    |
        ///+----------------------+
        /// </summary>
        public List<VirtualServer> GetVirtualServer(string device)
        {
            // Filters by the device the virtual server sits on.
            return getVirtualServer("SELECT * FROM NVP_VirtualServer WHERE deviceName = '" + escapeWql(device) + "'");
        }

        /// <summary>
        ///+----------------------+
        ///| Parameter of wql     |
        ///+----------------------+
        ///| ipaddress = '%s'     |
        ///+----------------------+
        /// </summary>
        public List<VirtualServer> GetVirtualServer(IPAddress ip)
        {
            // Filters by the virtual server's own IP, inserted unescaped; ip must not be null.
            return getVirtualServer("SELECT * FROM NVP_VirtualServer WHERE ipaddress = '" + ip.ToString() + "'");
        }

        /// <summary>
        /// Same unwrapping as the other readers; an empty response gives an empty list.
        /// </summary>
        private List<VirtualServer> getVirtualServer(string wql)
        {
            List<VirtualServer> virtualServers = new List<VirtualServer>();

            CIM cim = ExecuteQuery(wql);
            Object[] objs = cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.IRETURNVALUE.Items;
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is INSTANCE)
                    {
                        virtualServers.Add(convertVirtualServer((INSTANCE)objs[i]));
                    }
                    else if (objs[i] is VALUEOBJECTWITHPATH)
                    {
                        INSTANCE instance = ((VALUEOBJECTWITHPATH)objs[i])._Instance;
                        virtualServers.Add(convertVirtualServer(instance));
                    }
                }
            }

            return virtualServers;
        }

        /// <summary>
        /// At least five properties are required. A null deviceName or deviceGroupName keeps "",
        /// while a null name or ipaddress is stored as null. type must be decimal text.
        /// </summary>
        private VirtualServer convertVirtualServer(INSTANCE instance)
        {
            Object[] objs = instance.Items;

            string name = "";
            string ipaddress = "";
            int type = 0;
            string deviceName = "";
            string deviceGroupName = "";

            if (objs.Length < 5)
            {
                throw new ConnectionException("number of fields of VirtualServer is different. : " + objs.Length);
            }
            for (int i = 0; i < objs.Length; i++)
            {
                switch (((PROPERTY)objs[i]).NAME)
                {
                    case "name":
                        name = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "ipaddress":
                        ipaddress = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "type":
                        type = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "deviceName":
                        if (((PROPERTY)objs[i]).VALUE == null)
                        {
                            break;
                        }
                        deviceName = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "deviceGroupName":
                        if (((PROPERTY)objs[i]).VALUE == null)
                        {
                            break;
                        }
                        deviceGroupName = ((PROPERTY)objs[i]).VALUE;
                        break;
                    default:
                        throw new ConnectionException("unknown field exists in VirtualServer. : " + ((PROPERTY)objs[i]).NAME);
                }
            }

            return new VirtualServer(name, ipaddress, type, deviceName, deviceGroupName);
        }
        #endregion

        #region GetVirtualServerPort
        /// <summary>
        /// 
        /// SELECT * FROM NVP_VirtualServerPort
        /// 
        ///+--------+--------+-------------+------------+-------------+
        ///| name   | port   | sessionType | cookie     | protocol    |
        ///+--------+--------+-------------+------------+-------------+
        ///| "80"   | "2"    | "0"         | "cookie"   | "1"         |
        ///+--------+--------+-------------+------------+-------------+
        ///
        /// </summary>
        public List<VirtualServerPort> GetVirtualServerPort()
        {
            // Returns every virtual server port.
            return getVirtualServerPort("SELECT * FROM NVP_VirtualServerPort");
        }

        /// <summary>
        ///+----------------------+
        ///| Parameter of wql     |
        ///+----------------------+
        ///| name = '%s'          |
        ///+----------------------+
        /// </summary>
        public List<VirtualServerPort> GetVirtualServerPort(string virtualServer)
        {
            // The name compared here is the virtual server name, as in the table above.
            return getVirtualServerPort("SELECT * FROM NVP_VirtualServerPort WHERE name = '" + escapeWql(virtualServer) + "'");
        }

        /// <summary>
        /// Same unwrapping pattern as the other readers.
        /// </summary>
        private List<VirtualServerPort> getVirtualServerPort(string wql)
        {
            List<VirtualServerPort> virtualServerPorts = new List<VirtualServerPort>();

            CIM cim = ExecuteQuery(wql);
            Object[] objs = cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.IRETURNVALUE.Items;
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is INSTANCE)
                    {
                        virtualServerPorts.Add(convertVirtualServerPort((INSTANCE)objs[i]));
                    }
                    else if (objs[i] is VALUEOBJECTWITHPATH)
                    {
                        INSTANCE instance = ((VALUEOBJECTWITHPATH)objs[i])._Instance;
                        virtualServerPorts.Add(convertVirtualServerPort(instance));
                    }
                }
            }

            return virtualServerPorts;
        }

        /// <summary>
        /// At least five properties are required. A null cookie keeps "". port, sessionType and
        /// protocol must be decimal text.
        /// </summary>
        private VirtualServerPort convertVirtualServerPort(INSTANCE instance)
        {
            Object[] objs = instance.Items;

            string name = "";
            int port = 0;
            int sessionType = 0;
            string cookie = "";
            int protocol = 0;

            if (objs.Length < 5)
            {
                throw new ConnectionException("number of fields of VirtualServerPort is different. : " + objs.Length);
            }
            for (int i = 0; i < objs.Length; i++)
            {
                switch (((PROPERTY)objs[i]).NAME)
                {
                    case "name":
                        name = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "port":
                        port = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "sessionType":
                        sessionType = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "cookie":
                        if (((PROPERTY)objs[i]).VALUE == null)
                        {
                            break;
                        }
                        cookie = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "protocol":
                        protocol = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    default:
                        throw new ConnectionException("unknown field exists in VirtualServerPort. : " + ((PROPERTY)objs[i]).NAME);
                }
            }

            return new VirtualServerPort(name, port, sessionType, cookie, protocol);
        }
        #endregion

        #region GetRealServer
        /// <summary>
        /// 
        /// SELECT * FROM NVP_RealServer
        /// 
        ///+--------+--------------+--------+
        ///| name   | ipaddress    | weight |
        ///+--------+--------------+--------+
        ///| "80"   | "192.168.0.1"| "1"    |
        ///+--------+--------------+--------+
        ///
        /// </summary>
        public List<RealServer> GetRealServer()
        {
            // Returns every real server.
            return getRealServer("SELECT * FROM NVP_RealServer");
        }

        /// <summary>
        ///+----------------------+
        ///| Parameter of wql     |
        ///+----------------------+
        ///| name = '%s'          |
        ///+----------------------+
        /// </summary>
        public List<RealServer> GetRealServer(string name)
        {
            // Filters by real server name.
            return getRealServer("SELECT * FROM NVP_RealServer WHERE name = '" + escapeWql(name) + "'");
        }

        /// <summary>
        ///+----------------------+
        ///| Parameter of wql     |
        ///+----------------------+
        ///| ipaddress = '%s'     |
        ///+----------------------+
        /// </summary>
        public List<RealServer> GetRealServer(IPAddress rsIpAddress)
        {
            // Filters by exact IP text; the address is inserted unescaped and must not be null.
            return getRealServer("SELECT * FROM NVP_RealServer WHERE ipaddress = '" + rsIpAddress.ToString() + "'");
        }

        /// <summary>
        /// GetRealServers
        /// </summary>
        public List<RealServer> GetRealServers(IPAddress rsIpAddress, IPAddress netMask)
        {
            byte[] Bytes = rsIpAddress.GetAddressBytes();
            byte[] netBytes = netMask.GetAddressBytes();
            List<RealServer> realserver = new List<RealServer>();

            // One unfiltered query; the subnet test below runs locally on every returned row.
            List<RealServer> lislRealserver = getRealServer("SELECT * FROM NVP_RealServer");
            byte[] listBytes;

            foreach (RealServer rs in lislRealserver)
            {
                listBytes = rs.IpAddress.GetAddressBytes();
                if ((Bytes[0] & netBytes[0]) == (listBytes[0] & netBytes[0]) &&
                    (Bytes[1] & netBytes[1]) == (listBytes[1] & netBytes[1]) &&
                    (Bytes[2] & netBytes[2]) == (listBytes[2] & netBytes[2]) &&
                    (Bytes[3] & netBytes[3]) == (listBytes[3] & netBytes[3]))
                {
                    realserver.Add(rs);
                }
            }

            return realserver;
        }

        /// <summary>
        /// Public form of the shared reader. Callers may pass any WQL, and it is sent as given.
        /// </summary>
        public List<RealServer> getRealServer(string wql)
        {
            List<RealServer> realServer = new List<RealServer>();

            CIM cim = ExecuteQuery(wql);
            Object[] objs = cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.IRETURNVALUE.Items;
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is INSTANCE)
                    {
                        realServer.Add(convertRealServer((INSTANCE)objs[i]));
                    }
                    else if (objs[i] is VALUEOBJECTWITHPATH)
                    {
                        INSTANCE instance = ((VALUEOBJECTWITHPATH)objs[i])._Instance;
                        realServer.Add(convertRealServer(instance));
                    }
                }
            }

            return realServer;
        }

        /// <summary>
        /// At least three properties are required; weight must be decimal text.
        /// </summary>
        private RealServer convertRealServer(INSTANCE instance)
        {
            Object[] objs = instance.Items;

            string name = "";
            string ipaddress = "";
            int weight = 0;

            if (objs.Length < 3)
            {
                throw new ConnectionException("number of fields of RealServer is different. : " + objs.Length);
            }
            for (int i = 0; i < objs.Length; i++)
            {
                switch (((PROPERTY)objs[i]).NAME)
                {
                    case "name":
                        name = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "ipaddress":
                        ipaddress = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "weight":
                        weight = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    default:
                        throw new ConnectionException("unknown field exists in RealServer. : " + ((PROPERTY)objs[i]).NAME);
                }
            }

            return new RealServer(name, ipaddress, weight);
        }
        #endregion

        #region GetRealServerPort
        /// <summary>
        /// 
        /// SELECT * FROM NVP_RealServerPort
        /// 
        ///+--------+--------+
        ///| name   | port   |
        ///+--------+--------+
        ///| "80"   | "80"   |
        ///+--------+--------+
        ///
        /// </summary>
        public List<RealServerPort> GetRealServerPort()
        {
            // Returns every real server port.
            return getRealServerPort("SELECT * FROM NVP_RealServerPort");
        }

        /// <summary>
        ///+----------------------+
        ///| Parameter of wql     |
        ///+----------------------+
        ///| name  = '%s' And     |
        ///| port  = '%s'         |
        ///+----------------------+
        /// </summary>
        public List<RealServerPort> GetRealServerPort(string rsName, int rsPort)
        {
            // rsPort is compared as quoted decimal text, for example port = '80'.
            return getRealServerPort("SELECT * FROM NVP_RealServerPort WHERE name = '" + escapeWql(rsName) + "' AND port = '" + rsPort + "'");
        }

        /// <summary>
        /// Public form of the shared reader, with the same unwrapping rules.
        /// </summary>
        public List<RealServerPort> getRealServerPort(string wql)
        {
            List<RealServerPort> realServerPorts = new List<RealServerPort>();

            CIM cim = ExecuteQuery(wql);
            Object[] objs = cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.IRETURNVALUE.Items;
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is INSTANCE)
                    {
                        realServerPorts.Add(convertRealServerPort((INSTANCE)objs[i]));
                    }
                    else if (objs[i] is VALUEOBJECTWITHPATH)
                    {
                        INSTANCE instance = ((VALUEOBJECTWITHPATH)objs[i])._Instance;
                        realServerPorts.Add(convertRealServerPort(instance));
                    }
                }
            }

            return realServerPorts;
        }

        /// <summary>
        /// At least two properties are required; port must be decimal text.
        /// </summary>
        private RealServerPort convertRealServerPort(INSTANCE instance)
        {
            Object[] objs = instance.Items;

            string name = "";
            int port = 0;

            if (objs.Length < 2)
            {
                throw new ConnectionException("number of fields of RealServerPort is different. : " + objs.Length);
            }
            for (int i = 0; i < objs.Length; i++)
            {
                switch (((PROPERTY)objs[i]).NAME)
                {
                    case "name":
                        name = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "port":
                        port = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    default:
                        throw new ConnectionException("unknown field exists in RealServerPort. : " + ((PROPERTY)objs[i]).NAME);
                }
            }

            return new RealServerPort(name, port);
        }
        #endregion

        #region GetVsRsBind
        /// <summary>
        /// サーバとサーバ負荷分散機のVS/RSバインド情報取得
        /// SELECT * FROM NVP_VSRSBind
        /// +--------------+--------+-----------+--------+--------+--------+
        /// | vsName       | vsPort | rsName    | rsPort | status | message|
        /// +--------------+--------+-----------+--------+--------+--------+
        /// | "VirtualServer1" | 80 | "server1" | 80     | 2      | NULL   |
        /// +--------------+--------+-----------+--------+--------+--------+
        /// </summary>
        public List<VsRsBind> GetVsRsBind()
        {
            // Returns every VS/RS bind.
            return getVsRsBind("SELECT * FROM NVP_VSRSBind");
        }

        /// <summary>
        /// サーバとサーバ負荷分散機のVS/RSバインド情報取得
        /// SELECT * FROM NVP_VSRSBind WHERE vsName = '%s' AND vsPort = '%s'
        /// +----------+----------+
        /// | vsName   | vsPort   |
        /// +----------+----------+
        /// | vsName   | vsPort   |
        /// +----------+----------+
        /// </summary>
        public List<VsRsBind> GetVsRsBind(string vsName, string vsPort)
        {
            // Both values are escaped strings; vsPort is compared as text.
            return getVsRsBind("SELECT * FROM NVP_VSRSBind WHERE vsName = '" + escapeWql(vsName) + "' AND vsPort = '" + escapeWql(vsPort) + "'");
        }

        /// <summary>
        /// サーバとサーバ負荷分散機のVS/RSバインド情報取得
        /// SELECT * FROM NVP_VSRSBind WHERE vsName = '%s' AND vsPort = '%s' AND rsName = '%s' AND rsPort ='%s'
        /// +----------+----------+----------+----------+
        /// | vsName   | vsPort   | rsName   | rsPort   |
        /// +----------+----------+----------+----------+
        /// | vsName   | vsPort   | rsName   | rsPort   |
        /// +----------+----------+----------+----------+
        /// </summary>
        public List<VsRsBind> GetVsRsBind(string vsName, string vsPort, string rsName, int rsPort)
        {
            // The overload used by the VS/RS status check after apply and cancel; rsPort is
            // inserted as decimal text.
            return getVsRsBind("SELECT * FROM NVP_VSRSBind WHERE vsName = '" + escapeWql(vsName) + "' AND vsPort = '" + escapeWql(vsPort)
                               + "'AND rsName = '" + escapeWql(rsName) + "' AND rsPort ='" + rsPort + "'");
        }

        /// <summary>
        /// Finds binds for one virtual server name and port and one real-server port whose real
        /// server lies in the given subnet. The binds are filtered by name and ports on the service
        /// side, then matched by real-server name against GetRealServers. A bind is added once for
        /// every real server with that name, so duplicate names in the subnet give duplicate
        /// entries. Two queries are issued.
        /// </summary>
        public List<VsRsBind> GetVsRsBinds(string vsName, string vsPort, IPAddress rsIpAddress, IPAddress netMask, int rsPort)
        {
            List<VsRsBind> vsrsbinds = new List<VsRsBind>();

            List<VsRsBind> lislVsRs = getVsRsBind("SELECT * FROM NVP_VSRSBind"
                                                  + " WHERE vsName = '" + escapeWql(vsName) + "'"
                                                  + " AND vsPort = '" + escapeWql(vsPort) + "'"
                                                  + " AND rsPort = '" + rsPort + "'");

            List<RealServer> lislRealserver = GetRealServers(rsIpAddress, netMask);

            foreach (VsRsBind vsrs in lislVsRs)
            {
                foreach (RealServer rs in lislRealserver)
                {
                    // Names are compared with ordinal string equality, so a difference in case
                    // means no match.
                    if (vsrs.RsName == rs.Name)
                    {
                        vsrsbinds.Add(vsrs);
                    }
                }
            }

            return vsrsbinds;
        }

        /// <summary>
        /// Same unwrapping as the other readers.
        /// </summary>
        private List<VsRsBind> getVsRsBind(string wql)
        {
            List<VsRsBind> vsRsBinds = new List<VsRsBind>();

            CIM cim = ExecuteQuery(wql);
            Object[] objs = cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.IRETURNVALUE.Items;
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is INSTANCE)
                    {
                        vsRsBinds.Add(convertVsRsBind((INSTANCE)objs[i]));
                    }
                    else if (objs[i] is VALUEOBJECTWITHPATH)
                    {
                        INSTANCE instance = ((VALUEOBJECTWITHPATH)objs[i])._Instance;
                        vsRsBinds.Add(convertVsRsBind(instance));
                    }
                }
            }

            return vsRsBinds;
        }

        /// <summary>
        /// At least six properties are required. vsPort and rsPort are parsed to int, even though
        /// the queries compare them as text. A null message stays "".
        /// </summary>
        private VsRsBind convertVsRsBind(INSTANCE instance)
        {
            Object[] objs = instance.Items;

            string vsName = "";
            int vsPort = 0;
            string rsName = "";
            int rsPort = 0;
            int status = 0;
            string message = "";

            if (objs.Length < 6)
            {
                throw new ConnectionException("number of fields of VSRSBind is different. : " + objs.Length);
            }
            for (int i = 0; i < objs.Length; i++)
            {
                switch (((PROPERTY)objs[i]).NAME)
                {
                    case "vsName":
                        vsName = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "vsPort":
                        vsPort = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "rsName":
                        rsName = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "rsPort":
                        rsPort = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "status":
                        status = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "message":
                        if (((PROPERTY)objs[i]).VALUE != null)
                        {
                            message = ((PROPERTY)objs[i]).VALUE;
                        }
                        break;
                    default:
                        throw new ConnectionException("unknown field exists. : " + ((PROPERTY)objs[i]).NAME);
                }
            }

            return new VsRsBind(vsName, vsPort, rsName, rsPort, status, message);
        }
        #endregion

        #region GetComputerSystem
        /// <summary>
        /// 
        /// SELECT * FROM NVP_ComputerSystem
        /// 
        ///+----------------+----------------+--------+------------+------------+--------------+-------------+--------------+
        ///| name           | ipaddress      | osType | osVersion  | vlanSupport| aclSupport   | lbSupport   | ruleSupport  |
        ///+----------------+----------------+--------+------------+--------------+-------------+-------------+------------+
        ///| "l-dev01"      | "192.168.0.1"  | "2"    | "version"  | "true"     | "true"       | "true"      | "true"     |
        ///+----------------+----------------+--------+------------+------------+--------------+-------------+--------------+
        ///
        /// </summary>
        public List<ComputerSystem> GetComputerSystem()
        {
            // Returns every managed device.
            return getComputerSystem("SELECT * FROM NVP_ComputerSystem");
        }

        /// <summary>
        ///+--------------------------------+
        ///| Parameter of wql               |
        ///+--------------------------------+
        ///| name = '%s' AND ipaddress = '%s'|
        ///+--------------------------------+
        /// </summary>
        public List<ComputerSystem> GetComputerSystem(string name, string ipAddress)
        {
            // Both name and IP must match; both are escaped.
            return getComputerSystem("SELECT * FROM NVP_ComputerSystem WHERE name = '" + escapeWql(name) + "' AND ipaddress = '" + escapeWql(ipAddress) + "'");
        }

        public List<ComputerSystem> GetSwitch()
        {
            // Devices whose vlanSupport flag is the text 'true'.
            return getComputerSystem("SELECT * FROM NVP_ComputerSystem WHERE vlanSupport = 'true'");
        }

        public List<ComputerSystem> GetLoadBalancer()
        {
            // Devices whose lbSupport flag is the text 'true'.
            return getComputerSystem("SELECT * FROM NVP_ComputerSystem WHERE lbSupport = 'true'");
        }

        /// <summary>
        /// Same unwrapping as the other readers.
        /// </summary>
        private List<ComputerSystem> getComputerSystem(string wql)
        {
            List<ComputerSystem> computerSystems = new List<ComputerSystem>();

            CIM cim = ExecuteQuery(wql);
            Object[] objs = cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.IRETURNVALUE.Items;
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is INSTANCE)
                    {
                        computerSystems.Add(convertComputerSystem((INSTANCE)objs[i]));
                    }
                    else if (objs[i] is VALUEOBJECTWITHPATH)
                    {
                        INSTANCE instance = ((VALUEOBJECTWITHPATH)objs[i])._Instance;
                        computerSystems.Add(convertComputerSystem(instance));
                    }
                }
            }

            return computerSystems;
        }

        /// <summary>
        /// At least eight properties are required. The four support flags must be "true" or "false"
        /// text in any case, or bool.Parse throws, and osType must be decimal text.
        /// </summary>
        private ComputerSystem convertComputerSystem(INSTANCE instance)
        {
            Object[] objs = instance.Items;

            string name = "";
            string ipaddress = "";
            int osType = 0;
            string osVersion = "";
            bool vlanSupport = false;
            bool aclSupport = false;
            bool lbSupport = false;
            bool ruleSupport = false;

            if (objs.Length < 8)
            {
                throw new ConnectionException("number of fields of ComputerSystem is different. : " + objs.Length);
            }
            for (int i = 0; i < objs.Length; i++)
            {
                switch (((PROPERTY)objs[i]).NAME)
                {
                    case "name":
                        name = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "ipaddress":
                        ipaddress = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "osType":
                        osType = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "osVersion":
                        osVersion = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "vlanSupport":
                        vlanSupport = bool.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "aclSupport":
                        aclSupport = bool.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "lbSupport":
                        lbSupport = bool.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "ruleSupport":
                        ruleSupport = bool.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    default:
                        throw new ConnectionException("unknown field exists in ComputerSystem. : " + ((PROPERTY)objs[i]).NAME);
                }
            }
            return new ComputerSystem(name, ipaddress, osType, osVersion, vlanSupport, aclSupport, lbSupport, ruleSupport);
        }
        #endregion

        #region GetLANEndPoint
        /// <summary>
        /// 
        /// SELECT * FROM NVP_LANEndPoint WHERE ifType = '1'
        /// 
        ///+-----------+--------------+-------+
        ///| name      | sysName      | ifType|
        ///+-----------+--------------+-------+
        ///| "Lan01  " | "l-dev01"    | "1"   |
        ///+-----------+--------------+-------+
        /// 
        /// </summary>
        public List<LANEndPoint> GetLANEndPoint()
        {
            // Both overloads keep only endpoints whose ifType is '1'.
            return getLANEndPoint("SELECT * FROM NVP_LANEndPoint WHERE ifType = '1'");
        }

        /// <summary>
        ///+------------------------------------+
        ///| Parameter of wql                   |
        ///+------------------------------------+
        ///| ifType = '1' AND sysName = '%s'    |
        ///+------------------------------------+
        /// </summary>
        public List<LANEndPoint> GetLANEndPoint(string deviceName)
        {
            // Adds a device-name filter on top of the ifType condition.
            return getLANEndPoint("SELECT * FROM NVP_LANEndPoint WHERE ifType = '1' AND sysName = '" + escapeWql(deviceName) + "'");
        }

        /// <summary>
        /// Same unwrapping as the other readers.
        /// </summary>
        private List<LANEndPoint> getLANEndPoint(string wql)
        {
            List<LANEndPoint> lANEndPoints = new List<LANEndPoint>();

            CIM cim = ExecuteQuery(wql);
            Object[] objs = cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.IRETURNVALUE.Items;
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is INSTANCE)
                    {
                        lANEndPoints.Add(convertLANEndPoint((INSTANCE)objs[i]));
                    }
                    else if (objs[i] is VALUEOBJECTWITHPATH)
                    {
                        INSTANCE instance = ((VALUEOBJECTWITHPATH)objs[i])._Instance;
                        lANEndPoints.Add(convertLANEndPoint(instance));
                    }
                }
            }

            return lANEndPoints;
        }

        /// <summary>
        /// At least three properties are required; ifType must be decimal text.
        /// </summary>
        private LANEndPoint convertLANEndPoint(INSTANCE instance)
        {
            Object[] objs = instance.Items;

            string name = "";
            string sysName = "";
            int ifType = 0;

            if (objs.Length < 3)
            {
                throw new ConnectionException("number of fields of LANEndPoint is different. : " + objs.Length);
            }
            for (int i = 0; i < objs.Length; i++)
            {
                switch (((PROPERTY)objs[i]).NAME)
                {
                    case "name":
                        name = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "sysName":
                        sysName = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "ifType":
                        ifType = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    default:
                        throw new ConnectionException("unknown field exists in LANEndPoint. : " + ((PROPERTY)objs[i]).NAME);
                }
            }

            return new LANEndPoint(name, sysName, ifType);
        }
        #endregion

        #region GetAPIVersion
        /// <summary>
        /// API バージョン情報取得
        /// SELECT * FROM NVP_APIVersion
        ///+-------------+-----------------+-------------+----------------+-------------+
        ///| productName | abbreviationName| majorVersion| minorVersion 	 | buildNumber |
        ///+-------------+-----------------+-------------+----------------+-------------+
        ///| "productname»| "abbreviationName»| "1"          |	"0"            |	"0"         |
        ///+-------------+-----------------+-------------+----------------+-------------+
        /// </summary>
        public List<APIVersion> GetAPIVersion()
        {
            // Runs a fixed query and uses the same unwrapping inline as the other readers.
            List<APIVersion> apiversions = new List<APIVersion>();

            CIM cim = ExecuteQuery("SELECT * FROM NVP_APIVersion");
            Object[] objs = cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.IRETURNVALUE.Items;
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is INSTANCE)
                    {
                        apiversions.Add(convertAPIVersion((INSTANCE)objs[i]));
                    }
                    else if (objs[i] is VALUEOBJECTWITHPATH)
                    {
                        INSTANCE instance = ((VALUEOBJECTWITHPATH)objs[i])._Instance;
                        apiversions.Add(convertAPIVersion(instance));
                    }
                }
            }

            return apiversions;
        }

        private APIVersion convertAPIVersion(INSTANCE instance)
        {
            Object[] objs = instance.Items;

            string productName = "";
            string abbreviationName = "";
            int majorVersion = 0;
            int minorVersion = 0;
            int buildNumber = 0;

            // Requires exactly five properties, while the other converters require a minimum. A
            // repeated known name therefore fails here, even though it would pass the count check
            // elsewhere.
            if (objs.Length != 5)
            {
                throw new ConnectionException("number of fields of APIVersion is different. : " + objs.Length);
            }
            for (int i = 0; i < objs.Length; i++)
            {
                switch (((PROPERTY)objs[i]).NAME)
                {
                    case "productName":
                        productName = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "abbreviationName":
                        abbreviationName = ((PROPERTY)objs[i]).VALUE;
                        break;
                    case "majorVersion":
                        majorVersion = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "minorVersion":
                        minorVersion = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    case "buildNumber":
                        buildNumber = int.Parse(((PROPERTY)objs[i]).VALUE);
                        break;
                    default:
                        throw new ConnectionException("unknown field exists in APIVersion. : " + ((PROPERTY)objs[i]).NAME);
                }
            }

            return new APIVersion(productName, abbreviationName, majorVersion, minorVersion, buildNumber);
        }
        #endregion

        #region GetVlanVersion
        /// <summary>
        /// VLANバージョン取得
        /// <example>str = api.getVlanVersion();</example>
        /// </summary>
        public string GetVlanVersion()
        {
            // Calls getVLANVersion and returns the string carried by the second item of the method
            // response when that item is a PARAMVALUE, otherwise null. The item array must be
            // non-null; an empty or one-item response returns null.
            string getVersion = null;

            // InvokeMethod
            CIM cim = null;
            // Goes through the InvokeMethod override, so a WBEM error surfaces as
            // NetvisorProException and sets NvErrorCode.
            cim = InvokeMethod("NVP_Version", "getVLANVersion", null);

            // 結果解析
            Object[] objs = cim.MESSAGE.SIMPLERSP.METHODRESPONSE.Items;
            if (objs.Length > 1 && objs[1] is PARAMVALUE)
            {
                PARAMVALUE Result = (PARAMVALUE)objs[1];
                // Cast to string, so an Item of another type throws InvalidCastException.
                getVersion = (string)Result.Item;
            }

            return getVersion;
        }
        #endregion
        #endregion

        #region NvProVersion
        /// <summary>
        /// Chooses the branch used to read bind messages and statuses. Only the status helpers and
        /// CancelVsRsBind read it, so queries and the other method calls behave the same for any
        /// value.
        /// </summary>
        public eNvProVersion NvProVersion
        {
            set { nvProVersion = value; }
            get { return nvProVersion; }
        }
        #endregion

        #region nvErrorCode
        /// <summary>
        /// Holds the code from the last WBEMException that InvokeMethod converted. ExecuteQuery
        /// does not set it, and successful calls do not clear it.
        /// </summary>
        public int NvErrorCode
        {
            set { nvErrorCode = value; }
            get { return nvErrorCode; }
        }
        #endregion
    }
}
