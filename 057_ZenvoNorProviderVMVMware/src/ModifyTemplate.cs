/*
 * Renames a template on the managed server to the supplied scenario's managed name, then copies
 * the new name onto the stored database record. The stored record is re-read by identifier and
 * used to locate the server object. The object is marked as a virtual machine for the rename and
 * marked back as a template afterwards. Template stays null until the operation completes, and
 * then returns the updated stored record.
 */
namespace ZenvoNor.Provider.VM.VMware {
	public class ModifyTemplate : EntityOperation, IModifyTemplate {

		private const int TIMEOUT = 320;

		private Model.Scenario customized;

		private Model.Scenario applied;
		public Model.Scenario Template {
			get { return applied; }
		}

		public ModifyTemplate(Model.Manager manager, Model.Scenario template)
			: base(manager, VMwareOperation.GetTimeout("Modify", TIMEOUT))
		{
			customized = template;
			applied = null;
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called");

			var conn = GetConnection(Manager);
			base.ProgressPercentage = 5;

			var source = DbUtil.FindById<Model.Scenario, ConfigurationManagement.Dao.Scenario>(customized.Identifier);
			VMwareOperation.Trace.AssertNotNull(source, "Template");
			var template = FindTemplate(conn, source);
			string message;
			if (!template.RefreshTemplate())
			{
				message = string.Format(Resource.TemplatConvertedError, source.ManagedName);
				throw new OperationException(message);
			}

			template.MarkAsVirtualMachine();
			try
			{
				ProgressLimit = 80;   // ->80% +10%

				var task = template.Rename(customized.ManagedName);
				WaitFor(task);
			}
			finally
			{
				// Runs whether or not the rename succeeded, so the object is marked back as a template.
				template.MarkAsTemplate();
			}

			base.ProgressPercentage = 90;   // ->90% +10%

			// Only Name is copied from the supplied scenario; other fields of the stored record
			// keep their database values.
			source.Name = customized.Name;
			CmdbUtility.UpdateTemplate(source, NotifyMessage);
			applied = source;

			base.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok");
		}

	}
}
