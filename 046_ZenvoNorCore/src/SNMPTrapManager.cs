using System;
using System.Collections.Generic;
using System.Reflection;
using ZenvoNor.Model;

using ZenvoNor;

namespace ZenvoNor.Core
{
	/// <summary>
    /// Manages the SNMP trap event manager.
	/// </summary>
    [ModuleAttribute("SNMPTrapManager", RequiredLicenses = OptionLicenses.OpenManageChanel)]
	internal class SNMPTrapManager : IModule, IMachineEventListener, IResourceEventFilter
	{
        /// <summary>
        /// A singleton object of SNMP trap manager.
        /// </summary>
        static SNMPTrapManager snmpTrapManager = new SNMPTrapManager();

		/// <summary>
        /// Triggered event.
		/// </summary>
		private ResourceEvent[] eventList;

        /// <summary>
        /// Trap receiver.
        /// </summary>
        private TrapEventDataReader dataReader;


        /// <summary>
        /// A Factory class for Vendor Specific Rule.
        /// </summary>
        private VendorSpecificRuleFactory factory;
        /// <summary>
        /// Status of event.
        /// </summary>
        private bool eventEnable = false;

        /// <summary>
        /// Trap receiver.
        /// </summary>
        internal TrapEventDataReader DataReader
        {
            get { return this.dataReader; }
        }

        /// <summary>
        /// Factory class for Vendor Specific Event Rule.
        /// </summary>
        internal VendorSpecificRuleFactory Factory
        {
            get { return this.factory; }
        }

        /// <summary>
        /// Returns the singleton object of the SNMP trap manager.
        /// </summary>
        static public SNMPTrapManager Instance
        {
            get { return snmpTrapManager; }
        }

        /// <summary>
        /// Returns the module name of the SNMP trap manager.
        /// </summary>
        public string Name
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// Returns the version of the SNMP trap manager.
        /// </summary>
        public Version Version
        {
            get { return this.GetType().Assembly.GetName().Version; }
        }

		/// <summary>
        /// Installs the SNMP trap manager.
		/// </summary>
		/// <returns></returns>
		public bool Install()
		{
			return true;
		}

		/// <summary>
        /// Uninstalls the SNMP trap manager.
		/// </summary>
		/// <returns></returns>
		public bool Uninstall()
		{
			return true;
		}

		/// <summary>
        /// Loads the SNMP trap manager.
		/// </summary>
		/// <returns></returns>
		public bool Load()
		{
			try
			{
				// When receiving is disabled, Load still reports success, but dataReader stays
				// null; AllEvents checks for this.
				if ( !MachineEventManager.IsEnableReceivingSnmpTrap )
				{
					// Output event manager log
					EventManagerLog.DebugLog("STM.Load", DLevel.INFO, "disable receiving vendor specific SNMP Trap.");
					return true;
				}

                dataReader = new TrapEventDataReader();

                // When the reader is disabled, factory and eventList stay null, and Notify returns
                // before using them.
                if (!this.dataReader.Enable)
                {
                    EventManagerLog.OperationLog(EventManagerLog.makeTrapModelForOperationLog(), SNMPTrapReceiver.Resource.DisableVendorSpecificTrap, EventHistoryProviderIdType.Reserved_Size8);
                    return true;
                }
				
                // The factory must be built before the events, and both come from the same reader.
                factory = new VendorSpecificRuleFactory(dataReader.VendorSpecificRuleList);
	
				// Create resource event list
				eventList = makeAllEvents();

				return true;
			}
			catch ( Exception ex )
			{
				// Output event manager log
				EventManagerLog.ExceptionLog("STM.Load", DLevel.INFO, ex);
				// A failed load returns false, while the disabled paths above return true.
				return false;
			}
		}

