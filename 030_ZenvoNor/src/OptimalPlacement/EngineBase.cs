/*
 * Provides the shared base for placement engines. A non-generic layer raises progress,
 * description, message, event-log and log-target notifications to whatever handlers are attached.
 * A generic layer owns a strategy of type T and drives one search per call. Search clears the
 * result list, initializes the strategy, runs the PrepareForSearch hook, lets the strategy search
 * and then hands the collected list to PostSearch. Each NotifyResult the strategy raises meanwhile
 * calls Output, which asks the subclass for a workflow through GenerateWorkflow and keeps it if it
 * is not empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    abstract class EngineBase
    {
		protected static readonly EngineLogger Error = EngineLogger.Error;
		protected static readonly EngineLogger Warning = EngineLogger.Warning;
		protected static readonly EngineLogger Info = EngineLogger.Info;
		protected static readonly EngineLogger Trace1 = EngineLogger.Trace1;
		protected static readonly EngineLogger Trace5 = EngineLogger.Trace5;

		#region IEngine メンバ

		public event EventHandler ProgressChanged;

		private int progress;
        public virtual int Progress
        {
			get { return progress; }
			// The event fires only on a real change, so setting 50 twice raises ProgressChanged
			// once.
			protected set
			{
				if (progress == value)
					return;

				progress = value;
				if (ProgressChanged != null)
					ProgressChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler DescriptionChanged;

		private string description;
		public virtual string Description
		{
			get { return description; }
			protected set
			{
				if (description == value)
					return;

				description = value;
				if (DescriptionChanged != null)
					DescriptionChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler MessageNotified;

		public void NotifyMessage(MessageEventArgs args)
		{
			if(MessageNotified != null)
				MessageNotified(this, args);
		}
		
		public void NotifyMessage(EventHistoryLevel level, string messageFormat, params object[] args)
		{
			string message = string.Format(messageFormat, args);
			MessageEventArgs args1 = new MessageEventArgs(message, level, 0);
			NotifyMessage(args1);
		}
		/// <summary>
		/// Same as NotifyMessage, except the formatted text is also written to the Trace1 log.
		/// </summary>
		public void NotifyAndLog(EventHistoryLevel level, string messageFormat, params object[] args)
		{
			string message = string.Format(messageFormat, args);
			
			NotifyMessage(new MessageEventArgs(message, level, 0));
			
			Trace1.Log(message);
		}

		public event EventHandler EventLogNotified;

		/// <summary>
		/// Nothing is raised if no handler is attached to
		/// EventLogNotified. Null args are dropped silently.
		/// </summary>
		public void NotifyEvent(EventLogArgs args)
		{
			// CDS ニュアンス循環参照不具合による抑制
			if(args != null && EventLogNotified != null)
				EventLogNotified(this, args);
		}
		public void NotifyEvent(EventLogEntryType type, PlacementEventId eventLogId, string messageFormat, params object[] args)
		{
			this.NotifyEvent(type, (int)eventLogId, messageFormat, args);
		}
		public void NotifyEvent(EventLogEntryType type, int eventLogId, string messageFormat, params object[] args)
		{
			string message = string.Format(messageFormat, args);
			EventLogArgs args1 = new EventLogArgs(message, type, eventLogId);
			NotifyEvent(args1);
		}
		/// <summary>
		/// Sends one message to both channels: the event-log type is derived from level by
		/// EventLogArgs.ConvertType, and each path formats the text on its own.
		/// </summary>
		public void NotifyMessageAndEvent(EventHistoryLevel level, PlacementEventId eventLogId, string messageFormat, params object[] args)
		{
			EventLogEntryType eventType = EventLogArgs.ConvertType(level);
			this.NotifyMessage(level, messageFormat, args);
			this.NotifyEvent(eventType, eventLogId, messageFormat, args);
		}

		public event EventHandler EventCreateDescriptionLogTargetNotified;

		public void CreateDescriptionLogTarget(MachineLogTargetEventArgs args)
		{
			// CDS ニュアンス循環参照不具合による抑制
			if (args == null || EventCreateDescriptionLogTargetNotified == null)
				return;

			EventCreateDescriptionLogTargetNotified(this, args);
		}

		public bool UseFaultedHost 
		{
			get;
			set;
		}
		
		#endregion

		/// <summary>
		/// Searches for at most one result and returns it, or null when nothing non-empty was
		/// produced.
		/// </summary>
		public Workflow ImFeelingLucky()
		{
			Workflow[] list = Search(1);
			if (list.Length == 0)
				return null;

			return list[0];
		}

		#region IEngine メンバ

		public abstract Workflow[] Search(int max);
		
        public virtual void Cleanup()
        {
        }
		
		#endregion

		/// <summary>
		/// アクティブホストの空ホスト数を取得する。
		/// </summary>
		protected int GetNumOfEmptyHost(List<HostMachinePerformance> activeHosts, List<VirtualMachinePerformance> activeVMs)
		{
			// Each active host starts at 0, a VM counts only if its SimulatedParent is an active
			// host, and duplicate host entries collapse into one key. Example: hosts A, B, C and
			// VMs on A, A and D give A=2, B=0, C=0, so 2 is returned.
			int empty = 0;
			
			Dictionary<HostMachinePerformance, int> activeMap = new Dictionary<HostMachinePerformance, int>();

			activeHosts.ForEach((host) => { activeMap[host] = 0; });

			foreach (VirtualMachinePerformance vmp in activeVMs)
			{
				if (activeMap.ContainsKey(vmp.SimulatedParent))
					activeMap[vmp.SimulatedParent]++;
			}

			foreach (HostMachinePerformance host in activeMap.Keys)
			{
				Trace5.Log(Resource.PowerSave_NumActive, host.Name, activeMap[host]);
				if (activeMap[host] == 0)
				{
					empty++;
				}
			}

			return empty;
		}
	}

	abstract class EngineBase<T> : EngineBase, IEngine where T : StrategyBase, new()
    {
        T strategy;
        protected T Strategy
        {
            get { return strategy; }
        }

        protected EngineBase()
        {
            strategy = new T();
            // Routes every strategy result into Output. Output uses workflows, which is only
            // assigned in Search, so results are expected only while Search runs.
            strategy.NotifyResult += new StrategyBase.NotifyHandler(Output);
        }

        List<Workflow> workflows;
        private int searchMax;

        public int SearchMax
        {
            get { return searchMax; }
        }

		public override Workflow[] Search(int max)
        {
			Trace1.Log("called");
            
            searchMax = max;

            workflows = new List<Workflow>();

			// With max 0 or below the strategy is not touched and an empty array is returned, with
			// Progress still set to 100.
			if(max > 0) {
				// DescriptionLog
				Description = Resource.Engine_Initializing;
				
				strategy.Initialize();
				
				Progress = 50;

				PrepareForSearch();

				Description = Resource.Engine_Searching;

				strategy.Search();
				
				// PostSearch gets the live list, so any change it makes shows up in the returned
				// array.
				PostSearch(workflows);
			}

			Progress = 100;

            return workflows.ToArray();
        }
		
        public override void Cleanup()
        {
            strategy.Cleanup();
        }

        protected virtual void PrepareForSearch()
        {
        }

        protected virtual void PostSearch(List<Workflow> workflows)
        {
        }

		/// <summary>
		/// Runs once per strategy result, and empty workflows are logged but dropped. It returns
		/// true once the kept count reaches searchMax: with max 3 and only non-empty workflows it
		/// returns false, false, true. That bool goes back to the strategy through NotifyResult.
		/// </summary>
		private bool Output()
		{
            Workflow workflow = GenerateWorkflow();

			Trace1.Log(workflow.ToString());

            if (workflow.IsNotEmpty)
            {
				workflows.Add(workflow);
            }

			return workflows.Count >= searchMax;
		}

        protected abstract Workflow GenerateWorkflow();
		
	}
}
