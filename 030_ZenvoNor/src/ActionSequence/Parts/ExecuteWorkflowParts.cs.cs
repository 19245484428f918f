/*
 * Base for parts whose whole job is a single Workflow. InvokeImpl gets it from GetWorkflow,
 * validates it, then runs ExecuteWorkflow and PostExecute. The workflow is kept in a field so that
 * Cancel, Unlock and Cleanup can reach it. Until GetWorkflow has returned, Cancel and Unlock only
 * act on the base and Cleanup does nothing.
 */
using System;
using ZenvoNor.OptimalPlacement;


namespace ZenvoNor.ActionSequence.Parts
{
	public abstract class ExecuteWorkflowParts : ExecuteWorkflowBase
	{
		#region protected methods

		protected override void InvokeImpl()
		{
			Trace.Log("called.");

			// Progress reported while the workflow is being built is scaled from the current value
			// up to 20.
			TargetProgress = 20;
			workflow = GetWorkflow();

			if (IsCanceled)
			{
				ThrowCancelException();
			}

			Progress = 20;
			// From here, workflow progress is mapped onto 20..100. For example, 50 becomes 20 +
			// 80*50/100 = 60.
			TargetProgress = 100;

			ValidateWorkflow(workflow);

			// The default ValidateWorkflow already throws on null, so this check only matters for
			// overrides that accept a missing workflow.
			if (workflow != null)
			{
				ExecuteWorkflow(workflow);
				PostExecute(workflow);
			}

			Progress = 100;
		}
		#endregion

		#region protected virtual methods
		/// <summary>
		/// Workflow preparation method
		/// </summary>
		protected abstract Workflow GetWorkflow();
		#endregion

		#region virtual method

		public override void Cancel()
		{
			base.Cancel();
			if (workflow != null)
			{
				workflow.Cancel();
			}
		}

		protected virtual void ValidateWorkflow(Workflow workflow)
		{
			if (workflow == null) { throw new FailOperationException("no workflow"); }
		}
		protected virtual void PostExecute(Workflow workflow) { }

		public override void Unlock()
		{
			base.Unlock();
			if (workflow == null) return;
			Trace.Log("unlock workflow");
			workflow.Unlock();
		}
        #endregion

        #region field
        Workflow workflow;
		#endregion

		#region protected method
		protected override void Cleanup()
		{
			if (workflow == null) return;
			Trace.Log("cleanup workflow");
			workflow.Cleanup();
		}
		#endregion
    }

}
