/*
 * Holds per-manager state for watching one vCenter: the manager model, a cached URL, the
 * connection, and one lookup table per kind of mapping definition. Each table is built from the
 * MappingTable of a VMwareEventManageBase, and the mapping Get methods read them to classify
 * incoming events. ExecuteAction then runs an event's configured actions, synchronous ones first.
 * The alarm table is filled from the live alarm and performance managers over a connection and
 * swapped in whole under a lock. The other tables are cleared and refilled in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MGR = ZenvoNor.Model;

using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.VMware
{
	public abstract class VMwareEventMonitorBase
	{
		// managerモデル
		private MGR.Manager manager;
		
		// vCenterのURL
		private System.Uri url;
		
		/// <summary>
		/// Set by GetConnection; null until then.
		/// </summary>
		private Connection conn;

		// ((VMwareEventManageBase's type for mapped object) --> VMware native object name)
		internal Dictionary<string,NameMappingDefinition> NameTable;
		
		// ((VMwareEventManageBase's type for mapped object) --> VMware alarm name)
		private readonly object alarmTableLock = new object();
		/// <summary>
		/// Replaced only as a whole reference by UpdateAlarmTable and never edited after
		/// publishing, so a reader under alarmTableLock gets a complete table.
		/// </summary>
		private Dictionary<string,AlarmMappingDefinition> alarmTable;
		
		// ((EventExTypeId.ToLower() --> (mapped object))
		internal Dictionary<string,EventExMappingDefinition> EventExTable;
		
		// (message --> (mapped object))
		internal Dictionary<string, ShortEventMessageMappingDefinition> ShortEventMessageTable;
		
		// ((Type.ToLower() --> (mapped object))
		internal Dictionary<string, TypeMappingDefinition> TypeTable;
		
		// (Task.ToLower() --> (mapped object))
		internal Dictionary<string, TaskMappingDefinition> TaskTable;
		
		// ((EventType.ToLower() --> (mapped object))
		internal Dictionary<string, ExtendedEventMappingDefinition> ExtendedEventTable;
		
		// (message --> (mapped object))
		internal Dictionary<string, FullFormatEventMessageMappingDefinition> FullFormatEventMessageTable;
		
		internal MGR.Manager Manager { get { return manager; } }
		
		internal Uri Url
		{
			get
			{
				if(this.url != null)
					return this.url;
				// Built from the manager model and cached; ReloadManagerModel resets
				// it.
				this.url = VMwareOperation.BuildUrl( this.Manager );
				return this.url;
			}
		}
		
		internal Connection Conn
		{
			get { return conn; }
		}

		internal Dictionary<string,AlarmMappingDefinition> AlarmTable
		{
			get
			{ 
				// The lock covers only reading the reference; callers use the returned dictionary
				// outside it.
				lock(this.alarmTableLock)
				{
					return this.alarmTable;
				}
			}
		}

		internal abstract VMwareEventTargetBase CreateEventTarget(VimApi.Event item);

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="manager">ZenvoNor.Model.Manager</param>
		public VMwareEventMonitorBase(MGR.Manager manager)
		{
			// Only the reference is kept; ReloadManagerModel later replaces it.
			this.manager = manager;
			
			NameTable = new Dictionary<string, NameMappingDefinition>();
			this.alarmTable = new Dictionary<string, AlarmMappingDefinition>();
			EventExTable = new Dictionary<string, EventExMappingDefinition>();
			ShortEventMessageTable = new Dictionary<string, ShortEventMessageMappingDefinition>();
			TypeTable = new Dictionary<string, TypeMappingDefinition>();
			TaskTable = new Dictionary<string, TaskMappingDefinition>();
			ExtendedEventTable = new Dictionary<string, ExtendedEventMappingDefinition>();
			FullFormatEventMessageTable = new Dictionary<string, FullFormatEventMessageMappingDefinition>();
		}
		
		protected void CreateNameTable(VMwareEventManageBase manage)
		{
			// Cleared first so a reload does not collide with keys from the previous build.
			NameTable.Clear();	// for reload
			
			if(manage.MappingTable == null || manage.MappingTable.Count == 0)
				return;
			
			foreach(var mapping in EventMappingDefinition.Filter<NameMappingDefinition>(manage.MappingTable.ToArray()))
			{
				var alarmMapping = mapping as NameMappingDefinition;
				// Keys are lower-cased names; Dictionary.Add throws on a second mapping with the
				// same name in any casing, leaving the table partly filled.
				NameTable.Add(alarmMapping.Name.ToLower(), alarmMapping);
			}
		}

		protected void CreateAlarmTable(Connection conn, VMwareEventManageBase manage)
		{
			// Delegates to UpdateAlarmTable, so the first build and later refreshes share one
			// path.
			this.UpdateAlarmTable(conn, manage);
		}
		
		/// <summary>
		/// Builds a fresh table keyed by the alarm's managed-object reference value. It returns an
		/// empty table when there are no mappings, no alarm mappings or no alarms. The alarm
		/// manager is only queried once alarm mappings are known to exist.
		/// </summary>
		private Dictionary<string,AlarmMappingDefinition> GetAlarmDictionary(Connection conn, VMwareEventManageBase manage)
		{
			var result = new Dictionary<string,AlarmMappingDefinition>();
			
			if(manage.MappingTable == null || manage.MappingTable.Count == 0)
				return result;
			
			var defs = EventMappingDefinition.Filter<AlarmMappingDefinition>(manage.MappingTable.ToArray());
			if(defs == null || defs.Length == 0)
				return result;
			
			var alarmMgr = new AlarmManager(conn, conn.ServiceContent.alarmManager);
			var alarms = alarmMgr.GetAlarm();
			if(alarms == null || alarms.Length == 0)
				return result;
			
			// Registers every alarm in one pack and refreshes them together before any condition
			// inspects them.
			var pack = new ManagedObjectPack(conn);
			Array.ForEach(alarms, pack.Add);
			pack.RefreshAll();
			
			var stateDefs = EventMappingDefinition.Filter<StateAlarmMappingDefinition>(defs);
			if(stateDefs != null && stateDefs.Length != 0)
			{
				this.CreateStateAlarmTable(stateDefs, alarms, result);
			}
			
			// Metric mappings are applied after state mappings, so when both match one alarm the
			// metric mapping overwrites the state mapping in result.
			var metricDefs = EventMappingDefinition.Filter<MetricAlarmMappingDefinition>(defs);
			if(metricDefs != null && metricDefs.Length != 0)
			{
				this.CreateMetricAlarmTable(conn, metricDefs, alarms, result);
			}
			return result;
		}
		
		/// <summary>
		/// For each state mapping in catalog order, every alarm its condition includes is mapped to
		/// it; a later mapping matching the same alarm replaces an earlier one.
		/// </summary>
		private void CreateStateAlarmTable(EventMappingDefinition[] stateDefs, Alarm[] alarms, Dictionary<string,AlarmMappingDefinition> result)
		{
			if(result == null)
				return;
			
			foreach(var def in stateDefs)
			{
				var stateAlarmDef = def as StateAlarmMappingDefinition;
				foreach(var alarm in alarms)
				{
					if(stateAlarmDef.Condition.IsInclude(alarm))
					{
						result[alarm.Self.Value] = stateAlarmDef;
						Logger.Out.Trace1("{0} --> {1}", alarm.AlarmInfo.name, stateAlarmDef.Identifier);
					}
				}
			}
		}

		private void CreateMetricAlarmTable(Connection conn, EventMappingDefinition[] metricDefs, Alarm[] alarms, Dictionary<string,AlarmMappingDefinition> result)
		{
			if(result == null)
				return;
			// Counter information is refreshed once per table build, before any lookup.
			var perfMgr = new PerformanceManager(conn, conn.ServiceContent.perfManager);
			perfMgr.RefreshAll();
			
			foreach(var def in metricDefs)
			{
				var metricAlarmDef = def as MetricAlarmMappingDefinition;
				var spec = metricAlarmDef.Condition.CreatePerfCounterSpec();
				
				try
				{
					// Any exception while resolving the counter skips this mapping entirely. On
					// success the counter key is stored on the condition, which is the same object
					// held in the manager's MappingTable.
					var info = perfMgr.GetPerfCounterInfo(spec);
					metricAlarmDef.Condition.Counter = info.key;
				}
				catch
				{
					continue;	//counter matching error
				}
				
				foreach(var alarm in alarms)
				{
					if(metricAlarmDef.Condition.IsInclude(alarm))
					{
						result[alarm.Self.Value] = metricAlarmDef;
						Logger.Out.Trace1("{0} --> {1}", alarm.AlarmInfo.name, metricAlarmDef.Identifier);
					}
				}
			}
		}

		protected void CreateEventExTable(VMwareEventManageBase manage)
		{
			EventExTable.Clear();	// for reload
			
			if(manage.MappingTable == null || manage.MappingTable.Count == 0)
				return;
			
			foreach(var mapping in EventMappingDefinition.Filter<EventExMappingDefinition>(manage.MappingTable.ToArray()))
			{
				var cm = mapping as EventExMappingDefinition;
				// Lower-cased key; a duplicate type ID in any casing makes Add throw.
				EventExTable.Add(cm.EventTypeId.ToLower(), cm);
			}
		}
		
		protected void CreateShortEventMessageTable(VMwareEventManageBase manage)
		{
			ShortEventMessageTable.Clear();	// for reload
			
			if(manage.MappingTable == null || manage.MappingTable.Count == 0)
				return;
			
			foreach(var mapping in EventMappingDefinition.Filter<ShortEventMessageMappingDefinition>(manage.MappingTable.ToArray()))
			{
				var cm = mapping as ShortEventMessageMappingDefinition;
				// Unlike the other tables, the message key is used as is, so matching is
				// case-sensitive.
				ShortEventMessageTable.Add(cm.Message, cm);
			}
		}
		
		protected void CreateTypeTable(VMwareEventManageBase manage)
		{
			TypeTable.Clear();	// for reload
			
			if(manage.MappingTable == null || manage.MappingTable.Count == 0)
				return;
			
			foreach(var mapping in EventMappingDefinition.Filter<TypeMappingDefinition>(manage.MappingTable.ToArray()))
			{
				var cm = mapping as TypeMappingDefinition;
				// Lower-cased key; duplicate types in any casing make Add throw.
				TypeTable.Add(cm.Type.ToLower(), cm);
			}
		}
		
		protected void CreateTaskTable(VMwareEventManageBase manage)
		{
			TaskTable.Clear();	// for reload
			
			if(manage.MappingTable == null || manage.MappingTable.Count == 0)
				return;
			
			foreach(var mapping in EventMappingDefinition.Filter<TaskMappingDefinition>(manage.MappingTable.ToArray()))
			{
				var cm = mapping as TaskMappingDefinition;
				// Lower-cased key; duplicate task names in any casing make Add throw.
				TaskTable.Add(cm.Task.ToLower(), cm);
			}
		}
		
		protected void CreateExtendedEventTable(VMwareEventManageBase manage)
		{
			ExtendedEventTable.Clear();	// for reload
			
			if(manage.MappingTable == null || manage.MappingTable.Count == 0)
				return;
			
			foreach(var mapping in EventMappingDefinition.Filter<ExtendedEventMappingDefinition>(manage.MappingTable.ToArray()))
			{
				var cm = mapping as ExtendedEventMappingDefinition;
				// Lower-cased to match ExtendedEventMappingDefinition.Get, which looks up
				// item.eventTypeId.ToLower().
				ExtendedEventTable.Add(cm.EventTypeId.ToLower(), cm);
			}
		}
		
		protected void CreateFullFormatEventMessageTable(VMwareEventManageBase manage)
		{
			FullFormatEventMessageTable.Clear();	// for reload
			
			if(manage.MappingTable == null || manage.MappingTable.Count == 0)
				return;
			
			foreach(var mapping in EventMappingDefinition.Filter<FullFormatEventMessageMappingDefinition>( manage.MappingTable.ToArray() ))
			{
				var cm = mapping as FullFormatEventMessageMappingDefinition;
				// Keyed by the string form of LocalizedMessage, taken exactly as produced.
				FullFormatEventMessageTable.Add(cm.LocalizedMessage.ToString(), cm);
			}
		}
		
		protected void GetConnection()
		{
			// Timeout comes from the registry value VimEventServiceTimeout, default 0.
			var timeout = RegistryUtility.TryGetDword("VimEventServiceTimeout", 0);
			// Reading Url here builds and caches the URL if it is not yet set.
			this.conn = Connection.GetUnmanagedConnection(
				this.Url, 
				this.Manager.UserId, 
				Encoding.Decode(this.Manager.Password), 
				timeout);
		}
		
		protected void ReloadManagerModel()
		{
			// Replaces the manager model by its identifier; the cached Url is rebuilt on next use.
			this.manager = DbUtil.ReadManager(this.Manager.Identifier);
			this.url = null;
		}
		
		/// <summary>
		/// Execute action when event occurs.
		/// </summary>
		/// <param name="manage">object of Plugin (management part) </param>
		/// <param name="item">event object corresponding to the event </param>
		internal void ExecuteAction(VMwareEventManageBase manage, VMwareEvent item)
		{
			if(manage == null || item == null)
				return;
			
			var edef = item.Definition;
			// Events whose definition has no actions return before anything is queued.
			if(edef.Actions == null || edef.Actions.Length == 0)
				return;
			
			// 昇順
			var dic = new SortedDictionary<int, VMwareEventActionDefinitionBase>();
			foreach(var action in edef.Actions)
			{
				// Keyed by Order, so actions run in ascending Order; two actions sharing an Order
				// make Add throw and no action runs.
				dic.Add(action.Order, action);
			}
			
			// 同期
			{
				// SyncExecute is called and returns before the asynchronous pack is built. For
				// orders 1 (async), 2 (sync) and 3 (sync), actions 2 and 3 go to SyncExecute, then
				// 1 goes to Dispatch.
				var pack = new VMwareEventActionPack(manage, this, item);
				dic.Where(d => IsSyncAction(d.Value)).Select(d => d.Value).ToList().ForEach(pack.Add);
				if(pack.Count != 0)
					pack.SyncExecute();
			}
			
			// 非同期
			{
				// Remaining actions go to a separate pack handed to Dispatch; an empty pack is not
				// dispatched.
				var pack = new VMwareEventActionPack(manage, this, item);
				dic.Where(d => !IsSyncAction(d.Value)).Select(d => d.Value).ToList().ForEach(pack.Add);
				if(pack.Count != 0)
					pack.Dispatch();
			}
		}

		private bool IsSyncAction(VMwareEventActionDefinitionBase action)
		{
			// Only VMwareEventActionDefinition instances with IsSync set count as synchronous; any
			// other VMwareEventActionDefinitionBase subclass goes to the dispatched pack.
			var a = action as VMwareEventActionDefinition;
			return a != null && a.IsSync;
		}
		
		internal void UpdateAlarmTable(Connection conn, VMwareEventManageBase manage)
		{
			// The new table is built outside the lock, so the server calls do not block readers;
			// only the reference swap is locked.
			var newTable = this.GetAlarmDictionary(conn, manage);
			lock(this.alarmTableLock)
			{
				this.alarmTable = newTable;
			}
		}
	}
}