		/// <summary>
        /// Unloads the SNMP trap manager.
		/// </summary>
		/// <returns></returns>
		public bool Unload()
		{
			try
			{	
				// Output event manager log
				EventManagerLog.DebugLog("STM.Unload", DLevel.TRACE, "SNMPTrapManager is unloaded.");
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
        /// Returns the type information of the listener of events published in the SNMP trap manager.
		/// </summary>
		/// <returns></returns>
		public System.Type[] GetListenerInterface()
		{
			return new System.Type[] { typeof(IMachineEventListener), typeof(IResourceEventFilter) };
		}

		/// <summary>
        /// Returns the type information of reference in the SNMP trap manager.
		/// </summary>
		/// <returns></returns>
		public string[] GetBaseModuleName()
		{
			return new string[] { typeof(MachineEventManager).Name };
		}

		/// <summary>
        /// Enable event filter.
		/// </summary>
        /// <param name="mode">Status of event</param>
		public void EventEnable(bool mode)
		{
			eventEnable = mode;
		}

		/// <summary>
        /// Returns the status of event.
		/// </summary>
		/// <returns></returns>
		public bool EventEnable()
		{
			return eventEnable;
		}
		
		/// <summary>
        /// Returns the triggered event.
		/// </summary>
		/// <returns></returns>
		public ResourceEvent[] AllEvents()
		{
			EventManagerLog.DebugLog("STM.AllEvents", DLevel.TRACE, "called.");

            //SNMP Trap disable
            if (dataReader == null || !dataReader.Enable)
				return new ResourceEvent[ 0 ];

            //esent list not using filters registration function in the implementation.
            //all the event execution configuration files created eventList.
            return eventList;
		}

		/// <summary>
        /// Registers the filter.
		/// </summary>
		/// <returns></returns>
		public ResourceEvent[] Filter()
		{
            //esent list not using filters registration function in the implementation.
            //all the event execution configuration files created eventList.
            return null;
		}

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="item"></param>
        public void AddEnableEvents(ResourceEvent[] item)
        {
            return;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="item"></param>
        public void RemoveEnableEvents(ResourceEvent[] item)
        {
            return;
        }

        /// <summary>
        /// Notification of a SNMP trap.
        /// </summary>
        /// <param name="item"></param>
        public void Notify(MachineEvent item)
		{
			try
			{
				// Check item null.
				if ( item == null )
				{
					EventManagerLog.DebugLog("STM.Notify", DLevel.INFO, "This event data is null.");
					return;
				}

				EventManagerLog.DebugLog("STM.Notify", DLevel.INFO, item.EventData.ToString());
				// Check event type is SNMP Trap.
				if ( item.EventData.TrapType != TrapType.EnterpriseSpecificTrap )
				{
					EventManagerLog.DebugLog("STM.Notify", DLevel.INFO, "This event is not normal SNMP Trap.");
					return;
				}
				
				// Check "Engine.exe.config: SnmpTrapEventUtilizationFeature" is enabled or not.
				if ( DataReader.Enable == false )
				{
					EventManagerLog.DebugLog("STM.Notify", DLevel.INFO, "SNMP Trap Managemnt feature is disabled.");
					return;
				}

				// Get Vendor Rule
                VendorSpecificRule vsRule = Factory.GetVendorRule(item.EventData.Enterprise);
				if ( vsRule == null )
				{
					EventManagerLog.DebugLog("STM.Notify", DLevel.INFO, "Specified Enterprise Rule is not defined.");
					return;
				}
				
#region Make Resource Event & Send Event
				//  Make Resource Event
                ResourceEvent retEvent = null;
                // A null result means the trap lacked the data the rule needs, so the trap is
                // dropped without sending anything.
                retEvent = vsRule.MakeResourceEvent(item.EventData);
				
				// Check Resource Event
				if ( retEvent == null )
				{
					EventManagerLog.DebugLog("STM.Notify", DLevel.INFO, "Trap doesn't have enough data to make Resource Event.");
					return;
				}

				EventManagerLog.DebugLog("STM.Notify", DLevel.TRACE, "Uuid: " +retEvent.Target.Uuid);
				
				EventManagerLog.DebugLog("STM.Notify", DLevel.TRACE, "Severity: " + retEvent.Detail.Severity );
				
				EventManagerLog.DebugLog("STM.Notify", DLevel.TRACE, "Category: " + retEvent.Category );
				
				EventManagerLog.DebugLog("STM.Notify", DLevel.TRACE, "EventId: " + retEvent.Detail.Id );
				
				EventManagerLog.DebugLog("STM.Notify", DLevel.TRACE, "Message: " + retEvent.Detail.Messages );
				
				//Send Resource Event
                retEvent.SendEvent();
#endregion
			}
			catch( Exception ex )
			{
				EventManagerLog.ExceptionLog("STM.Notify", DLevel.INFO, ex);
			}
		}

		/// <summary>
        /// Makes all events which send via the SNMP trap manager.
		/// </summary>
		/// <returns></returns>
		private ResourceEvent[] makeAllEvents()
		{
			// This builds one template event per definition across all the definition
			// dictionaries. Targets are left at their defaults; only the category, ID and message
			// come from the file.
			List<ResourceEvent> returnList = new List<ResourceEvent>();
			try
			{
				// Get Event data from definition files.
                foreach (Dictionary<string, TrapEventDefinition> trapEventDefs in this.dataReader.AllEventList.Values)
                {
                    foreach (TrapEventDefinition eventDef in trapEventDefs.Values)
                    {
                        // The inner try means a faulty definition is logged and skipped while the
                        // rest are still added.
                        try
                        {
                            EventManagerLog.DebugLog("STM.makeAllEvents", DLevel.TRACE, "EventID:" + eventDef.EventId);

                            ResourceEvent retEvent = new ResourceEvent();
                            retEvent.Detail = new ResourceEventDetail();
                            retEvent.Target = new SNMPTargetIdentifier();
                            retEvent.TargetDevice = new SNMPTargetDeviceIdentifier();
                            retEvent.ProviderId = EventHistoryProviderIdType.Reserved_Size8.ToString();
                            retEvent.Category = eventDef.Category;
                            retEvent.Detail.Id = eventDef.EventId;
                            retEvent.Detail.Messages = eventDef.Message;

                            returnList.Add(retEvent);
                        }
                        catch (Exception ex)
                        {
                            EventManagerLog.ExceptionLog("STM.makeAllEvents", DLevel.INFO, ex);
                        }
                    }
                }
			}
			catch ( Exception ex )
			{
				EventManagerLog.ExceptionLog("STM.makeAllEvents", DLevel.INFO, ex);
				return new ResourceEvent[ 0 ];
			}	
			return returnList.ToArray();
		}
	}
}
