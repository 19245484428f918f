/*
 * Deletes a template from the managed server and then removes its configuration-database record,
 * reporting progress from 5 to 100 percent. The server work runs under the shared template lock,
 * so template operations that use that lock run one at a time. The object must still be a template
 * and have no active task before Destroy is issued.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware {
	public class DeleteTemplate : EntityOperation, IDeleteTemplate {

		private const int TIMEOUT = 380;

		private Model.Scenario template;
		public Model.Scenario Template {
			get { return template; }
		}

		public DeleteTemplate(Model.Manager manager, Model.Scenario template)
			: base(manager, VMwareOperation.GetTimeout("Delete", TIMEOUT))
		{
			this.template = template;
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : " + Template.ManagedName);

			var conn = GetConnection(Manager);
			base.ProgressPercentage = 5;

			DateTime time = System.DateTime.Now;
			// The timestamp is taken before waiting for the lock, and ExtendTimeout receives it
			// once the lock is held.
			lock (VMwareMutex.Template)
			{
				ExtendTimeout(time);

				var temp = FindTemplate(conn, this.template);
				if (!temp.RefreshTemplate())
				{
					var message = string.Format(Resource.TemplatConvertedError, Template.ManagedName);
					throw new OperationException(message);
				}

				base.ProgressPercentage = 10;

				CheckNoActiveTask(temp);
				base.ProgressPercentage = 15;

				ProgressLimit = 90;   // ->75% +15%

				var task = temp.Destroy();
				WaitFor(task);

				// The database record is removed only after WaitFor returns for the destroy task.
				CmdbUtility.DeleteTemplate(this.template, NotifyMessage);
			}

			base.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok : " + Template.ManagedName);
		}

	}
}
