/*
 * Creates a master replica image from a source VM according to a scenario template, as one step of
 * an action sequence. Lock must run before Invoke: it validates the parameters through
 * ValidateParameter, which also stores the Template and opType fields, and it write-locks the
 * template and the source VM. Invoke refreshes the template, runs the DPM name check, hands the
 * actual creation to a CreateMasterReplicaUnit, then locks the new replica, registers the machine
 * profile and publishes the replica, the sysprep flag and the replica image as return values. On
 * any failure the unit is cleaned up and the exception is rethrown, and Cancel forwards to the
 * unit once it exists.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
	public class CreateImage : PartBase
	{
		#region properties
		public const string TEMPLATE = "template";
		public const string SCENARIOIMAGE = "scenarioimage";
		public const string SOURCE_VM = "source_vm";
		public const string SNAPSHOT = "snapshot";
		public const string VMSMANAGER = "vmsmanager";
		public const string DATASTORE = "datastore";
		public const string ISDEFAULTIMAGE = "IsDefaultImage"; //Create defaultimage or derivationimage.
		public const string REPLICAVM = "ReplicaVM";
		public const string ISNEEDSYSPREP = "IsNeedSysprep";
		private Scenario Template;
		/// <summary>
		/// Stays null until Invoke creates it, so Cancel and the error handler check it before use.
		/// </summary>
		private CreateMasterReplicaUnit cmrUnit;
		/// <summary>
		/// Set by IsSupportParts during Lock and read in Invoke for the DPM check, the master VM
		/// update and the sysprep decision.
		/// </summary>
		private OperationType opType;
		/// <summary>
		/// These properties read PartsParams on every access; the as casts give null for a value of
		/// another type, which ValidateParameter turns into argument errors, while IsDefaultImage
		/// uses a direct cast and throws instead.
		/// </summary>
		private ScenarioImage ScenarioImage { get { return this.PartsParams[SCENARIOIMAGE] as ScenarioImage; } }
		private Machine source_vm { get { return this.PartsParams[SOURCE_VM] as Machine; } }
		private Snapshot SnapShot { get { return this.PartsParams[SNAPSHOT] as Snapshot; } }
		private Manager VmsManager { get { return this.PartsParams[VMSMANAGER] as Manager; } }
		private DiskPartition Datastore { get { return this.PartsParams[DATASTORE] as DiskPartition; } }
		private bool IsDefaultImage { get { return (bool)this.PartsParams[ISDEFAULTIMAGE]; } }
		#endregion

		#region constracture
		public CreateImage()
		{
			//parameters key
			ParamKeyList.Add(new KeyValuePair<String, Type>(SOURCE_VM, typeof(Machine)));
			ParamKeyList.Add(new KeyValuePair<String, Type>(TEMPLATE, typeof(Scenario)));
			ParamKeyList.Add(new KeyValuePair<String, Type>(SCENARIOIMAGE, typeof(ScenarioImage)));
			ParamKeyList.Add(new KeyValuePair<String, Type>(SNAPSHOT, typeof(Snapshot)));
			ParamKeyList.Add(new KeyValuePair<String, Type>(VMSMANAGER, typeof(Manager)));
			ParamKeyList.Add(new KeyValuePair<String, Type>(DATASTORE, typeof(DiskPartition)));
			ParamKeyList.Add(new KeyValuePair<String, Type>(ISDEFAULTIMAGE, typeof(bool)));
			ParamKeyList.Add(new KeyValuePair<String, Type>(REPLICAVM, typeof(Machine)));
			ParamKeyList.Add(new KeyValuePair<String, Type>(ISNEEDSYSPREP, typeof(bool)));
			// Lock Key List
			this.LockTarget.AddLockTargetKey(TEMPLATE, LockAction.WRITE, true);
			// Parts Description
			this.PartsDescription = Resource.CreateImage_PartsDescription;
		}
		#endregion

		#region Action Sequence method
		/// <summary>
		/// Run contents of parts
		/// </summary>
		public override void Invoke()
		{
			try
			{
				// Reloads the template stored by Lock so Invoke works on current data; a null
				// result aborts with an argument error.
				Template = VMOperationUtil.RefreshModel<Scenario, ZenvoNor.ConfigurationManagement.Dao.Scenario>(Template);// refresh template
				if (Template == null)
				{
					ThrowArgumentException(Resource.Part_TemplateInfo);
				}

				// DPM check
				string log;
				// The check fills log with its reason, and that text becomes the failure message.
				if (!VMOperationUtil.CheckDpmRegistableName(opType, Template, this.ScenarioImage,source_vm, out log))
				{
					ThrowFailOperationException(log);
				}	

				this.cmrUnit = new CreateMasterReplicaUnit(this, this.source_vm, this.SnapShot, this.VmsManager, this.Datastore, this.Template, this.ScenarioImage);
				this.cmrUnit.Invoke();

				// Lock To CreatedVM
				if (this.cmrUnit.MasterReplica != null && this.cmrUnit.MasterReplica.Identifier != Guid.Empty)
				{
					try
					{
						VMOperationUtil.LockResourceForVM(this, this.cmrUnit.MasterReplica, LockAction.WRITE);
					}
					catch (CancelException)
					{
						this.ThrowCancelException();
					}
				}

				// Not clone, Update master VM
				if (opType != OperationType.FullClone)
				{
					this.cmrUnit.UpdateMasterVM();
				}

				// Custom properties come from the template's stored machine profile, or an empty
				// list when it has none.
				VMOperationUtil.RegisterMachineProfile(cmrUnit.MasterVM, cmrUnit.Template, EnumerateCustomProperty(cmrUnit.Template));

				// Results are stored under the same key names as the parameters so later parts can
				// read them.
				this.SetReturnValue(REPLICAVM, this.cmrUnit.MasterReplica);
				this.SetReturnValue(ISNEEDSYSPREP, VMOperationUtil.IsNeedSysprep(opType, cmrUnit.Template));
				this.SetReturnValue(SCENARIOIMAGE, this.cmrUnit.ReplicaImage);
			}
			catch (Exception e)
			{
				// The unit exists only once creation has started, so CleanUp(false) runs just in
				// that case; the status text names the requested scenario image and the original
				// exception is rethrown unchanged.
				if (cmrUnit != null)
				{
					this.cmrUnit.CleanUp(false);
				}
				this.Logger(DLevel.ERROR, e.GetType().Name, e);
				this.StatusDescription = string.Format(Resource.CreateImage_Fail, this.ScenarioImage.Name);
				throw;
			}
		}

		/// <summary>
		/// Cancel contents of parts
		/// </summary>
		public override void Cancel()
		{
			// The base cancel runs first, then the unit is cancelled if Invoke has already created
			// it.
			base.Cancel();
			if (cmrUnit != null)
			{
				this.cmrUnit.Cancel();
			}
		}

		/// <summary>
		/// Lock target
		/// </summary>
		public override void Lock()
		{	
			// Validation has to come first: it loads Template and opType and guarantees source_vm
			// is not null for the id lock below.
			ValidateParameter();

			// Lock the source VM at the same time
			this.LockTarget.AddLockTargetId(source_vm.Identifier, LockAction.WRITE, true);
			base.Lock();
		}
		#endregion

		#region private method	
		/// <summary>
		/// Check the parameter
		/// </summary>
		private void ValidateParameter()
		{
			//TEMPLATE
			this.Template = this.PartsParams[TEMPLATE] as Scenario;

			if (this.Template == null)
			{
				ThrowArgumentException(Resource.Part_TemplateInfo);
			}

			string message;
			// Runs after the template null check because it reads Template.
			if (!IsSupportParts(out message))
			{
				ThrowNotSupportedException(message);
			}
			
			//SCENARIOIMAGE
			if (this.ScenarioImage == null)
			{
				ThrowArgumentException(Resource.Part_ScenarioImage);
			}

			//MANAGER
			if (this.VmsManager == null)
			{
				ThrowArgumentException(Resource.Part_ManagerInfo);
			}

			//SOURCE_VM
			if (this.source_vm == null)
			{
				ThrowArgumentException(Resource.Part_MachineInfo);
			}
		}

		/// <summary>
		/// Derives opType from the template and rejects NONE, FullClone and HwProfileClone; for
		/// example, a FullClone template returns false with a message naming the template, and
		/// ValidateParameter raises a not-supported error.
		/// </summary>
		private bool IsSupportParts(out string message)
		{
			message = "";

			opType = VMOperationUtil.GetOperationType(Template);
			this.Logger(DLevel.ERROR, "Operationg[{0}]", opType);
			switch (opType)
			{
				case OperationType.NONE:
				case OperationType.FullClone:
				case OperationType.HwProfileClone:
					message = string.Format(Resource.CreateImageNotSupportTemplate, Template.ManagedName);
					return false;
			}

			return true;
		}

		/// <summary>
		/// Enumerate CustomProperty from Master VM.
		/// </summary>
		/// <param name="template"></param>
		/// <returns></returns>
		private List<CustomProperty> EnumerateCustomProperty(Scenario template)
		{
			// Looks up the machine profile for the template in one transaction and copies its
			// properties into a new list; a missing profile or missing custom settings gives an
			// empty list.
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				ConfigurationManagement.Dao.MachineProfile dao = tran.GetDao<ConfigurationManagement.Dao.MachineProfile>();
				Model.MachineProfile profile = dao.GetMachineProfileByScenario(template);
				if (profile == null || profile.CustomSettingProfile == null)
				{
					return new List<CustomProperty>();
				}
				return new List<CustomProperty>(profile.CustomSettingProfile.Properties);
			}
		}
		#endregion
	}
}
