/*
 * Receives machine events and keeps only platform event traps (PET) that come from a known machine
 * the provider manages and that match a stored sensor. Each surviving trap becomes a
 * PetResourceEvent that is sent on. Notify drives the path: it finds the machine by UUID or agent
 * IP, checks account and sensor records in the configuration database, and translates the trap to
 * an event id through EventIdTranslator. It then drops retries using a static history dictionary,
 * updates power status under a reservation, and builds the localized message. Load must run before
 * Notify, since it creates that dictionary and resets the enable flag that EventEnable(bool) also
 * sets. AllEvents lists the events the provider can raise, built from the translator's table with
 * no trap involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider.Pim.Properties;

#pragma warning disable 1591
namespace ZenvoNor.Provider.Pim
{
    using ReservationException = ZenvoNor.Provider.CmdbReservationException;
    [ZenvoNor.Core.ModuleAttribute("MachineEventListener", RequiredLicenses = OptionLicenses.SigmaSystemCenter)]
    class MachineEventListener : IModule, IMachineEventListener, IResourceEventFilter
    {
        /// <summary>
        /// These four trap codes are compared with PETEntry.SpecificTrap in updatePowerAndOSState
        /// together with the vendor power-control flag: the first two only count under
        /// SystemControl, the last two only under DedicatedManagementControl.
        /// </summary>
        private const int ACPIPOWERON = 0x226F00;
        private const int ACPISHUTDOWN = 0x226F05;
        private const int POWERUNITON = 0x96F80;
        private const int POWERUNITOFF = 0x96F00;
        /// <summary>
        /// Event ids are printed as eight uppercase hex digits, so event id 0x1234 becomes "[PET]
        /// 0x00001234".
        /// </summary>
        private const string EVENTIDFORMAT = "[PET] 0x{0:X8}";
        /// <summary>
        /// Static retry history shared by every instance: each key joins UUID, agent address, event
        /// id and sensor number, and each list holds the traps recently seen for that key. Load
        /// replaces it, so a reload forgets all history.
        /// </summary>
        private static Dictionary<string, List<PETForAggregate>> eventTimeDic;
        /// <summary>
        /// Single instance exposed through Instance, created when the type is first initialized.
        /// </summary>
        private static MachineEventListener machineEventListener = new MachineEventListener();
        /// <summary>
        /// When false, Notify drops each PET right after logging its contents; set through
        /// EventEnable(bool) and reset to true by Load.
        /// </summary>
        private bool eventEnable = true;

        public static MachineEventListener Instance
        {
            get { return machineEventListener; }
        }

        /// <summary>
        /// ConstructorMachineEventListener
        /// </summary>
        public MachineEventListener()
        {

        }

        #region IModuleCommon

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// Version
        /// </summary>
        public Version Version
        {
            get
            {
                return this.GetType().Assembly.GetName().Version;
            }
        }

        /// <summary>
        /// Install
        /// </summary>
        /// <returns></returns>
        public bool Install()
        {
            // There is nothing to install or uninstall here, so both calls succeed without doing
            // any work.
            return true;
        }

        /// <summary>
        /// Uninstall
        /// </summary>
        /// <returns></returns>
        public bool Uninstall()
        {
            return true;
        }

        /// <summary>
        /// Load
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            try
            {
                // Re-enables events and starts an empty history; isRetriedPet reads eventTimeDic
                // without a null check, so Notify depends on this having run first.
                eventEnable = true;
                eventTimeDic = new Dictionary<string, List<PETForAggregate>>();
                // The disabled-receiving setting is only logged here; Notify does not check it
                // again.
                if (!MachineEventManager.IsEnableReceivingPet)
                {
                    EventManagerLog.DebugLog(PimUtility.GetMethodName(), DLevel.INFO, String.Format("disable receiving PET."));
                }

                EventManagerLog.DebugLog(PimUtility.GetMethodName(), DLevel.TODEBUG, String.Format("MachineEventListener is loaded."));
                return true;
            }
            catch
            {
                // Any failure, including one inside logging, reports the load as failed instead of
                // throwing.
                return false;
            }
        }

        /// <summary>
        /// Unload
        /// </summary>
        /// <returns></returns>
        public bool Unload()
        {
            try
            {
                EventManagerLog.DebugLog(PimUtility.GetMethodName(), DLevel.TODEBUG, String.Format("MachineEventListener is unloaded."));
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region ListenerCommon

        /// <summary>
        /// GetListenerInterface
        /// </summary>
        /// <returns></returns>
        public Type[] GetListenerInterface()
        {
            // Declares the two listener roles this module serves: machine event notifications and
            // resource event filtering.
            return new Type[] { typeof(IMachineEventListener), typeof(IResourceEventFilter) };
        }

        /// <summary>
        /// GetBaseModuleName
        /// </summary>
        /// <returns></returns>
        public string[] GetBaseModuleName()
        {
            // Names the modules this one builds on, taken from type names so a rename of those
            // types carries through.
            return new string[] { typeof(MachineEventManager).Name, typeof(PimProvider).Name };
        }

        #endregion

        #region IMachineEventListener

        /// <summary>
        /// Notify
        /// </summary>
        /// <param name="mEvent"></param>
        public void Notify(MachineEvent mEvent)
        {
            try
            {
                // Only traps of type Pet continue; other trap types return before their details
                // are logged.
                if (mEvent.EventData.TrapType != TrapType.Pet)
                {
                    EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("This event is not PET. Return."));
                    return;
                }
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("Receive MachineEvent"));
                EventManagerLog.DebugLog
                    (PimUtility.GetClassName(), DLevel.INFO, string.Concat(
                    "UUID:", mEvent.EventData.Uuid,
                    " SpecificTrap:0x", mEvent.EventData.SpecificTrap.ToString("X8"),
                    " AgentAddress:", mEvent.EventData.AgentAddress,
                    " Enterprise:", mEvent.EventData.Enterprise,
                    " OccurredDate:", mEvent.EventData.OccurredDate,
                    " AcceptDate:", mEvent.EventData.AcceptDate,
                    " ManufacturerId:", mEvent.EventData.ManufacturerId));
                // The enable check comes after the detail log, so disabled events still appear in
                // the debug log.
                if (!this.eventEnable)
                {
                    EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("Event Enable is false. Return."));
                    return;
                }
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Start Filtering PET."));

                // Machine lookup and all management and sensor filters run inside this call; null
                // means either no machine matched or a filter rejected the trap.
                Machine machine = getMachineByPET(mEvent.EventData);
                if (machine == null)
                {
                    EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("End Filtering PET. result: filtered. Return."));
                    return;
                }

                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("End Filtering PET. result: not filtered"));

                PETEntry petEntry = modelToPETEntry(mEvent.EventData);
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("EventIdTranslator.GetEventID() called."));
                // The translator returns boxed values where each setting has a plain key and an
                // "Inverse"-prefixed key; petEntry.Inverse chooses which one is read here and in
                // makePetResourceEvent.
                Dictionary<string, object> dic = EventIdTranslator.GetEventID(petEntry);

                // Read Sensor data, and check Linearization is 7 or not
                petEntry.Inverse = isReverseLimitSensor(mEvent, machine);

                // Unboxing casts need the exact stored type, so a value of another type raises
                // InvalidCastException, which the handler at the end of Notify logs.
                uint eventId = (petEntry.Inverse) ? (uint)dic["InverseEVENTID"] : (uint)dic["EVENTID"];
                // A managed flag of 0 ends processing below before the retry check, so such traps
                // are never recorded in the history.
                int esmProManagedFlag = (petEntry.Inverse) ? (int)dic["InverseESMPROManagedFlag"] : (int)dic["ESMPROManagedFlag"];

                // Check PET registered or not in EventTable 
                if (esmProManagedFlag == 0)
                {
                    EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("This event is not determined in ESMPRO. Return."));
                    return; // None EventTable has been registered in
                }

                petEntry.EsmEventType = (petEntry.Inverse) ? (ESMEventType)dic["InverseESMEventType"] : (ESMEventType)dic["ESMEventType"];

                // Check overtime PET retry
                if (isRetriedPet(petEntry, eventId))
                {
                    EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("PET is agregated."));
                    return; // discard overtime retry
                }

                PowerStatePetOfVendor powerControlFlag = (petEntry.Inverse) ? (PowerStatePetOfVendor)dic["InversePowerControlFlag"] : (PowerStatePetOfVendor)dic["PowerControlFlag"];
                // Power status is written before the message is built; a failed reservation is
                // logged inside and does not stop the event from being sent.
                updatePowerAndOSState(petEntry, machine, powerControlFlag);

                // Localization uses the stored manufacturer and product of the machine, or zeros
                // when none are stored.
                PropertyManager pMgr = getPropertyManager(machine);

                string message = getGlobalizedMessage(petEntry, machine, pMgr);
                PetResourceEvent petResourceEvent = makePetResourceEvent(petEntry, message, dic, machine, pMgr);

                petResourceEvent.SendEvent();
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("Send PetResourceEvent"));
            }
            catch (Exception e)
            {
                // Every exception in the pipeline is logged and swallowed here, so one bad trap
                // does not propagate to the caller.
                EventManagerLog.ExceptionLog(PimUtility.GetMethodName(), DLevel.INFO, e);
            }

        }

        /// <summary>
        /// Drops expired history, then decides whether this trap repeats one already seen and
        /// records it if not. First every entry older than PetRetrySpan seconds by local clock is
        /// removed and empty keys are deleted; with a 30-second span, an entry added 40 seconds ago
        /// goes. Then the trap counts as a retry if its key already holds an entry with the same
        /// sequence number, or one with a different specific trap whose occurred date is less than
        /// AggregateLimit seconds earlier.
        /// </summary>
        private bool isRetriedPet(PETEntry petEntry, uint eventId)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("IsRetriedPet() called."));
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Start checking overtime dic data"));
            Boolean ret = false;
            // Keys are copied to an array first because removing dictionary entries while
            // enumerating Keys would throw.
            string[] keys = new string[eventTimeDic.Keys.Count];
            eventTimeDic.Keys.CopyTo(keys, 0);
            TimeSpan spanSec = new TimeSpan(0, 0, MachineEventManager.PetRetrySpan);
            DateTime nowTime = DateTime.Now;
            List<PETForAggregate> remList;
            foreach (string key in keys)
            {
                // Expired entries are collected and removed after the inner loop, since a List
                // cannot change while it is being enumerated.
                remList = new List<PETForAggregate>();
                foreach (var val in eventTimeDic[key])
                {
                    if (nowTime - val.addListTime > spanSec)
                    {
                        remList.Add(val);
                    }
                }
                foreach (var remVal in remList)
                {
                    eventTimeDic[key].Remove(remVal);
                }
                if (eventTimeDic[key].Count == 0)
                {
                    EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Remove key:" + key));
                    eventTimeDic.Remove(key);
                }
            }
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("End checking overtime dic data"));

            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Start checking the PET is retried."));
            // The event id here is the one picked by the Inverse flag, so a plain and an inverse
            // trap from the same sensor land under different keys.
            string keyVal = petEntry.Uuid.ToString() + petEntry.AgentAddress.ToString() + eventId.ToString() + petEntry.SensorNumber.ToString();
            if (eventTimeDic.ContainsKey(keyVal))
            {
                TimeSpan aggregateLimitSpan = new TimeSpan(0, 0, MachineEventManager.AggregateLimit);

                foreach (PETForAggregate value in eventTimeDic[keyVal])
                {
                    // Worked case: with AggregateLimit 10 and a stored entry for trap 0x10, a new
                    // trap 0x20 occurring 5 seconds later gives 5 s < 10 s and is a retry; a trap
                    // with the same specific trap only counts when its sequence number matches. An
                    // earlier OccurredDate gives a negative span, which also passes the limit
                    // test.
                    if ((
                            (value.specificTrap != petEntry.SpecificTrap) &&
                            (petEntry.OccurredDate - value.occurredDate < aggregateLimitSpan)
                        ) ||
                        (value.sequenceNumber == petEntry.SequenceNumber))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            // Only non-retries are recorded, so a retry does not extend its key's life;
            // addListTime uses the local clock to match the expiry test above.
            if (!ret)
            {
                PETForAggregate petAggregate = new PETForAggregate();
                petAggregate.specificTrap = petEntry.SpecificTrap;
                petAggregate.sequenceNumber = petEntry.SequenceNumber;
                petAggregate.addListTime = DateTime.Now;
                petAggregate.occurredDate = petEntry.OccurredDate;
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Added key:" + keyVal));
                if (eventTimeDic.ContainsKey(keyVal))
                {
                    eventTimeDic[keyVal].Add(petAggregate);
                }
                else
                {
                    List<PETForAggregate> list = new List<PETForAggregate>();
                    list.Add(petAggregate);
                    eventTimeDic.Add(keyVal, list);
                }
            }
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("End checking the PET is retried. result:" + ret));
            return ret;
        }

        /// <summary>
        /// Reads the stored sensor for the trap's sensor type and number on the physical machine; a
        /// sensor that is not stored counts as not inverse.
        /// </summary>
        private bool isReverseLimitSensor(MachineEvent mEvent, Machine machine)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Start checking the PET send from inverse sensor."));
            bool ret = false;
            Sensor sensor = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Machine mc = getPhysicalMachine(session, machine);
                Dao.Sensor daoSensor = session.GetDao<Dao.Sensor>();
                sensor = daoSensor.Read(mc.Identifier, mEvent.EventData.EventSensorTypeByte, mEvent.EventData.SensorNumberByte);
            }
            if ((sensor != null) && (sensor.Linearization == 7))
            {
                ret = true;
            }
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("End checking the PET send from inverse sensor. result:" + ret));
            return ret;
        }

        /// <summary>
        /// Completes the PETEntry status and builds the outgoing event from it, the localized
        /// message and the translator dictionary; every dictionary read takes the Inverse-prefixed
        /// key when petEntry.Inverse is set.
        /// </summary>
        private PetResourceEvent makePetResourceEvent(PETEntry petEntry, string message, Dictionary<string, object> dic, Machine machine, PropertyManager pMgr)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Start making PetResourceEvent"));
            PetResourceEvent petResourceEvent = new PetResourceEvent();
            // SensorStatus must be set before PetResourceEventDetail is built from the entry and
            // before it is printed in the message.
            petEntry.SensorStatus = (petEntry.Inverse) ? (SensorStatus)dic["InverseLEVEL"] : (SensorStatus)dic["LEVEL"];
            petResourceEvent.PETEntry = petEntry;
            petResourceEvent.Detail = new PetResourceEventDetail(petEntry);

            string categoryName = getSensorCategoryName(machine, petEntry, pMgr);
            // Produces text shaped like "[status] category: message [node1(agent address)]"; the
            // category part is empty when no sensor group is stored.
            petResourceEvent.Detail.Messages = string.Format("[{0}] {1}: {2} [{3}]",
                petEntry.SensorStatus.ToString(), categoryName, message, getLogMessage(petEntry, machine));
            petResourceEvent.ProviderId = EventHistoryProviderIdType.Pim.ToString();
            // Derived the same way as in Notify, so the shown id matches the one used for retry
            // detection.
            uint eventId = (petEntry.Inverse) ? (uint)dic["InverseEVENTID"] : (uint)dic["EVENTID"];
            petResourceEvent.Detail.Id = String.Format(EVENTIDFORMAT, eventId);
            petResourceEvent.Category = (petEntry.Inverse) ? (EventCategory)dic["InverseCategory"] : (EventCategory)dic["Category"];
            petResourceEvent.Target = new PetResourceEventTarget();
            // Surveillance type and subtype are stored as enum names, not numbers.
            petResourceEvent.AdvancedCategorySurveillance = (petEntry.Inverse) ? ((AdvancedEventCategory.SurveillanceType)dic["InverseSurveillanceType"]).ToString() : ((AdvancedEventCategory.SurveillanceType)dic["SurveillanceType"]).ToString();
            petResourceEvent.AdvancedCategorySurveillanceSub = (petEntry.Inverse) ? ((AdvancedEventCategory.SubType)dic["InverseSubType"]).ToString() : ((AdvancedEventCategory.SubType)dic["SubType"]).ToString();

            ((PetResourceEventTarget)petResourceEvent.Target).LogMessage = getLogMessage(petEntry, machine);
            ((PetResourceEventTarget)petResourceEvent.Target).Guid = machine.Identifier;
            ((PetResourceEventTarget)petResourceEvent.Target).Uuid = machine.Uuid;
            ((PetResourceEventTarget)petResourceEvent.Target).IpAddress = petEntry.AgentAddress;
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("End making PetResourceEvent"));
            return petResourceEvent;
        }

        /// <summary>
        /// Builds the display source: machine name with the agent address in parentheses, or the
        /// address alone when the name is null or empty.
        /// </summary>
        private string getLogMessage(PETEntry petEntry, Machine machine)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Start making LogMessage"));
            string ipAddress = petEntry.AgentAddress;
            if (!String.IsNullOrEmpty(machine.Name))
            {
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("End making LogMessage. result: Name(IPAddress)"));
                return machine.Name + "(" + ipAddress + ")";
            }
            else
            {
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("End making LogMessage. result: IPAddress"));
                return ipAddress;
            }
        }

        /// <summary>
        /// Looks up the sensor on the physical machine, then its sensor group, and asks the
        /// PropertyManager for the group's localized name; an empty string comes back when either
        /// record is missing.
        /// </summary>
        private string getSensorCategoryName(Machine machine, PETEntry petEntry, PropertyManager pMgr)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Start getting sensor category name."));
            string categoryName = "";
            SensorGroup sensorGroupModel = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Machine md = getPhysicalMachine(session, machine);
                Dao.Sensor daoSensor = session.GetDao<Dao.Sensor>();
                Model.Sensor sensorModel = daoSensor.Read(md.Identifier, petEntry.SensorType, petEntry.SensorNumber);
                if (sensorModel != null)
                {
                    Dao.SensorGroup daoSensorGroup = session.GetDao<Dao.SensorGroup>();
                    sensorGroupModel = daoSensorGroup.Read(sensorModel.SensorGroupId);
                }
                else
                {
                    EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Sensor Model is null."));
                }
            }
            if (sensorGroupModel != null)
            {
                categoryName = pMgr.GetLocalizedSensorCategoryName(sensorGroupModel);
            }
            else
            {
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("SensorGroup Model is null."));
            }

            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, "End getting sensor category name. result:" + categoryName);
            return categoryName;
        }

        /// <summary>
        /// Builds the localizer from the physical machine's stored settings, falling back to
        /// manufacturer 0 and product 0 when no settings row exists, with the current thread
        /// culture in both cases.
        /// </summary>
        private PropertyManager getPropertyManager(Machine machine)
        {
            MachineSettings machineSettings = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Machine mc = getPhysicalMachine(session, machine);
                Dao.MachineSettings daoMachineSettings = session.GetDao<Dao.MachineSettings>();
                machineSettings = daoMachineSettings.ReadByMachineId(mc.Identifier);
            }
            ManufacturerId machineSettingsManufacturerId = 0;
            int machineSettingsProductId = 0;

            if (machineSettings != null)
            {
                machineSettingsManufacturerId = (ManufacturerId)machineSettings.ManufacturerId;
                machineSettingsProductId = machineSettings.ProductId;
            }

            PropertyManager pMgr = new PropertyManager(machineSettingsManufacturerId, machineSettingsProductId, System.Globalization.CultureInfo.CurrentCulture);
            return pMgr;
        }

        /// <summary>
        /// Copies the trap into a fresh PETEntry; the agent address becomes text and sensor number,
        /// sensor type, event type and offset come from the single-byte fields. Inverse, status and
        /// event type are left for Notify and makePetResourceEvent to fill.
        /// </summary>
        private PETEntry modelToPETEntry(SNMPTrap item)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Start conversion of SNMPTrapModel into PETEntry."));
            PETEntry petEntry = new PETEntry();
            petEntry.Uuid = item.Uuid;
            petEntry.AgentAddress = item.AgentAddress.ToString();
            petEntry.SequenceNumber = item.SequenceNumber;
            petEntry.OccurredDate = item.OccurredDate;
            petEntry.AcceptDate = item.AcceptDate;
            petEntry.SensorNumber = item.SensorNumberByte;
            petEntry.SpecificTrap = item.SpecificTrap;
            petEntry.EventType = item.EventTypeByte;
            petEntry.SensorType = item.EventSensorTypeByte;
            petEntry.EventOffset = item.EventOffsetByte;
            petEntry.ManufacturerId = item.ManufacturerId;

            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("End conversion of SNMPTrapModel into PETEntry."));
            return petEntry;
        }

        /// <summary>
        /// Returns the machine only if it exists and passes the three filters in order; &amp;&amp;
        /// stops at the first false, so later database checks are skipped.
        /// </summary>
        private Machine getMachineByPET(SNMPTrap pet)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Start Checking existence of Machine."));
            Machine machine = getMachine(pet);
            if (machine == null)
            {
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("Machine does not exist."));
                return null;
            }
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Machine exists."));
            // MachineId is set on the trap before the filters, because hasSensorData logs it and
            // hands the trap to the operation log.
            pet.MachineId = machine.Identifier;

            if (isNotManagedByESM(machine, pet.ManufacturerId) && isMangedByPIM(machine) && hasSensorData(machine, pet))
            {
                    return machine;
            }

            return null;
        }

        private Machine getMachine(SNMPTrap pet)
        {
            Machine machine = null;

            // EnvironmentData.DoMachineMatching turns on UUID-based matching; when it is off only
            // the agent IP is used.
            if (EnvironmentData.DoMachineMatching)
            {
                machine = getMachineByUuidOrIP(pet);
            }
            else
            {
                machine = getMachineByIP(pet);
            }
            return machine;
        }

        /// <summary>
        /// Only the first machine found for the agent address over an out-of-band IPMI-over-LAN
        /// connection is used, since both branches break. If that machine is not logical and has a
        /// logical counterpart, the counterpart is returned; otherwise the machine itself.
        /// </summary>
        private Machine getMachineByIP(SNMPTrap pet)
        {
            Machine machine = null;
            try
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                    foreach (Machine readedValue in machineDao.EnumerateByMatchIp(pet.AgentAddress.ToString(), ConnectType.Oob, AccountProtocolType.IpmiOverLan))
                    {
                        if ((readedValue.MachineSubType & MachineSubType.Logical) != MachineSubType.Logical)
                        {
                            Machine readedValueLogical = machineDao.ReadLogical(readedValue);
                            if (readedValueLogical != null)
                            {
                                machine = readedValueLogical;
                                break;
                            }
                        }
                        machine = readedValue;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Database errors are logged and leave the result null unless a machine was
                // already chosen.
                EventManagerLog.ExceptionLog(PimUtility.GetMethodName(), DLevel.INFO, e);
            }

            if (machine == null)
            {
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("No machine matches with this IP Address (OOB, IPMI):" + pet.AgentAddress.ToString()));
            }
            return machine;
        }

        private Machine getMachineByUuidOrIP(SNMPTrap pet)
        {
            Machine machine = null;

            if (pet.ManufacturerId != ManufacturerId.DELL)
            {
                // Machines of vendors other than Dell are looked up by UUID.
                machine = getMachineByUuid(pet);
            }
            else
            {
                // The manufacturer id compared above is matched by agent IP, the same lookup used
                // when matching is off.
                machine = getMachineByIP(pet);
            }
            return machine;
        }

        private Machine getMachineByUuid(SNMPTrap pet)
        {
            //pet.VarBindAry 16 バイトをコピーして、UUIDとして扱う。

            // get physical Machine's mc.Identifier

            Machine machine = null;
            byte[] byteUuid = new byte[16];
            // The UUID is taken from the first 16 bytes of VarBindAry; a shorter array makes
            // Array.Copy throw ArgumentException, which Notify catches.
            Array.Copy(pet.VarBindAry, byteUuid, 16);

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                machine = machineDao.ReadPhysicalByUuidList(Utility.CreateUuidList(byteUuid));
            }

            if (machine == null)
            {
                // The log prints pet.Uuid, which is a different value from the VarBindAry bytes
                // used for the lookup.
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("No machine matches with this UUID:" + pet.Uuid.ToString()));
            }


            return machine;
        }

        /// <summary>
        /// This returns true when the trap's manufacturer is not CALTETIX, or when the machine is
        /// not flagged Physical. A CALTETIX PET from a physical machine is left to ESMPRO. A null
        /// machine gives false.
        /// </summary>
        private bool isNotManagedByESM(Machine machine, ManufacturerId manufacturerId)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("IsNotManagedByESM() called"));
            bool ret = false;
            if (machine != null)
            {
                if ((manufacturerId != ManufacturerId.CALTETIX) || ((machine.MachineSubType & MachineSubType.Physical) != MachineSubType.Physical))
                {
                    ret = true;
                }
            }
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("IsNotManagedByESM() result:" + ret));
            if (!ret)
            {
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("ESMPRO manages the machine:" + ((machine != null) ? machine.Identifier.ToString() : "machine is null")));
            }
            return ret;
        }

        /// <summary>
        /// Treats a machine as provider-managed when an out-of-band account exists for its physical
        /// machine or, failing that, for the logical machine linked to it.
        /// </summary>
        private bool isMangedByPIM(Machine machine)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("IsManagedByPIM() called"));
            bool ret = false;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.MachineAccount daoMachineAccount = session.GetDao<Dao.MachineAccount>();
                {
                    Machine md = getPhysicalMachine(session, machine);
                    MachineAccount read = daoMachineAccount.Read(md.Identifier, ConnectType.Oob);
                    if (read != null)
                    {
                        ret = true;
                    }
                    if (!ret)
                    {
                        // get logicalmachine Identifier
                        Dao.Machine daoMachine = session.GetDao<Dao.Machine>();
                        Machine readedMachine = daoMachine.ReadLogical(md);
                        //養殖されている機器がない時夜はヌル
                        if (readedMachine != null)
                        {
                            read = daoMachineAccount.Read(readedMachine.Identifier, ConnectType.Oob);
                            if (read != null)
                            {
                                ret = true;
                            }
                        }
                    }
                }
            }
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("IsManagedByPIM() result:" + ret));
            if (!ret)
            {
                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("this pet isn't from managed machine by PIM since no machine account data matches with MachineId:" + machine.Identifier.ToString()));
            }
            return ret;
        }

        /// <summary>
        /// True when a sensor with the trap's sensor type and number is stored for the physical
        /// machine. When it is missing, the sensor groups are enumerated: if the machine has none,
        /// an operation log entry reports missing sensor data; if some exist, only a debug line is
        /// written. The result is false in both cases.
        /// </summary>
        private bool hasSensorData(Machine machine, SNMPTrap pet)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("hasSensorData() called."));
            bool ret = false;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                //養殖された機器は物理機器に対して、登録なのでそちらを参照する必要がある
                Machine mc = getPhysicalMachine(session, machine);
                Dao.Sensor s = session.GetDao<Dao.Sensor>();
                if (s.Read(mc.Identifier, pet.EventSensorTypeByte, pet.SensorNumberByte) != null)
                {

                    ret = true;
                }

                EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("hasSensorData() result:" + ret));
                if (!ret)
                {
                    EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("no sensor matches with MachineId:" + pet.MachineId.ToString() + " EventSensorTypeByte:0x" + pet.EventSensorTypeByte.ToString("X2") + " SensorNumberByte:0x" + pet.SensorNumberByte.ToString("X2")));
                    bool isThereJustOtherSensor = true;
                    {
                        Dao.SensorGroup sg = session.GetDao<Dao.SensorGroup>();
                        // enumerateは、IEnumerableをreturnする。

                        foreach (SensorGroup sensorGroup in sg.EnumerateSensorGroup(mc.Identifier))
                        {
                            // One group is enough to show sensor data exists, so the loop stops at
                            // the first item without reading it.
                            isThereJustOtherSensor = false;
                            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("other sensor data exists."));
                            break;
                        }
                        if (isThereJustOtherSensor)
                        {
                            EventManagerLog.OperationLog(pet, ZenvoNor.Provider.Pim.Properties.Resources.ErrorSensorDataNotExist, EventHistoryProviderIdType.Pim);
                            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.INFO, String.Format("no sensor data exists."));
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps the vendor flag and specific trap to Up or Down, and any other pair returns without
        /// touching the database. SystemControl with the first constant gives Up,
        /// DedicatedManagementControl with the last gives Down, and SystemControl with a
        /// dedicated-control code matches nothing.
        /// </summary>
        private void updatePowerAndOSState(PETEntry petEntry, Machine machine, PowerStatePetOfVendor vendor)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("UpdatePowerAndOSState() called"));
            try
            {
                PowerStatus powerStatus = PowerStatus.NotUse;
                if ((vendor == PowerStatePetOfVendor.SystemControl) && (petEntry.SpecificTrap == ACPIPOWERON))
                {
                    powerStatus = PowerStatus.Up;
                }
                else if ((vendor == PowerStatePetOfVendor.SystemControl) && (petEntry.SpecificTrap == ACPISHUTDOWN))
                {
                    powerStatus = PowerStatus.Down;
                }
                else if ((vendor == PowerStatePetOfVendor.DedicatedManagementControl) && (petEntry.SpecificTrap == POWERUNITON))
                {
                    powerStatus = PowerStatus.Up;
                }
                else if ((vendor == PowerStatePetOfVendor.DedicatedManagementControl) && (petEntry.SpecificTrap == POWERUNITOFF))
                {
                    powerStatus = PowerStatus.Down;
                }
                else
                {
                    return;
                }
                updatePowerWithReservation(machine, powerStatus);
            }
            catch (ReservationException re)
            {
                EventManagerLog.ExceptionLog(PimUtility.GetMethodName(), DLevel.INFO, re);
                EventManagerLog.DebugLog(PimUtility.GetMethodName(), DLevel.ERROR, "Faild in updating power status.");
            }
        }

        /// <summary>
        /// Wraps the status write in a reservation keyed by machine identifier and this class name;
        /// the finally block deletes it even when UpdateMachineStatus throws, and the using block
        /// disposes the reservation store.
        /// </summary>
        private void updatePowerWithReservation(Machine machine, PowerStatus powerStatus)
        {
            using (Reservation reservation = new Reservation(ZenvoNor.MappedFileMode.ReadWrite))
            {
                ZenvoNor.Model.Reservation res =
                    new ZenvoNor.Model.Reservation(machine.Identifier, this.GetType().Name);

                // If the reservation cannot be created, the power status stays unchanged and no
                // exception is raised.
                if (!reservation.TryCreate(res))
                {
                    EventManagerLog.DebugLog(PimUtility.GetMethodName(), DLevel.ERROR, "Faild in DB reservation.");
                    return;
                }

                try
                {
                    PimUtility.UpdateMachineStatus(machine, powerStatus);
                }
                finally
                {
                    reservation.Delete(res);
                }
            }
        }

        /// <summary>
        /// Returns the EventString entry of the localized PET message; the Dictionary indexer
        /// throws KeyNotFoundException when that entry is absent.
        /// </summary>
        private string getGlobalizedMessage(PETEntry agregatedEntry, Machine machine, PropertyManager pMgr)
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("GetGlobalizedMessage() called."));
            Dictionary<string, string> messages = pMgr.GetLocalizedPETMessage(agregatedEntry);
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, "GetGlobalizedMessage() result:" + messages["EventString"]);

            return messages["EventString"];
        }

        /// <summary>
        /// Callers read sensors, settings and accounts through this, so those lookups use the
        /// physical machine's identifier; a machine with the Logical flag is swapped for its
        /// physical one inside the caller's transaction.
        /// </summary>
        private Machine getPhysicalMachine(Transaction session, Machine machine)
        {
            if ((machine.MachineSubType & MachineSubType.Logical) == MachineSubType.Logical)
            {
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                return machineDao.ReadPhysical(machine);
            }
            return machine;
        }

        #endregion
        #region IResourceEventFilter
        public void EventEnable(bool mode)
        {
            // Switches Notify's processing on or off for this instance; Load switches it back on.
            eventEnable = mode;

        }

        public bool EventEnable()
        {
            return eventEnable;
        }

        public ResourceEvent[] AllEvents()
        {
            ResourceEvent[] resourceEvents = null;
            try
            {
                // Any failure while building the list gives an empty array instead of null or an
                // exception.
                resourceEvents = getAllPetEventList();
            }
            catch (Exception)
            {
                return new ResourceEvent[0];
            }
            return resourceEvents;
        }

        /// <summary>
        /// Builds one PetResourceEvent per translator table entry whose managed flag is 1 and whose
        /// EventId equals its AlternateEventId, with messages in the current culture and no
        /// machine-specific settings.
        /// </summary>
        private ResourceEvent[] getAllPetEventList()
        {
            EventManagerLog.DebugLog(PimUtility.GetClassName(), DLevel.TODEBUG, String.Format("Enter AllEvents()"));
            List<PetResourceEvent> ret = null;
            try
            {
                PropertyManager pMgr = new PropertyManager(0, 0, System.Globalization.CultureInfo.CurrentCulture);
                ret = new List<PetResourceEvent>();
                foreach (KeyValuePair<uint, EventEntry> eventTable in EventIdTranslator.GetEventIdTable())
                {
                    if ((eventTable.Value.ESMproManagedFlag == 1) && (eventTable.Value.EventId == eventTable.Value.AlternateEventId))
                    {
                        PetResourceEvent petResourceEvent = new PetResourceEvent();
                        petResourceEvent.ProviderId = EventHistoryProviderIdType.Pim.ToString();
                        petResourceEvent.Category = (EventCategory)eventTable.Value.Category.Value;

                        petResourceEvent.Detail = new ResourceEventDetail();
                        petResourceEvent.Detail.Id = String.Format(EVENTIDFORMAT, eventTable.Value.AlternateEventId);

                        PETEntry petEntry = new PETEntry();
                        // Fields are unpacked from the alternate id: bits 8-15 give the event
                        // type, bits 16-23 the sensor type, and bits 0-7 plus the top bit the
                        // offset. For 0x80056F03 this gives event type 0x6F, sensor type 0x05 and
                        // offset 0x03 | 0x80 = 0x83; each double division is exact because the
                        // masked value is a multiple of its divisor.
                        petEntry.EventType = System.Convert.ToByte((double)(eventTable.Value.AlternateEventId & 0x0000FF00) / 0x100);
                        petEntry.SensorType = System.Convert.ToByte((double)(eventTable.Value.AlternateEventId & 0x00FF0000) / 0x10000);
                        byte eventOffsetLow = System.Convert.ToByte(eventTable.Value.AlternateEventId & 0x000000FF);
                        byte eventOffsetHigh = System.Convert.ToByte((eventTable.Value.AlternateEventId & 0x80000000) / 0x1000000);
                        petEntry.EventOffset = System.Convert.ToByte(eventOffsetLow | eventOffsetHigh);
                        petEntry.Inverse = false;
                        // The level is printed by name, and both the category and the event text
                        // come from the same localized lookup, which is performed twice.
                        petResourceEvent.Detail.Messages =
                            string.Format("[{0}] {1}: {2}",
                                          eventTable.Value.Level.ToString(),
                                          pMgr.GetLocalizedPETMessage(petEntry)["CategoryName"],
                                          pMgr.GetLocalizedPETMessage(petEntry)["EventString"]);
                        ret.Add(petResourceEvent);

                    }
                }
            }
            catch (Exception e)
            {
                EventManagerLog.ExceptionLog(PimUtility.GetMethodName(), DLevel.INFO, e);
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Filter
        /// </summary>
        /// <returns></returns>
        public ResourceEvent[] Filter()
        {
            // Returns null rather than an empty array, so callers must allow null here.
            return null;
        }

        /// <summary>
        /// AddEnableEvents
        /// </summary>
        /// <param name="item"></param>
        public void AddEnableEvents(ResourceEvent[] item)
        {
            return;
        }

        /// <summary>
        /// RemoveEnableEvents
        /// </summary>
        /// <param name="item"></param>
        public void RemoveEnableEvents(ResourceEvent[] item)
        {
            return;
        }
        #endregion

        /// <summary>
        /// One remembered trap in the retry history: sequence number and specific trap decide
        /// whether a trap is a retry, addListTime controls expiry by the local clock, and
        /// occurredDate sets the aggregation window.
        /// </summary>
        private class PETForAggregate
        {
            internal int sequenceNumber;
            internal int specificTrap;
            internal DateTime addListTime;
            internal DateTime occurredDate;
        }
    }

}
