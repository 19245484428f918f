/*
 * Deletes a template: Lock validates the template parameter and collects its replica images and
 * their replica VMs so they are locked with it, and Invoke then deletes them. Invoke never reads
 * the parameter itself, so it depends on template and replicaImages having been filled by an
 * earlier Lock call. Invoke first rejects templates tied to server groups or definitions, records
 * the master VM, deletes replicas through DeleteReplicaUnit when that unit says to, and runs the
 * provider's delete operation. Last, it clears the Special subtype on the master VM once no
 * scenario names it as master any more. Cancel passes on to the replica unit if one was created.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// テンプレートを削除するパーツです。
	/// </summary>
	[Accessible]
	public class DeleteTemplate : PartBase
	{
		#region fields and consts
		/// <summary>
		/// パラメータテンプレートのキーです。
		/// </summary>
		private const string TEMPLATE = "template";

		/// <summary>
		/// Set only by ValidateParameter from the "template" parameter and then used by every later
		/// step of Invoke.
		/// </summary>
		private Model.Scenario template;

		/// <summary>
		/// Kept as a field so that Cancel can pass the cancellation on to a replica deletion that
		/// is still running.
		/// </summary>
		private DeleteReplicaUnit drUnit;

		/// <summary>
		/// Read before the template is deleted, so DroppedMasterVMFlag works on the machine that
		/// was master of this template.
		/// </summary>
		private Model.Machine masterVM;
		
		/// <summary>
		/// Filled by ValidateParameter. Lock adds each ID as a delete lock, and Invoke hands the
		/// list to DeleteReplicaUnit.
		/// </summary>
		private List<Model.ScenarioImage> replicaImages = new List<Model.ScenarioImage>();
		
		/// <summary>
		/// Collected only so their IDs can be locked together with the images; Invoke does not use
		/// this list.
		/// </summary>
		private List<Model.Machine> replicaVMs = new List<Model.Machine>();
		#endregion

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public DeleteTemplate()
		{
			ParamKeyList.Add(new KeyValuePair<string, Type>(TEMPLATE, typeof(Model.Scenario)));
			PartsParamsDescription.Add(TEMPLATE, new ParamsDescription(Resource.DeleteTemplate_ParamTemplate));

			// Locks the object passed under the "template" key for deletion; the replica IDs are
			// added later in Lock.
			LockTarget.AddLockTargetKey(TEMPLATE, ASLockManager.LockAction.Delete);

			PartsDescription = Resource.DeleteTemplate_PartsDescription;
			EventStart = 3132;
			EventEnd = 3133;
			EventCancel = 3134;
			EventError = 3135;
		}

		/// <summary>
		/// テンプレートを削除します。
		/// </summary>
		public override void Invoke()
		{
			try 
			{
				CheckTemplate();
				// Must run before DeleteTemplateUnit, because the lookup goes through the template
				// that is about to be removed.
				GetMasterVM();

				drUnit = new DeleteReplicaUnit(this, template, replicaImages);
				// The unit decides from the template and the collected images whether any replica
				// deletion is needed.
				if ( drUnit.IsDeleteReplicaImage() )
				{ 
					drUnit.Invoke();
				}

				// Runs only after replica deletion has returned normally; an exception from either
				// step skips the flag update below.
				DeleteTemplateUnit();
				DroppedMasterVMFlag();
			}
			catch (Exception ex)
			{
				Logger(DLevel.ERROR, ex.GetType().Name, ex.Message);
				StatusDescription = string.Format(Resource.DeleteTemplate_Fail, template.ManagedName);

				// Rethrows the original exception after setting the status text, so the caller
				// still sees the failure.
				throw;
			}
		}

		public override void Lock()
		{
			// Fills template and both replica lists; any rule broken here throws before anything
			// is locked.
			ValidateParameter();

			foreach ( Model.ScenarioImage image in replicaImages )
			{
				LockTarget.AddLockTargetId(image.Identifier, ASLockManager.LockAction.Delete);
			}

			foreach ( Model.Machine vm in replicaVMs )
			{
				LockTarget.AddLockTargetId(vm.Identifier, ASLockManager.LockAction.Delete);
			}
			
			// Called after all replica IDs are added, so the base lock covers the template key and
			// every collected ID.
			base.Lock();
		}

		public override void Cancel()
		{
			base.Cancel();

			if ( drUnit != null )
				drUnit.Cancel();
		}

		#region private methods

		/// <summary>
		/// パラメータをチェックし、削除対象のレプリカを収集します。
		/// </summary>
		private void ValidateParameter()
		{
			template = PartsParams[TEMPLATE] as Model.Scenario;
			if (template == null)
				ThrowArgumentException(Resource.Part_TemplateInfo);

			using ( ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction() )
			{
				OperationType operationType = VMOperationUtil.GetOperationType(template);
				if( operationType == OperationType.LinkedClone ||
					operationType == OperationType.LinkedCreate )
				{
					// Linked-clone and linked-create templates are refused while any machine is
					// still installed from them; other operation types skip this count.
					if ( tran.GetDao<ConfigurationManagement.Dao.Machine>().GetInstalledCount(template) > 0 )
					{
						//参照VMがあるテンプレートは削除できない。
						string msg = String.Format(Resource.DeleteTemplateReferenceVMExist, template.Name); 
						ThrowFailOperationException(msg);
					}
				}

				// A single customized image fails the whole check. Images already added to the
				// lists stay in them.
				foreach ( Model.ScenarioImage image in tran.GetDao<ConfigurationManagement.Dao.ScenarioImage>().Enumerate(template) )
				{
					if ( tran.GetDao<ConfigurationManagement.Dao.ScenarioImage>().IsCustomizedImage(image) )
					{
						string message = string.Format(Resource.DeleteTemplate_CannnotInvokeImageRegistered, template.ManagedName, image.Name);
						ThrowFailOperationException(message);
					}

					foreach ( Model.Machine vm in tran.GetDao<ConfigurationManagement.Dao.Machine>().EnumerateReplicaVM(image) )
					{
						replicaVMs.Add(vm);
					}

					replicaImages.Add(image);
				}
			};
		}

		private void CheckTemplate()
		{
			if (VMOperationUtil.IsScenarioReleatedServerGroup(template))
				ThrowFailOperationException(string.Format(Resource.DeleteTemplate_CannnotInvoke, template.ManagedName));

			if (VMOperationUtil.IsScenarioReleatedServerDefiniton(template))
				ThrowFailOperationException(string.Format(Resource.DeleteTemplate_CannnotInvoke, template.ManagedName));
		}

		/// <summary>
		/// テンプレートを削除します。
		/// </summary>
		private void DeleteTemplateUnit()
		{
			// A null operation means the provider has no template deletion, which is reported as
			// not supported.
			Operation = Provider.OperationFactory.DeleteTemplate(template);
			if (Operation == null)
			{
				ThrowNotSupportedException(Resource.DeleteTemplate_NotSupport);
			}

			ProviderOperation providerOperation = new ProviderOperation(this);
			providerOperation.InvokeOperation<Provider.IOperation>(Operation);
		}

		private void GetMasterVM()
		{
			using ( var tran = ConfigurationManagement.Cmdb.Default.GetTransaction() )
			{
				masterVM = tran.GetDao<ConfigurationManagement.Dao.Machine>().GetMasterMachine(template);
			}
		}

		private void DroppedMasterVMFlag()
		{
			// Both a master VM and that bit in its subtype are needed; otherwise nothing is
			// changed.
			if ( (masterVM != null) &&
				 (((int)masterVM.MachineSubType & 0x00010000) == 0x00010000) ) 
			{
				using ( var tran = ConfigurationManagement.Cmdb.Default.GetTransaction() )
				{
					var list = new List<Model.Scenario>(tran.GetDao<ConfigurationManagement.Dao.Scenario>().EnumerateByMasterMachine(masterVM));

					// Another scenario still using this machine as master keeps the flag. Example:
					// two templates share a master, and deleting one leaves count 1, so nothing is
					// written.
					if ( list.Count == 0 ) 
					{
						masterVM.MachineSubType &= ~ZenvoNor.MachineSubType.Special;

						tran.GetDao<ConfigurationManagement.Dao.Machine>().Update(masterVM);

						// Commit happens only in this branch; on the other path the transaction is
						// disposed without changes.
						tran.Commit();
					}
				}
			}			
		}
		#endregion
	}
}
