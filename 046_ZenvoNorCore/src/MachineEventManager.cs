/*
 * Receives PET and vendor-specific SNMP traps through a TrapWrapper and hands each one, as a
 * MachineEvent, to every registered IMachineEventListener. Load reads enable flags and PET
 * settings from the registry and runs Start on its own thread. Start creates the shared queue and
 * wait handles, starts a worker thread and hooks the trap callbacks. The callbacks convert each
 * trap to an SNMPTrap and enqueue it under a lock, setting processHandle; the worker dequeues,
 * records PETs in notifiedPetDic for retry detection, and sends. Stop halts the wrapper, signals
 * endHandle and aborts the worker if it has not ended within five seconds.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.OutOfBand;
using Microsoft.Win32;


namespace ZenvoNor.Core
{
    /// <summary>
    /// Event communicate to client of machine.
    /// </summary>
    public class MachineEvent : EventBase
    {
        /// <summary>
        /// The trap this event carries. Listeners read it through EventData, and it is not replaced
        /// after construction.
        /// </summary>
        private SNMPTrap eventData;

        /// <summary>
        /// Property of SNMPTrap.
        /// </summary>
        public SNMPTrap EventData
        {
            get { return this.eventData; }
        }

        /// <summary>
        /// constructor function of class MachineEvent.
        /// </summary>
        /// <param name="eventData"></param>
        public MachineEvent(SNMPTrap eventData)
        {
            this.eventData = eventData;
        }
    }

    /// <summary>
    /// MachineEventManager
    /// </summary>
    [Module("MachineEventManager", RequiredLicenses = OptionLicenses.EventMonitoring)]
    public class MachineEventManager : IModule
    {
        /// <summary>
        /// static instance
        /// </summary>
        private static MachineEventManager instance = new MachineEventManager();
        /// <summary>
        /// Instance of this class.
        /// </summary>
        public static MachineEventManager Instance
        {
            // A single instance is created when the class is first used. The worker thread and
            // trap wrapper belong to the instance, while the queue, handles and notifiedPetDic are
            // static and shared.
            get { return MachineEventManager.instance; }
        }

        /// <summary>
        /// ModuleName
        /// </summary>
        public virtual string Name
        {
            // The name comes from the runtime type, so a subclass reports its own name.
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// ModuleVersion
        /// </summary>
        public virtual System.Version Version
        {
            get { return this.GetType().Assembly.GetName().Version; }
        }

        /// <summary>
        /// for IModule 
        /// </summary>
        /// <returns></returns>
        public virtual bool Install()
        {
            return true;
        }

        /// <summary>
        /// for IModule 
        /// </summary>
        /// <returns></returns>
        public virtual bool Uninstall()
        {
            return true;
        }

        /// <summary>
        /// waituntill abort wait thread or trap receiver thread.
        /// </summary>
        private const int waitTimeForStop = 5000;

        /// <summary>
        /// PimProvider string.
        /// </summary>
        private const string PIMPROVIDER = "PimProvider";

        /// <summary>
        /// Registry path of SNMPTrapReceiver.
        /// </summary>
        private const string REGISTRY_PATH_SNMPTRAP = @"Software\CALTETIX\PVM\SNMPTrapReceiver";

        /// <summary>
        /// PetRetrySpan.
        /// </summary>
        private const string KEY_PET_RETRY_SPAN = "PetRetrySpan";

        /// <summary>
        /// Is enable receiving PET.
        /// </summary>
        private const string KEY_ENABLE_RECEIVING_PET = "EnableReceivingPet";

        /// <summary>
        /// Is enable receiving Vendor specific SNMP Trap.
        /// </summary>
        private const string KEY_ENABLE_RECEIVING_VENDOR_SPECIFIC_TRAP = "EnableReceivingVendorSpecificSNMPTrap";

        /// <summary>
        /// Event aggregate limit.
        /// </summary>
        private const string KEY_EVENT_AGGREGATE_LIMIT = "EventAggregateLimit";

        /// <summary>
        /// Pet Retry Span.
        /// </summary>
        public static int PetRetrySpan
        {
            get { return MachineEventManager.petRetrySpan; }
        }

        /// <summary>
        /// Is enable receiving PET.
        /// </summary>
        public static bool IsEnableReceivingPet
        {
            // Any nonzero registry value counts as enabled, e.g. 2 or -1; only 0 disables.
            get
            {
                if (MachineEventManager.enableReceivingPet == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Is enable receiving Vendor specific SNMP Trap.
        /// </summary>
        public static bool IsEnableReceivingSnmpTrap
        {
            get
            {
                if (MachineEventManager.enableReceivingSnmpTrap == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// aggregateLimit
        /// </summary>
        public static int AggregateLimit
        {
            // Read from the registry only when PET receiving is enabled at load; otherwise it
            // keeps its default of 3.
            get { return MachineEventManager.aggregateLimit; }
        }

        /// <summary>
        /// trap wrapper
        /// </summary>
        private TrapWrapper trapWrapper;
        /// <summary>
        /// thread for starting
        /// </summary>
        private Thread startThread;

        /// <summary>
        /// thread for processMachineEvent
        /// </summary>
        private Thread processMachineEvent;
        /// <summary>
        /// Queue for message of PET and Vendor specific SNMP Trap.
        /// </summary>
        static private Queue<SNMPTrap> queueToSend;
        /// <summary>
        /// handle for terminating thread
        /// </summary>
        private static ManualResetEvent endHandle;

        /// <summary>
        /// handle for process
        /// </summary>
        private static ManualResetEvent processHandle;

        /// <summary>
        /// load module
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            try
            {
                // Registry failures here are swallowed, so both flags keep their default of 1 and
                // receiving stays enabled.
                try
                {
                    // A missing key gives a null regkey, and both flags then keep their defaults.
                    using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH_SNMPTRAP))
                    {
                        if (null != regkey)
                        {
                            TryGetValue(regkey, KEY_ENABLE_RECEIVING_PET, 1, out enableReceivingPet);
                        }
                        if (null != regkey)
                        {
                            TryGetValue(regkey, KEY_ENABLE_RECEIVING_VENDOR_SPECIFIC_TRAP, 1, out enableReceivingSnmpTrap);
                        }
                    }
                }
                catch
                {
                }

                if (IsEnableReceivingPet || IsEnableReceivingSnmpTrap)
                {
                    if (IsEnableReceivingPet)
                    {
                        // The key is opened again here, outside the inner try. An exception while
                        // reading it reaches the outer catch, so Load returns false and no thread
                        // is started.
                        using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH_SNMPTRAP))
                        {
                            if (null != regkey)
                            {
                                // The defaults passed here are 60 seconds for the retry span and 3
                                // for the aggregate limit. They apply when a value is absent or
                                // not convertible.
                                TryGetValue(regkey, KEY_PET_RETRY_SPAN, 60, out petRetrySpan);
                                TryGetValue(regkey, KEY_EVENT_AGGREGATE_LIMIT, 3, out aggregateLimit);
                            }
                        }
                    }
                    // Start runs on a separate thread, so Load returns without waiting for the
                    // trap wrapper to come up. Load reports true even if Start later fails.
                    this.startThread = new Thread(this.Start);
                    this.startThread.Start();
                    EventManagerLog.DebugLog(@"MEM.Load", DLevel.INFO, "Start Receiving SNMP Trap.");
                }
                else
                {
                    EventManagerLog.DebugLog(@"MEM.Load", DLevel.INFO, "disable receiving SNMP Trap.");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// unload module
        /// </summary>
        /// <returns></returns>
        public bool Unload()
        {
            try
            {
                // Uses the same static flags that decided whether Load scheduled Start, so Stop
                // runs only in that case.
                if (IsEnableReceivingPet || IsEnableReceivingSnmpTrap)
                {
                    this.Stop();
                    EventManagerLog.DebugLog(@"MEM.Unload", DLevel.INFO, "Stop Receiving SNMP Trap");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// GetListenerInterface
        /// </summary>
        /// <returns></returns>
        public virtual Type[] GetListenerInterface()
        {
            return new Type[] { };
        }

        /// <summary>
        /// GetBaseModuleName
        /// </summary>
        /// <returns></returns>
        public virtual string[] GetBaseModuleName()
        {
            return new string[] { };
        }

        /// <summary>
        /// TryGetValue(for Program.cs)
        /// </summary>
        /// <param name="regkey"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        static public bool TryGetValue(RegistryKey regkey, string key, int value, out int result)
        {
            try
            {
                // GetValue returns the supplied default when the value is absent, and
                // Convert.ToInt32 accepts numbers or numeric strings. A string value "30" gives
                // 30, while "abc" throws FormatException and falls through to the default.
                result = System.Convert.ToInt32(regkey.GetValue(key, value));
                return true;
            }
            catch
            {
            }
            // On any failure the caller still gets the default, so result is always usable. The
            // return value only tells whether the registry value was converted.
            result = value;
            return false;
        }

        /// <summary>
        /// start trap receiving
        /// </summary>
        public void Start()
        {
            EventManagerLog.DebugLog(@"MEM.Start", DLevel.INFOAPI, "MachineEventManager.Start() called." + Environment.NewLine);
            try
            {
                // The queue and both handles are created before the worker starts and before any
                // trap callback is hooked. The callbacks lock queueToSend and set processHandle,
                // and the worker waits on both handles.
                queueToSend = new Queue<SNMPTrap>();
                endHandle = new ManualResetEvent(false);
                processHandle = new ManualResetEvent(false);
                this.processMachineEvent = new Thread(this.processSendingMachineEvent);
                // The worker is already waiting before trapWrapper.Start, so traps that arrive
                // right after the wrapper starts are consumed.
                this.processMachineEvent.Start();

                trapWrapper = new TrapWrapper();
                trapWrapper.PETHandler = new PETHandler(this.PETHandler);
                trapWrapper.SNMPTrapHandler = new SNMPTrapHandler(this.SNMPTrapHandler);
                trapWrapper.TrapErrorHandler = new TrapErrorHandler(this.TrapErrorHandler);

                // A false result is only logged; the worker thread keeps waiting, and Load has
                // already returned true.
                if (!trapWrapper.Start())
                    EventManagerLog.DebugLog(@"MEM.Start", DLevel.ERROR, "Failed TrapWrapper.Start()");
                else
                    EventManagerLog.DebugLog(@"MEM.Start", DLevel.INFOAPI, "Start receiving trap." + Environment.NewLine);
            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog(@"MEM.Start", DLevel.ERROR, ex);
            }
        }

        /// <summary>
        /// stop trap receiving.
        /// </summary>
        public void Stop()
        {
            EventManagerLog.DebugLog(@"MEM.Stop", DLevel.INFOAPI, "MachineEventManager.Stop() called." + Environment.NewLine);
            try
            {
                // The wrapper stops first, so no new items are enqueued while the worker is being
                // shut down.
                trapWrapper.Stop();
                EventManagerLog.DebugLog(@"MEM.Stop", DLevel.INFOAPI, "Stop receiving trap." + Environment.NewLine);

                // endHandle is index 0 in the worker's WaitAny array, so the worker leaves its
                // loop on its next wait even if items remain queued.
                endHandle.Set();
                // waitTimeForStop is in milliseconds, giving the worker five seconds to finish its
                // current item. Otherwise Abort raises ThreadAbortException in it, which its outer
                // catch handles with ResetAbort.
                if (!processMachineEvent.Join(waitTimeForStop))
                {
                    processMachineEvent.Abort();
                }
            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog(@"MEM.Stop", DLevel.ERROR, ex);
            }
        }

        /// <summary>
        /// handler of PET.
        /// </summary>
        /// <param name="args"></param>
        public void PETHandler(PetEventArgs args)
        {
            EventManagerLog.DebugLog(@"MEM.PETHandler", DLevel.INFOAPI, @"MachineEventManager.PETHandler() called." + Environment.NewLine + args.ToString());
            try
            {
                // IPAddress.Parse in the conversion throws FormatException for an unparsable agent
                // address. The catch below logs it, and the PET is neither acknowledged nor
                // queued.
                SNMPTrap trapModel = this.PETEventArgsToEventLog(args);

                // The acknowledgement goes out before the enable check and before retry detection,
                // so disabled and retried PETs are still acknowledged. A failed acknowledgement is
                // only logged, and processing continues.
                this.sendPetAcknowledge(trapModel);

                if (!IsEnableReceivingPet)
                {
                    EventManagerLog.DebugLog(@"MEM.PETHandler", DLevel.ERROR, @"Receiving PET is disabled. Return.");
                    return;
                }

                // already notified retried PET
                lock (notifiedPetDic)
                {
                    // isRetriedPet both purges expired entries and checks the key, so it must run
                    // under the notifiedPetDic lock that the worker's setNotified also takes.
                    if (isRetriedPet(trapModel))
                    {
                        EventManagerLog.DebugLog(@"MEM.PETHandler", DLevel.ERROR
                            , @"Retried pet. Return. UUID:"
                            + trapModel.Uuid.ToString()
                            + ", AgentAddress:" + trapModel.AgentAddress.ToString()
                            + ", SequenceNumber:" + trapModel.SequenceNumber.ToString());
                        return;
                    }
                }
                // enqueue NotifyMessage
                lock (queueToSend)
                {
                    EventManagerLog.DebugLog(@"MEM.PETHandler", DLevel.INFOAPI, "Enqueued MachineEvent.");
                    queueToSend.Enqueue(trapModel);
                    // Right after Enqueue the count is at least one, so this sets processHandle
                    // and wakes the worker. The set happens inside the queue lock, so it cannot
                    // interleave with the worker's reset after it empties the queue.
                    if (queueToSend.Count == 0)
                    {
                        processHandle.Reset();
                    }
                    else
                    {
                        processHandle.Set();
                    }
                }
            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog(@"MEM.PETHandler", DLevel.ERROR, ex);
            }
        }

        /// <summary>
        /// processSendingMachineEvent
        /// </summary>
        private void processSendingMachineEvent()
        {
            try
            {
                // Handle order matters: WaitAny returns the lowest signalled index, so when both
                // are set the end signal (0) wins over pending work (1).
                WaitHandle[] waitHandle = new WaitHandle[] { endHandle, processHandle };
                while (true)
                {
                    try
                    {
                        EventManagerLog.DebugLog(@"MEM.processSendingMachineEvent", DLevel.INFOAPI, "Start processing MachineEvent.");
                        int result = WaitHandle.WaitAny(waitHandle);

                        if (result == 0)
                        {
                            EventManagerLog.DebugLog(@"MEM.processSendingMachineEvent", DLevel.INFOAPI, "End processing event occurred. Break.");
                            break;
                        }
                
                        SNMPTrap item = null;
                        // Dequeue and the reset-on-empty share one lock with the enqueuers, so a
                        // Set from a concurrent enqueue is never undone while an item is still
                        // waiting.
                        lock (queueToSend)
                        {
                            EventManagerLog.DebugLog(@"MEM.processSendingMachineEvent", DLevel.INFOAPI, "Dequeued MachineEvent.");
                            item = queueToSend.Dequeue();
                            if (queueToSend.Count == 0)
                            {
                                processHandle.Reset();
                            }
                        }
                        // A PET is recorded as notified only when it is dispatched here, not when
                        // it is received. Retry detection in PETHandler compares against these
                        // entries.
                        if (item.TrapType == TrapType.PET)
                        {
                            lock (notifiedPetDic)
                            {
                                // Dictionary.Add throws ArgumentException if the same key is
                                // already present, e.g. for a retry queued before the original was
                                // recorded. The catch below then logs it, and SendMachineEvent is
                                // skipped for that item.
                                this.setNotified(item);
                            }
                        }
                        this.SendMachineEvent(item);
                    }
                    catch (ThreadAbortException)
                    {
                        // Rethrown so that the outer handler, not the per-item handler, deals with
                        // an abort from Stop and the loop ends.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        EventManagerLog.ExceptionLog(@"MEM.processSendingMachineEvent()", DLevel.ERROR, ex);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // ResetAbort cancels the abort, so the thread ends normally after logging instead
                // of rethrowing at the end of the catch.
                Thread.ResetAbort();
                EventManagerLog.DebugLog(@"MEM.processSendingMachineEvent()", DLevel.ERROR, "Thread aborted safely." + Environment.NewLine);
            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog(@"MEM.processSendingMachineEvent()", DLevel.ERROR, ex);
            }
        }

        /// <summary>
        /// Notified PET.
        /// </summary>
        private class NotifiedPET
        {
            /// <summary>
            /// Sequence number of a dispatched PET, stored with its dictionary entry.
            /// </summary>
            internal int sequenceNumber;
            /// <summary>
            /// AcceptDate of the PET, a local time from DateTime.Now. isRetriedPet measures the
            /// entry's age from this value against DateTime.Now.
            /// </summary>
            internal DateTime acceptTime;
        }

        /// <summary>
        /// Notified PET Dictionary.
        /// </summary>
        private static Dictionary<string, NotifiedPET> notifiedPetDic = new Dictionary<string, NotifiedPET>();
        /// <summary>
        /// PetRetrySpan(Default value is 60. specified by registry. )
        /// </summary>
        static private int petRetrySpan = 60;
        /// <summary>
        /// Is enable receiving PET(Default value: enable. specified by registry. )
        /// </summary>
        static private int enableReceivingPet = 1;
        /// <summary>
        /// Is enable receiving Vendor specific SNMP Trap(Default value: enable. specified by registry. )
        /// </summary>
        static private int enableReceivingSnmpTrap = 1;
        /// <summary>
        /// Event aggregation limit(Default value: 3. specified by registry. )
        /// </summary>
        static private int aggregateLimit = 3;

        /// <summary>
        /// Add the sent PET to notifiedPetDic.
        /// </summary>
        /// <param name="args"></param>
        private void setNotified(SNMPTrap args)
        {
            EventManagerLog.DebugLog(@"MEM.SetNotified", DLevel.INFOAPI, @"SetNotified() called.");

            // The key joins UUID, agent address and sequence number with no separator, the same
            // form isRetriedPet builds for its lookup.
            string key = args.Uuid.ToString()
                        + args.AgentAddress.ToString()
                        + args.SequenceNumber.ToString();
            EventManagerLog.DebugLog(@"MEM.SetNotified", DLevel.INFOAPI, @"key:"
                + key + @"set to true.");

            NotifiedPET newPet = new NotifiedPET();
            newPet.acceptTime = args.AcceptDate; newPet.sequenceNumber = args.SequenceNumber;
            EventManagerLog.DebugLog(@"MEM.SetNotified", DLevel.INFOAPI, @"key:"
                + key + @"add to notifiedPetDic.");

            notifiedPetDic.Add(key, newPet);
        }

        /// <summary>
        /// receive PET is retry or not.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private bool isRetriedPet(SNMPTrap args)
        {
            EventManagerLog.DebugLog(@"MEM.IsRetriedPet", DLevel.INFOAPI, @"IsRetriedPet() called.");

            // Delete notified PET if over retry span
            string[] keys = new string[notifiedPetDic.Keys.Count];
            // Keys are copied first, because removing from a Dictionary while enumerating its Keys
            // collection throws InvalidOperationException.
            notifiedPetDic.Keys.CopyTo(keys, 0);
            DateTime now = DateTime.Now;
            // PetRetrySpan is taken as a number of seconds.
            TimeSpan span = new TimeSpan(0, 0, PetRetrySpan);
            foreach (string key in keys)
            {
                // With the default span of 60, an entry accepted 61 seconds ago is removed, while
                // one accepted 59 seconds ago stays. A PET with the same key then counts as
                // retried.
                if ((now - notifiedPetDic[key].acceptTime) > span)
                {
                    notifiedPetDic.Remove(key);
                }
            }

            {
                bool result = false;
                string key = args.Uuid.ToString() + args.AgentAddress.ToString() + args.SequenceNumber.ToString();
                // A matching key within the span means the same PET (same UUID, agent and sequence
                // number) was already dispatched, so PETHandler drops it.
                result = notifiedPetDic.ContainsKey(key);

                EventManagerLog.DebugLog(@"MEM.IsRetriedPet", DLevel.INFOAPI, @"IsRetriedPet() end. result:" + result.ToString());
                return result;
            }
        }

        /// <summary>
        /// Handler of TrapError.
        /// </summary>
        /// <param name="errorType">TrapWrapperErrorType.</param>
        /// <param name="errorInfo">Error Information.</param>
        public void TrapErrorHandler(TrapWrapperErrorType errorType, Object errorInfo)
        {
        }

        /// <summary>
        /// convert. to eventlog from PETEventArgs.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public SNMPTrap PETEventArgsToEventLog(PetEventArgs args)
        {
            EventManagerLog.DebugLog(@"MachineEventManager.PETEventArgsToEventLog", DLevel.INFOAPI, @"MachineEventManager.PETEventArgsToEventLog() called."
                + Environment.NewLine + args.ToString());
            SNMPTrap newModel = new SNMPTrap();

            newModel.TrapType = TrapType.PET;
            newModel.GenericTrap = args.GenericTrap;
            newModel.SpecificTrap = args.SpecificTrap;
            newModel.Enterprise = args.Enterprise;
            newModel.EventSeverity = args.EventSeverity;
            newModel.Uuid = args.UUID;
            newModel.SequenceNumber = args.SequenceNumber;
            // AgentAddress must parse as an IP address; otherwise FormatException reaches
            // PETHandler's catch.
            newModel.AgentAddress = IPAddress.Parse(args.AgentAddress);
            newModel.EventData = args.VarBindString;
            newModel.Timestamp = args.TimeStamp;
            // OccurredDate is LocalTimestamp seconds after a fixed epoch, e.g. 3600 gives one hour
            // past it. AcceptDate is the local receipt time and feeds retry aging.
            newModel.OccurredDate = new DateTime(1998, 1, 1) + new TimeSpan(0, 0, args.LocalTimestamp);
            newModel.AcceptDate = DateTime.Now;
            // SpecificTrap packs three bytes. For example, 0x05EF01 gives sensor type 0x05, event
            // type 0xEF and offset 0x01. Bit 15, the top bit of 0xEF, gives AssertState 1.
            newModel.EventSensorTypeByte = Convert.ToByte((args.SpecificTrap & 0xff0000) >> 16);
            newModel.EventTypeByte = Convert.ToByte((args.SpecificTrap & 0x00ff00) >> 8);
            newModel.EventOffsetByte = Convert.ToByte(args.SpecificTrap & 0x0000ff);
            newModel.SensorNumberByte = args.SensorNumber;
            // The assert state is taken from bit 15 of SpecificTrap, the deassertion bit of the
            // event type byte.
            newModel.AssertState = (AssertStateType)((args.SpecificTrap & 0x008000) >> 15);
            newModel.ManufacturerId = args.ManufacturerId;
            // The raw variable-binding bytes are kept because sendPetAcknowledge needs them to
            // rebuild the acknowledgement arguments.
            newModel.VarBindAry = args.VarBindBytes;
            newModel.SnmpVBIndexList = args.SnmpVBIndexList;

            return newModel;
        }

        /// <summary>
        /// sendMachineEvent to client
        /// </summary>
        /// <param name="trapData"></param>
        internal void SendMachineEvent(SNMPTrap trapData)
        {
            // Runs on the worker thread, so listeners are called one trap at a time in queue
            // order.
            EventManagerLog.DebugLog(@"MEM.SendMachineEvent", DLevel.INFOAPI, @"MachineEventManager.SendMachineEvent() called."
                + Environment.NewLine + @"MachineEvent: "
                + convertNullObjToStr(trapData.Uuid) + Environment.NewLine);

            EventManagerLog.DebugLog(@"MEM.SendMachineEvent", DLevel.ERROR, "UUID : "
                + trapData.Uuid.ToString() + Environment.NewLine
                + "AgentAddress : " + trapData.AgentAddress.ToString() + Environment.NewLine
                + "SpecificTrap : " + trapData.SpecificTrap.ToString() + Environment.NewLine
                + "SensorNumber : " + trapData.SensorNumberByte.ToString(@"X2"));
            try
            {
                // One MachineEvent instance is shared by all listeners, so they all see the same
                // SNMPTrap object.
                MachineEvent machineEventCommonPart = new MachineEvent(trapData);

                // Listeners are looked up on every send, so a listener registered after Start
                // still receives later events.
                IListenerRegistry listenerRegistry = ListenerRegistry.GetInstance(typeof(IMachineEventListener));
                IEventListener[] listeners = listenerRegistry.Listeners();

                EventManagerLog.DebugLog(@"MEM.SendMachineEvent", DLevel.INFOAPI, @"Send MachineEvent.");
                for (int i = 0; i < listeners.Length; ++i)
                {
                    // Each listener has its own try, so an exception from one is logged and the
                    // remaining listeners are still notified.
                    try
                    {
                        ((IMachineEventListener)listeners[i]).Notify(machineEventCommonPart);
                    }
                    catch (Exception ex)
                    {
                        EventManagerLog.ExceptionLog(@"MEM.SendMachineEvent", DLevel.ERROR, ex);
                    }
                }

            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog(@"MEM.SendMachineEvent", DLevel.ERROR, ex);
            }
        }

        /// <summary>
        /// convert null object to str
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        static private string convertNullObjToStr(object obj)
        {
            // Returns "null" for a null reference, otherwise the object's own ToString.
            return (obj ?? "null").ToString();
        }

        /// <summary>
        /// Send PET acknowledge.
        /// </summary>
        /// <param name="item">Received PET.</param>
        /// <returns>Send result.</returns>
        private bool sendPetAcknowledge(SNMPTrap item)
        {
            try
            {
                // The acknowledgement is rebuilt from fields copied from the received PET,
                // including the raw variable-binding bytes.
                ZenvoNor.OutOfBand.PetEventArgs args = new ZenvoNor.OutOfBand.PetEventArgs(
                    item.Enterprise,
                    item.AgentAddress,
                    item.GenericTrap,
                    item.SpecificTrap,
                    item.Timestamp,
                    item.VarBindAry);
                StdSensorCmds.PetAcknowledge(args);
                EventManagerLog.DebugLog(@"MEM.sendPetAcknowledge()", DLevel.INFOAPI, @"Sent PET Ack");
                return true;
            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog(@"MEM.sendPetAcknowledge()", DLevel.ERROR, ex);
                EventManagerLog.DebugLog(@"MEM.sendPetAcknowledge()", DLevel.ERROR, @"Failed in sending PET Ack");
            }
            // Reached only after a failure; PETHandler goes on the same way whatever this returns.
            return false;
        }

        /// <summary>
        /// handler of TrapReceived
        /// </summary>
        /// <param name="args"></param>
        internal void SNMPTrapHandler(TrapEventArgs args)
        {
            EventManagerLog.DebugLog(@"MEM.SNMPTrapHandler", DLevel.INFOAPI, @"MachineEventManager.SNMPTrapHandler called.");
            try
            {
                // Unlike PETHandler, the enable flag is checked before any conversion. Vendor
                // traps are neither acknowledged nor checked for retries.
                if (!IsEnableReceivingSnmpTrap)
                {
                    EventManagerLog.DebugLog(@"MEM.SNMPTrapHandler", DLevel.ERROR, @"Receiving Vendor Specific SNMP Trap is disabled. Return.");
                    return;
                }

                SNMPTrap trapModel = this.EventArgsToSNMPTrapModel(args);

                // Same enqueue-and-signal pattern as PETHandler, under the same queue lock.
                lock (queueToSend)
                {
                    // enqueue NotifyMessage
                    queueToSend.Enqueue(trapModel);
                    if (queueToSend.Count == 0)
                    {
                        processHandle.Reset();
                    }
                    else
                    {
                        processHandle.Set();
                    }
                }
            }
            catch (Exception ex)
            {
                EventManagerLog.ExceptionLog(@"MEM.SNMPTrapHandler", DLevel.ERROR, ex);
            }
        }

        /// <summary>
        /// Cast TrapEventArgs to SNMPTrap.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private SNMPTrap EventArgsToSNMPTrapModel(TrapEventArgs args)
        {
            SNMPTrap trapModel = new SNMPTrap();

            trapModel.TrapType = TrapType.SnmpTrap;
            trapModel.GenericTrap = args.GenericTrap;
            trapModel.SpecificTrap = args.SpecificTrap;
            trapModel.Enterprise = args.Enterprise;
            trapModel.Community = args.Community;
            // Both addresses must parse as IP addresses. A bad one throws FormatException, which
            // SNMPTrapHandler's catch logs, and the trap is dropped.
            trapModel.AgentAddress = IPAddress.Parse(args.AgentAddress);
            trapModel.SourceAddress = IPAddress.Parse(args.SourceAddress);
            trapModel.Timestamp = args.TimeStamp;
            // OccurredDate is not derived from the trap's TimeStamp; both dates are the UTC
            // receipt time. PET conversion, by contrast, uses local DateTime.Now for AcceptDate.
            trapModel.OccurredDate = DateTime.UtcNow;
            trapModel.AcceptDate = DateTime.UtcNow;
            trapModel.SnmpVarBindList = args.SnmpVarBindList;
            trapModel.SnmpVBIndexList = args.SnmpVBIndexList;

            return trapModel;
        }
    }
}
