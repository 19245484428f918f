/*
 * Receives SNMP traps through the native SNMP API wrapped by SnmpAPI and hands each one to the
 * handlers set on the single TrapWrapper instance. The constructor makes sure only one instance
 * exists and builds a table that maps SNMPv2 generic trap OIDs to SNMPv1 generic numbers. Start
 * opens the library and a session, registers CallBack for every trap, and starts a thread that
 * waits for the SNMPTRAP service to stop. For each message, CallBack has GetTrapEx and
 * createVarBindList read the sender, community and varbinds, derive v1-style generic, specific,
 * enterprise and timestamp values, and dispatch the result to the PET handler or the general trap
 * handler. Stop aborts the watcher thread and then closes the session and the library, and the smi
 * structs at the end hold the native data and free it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Snmp.dll wrapper class.<para/>
    /// The application must have only one wrapper.<para/>
    /// After calling start(), MachineEventManager receives trap 
    /// and invokes the trapHandler and the petHandler respectively.
    /// </summary>
    public class TrapWrapper
    {
        /// <summary>
        /// trapServiceWatcher matches this against ServiceController.ServiceName; if no installed
        /// service has this name, the watcher returns at once and stops of the service are never
        /// reported.
        /// </summary>
        private const string SNMP_TRAP_SERVICE_NAME = "SNMPTRAP"; // Windowsのトラップサービス名
        /// <summary>
        /// CallBack compares the derived enterprise string to this value exactly, and a match
        /// selects PetEventArgs and the PET handler instead of the general trap handler.
        /// </summary>
        public const string TRAP_ENTERPRISE_PET = "1.3.6.1.4.1.3183.1.1"; // PET固定値
        /// <summary>
        /// The first value under this OID becomes timeStamp in GetTrapEx, and it must unbox as
        /// uint.
        /// </summary>
        public const string SYSUPTIME_0 = "1.3.6.1.2.1.1.3.0"; // SNMPv2拡張OID
        /// <summary>
        /// Its first value is the trap OID, from which GetTrapEx derives genericTrap, specificTrap
        /// and, when needed, the enterprise.
        /// </summary>
        public const string SNMPTRAPOID_0 = "1.3.6.1.6.3.1.1.4.1.0"; // SNMPv2拡張OID
        /// <summary>
        /// When this varbind is present, its value becomes the enterprise, and the three header
        /// OIDs are removed from variableBindings.
        /// </summary>
        public const string SNMPTRAPENTERPRISE_0 = "1.3.6.1.6.3.1.1.4.3.0"; // SNMPv2拡張OID

        /// <summary>
        /// Filled in the constructor with six entries that map the standard SNMPv2 notification
        /// OIDs to v1 generic-trap numbers 0 to 5, and read in GetTrapEx. Any trap OID not in this
        /// table is treated as enterprise-specific with generic number 6.
        /// </summary>
        Dictionary<string,int> GenericTrapDic;
        private PETHandler petHandler;
        private SNMPTrapHandler snmpTrapHandler;
        /// <summary>
        /// Held in a field so the delegate handed to SnmpCreateSession stays reachable by the
        /// garbage collector while native code may still call it.
        /// </summary>
        private SnmpAPI.SnmpCallback SnmpCB;
        /// <summary>
        /// Stays zero until SnmpCreateSession succeeds, and both Start's cleanup path and Stop skip
        /// SnmpClose while it is zero.
        /// </summary>
        private IntPtr session = IntPtr.Zero;
        private TrapErrorHandler trapErrorHandler;

        /// <summary>
        /// Created only after registration succeeds in Start, and aborted by Stop. If Start failed
        /// or was never called, this is null, and Stop's catch swallows the resulting exception.
        /// </summary>
        private Thread serviceWatcher;

        /// <summary>
        /// PET受信時のイベントをセットする
        /// </summary>
        public PETHandler PETHandler
        {
            set
            {
                // CallBack reads this for every PET trap; while it is null, PET traps are only
                // written to the debug log.
                this.petHandler = value;
            }
        }

        /// <summary>
        /// TRAP受信時のイベントをセットする
        /// </summary>
        public SNMPTrapHandler SNMPTrapHandler
        {
            set
            {
                // CallBack reads this for every trap that is not a PET trap; while it is null,
                // those traps are only written to the debug log.
                this.snmpTrapHandler = value;
            }
        }

        /// <summary>
        /// エラーハンドラをセットする
        /// </summary>
        public TrapErrorHandler TrapErrorHandler
        {
            set
            {
                // The watcher thread invokes this once, with SNMPTrapServiceStop and null, after
                // the SNMPTRAP service reaches Stopped.
                this.trapErrorHandler = value;
            }
        }

        public TrapWrapper()
        {
            // The static list is both the registry and the lock, so two threads constructing at
            // the same time cannot both see it empty. The static initializer on myInstance runs
            // before any constructor, so the list is never null here.
            lock (TrapWrapper.myInstance) //myInstanceは自分自身を格納しているので、myInstanceのプロパティを取得している間にインスタンスを作るのは無理
            {
                // No code in this class removes an entry from myInstance, so once one TrapWrapper
                // exists, every later construction throws, even after Stop.
                if (TrapWrapper.myInstance.Count > 0)
                {
                    throw new InvalidOperationException("Tried to make another instance. TrapWrapper class is singleton.");
                }

                // The keys are SNMPv2 notification OIDs that differ only in the last arc. For
                // example, an OID ending in .5.3 maps to generic trap 2, and GetTrapEx then sets
                // specificTrap to 0.
                this.GenericTrapDic = new Dictionary<string, int>();
                this.GenericTrapDic["1.3.6.1.6.3.1.1.5.1"] = 0;
                this.GenericTrapDic["1.3.6.1.6.3.1.1.5.2"] = 1;
                this.GenericTrapDic["1.3.6.1.6.3.1.1.5.3"] = 2;
                this.GenericTrapDic["1.3.6.1.6.3.1.1.5.4"] = 3;
                this.GenericTrapDic["1.3.6.1.6.3.1.1.5.5"] = 4;
                this.GenericTrapDic["1.3.6.1.6.3.1.1.5.6"] = 5;
                // The instance is registered only after its table is built, and still inside the
                // lock, so a failed construction never blocks later ones.
                TrapWrapper.myInstance.Add(this);
            }
        }

        /// <summary>
        /// SNMPTrap受信開始
        /// </summary>
        /// <returns>成功時:true</returns>
        public bool Start()
        {
            try
            {
                EventManagerLog.DebugLog("TrapWrapper.Start", DLevel.TRACE, "TrapWrapper.Start() called." + Environment.NewLine);

                // The version values returned by SnmpStartupEx are not used after the call.
                int major;
                int minor;
                int build;
                int rev;
                int env;

                // The library must start before any other SnmpAPI call. If it fails, the catch
                // block still calls SnmpCleanupEx and skips SnmpClose, because session is still
                // zero.
                SNMPAPI_STATUS status = SnmpAPI.SnmpStartupEx(out major, out minor, out build, out rev, out env);
                if (status != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    throw newSnmpApiException("SnmpStartupEx", IntPtr.Zero);
                }

                // UDPデータはuntranslatedで受信する
                if (SnmpAPI.SnmpSetTranslateMode(SNMPAPI_TRANSLATE.SNMPAPI_UNTRANSLATED_V2)
                    != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    throw newSnmpApiException("SnmpSetTranslateMode", IntPtr.Zero);
                }

                // 再送信OFF
                if (SnmpAPI.SnmpSetRetransmitMode(SNMPAPI_RETRANSMIT.SNMPAPI_OFF)
                    != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    throw newSnmpApiException("SnmpSetRetransmitMode", IntPtr.Zero);
                }

                // A delegate bound to this instance, so the native layer calls CallBack on this
                // object.
                this.SnmpCB = new SnmpAPI.SnmpCallback(this.CallBack);

                // With no window handle and a callback supplied, notifications arrive through
                // CallBack rather than as window messages.
                this.session = SnmpAPI.SnmpCreateSession(IntPtr.Zero, 0, this.SnmpCB, IntPtr.Zero);
                if (this.session == IntPtr.Zero)
                {
                    throw newSnmpApiException("SnmpCreateSession", IntPtr.Zero);
                }

                // Null entities, context and notification filter with SNMPAPI_ON register the
                // session for traps from any source, to any destination, in any context and of any
                // type.
                status = SnmpAPI.SnmpRegister(
                      this.session
                    , IntPtr.Zero
                    , IntPtr.Zero
                    , IntPtr.Zero
                    , IntPtr.Zero
                    , SNMPAPI_REGISTER.SNMPAPI_ON);
                if (status != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    // The session handle is passed so the error text comes from SnmpGetLastError
                    // for this session.
                    throw newSnmpApiException("SnmpRegister", this.session);
                }

                // The watcher starts only after every step above has succeeded, so a failed Start
                // leaves no thread running.
                this.serviceWatcher = new Thread(new ThreadStart(this.trapServiceWatcher));
                this.serviceWatcher.Start();
                EventManagerLog.DebugLog("TrapWrapper.Start", DLevel.TRACE, "Start watching service." + Environment.NewLine);
            }
            catch (Exception e)
            {
                // Every failure above lands here, and what follows undoes in reverse order
                // whatever part of the startup succeeded.
                EventManagerLog.DebugLog("TrapWrapper.Start", DLevel.FATAL, "Can not start receiving trap" + Environment.NewLine);
                EventManagerLog.ExceptionLog("TrapWrapper.Start", DLevel.FATAL, e);
                try
                {
                    // An operation log entry is written only when at least one kind of reception
                    // is enabled.
                    if (MachineEventManager.IsEnableReceivingPet || MachineEventManager.IsEnableReceivingSnmpTrap)
                    {
                        // SNMPログサービス起動・停止エラーの操作ログ
                        EventHistoryProviderIdType f = 0;
                        // Flags are combined with OR; with both kinds enabled, f becomes SnmpTrap
                        // | Pet.
                        if (MachineEventManager.IsEnableReceivingSnmpTrap)
                        {
                            f = f | EventHistoryProviderIdType.SnmpTrap;
                        }
                        if (MachineEventManager.IsEnableReceivingPet)
                        {
                            f = f | EventHistoryProviderIdType.Pet;
                        }
                        EventManagerLog.OperationLog(
                            EventManagerLog.makeTrapModelForOperationLog(),
                            SNMPTrapReceiver.Resource.DisableReceivingTrap,
                            f);
                    }
                }
                catch
                {
                    //スルーする
                }

                // session is zero when the failure came before SnmpCreateSession succeeded, and
                // then SnmpClose is skipped.
                if (this.session != IntPtr.Zero && SnmpAPI.SnmpClose(this.session) != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    EventManagerLog.DebugLog("TrapWrapper.Start", DLevel.FATAL, makeSnmpApiErrorString("SnmpClose", IntPtr.Zero));
                }

                // Called in every failure case, including when SnmpStartupEx itself failed, and a
                // failure here is only logged before returning false.
                if (SnmpAPI.SnmpCleanupEx() != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    EventManagerLog.DebugLog("TrapWrapper.Start", DLevel.FATAL, makeSnmpApiErrorString("SnmpCleanupEx", IntPtr.Zero));
                }

                return false;
            }

            EventManagerLog.DebugLog("TrapWrapper.Start", DLevel.TRACE, "Start receiving trap " + Environment.NewLine);
            return true;
        }

        /// <summary>
        /// SNMPTrap受信終了
        /// </summary>
        public void Stop()
        {
            EventManagerLog.DebugLog("TrapWrapper.Stop", DLevel.TRACE, "TrapWrapper.Stop() called.");
            try{
                // Abort raises ThreadAbortException in trapServiceWatcher, which cancels the abort
                // and returns. Any exception here, for example when the thread was never created,
                // is ignored so the SNMP cleanup still runs.
                this.serviceWatcher.Abort();
            }catch(Exception){
                //スルー
            }

            // The session is closed before the library is cleaned up, and a failure of either call
            // is only logged.
            if (this.session != IntPtr.Zero && SnmpAPI.SnmpClose(this.session) != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
            {
                EventManagerLog.DebugLog("TrapWrapper.Stop", DLevel.FATAL, makeSnmpApiErrorString("SnmpClose", IntPtr.Zero));
            }

            if (SnmpAPI.SnmpCleanupEx() != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
            {
                EventManagerLog.DebugLog("TrapWrapper.Stop", DLevel.FATAL, makeSnmpApiErrorString("SnmpCleanupEx", IntPtr.Zero));
            }
        }

        /// <summary>
        /// Matches SnmpAPI.SnmpCallback, and the native layer calls it for each notification on the
        /// session. It always returns SNMPAPI_SUCCESS, and every exception is caught and logged so
        /// that none goes back into native code.
        /// </summary>
        public SNMPAPI_STATUS CallBack(
              IntPtr hSession
            , IntPtr hWnd
            , uint hMsg
            , IntPtr wParam
            , IntPtr lParam
            , IntPtr lpClientData)
        {
            try
            {
                string enterprise = null;
                string agentAddress = null;
                string sourceAddress = null;
                int genericTrap = 0;
                int specificTrap = 0;
                string community = null;
                uint timeStamp = 0;
                Dictionary<string, List<object>> variableBindings = new Dictionary<string, List<object>>();
                List<KeyValuePair<string, object>> vbIndexList = new List<KeyValuePair<string, object>>();
                // GetTrapEx fills all of these through ref parameters, or it throws before the
                // event arguments are built.
                this.GetTrapEx(
                    hSession,
                    ref enterprise,
                    ref agentAddress,
                    ref sourceAddress,
                    ref genericTrap,
                    ref specificTrap,
                    ref community,
                    ref timeStamp,
                    ref variableBindings,
                    ref vbIndexList);


                EventManagerLog.DebugLog("TrapWrapper.CallBack", DLevel.TRACE, "Received MachineEvent." + Environment.NewLine);
                TrapEventArgs args = null;
                // The choice between PET and general trap rests only on an exact match of the
                // enterprise string with TRAP_ENTERPRISE_PET.
                if (enterprise.ToString() == TrapWrapper.TRAP_ENTERPRISE_PET)
                {
                    args = new PetEventArgs();
                }
                else
                {
                    args = new TrapEventArgs();
                }
                // SetValue receives both the OID-keyed dictionary and the ordered list, so
                // consumers can look up values by OID or by position.
                args.SetValue(enterprise, agentAddress, sourceAddress, genericTrap, specificTrap, community, timeStamp, variableBindings, vbIndexList);
                EventManagerLog.DebugLog("TrapWrapper.CallBack", DLevel.TRACE, args.ToString() + Environment.NewLine);

                // The handlers run on the thread that called CallBack; an exception from a handler
                // is caught and logged as a warning below.
                if (args is PetEventArgs)
                {
                    if (this.petHandler != null) { this.petHandler((PetEventArgs)args); }
                }
                else
                {
                    if (this.snmpTrapHandler != null) { this.snmpTrapHandler(args); }
                }
            }
            catch (NotSupportedException ne)
            {
                //サポートＯＤしたものは無視
                EventManagerLog.ExceptionLog("TrapWrapper.CallBack", DLevel.TRACE, ne);
            }
            catch (Exception e)
            {
                // Other failures are logged as warnings, for example a missing snmpTrapOID.0
                // varbind or a native call error.
                EventManagerLog.ExceptionLog("TrapWrapper.CallBack", DLevel.WARNING, e);
            }
            // Success is returned even when handling failed, because the trap has already been
            // read from the session.
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        /// <summary>
        /// Steps in order: receive the message, read the sender address, read the community, read
        /// the PDU header, build the varbinds, then derive the trap fields. The finally block frees
        /// every native handle and the address buffer, even when a later step throws.
        /// </summary>
        private void GetTrapEx(IntPtr hSession, ref string enterprise, ref string agentAddress,
        ref string sourceAddress, ref int genericTrap, ref int specificTrap, ref string community, ref uint timeStamp,
        ref Dictionary<string, List<object>> variableBindings, ref List<KeyValuePair<string, object>> vbIndexList)
        {
            IntPtr srcEntity;   /* RFC 1747                                       */
            IntPtr dstEntity;   /* Instaed of HSNMP_ENTITY, use IntPtr            */
            IntPtr context;     /* RFC 1447                                       */
            IntPtr pdu;         /*                                                */
            IntPtr vblist = IntPtr.Zero;      /* RFC 1445                                       */
            /***********************************************************************
             *  Receive  messages                                                  *
             ***********************************************************************/
            SNMPAPI_STATUS status = SnmpAPI.SnmpRecvMsg(
                          hSession
                        , out srcEntity
                        , out dstEntity
                        , out context
                        , out pdu);
            // A failed receive throws before the try block, so the finally block does not run with
            // unassigned handles.
            if (status != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
            {
                throw newSnmpApiException("SnmpRecvMsg", hSession);
            }
            // Starts as zero so the finally block frees the buffer only if it was allocated.
            IntPtr bufHgAddr = IntPtr.Zero;
            try
            {
                // UdpAddrLen (1408 bytes) is the buffer size given to SnmpEntityToStr.
                bufHgAddr = Marshal.AllocHGlobal(UdpAddrLen);
                status = SnmpAPI.SnmpEntityToStr(
                   srcEntity,         /* HSNMP_ENTITY, located on source machine RFC 1747 */
                   UdpAddrLen,         /* length of buffer containing ASCII string     */
                   bufHgAddr);
                // A return of zero means failure, and the session's last error goes into the
                // exception text.
                if (status == 0)    /* This function returns byte count, not THE STATUS */
                {
                    throw newSnmpApiException("SnmpEntityToStr", hSession);
                }

                // Both outputs get the same string, the transport address of the entity that sent
                // the message.
                agentAddress = sourceAddress = Marshal.PtrToStringAnsi(bufHgAddr);


                /**********************************************************************************
                     *   Receives the character string (OID) of the sending community from  the packet. *
                     *   The buffer length is within 255 bytes.                                         *
                     ***********************************************************************************/

                /* SnmpContextToStr(SNMPAPI_CONTEXT ctx  RFC 1447         IN  */
                /*             SNMP_OCTETS* pOctets) RFC 1440         OUT OPTIONAL  */
                smiOCTETS smiOctets = new smiOCTETS();
                // The native call fills smiOctets with its own buffer, and the string is then read
                // with the explicit length, not up to a terminator.
                status = SnmpAPI.SnmpContextToStr(
                              context            /* SNMPAPI_CONTEXT              */
                            , ref smiOctets);	/* SNMP_OCTETS*                 */
                if (status == 0)    /* This function returns byte count, not THE STATUS */
                {
                    throw newSnmpApiException("SnmpContextToStr", hSession);
                }
                community = Marshal.PtrToStringAnsi(smiOctets.ptr,
                    Convert.ToInt32(smiOctets.len));

                /* Free ptr member of the SNMP_OCTETS structure. */
                if (smiOctets.UnmanagedMemFree() != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    // After the community has been copied into a managed string, a failed free is
                    // only logged and the trap is still processed.
                    EventManagerLog.DebugLog("TW.GetTrapEx", DLevel.ERROR, makeSnmpApiErrorString("octs.UnmanagedMemFree", hSession));
                }

                /**********************************************************************************
                 *  Gets the TRAP header information from the received packet                     *
                 ***********************************************************************************/
                int pduType;
                int requestId;
                int errorCode;
                int errorIndex;
                // Only pduType and vblist are used afterwards. vblist is assigned here, so the
                // finally block frees it only once this call has set it.
                status = SnmpAPI.SnmpGetPduData(
                      pdu             /* SNMPAPI_PDU                              */
                    , out pduType     /* int*, Type of the PDU                    */
                    , out requestId   /* int*, Request ID                         */
                    , out errorCode   /* int*, Error status                       */
                    , out errorIndex  /* int*, Error index                        */
                    , out vblist);    /* HSNMP_VBL, Variable bind list RFC 1445   */
                if (status != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    throw newSnmpApiException("SnmpGetPduData", hSession);
                }
                // Only SNMPv2 trap PDUs are accepted; any other type throws NotSupportedException,
                // which CallBack logs at TRACE level.
                if (pduType != SnmpAPI.SNMP_PDU_V2TRAP)
                {
                    throw new NotSupportedException("PDU type is not TRAP");
                }

                /**********************************************************************************
                 *  Get Varbind informations                                                      *
                 ***********************************************************************************/
                variableBindings = createVarBindList(hSession, vblist, ref vbIndexList);

                //TRAPの種類によって、generic,specificを同じ値で設定する
                string trapOid = variableBindings[TrapWrapper.SNMPTRAPOID_0][0].ToString();
                // snmpTrapOID.0 must be present, or the indexer throws KeyNotFoundException. A
                // standard OID such as one ending in .5.3 gives generic 2 and specific 0.
                if (this.GenericTrapDic.ContainsKey(trapOid))
                {
                    genericTrap = this.GenericTrapDic[trapOid];
                    specificTrap = 0;
                }
                else
                {
                    // Enterprise-specific traps take the last arc of the trap OID as the specific
                    // number, masked to its low 24 bits. For example, a last arc of 7 gives 7, and
                    // 16777221 (0x1000005) gives 5.
                    genericTrap = 6;
                    string[] tmpArray = trapOid.Split('.');
                    specificTrap = (int)(0x00FFFFFFL & long.Parse(tmpArray[tmpArray.Length - 1]));
                }

                //sysUpTime を timeStampに代入(Entryerがプロパティとして持っている)
                timeStamp = (uint)variableBindings[TrapWrapper.SYSUPTIME_0][0];

                //エンタープライズを取得し、OIDから消す
                //SNMPv2拡張OIDを含んでいたらエンタープライズを削除
                if (variableBindings.ContainsKey(TrapWrapper.SNMPTRAPENTERPRISE_0))
                {
                    // The timeStamp cast above needs sysUpTime.0 to hold a uint (TimeTicks
                    // produces uNumber); any other value type throws InvalidCastException. When
                    // snmpTrapEnterprise.0 exists, the three header OIDs are removed from
                    // variableBindings only, and vbIndexList still holds them.
                    enterprise = variableBindings[TrapWrapper.SNMPTRAPENTERPRISE_0][0].ToString();
                    variableBindings.Remove(TrapWrapper.SYSUPTIME_0);
                    variableBindings.Remove(TrapWrapper.SNMPTRAPOID_0);
                    variableBindings.Remove(TrapWrapper.SNMPTRAPENTERPRISE_0);
                }
                //拡張OIDを含んでなかったら、enterpriseはtrapOidから取得
                else
                {
                    string[] tmpArray = trapOid.Split('.');
                    // String.Join's fourth argument is a count, so tail is the number of leading
                    // arcs that are kept.
                    int tail = tmpArray[tmpArray.Length - 2].Equals("0") ? (tmpArray.Length-2) : (tmpArray.Length-1);
                    enterprise = String.Join(".", tmpArray, 0, tail);
                }

            }
            finally
            {
                // Each failed free is only logged, so every later free in this block still runs.
                if (SnmpAPI.SnmpFreeEntity(srcEntity) != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    EventManagerLog.DebugLog("TW.GetTrapEx", DLevel.ERROR, makeSnmpApiErrorString("SnmpFreeEntity(srcEntity)", hSession));
                }

                if (SnmpAPI.SnmpFreeEntity(dstEntity) != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    EventManagerLog.DebugLog("TW.GetTrapEx", DLevel.ERROR, makeSnmpApiErrorString("SnmpFreeEntity(dstEntity)", hSession));
                }

                if (SnmpAPI.SnmpFreeContext(context) != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    EventManagerLog.DebugLog("TW.GetTrapEx", DLevel.ERROR, makeSnmpApiErrorString("SnmpFreeContext(context)", hSession));
                }

                if (SnmpAPI.SnmpFreePdu(pdu) != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    EventManagerLog.DebugLog("TW.GetTrapEx", DLevel.ERROR, makeSnmpApiErrorString("SnmpFreePdu(pdu)", hSession));
                }

                // vblist stays zero when SnmpGetPduData was never reached or did not set it, and
                // then it is not freed.
                if (vblist != IntPtr.Zero && SnmpAPI.SnmpFreeVbl(vblist) != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                {
                    EventManagerLog.DebugLog("TW.GetTrapEx", DLevel.ERROR, makeSnmpApiErrorString("SnmpFreeVbl(vblist)", hSession));
                }


                if (bufHgAddr != IntPtr.Zero)
                {
                    // The address buffer is freed last, whether or not SnmpEntityToStr succeeded.
                    Marshal.FreeHGlobal(bufHgAddr);
                }
            }
        }

        /// <summary>
        /// The singleton registry and the lock object used by the constructor; at most one entry is
        /// ever added.
        /// </summary>
        static List<TrapWrapper> myInstance = new List<TrapWrapper>();

        /// <summary>
        /// Runs on its own thread, finds the SNMPTRAP service, and blocks until it reaches Stopped.
        /// It then writes the operation log, calls the error handler once and ends; it never
        /// watches again or restarts anything.
        /// </summary>
        private void trapServiceWatcher()
        {
            EventManagerLog.DebugLog("TrapWrapper.trapServiceWatcher",DLevel.TRACE, "TrapWrapper.trapServiceWatcher() called." + Environment.NewLine);
            try
            {
                try
                {

                    ServiceController targetService = null;
                    // A linear search over all installed services, ending at the first exact name
                    // match.
                    ServiceController[] allServices = ServiceController.GetServices();
                    foreach (ServiceController service in allServices)
                    {
                        if (service.ServiceName == SNMP_TRAP_SERVICE_NAME)
                        {
                            targetService = service;
                            break;
                        }
                    }
                    if (targetService == null)
                    {
                        EventManagerLog.DebugLog("TrapWrapper.trapServiceWatcher", DLevel.TRACE, "SNMP Trap Service not found." + Environment.NewLine);
                        return;
                    }

                    // Waits with no timeout. If the service is already stopped, this returns at
                    // once and the stop is reported right after Start.
                    targetService.WaitForStatus(ServiceControllerStatus.Stopped);

                    // Uses the same flag logic as Start's failure path: each enabled kind of
                    // reception adds its flag to j.
                    if (MachineEventManager.IsEnableReceivingSnmpTrap || MachineEventManager.IsEnableReceivingPet)
                    {
                        // SNMPログサービス停止検知の操作ログ
                        EventHistoryProviderIdType j = 0;
                        if (MachineEventManager.IsEnableReceivingSnmpTrap)
                        {
                            j = j | EventHistoryProviderIdType.SnmpTrap;
                        }
                        if (MachineEventManager.IsEnableReceivingPet)
                        {
                            j = j | EventHistoryProviderIdType.Pet;
                        }
                        EventManagerLog.OperationLog(
                            EventManagerLog.makeTrapModelForOperationLog(),
                            SNMPTrapReceiver.Resource.StopSnmpTrapService,
                            j);
                    }

                    // The handler runs on this watcher thread, not on the thread that called
                    // Start.
                    if (this.trapErrorHandler != null)
                    {
                        this.trapErrorHandler(TrapWrapperErrorType.SNMPTrapServiceStop, null);
                    }
                }
                catch (Exception e)
                {
                    // Abort 以外で止まった場合
                    if (e is ThreadAbortException)
                    {
                        Thread.ResetAbort();
                        return;
                    }

                    // Any other failure, such as an error from the service query, is logged as a
                    // warning and ends the watcher without calling the error handler.
                    EventManagerLog.ExceptionLog("TrapWrapper.trapServiceWatcher", DLevel.WARNING, e);
                }
            }
            finally
            {
                EventManagerLog.DebugLog("TrapWrapper.trapServiceWatcher", DLevel.FINE, "TrapWrapper.trapServiceWatcher() End" + Environment.NewLine);
            }

        }

        //Exceptionクラスの生成を無駄なコードとして記述
        private SnmpApiException newSnmpApiException(string functionName, IntPtr hSession)
        {
            // Builds the exception from the same text as makeSnmpApiErrorString, so the native
            // error code appears in the message.
            return new SnmpApiException(makeSnmpApiErrorString(functionName, hSession));
        }


        private string makeSnmpApiErrorString(string functionName,IntPtr hSession)
        {
            // The text has the form "[SnmpClose] SnmpGetLastError: <status>", with the last error
            // taken for the given session, or with a zero handle when IntPtr.Zero is passed.
            return String.Format("[{0}] SnmpGetLastError: {1}", functionName,
                SnmpAPI.SnmpGetLastError(hSession));
        }



        /// <summary>
        /// Reads every varbind in order into a dictionary from OID string to the list of its
        /// values, and appends each pair to vbIndexList in arrival order. Native descriptors are
        /// freed after each varbind, whether it succeeded or not.
        /// </summary>
        private Dictionary<string, List<object>> createVarBindList(IntPtr hSession, IntPtr vblist,
            ref List<KeyValuePair<string, object>> vbIndexList)
        {

            Dictionary<string, List<object>> ret = new Dictionary<string, List<object>>();

            uint count = 0;
            SNMPAPI_STATUS status = SnmpAPI.SnmpCountVbl(
                vblist);   /* HSNMP_VBL                                              */
            // SnmpCountVbl returns the count, and zero signals a condition. With SNMPAPI_NOOP as
            // the last error, an empty dictionary is returned, which later makes GetTrapEx's
            // snmpTrapOID.0 lookup throw. Any other error throws.
            if (status == 0)    /* This function returns byte count, not THE STATUS       */
            {
                SNMPAPI_STATUS lastError = SnmpAPI.SnmpGetLastError(hSession);
                if (lastError == SNMPAPI_STATUS.SNMPAPI_NOOP)
                {
                    return ret;
                }
                throw new SnmpApiException(
                    String.Format("[SnmpCountVbl] SnmpGetLastError: {0}", lastError));
            }

            // CountVblされたのであれば0以下になることはありえない
            count = (uint)status;

            // Varbind indexes are 1-based and run from 1 up to and including count.
            for (uint i = 1; i <= count; i++)
            {
                smiOID name = new smiOID();
                smiVALUE smiVal = new smiVALUE();
                try
                {
                    status = SnmpAPI.SnmpGetVb(
                          vblist        /* HSNMP_VBL                                      */
                        , i             /* uint                                           */
                        , ref name     /* smiOID*                                        */
                        , ref smiVal); /* smiVALUE*                                       */
                    if (status != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                    {
                        throw newSnmpApiException("SnmpGetVb", hSession);
                    }

                    //OIDを取得
                    String strOid = name.ToString(hSession);
                    // Syntax types with no case below keep null as their value.
                    object value = null;
                    //値を取得
                    switch (smiVal.type)
                    {
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_INT: //ASN INTEGER
                            value = smiVal.val.sNumber;
                            break;
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_GAUGE32:
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_CNTR32:
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_TIMETICKS:
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_UINT32:
                            // All unsigned 32-bit syntaxes are boxed as uint, so a TimeTicks
                            // sysUpTime passes GetTrapEx's (uint) cast.
                            value = smiVal.val.uNumber; 
                            break;
                        //SIZE(大きさ) 64bitの整数が表す値を求める
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_CNTR64:
                            // Counter64 values are stored as the 64-bit member as it is, with no
                            // conversion.
                            value = smiVal.val.hNumber;
                            break;
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_BITS:
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_OCTETS:
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_OPAQUE:
                            // A zero-length value gives string.Empty, and otherwise a byte array
                            // copy is stored, so consumers must handle both types.
                            value = string.Empty;
                            if (smiVal.val.str.len > 0)
                            {
                                byte[] bytes = new byte[smiVal.val.str.len];
                                Marshal.Copy(smiVal.val.str.ptr, bytes, 0, (int)smiVal.val.str.len);
                                value = bytes;
                            }
                            break;
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_NSAPADDR:
                            value = string.Empty;
                            if (smiVal.val.str.len > 0)
                            {
                                byte[] nsapBytes = new byte[smiVal.val.str.len];
                                Marshal.Copy(smiVal.val.str.ptr, nsapBytes, 0, (int)smiVal.val.str.len);
                                // BitConverter gives dash-separated hex; for example, bytes 0x47
                                // and 0x00 become "47-00".
                                value = BitConverter.ToString(nsapBytes);
                            }
                            break;
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_IPADDR:
                            // A zero-length address leaves value null. IPAddress accepts 4 or 16
                            // bytes, and any other length throws and aborts the whole trap.
                            if (smiVal.val.str.len > 0)
                            {
                                byte[] addrBytes = new byte[smiVal.val.str.len];
                                Marshal.Copy(smiVal.val.str.ptr, addrBytes, 0, (int)smiVal.val.str.len);
                                value = new IPAddress(addrBytes);
                            }
                            break;
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_OID: //ASN OBJECT IDENTIFIER
                            //値がOIDの場合は文字列に変換
                            value = smiVal.val.oid.ToString(hSession);
                            break;
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_NULL: //ASN NULL
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_NOSUCHOBJECT:
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_NOSUCHINSTANCE:
                        case SNMPAPI_SYNTAX.SNMP_SYNTAX_ENDOFMIBVIEW:
                            value = null;
                            break;
                    }

                    // A repeated OID adds to its existing list in arrival order, while vbIndexList
                    // keeps every pair, duplicates included, in sequence.
                    if (!ret.ContainsKey(strOid))
                    {
                        ret[strOid] = new List<object>();
                    }

                    ret[strOid].Add(value);
                    vbIndexList.Add(new KeyValuePair<string,object>(strOid,value));
                }
                finally
                {
                    // Both descriptors are freed on every iteration, and a free failure is only
                    // logged so the loop can go on.
                    if (name.UnmanagedMemFree() != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                    {
                        EventManagerLog.DebugLog("TrapWrapper.CreateVarBindList", DLevel.ERROR, makeSnmpApiErrorString("name.UnmanagedMemFree()", hSession));
                    }

                    if (smiVal.UnmanagedMemFree() != SNMPAPI_STATUS.SNMPAPI_SUCCESS)
                    {
                        EventManagerLog.DebugLog("TrapWrapper.CreateVarBindList", DLevel.ERROR, makeSnmpApiErrorString("smiVal.UnmanagedMemFree()", hSession));
                    }
                }
            }
            return ret;
        }

        #region プロパティ
        /// <summary>
        /// Buffer size in bytes used both for the sender address in GetTrapEx and for OID strings
        /// in smiOID.ToString.
        /// </summary>
        internal const int UdpAddrLen = 1408;
        #endregion

    }

    /********************************************************
     * SNMP.DLL Structures                              *
     * Add structures which are only used in SNMP.DLL       *
    ********************************************************/

    /* SMI_OCTETS */
    [StructLayout(LayoutKind.Explicit)]
    public struct smiOCTETS
    {
        /// <summary>
        /// Explicit offsets fix the field positions that the native calls read and write.
        /// </summary>
        [FieldOffset(0)]
        public uint len;
        [FieldOffset(4)]
        public IntPtr ptr;
        public SNMPAPI_STATUS UnmanagedMemFree()
        {
            return UnmanagedMemFree(SNMPAPI_SYNTAX.SNMP_SYNTAX_OCTETS);
        }

        /// <summary>
        /// Only non-empty descriptors are passed to SnmpFreeDescriptor; a zero len returns success
        /// with no native call. The syntax parameter lets smiVALUE free with its own value type.
        /// </summary>
        public SNMPAPI_STATUS UnmanagedMemFree(SNMPAPI_SYNTAX syntax)
        {
            /* check if there is anything to free - no count */
            if (len > 0)
            {
                return SnmpAPI.SnmpFreeDescriptor((int)syntax, ref this);
            }
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }
    }

    /* SMI_OID */
    [StructLayout(LayoutKind.Explicit)]
    public struct smiOID
    {
        [FieldOffset(0)]
        public uint len;
        [FieldOffset(4)]
        public IntPtr ptr;

        /// <summary>
        /// As with smiOCTETS, the descriptor is freed only when len is non-zero, and it is freed as
        /// an OID syntax.
        /// </summary>
        public SNMPAPI_STATUS UnmanagedMemFree()
        {
            /* check if there is anything to free - no count */
            if (len > 0)
            {
                return SnmpAPI.SnmpFreeDescriptor((int)SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, ref this);
            }
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        /// <summary>
        /// Writes the dotted form into a native buffer of UdpAddrLen bytes and copies it as an ANSI
        /// string. A zero return throws with the session's last error, and the buffer is freed in
        /// every case.
        /// </summary>
        public string ToString(IntPtr hSession)
        {
            string oidStr = null;

            /* Allocate STRING buffer data */
            IntPtr oidHgAddr = Marshal.AllocHGlobal(TrapWrapper.UdpAddrLen);
            try
            {
                SNMPAPI_STATUS status = SnmpAPI.SnmpOidToStr(
                              ref this            /* SMI_OID*                           */
                            , TrapWrapper.UdpAddrLen        /* uint                           */
                            , oidHgAddr);   /* char**                         */
                if (status == 0)    /* This function returns byte count, not THE STATUS */
                {
                    SNMPAPI_STATUS lastError = SnmpAPI.SnmpGetLastError(hSession);
                    throw new SnmpApiException(String.Format("[SnmpOidToStr] SnmpGetLastError:{0}", lastError));
                }

                oidStr = Marshal.PtrToStringAnsi(oidHgAddr);
            }
            finally
            {
                /* Free memory for ASCII string bufferData */
                Marshal.FreeHGlobal(oidHgAddr);
            }
            return oidStr;
        }
    }

    /* SMI_VALUE */
    [StructLayout(LayoutKind.Explicit)]
    public struct smiVALUE
    {
        /// <summary>
        /// type at offset 0 and the value union at offset 4 match the layout that SnmpGetVb fills.
        /// </summary>
        [FieldOffset(0)]
        public SNMPAPI_SYNTAX type;
        [FieldOffset(4)]
        public SMIVUNION val;

        /// <summary>
        /// Only string-like syntaxes and OIDs own native memory and are freed through the matching
        /// union member; numeric and null types return success without a native call.
        /// </summary>
        public SNMPAPI_STATUS UnmanagedMemFree()
        {
            switch (type)
            {
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_BITS:
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_OCTETS:
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_IPADDR:
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_OPAQUE:
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_NSAPADDR:
                    return val.str.UnmanagedMemFree(type);
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_OID:
                    return val.oid.UnmanagedMemFree();
            }
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }
    }
}
