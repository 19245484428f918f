/*
 * Runs one Workflow under a lock and turns its outcome into exceptions. Progress, status, message,
 * event-log and log-target handlers are attached first. The workflow is then initialised with the
 * part's JobId and Stage, locked, refreshed with the models from GetReliableModels, and executed.
 * If a step after locking throws, the workflow is unlocked here. If the run succeeds, it stays
 * locked.
 */
using System;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;

using System.Collections.Generic;
using ZenvoNor.OptimalPlacement;


namespace ZenvoNor.ActionSequence.Parts
{
	public abstract class ExecuteWorkflowBase : OptimalPlacementParts
	{
		#region protected methods
		protected void ExecuteWorkflow(Workflow workflow)
		{
			Trace.Log(workflow.ToString());

			this.SetReportingEvent(workflow);

			Trace.Log("init workflow");
			workflow.Init(JobId, Stage);

			Trace.Log("lock workflow");
			try
			{
				workflow.Lock();
			}
			catch (System.Exception e)
			{
				Trace.Log("failed to lock : " + e.Message);
				// A failed lock is rethrown before the guarded block starts, so Unlock is not
				// called for it.
				throw;
			}

			try
			{
				Trace.Log("refresh workflow");
				workflow.Refresh(GetReliableModels());

				Trace.Log("execute workflow");
				ActivityResult result = workflow.Execute();
				Trace.Log("result=" + result);
				if (result == ActivityResult.cancel)
				{
					ThrowCancelException();
				}
				else if (result == ActivityResult.failure)
				{
					// The workflow's own recorded exception is preferred over the generic failure.
					if (workflow.Exception != null) { throw workflow.Exception; };
					throw new FailOperationException("failed to execute workflow");
				}
			}
			catch
			{
				Trace.Log("unlock workflow");
				workflow.Unlock();
				throw;
			}
		}
		#endregion

		#region virtual method
		/// <summary>
		/// By default Refresh gets an empty map. Subclasses override this to supply models keyed by
		/// Guid.
		/// </summary>
		protected virtual Dictionary<Guid, Object> GetReliableModels() { return new Dictionary<Guid, object>(); } 
		#endregion
	}
}
