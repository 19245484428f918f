/*
 * Loads a VMware event catalog from XML and turns it into the lookup tables that event processing
 * reads. EventTable maps identifiers to event definitions, MappingTable keeps the valid, prepared
 * mapping definitions in catalog order, and EventActionTable holds one instance of each action
 * class found by reflection. The constructor only resolves the schema path, creates the empty
 * tables and builds two worker pipelines, one plain and one conditional. ReadEventCatalog must run
 * before CreateEventTable and CreateMappingTable, which do nothing while the catalog is unset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.VMware
{
	public abstract class VMwareEventManageBase : IModule
	{
		protected const string PVM_REGISTRY_PATH = "SOFTWARE\\CALTETIX\\PVM";
		protected const string ROOT_PATH = "SOFTWARE\\CALTETIX\\PVM\\Provider\\VM\\";
		protected const string VMP_PORT_PATH = (@"VMware\Event");
		
		/// <summary>
		/// Shared by all instances; every registry read in this class goes through this key.
		/// </summary>
		protected static RegistryUtility regUtility = new RegistryUtility(ROOT_PATH + VMP_PORT_PATH);
		
		/// <summary>
		/// Schema path, used only when XML format checking is switched on in ReadEventCatalog.
		/// </summary>
		private readonly string XsdFileName;

		// (VMwareEventIdentifier --> VMwareEventDefinition)
		internal Dictionary<VMwareEventIdentifier, VMwareEventDefinition> EventTable;
		
		// List of EventMappingDefinition
		internal List<EventMappingDefinition> MappingTable;
		
		// (ActionName --> VMwareEventActionBase)
		internal Dictionary<string, VMwareEventActionBase> EventActionTable;
		
		private VMwareEventCatalog eventCatalog;
		
		private SimpleActionWorkerManager actionWorkerManager;
		private SimpleActionWorkerManager conditionalActionWorkerManager;
		
		protected VMwareEventCatalog EventCatalog { get { return eventCatalog; } }
		internal IActionRequestReceiver<IActionUnit> ActionUnit { get; private set; }
		internal IActionRequestReceiver<IConditionalActionUnit> ConditionalUnit { get; private set; }
		protected IActionWorkerManager ActionWorkerManager { get { return actionWorkerManager; } }
		protected IActionWorkerManager ConditionalActionWorkerManager { get { return conditionalActionWorkerManager; } }

		internal abstract ResourceEvent CreateResourceEventBase();
		
		public abstract string Name { get; }
		public abstract bool Load();
		public abstract bool Unload();
		public abstract System.Type[] GetListenerInterface();
		
		public VMwareEventManageBase(Logger logger)
		{
		    // Directory and file name come from the registry, falling back to the configuration
		    // directory and VMwareEvents.xsd.
		    var XsdPath = (string)regUtility.GetRegistryValue("VMwareEventXsdDir",ZenvoNor.Utility.GetConfDirectoryPath());
			var eventCatalogFileName = (string)regUtility.GetRegistryValue("VMwareEventXsdFile","VMwareEvents.xsd");
			
			this.XsdFileName = Path.Combine(XsdPath,eventCatalogFileName);

			EventTable = new Dictionary<VMwareEventIdentifier, VMwareEventDefinition>();
			MappingTable = new List<EventMappingDefinition>();
			EventActionTable = new Dictionary<string, VMwareEventActionBase>();
			CreateActionUnitWorker(logger);
			CreateConditionalActionUnitWorker(logger);
		}

		public void CreateActionUnitWorker(Logger logger)
		{
			// Defaults when the registry has no value: 1 to 10 workers, 5 requests per worker,
			// step 2, 300 seconds keep-alive, and a request queue capped at 100000.
			int minimumWorkerSize = (int)regUtility.GetRegistryValue("MinActionWorker", 1);
			int maximumWorkerSize = (int)regUtility.GetRegistryValue("MaxActionWorker", 10);
			int minRequestSizePerWorker = (int)regUtility.GetRegistryValue("RequestPerWorker", 5);
			int distributionStepSize = (int)regUtility.GetRegistryValue("StepUpWorker", 2);
			int workerKeepAliveSeconds = (int)regUtility.GetRegistryValue("WorkerKeepAliveTime", 300);
			int maxWaitingRequestCount = (int)regUtility.GetRegistryValue("MaxRequestQueueSize", 100000);

			int actionManagerStopTimeout = (int)regUtility.GetRegistryValue("ActionManagerStopTimeout", 3);

			// The factory lambda reads the actionWorkerManager field when a worker is created, not
			// now, so it sees the manager assigned at the end of this method.
			var invoker = new SimpleActionWorkerInvocator(
				minimumWorkerSize, maximumWorkerSize, 
				minRequestSizePerWorker, distributionStepSize,  
				workerKeepAliveSeconds,
				(m) => new SimpleActionWorker(m, this.actionWorkerManager)
			);
			var requestManager = new SimpleActionRequestManager(maxWaitingRequestCount);
			
			this.ActionUnit = requestManager;
			this.actionWorkerManager = new SimpleActionWorkerManager(logger, invoker, requestManager, actionManagerStopTimeout);
		}
		
		public void CreateConditionalActionUnitWorker(Logger logger)
		{
			// Reads the same registry names as CreateActionUnitWorker, so a configured value
			// applies to both pipelines and only the defaults differ: here at most 2 workers and
			// 500 requests per worker.
			int minimumWorkerSize = (int)regUtility.GetRegistryValue("MinActionWorker", 1);
			int maximumWorkerSize = (int)regUtility.GetRegistryValue("MaxActionWorker", 2);
			int minRequestSizePerWorker = (int)regUtility.GetRegistryValue("RequestPerWorker", 500);
			int distributionStepSize = (int)regUtility.GetRegistryValue("StepUpWorker", 2);
			int workerKeepAliveSeconds = (int)regUtility.GetRegistryValue("WorkerKeepAliveTime", 300);
			int intervalSecond = (int)regUtility.GetRegistryValue("ActionIntervalSecond", 3);

			int actionManagerStopTimeout = (int)regUtility.GetRegistryValue("ActionManagerStopTimeout", 3);
			
			var invoker = new SimpleActionWorkerInvocator(
				minimumWorkerSize, maximumWorkerSize, 
				minRequestSizePerWorker, distributionStepSize,  
				workerKeepAliveSeconds,
				(m) => new SimpleActionWorker(m, this.conditionalActionWorkerManager)
			);
			// Requests go to a ConditionalActionRequestManager built with ActionIntervalSecond
			// (default 3) rather than to a size-capped queue.
			var requestManager = new ConditionalActionRequestManager(intervalSecond);

			this.ConditionalUnit = requestManager;
			this.conditionalActionWorkerManager = new SimpleActionWorkerManager(logger, invoker, requestManager, actionManagerStopTimeout);
		}

		protected void ReadEventCatalog(string XmlFileName)
		{
			XmlReaderSettings set = new XmlReaderSettings();
			
			// Schema validation is on only when EnableCheckXmlFormat equals 1. With no validation
			// handler attached, the reader then throws during Deserialize on content that breaks
			// XsdFileName.
			if((int)regUtility.GetRegistryValue("EnableCheckXmlFormat", 0) ==1)
			{
				var schemaSet = new XmlSchemaSet();
				schemaSet.Add(null, XsdFileName);
				set.ValidationType = ValidationType.Schema;
				set.Schemas.Add(schemaSet);
			}
			using(XmlReader reader = XmlReader.Create(XmlFileName,set))
			{
			    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(VMwareEventCatalog));
				// Replaces the catalog only; tables built from an earlier catalog are not rebuilt
				// here.
				eventCatalog = (VMwareEventCatalog)serializer.Deserialize(reader);
			}
		}
		
		protected void CreateEventTable()
		{
			if(EventCatalog == null || EventCatalog.EventCatalog == null)
				return;
			
			// Locks on the dictionary instance for the whole fill.
			lock(EventTable)
			{	
				foreach(var e in EventCatalog.EventCatalog)
				{
					if(e.Identifier == null)
						continue;
					// Only entries whose Enable is exactly true are added.
					if(e.Enable != true)
					{
						Logger.Out.Trace1("Disable : {0}", e.Identifier);
						continue;
					}
					// With duplicate identifiers the first enabled entry wins and later ones are
					// ignored.
					if(EventTable.ContainsKey(e.Identifier))
						continue;
					Logger.Out.Trace1("Event : {0}", e.Identifier);
					EventTable[e.Identifier] = e;
				}
			}
		}

		/// <summary>
		/// Appends without clearing, so a second call adds every valid mapping again.
		/// </summary>
		protected void CreateMappingTable()
		{
			if (EventCatalog == null || EventCatalog.MappingCatalog == null)
				return;

			lock(MappingTable)
			{
				foreach(var m in EventCatalog.MappingCatalog)
				{
					// Invalid mappings are skipped before Prepare, such as an
					// ExtendedEventMappingDefinition lacking Identifier or EventTypeId. Prepare
					// therefore only runs on entries that passed Valid.
					if( !m.Valid() )
						continue;
					m.Prepare();
					Logger.Out.Trace1("Mapping : {0}", m);
					MappingTable.Add(m);
				}
			}
		}
		
		public Version Version
		{
			// Taken from the assembly of the runtime type, that is, the concrete subclass.
			get { return GetType().Assembly.GetName().Version; }
		}
		public bool Install()
		{
			return true;
		}
		public bool Uninstall()
		{
			return true;
		}
		public string[] GetBaseModuleName()
		{
			return (new string[0]);
		}

		protected void CreatePostActionTable()
		{
			lock(EventActionTable)
			{
				// VMwareEventActionDefinition の中で継承したクラスを生成する
				Type parentType = typeof(VMwareEventActionDefinition);
				// Scans the non-public nested types of VMwareEventActionDefinition. Only those
				// deriving from VMwareEventActionBase are created, each through its parameterless
				// constructor.
				foreach(Type t in parentType.GetNestedTypes(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.CreateInstance))
				{
					if(!t.IsSubclassOf(typeof(VMwareEventActionBase)))
						continue;
					
					var obj = t.InvokeMember(null, BindingFlags.CreateInstance, null, null, null) as VMwareEventActionBase;
					
					// Name is the table key; an empty name is left out, and for a repeated name
					// the first type found stays.
					if(!string.IsNullOrEmpty(obj.Name) && !EventActionTable.ContainsKey(obj.Name))
					{
						Logger.Out.Trace1("Method : {0}", obj.Name);
						EventActionTable[obj.Name] = obj;
					}
				}
			}
		}
	}
}
