/*
 * Wraps a raw VimApi event together with the catalog definition and the target it resolves to.
 * Create picks a mapping definition through the monitor's tables, builds an identifier from it,
 * and looks that identifier up in the manager's EventTable. If the exact identifier is absent, it
 * tries the event's base-type names instead. An event that resolves to nothing yields null, and
 * the list overload drops those.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware
{
	internal class VMwareEvent
	{
		private VMwareEventDefinition definition;
		private VMwareEventTargetBase target;
		/// <summary>
		/// DateTime.MinValue stays until CreatedTime is assigned.
		/// </summary>
		private DateTime createdTime = DateTime.MinValue;
		private string message;
		private string userName;
		
		internal VMwareEventDefinition Definition
		{
			get { return definition; }
		}

		internal VMwareEventTargetBase Target
		{
			get { return target; }
		}
		
		internal string Message
		{
			get { return message; }
			set { message = value; }
		}
		
		internal DateTime CreatedTime
		{
			get { return createdTime; }
			// Stored in UTC; ToUniversalTime treats a value of unspecified kind as local time.
			set { createdTime = value.ToUniversalTime(); }
		}
		
		internal string UserName
		{
			get { return userName; }
			set { userName = value; }
		}
		
		internal int EventChainId
		{
			get; private set;
		}

		internal VimApi.Event RawData
		{
			get; private set;
		}

		internal VMwareEvent(VMwareEventDefinition definition, VMwareEventTargetBase target, VimApi.Event rawData = null)
		{
			this.definition = definition;
			this.target = target;
			this.RawData = rawData;
		}
		
		internal static VMwareEvent Create(VMwareEventManageBase manage, VMwareEventMonitorBase monitor, VimApi.Event item)
		{
			EventMappingDefinition eventMappingDefinition = EventMappingDefinition.Get(item, monitor);
			VMwareEventIdentifier id = VMwareEventIdentifier.Create(item, eventMappingDefinition);
			Logger.Out.Trace5("{0} - {1}", id.ToString(), id.ExtraId);
			
			// if there is no item corresponding to id in EventTable, seek with granularity of this event's class name
			if(manage.EventTable.ContainsKey(id) == false)
			{
				// The search keeps the canonical name and swaps only the type name, starting at
				// the direct base class. For an event of type C deriving from B deriving from
				// Event, it tries B, then Event, and so on up to DynamicData. The DynamicData name
				// is tested by the check after the loop ends.
				Type t = item.GetType().BaseType;
				VMwareEventIdentifier newId = new VMwareEventIdentifier(t.Name, id.CanonicalName);
				while(t != typeof(VimApi.DynamicData))
				{
					if(manage.EventTable.ContainsKey(newId) == true)
						break;
					t = t.BaseType;
					newId = new VMwareEventIdentifier(t.Name, id.CanonicalName);
				}
				if(manage.EventTable.ContainsKey(newId) == false)
					//if there is no item corresponding to new id, return null
					return null;
				Logger.Out.Trace5("{0} is derived from {1}.", id, newId);
				id = newId;
			}
			
			// id is now either the exact match or a base-type match that was found in EventTable,
			// so the indexer finds an entry.
			VMwareEventDefinition edef = manage.EventTable[id];
			VMwareEventTargetBase target = VMwareEventTargetBase.Create(monitor, item);
			Logger.Out.Trace5(target.ToString());
			// The object initializer runs after the constructor, so CreatedTime goes through its
			// UTC conversion.
			VMwareEvent eobj = new VMwareEvent(edef, target, item){
				Message = item.fullFormattedMessage,
				CreatedTime = item.createdTime,
				UserName = item.userName,
				EventChainId = item.chainId,
			};
			return eobj;
		}
		
		internal static List<VMwareEvent> Create(VMwareEventManageBase manage, VMwareEventMonitorBase monitor, VimApi.Event[] items)
		{
			List<VMwareEvent> result = new List<VMwareEvent>();
			// Input order is kept; events for which Create returns null are skipped instead of
			// ending the batch.
			foreach(VimApi.Event item in items)
			{
				VMwareEvent e = VMwareEvent.Create(manage, monitor, item);
				if(e != null)
					result.Add(e);
			}
			return result;
		}
	}
}
