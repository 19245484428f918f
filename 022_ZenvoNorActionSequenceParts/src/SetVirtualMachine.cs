/*
 * Changes a virtual machine's sizing configuration from a MachineProfile through a provider
 * operation. Lock registers dedicated locks on each RDM disk partition named in the profile.
 * Invoke then validates the VM and its RDM additions, saves a changed cost to the VM's Capacity,
 * and runs the operation from OperationFactory.ModifyVM. Finally it updates the VM's access
 * history using the profile captured before the change. If the operation fails, the status text
 * tells whether the cost had already been saved.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Db = ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// 仮想マシンのサイジング構成変更Part
	/// </summary>
	public class SetVirtualMachine : PartBase
	{
		/// <summary>
		/// 仮想マシンのサイジング構成変更対象のVMを指定するためのキー
		/// </summary>
		private const string TARGET_VM = "target_vm";
		
		/// <summary>
		/// 仮想マシンの構成情報を指定するためのキー
		/// </summary>
		private const string MACHINEPROFILE = "machineProfile";

		/// <summary>
		/// 構成情報を設定する対象の仮想マシンのモデル
		/// </summary>
		private Machine vm = null;

		/// <summary>
		/// 仮想マシンのサイジング構成を収めるモデル
		/// </summary>
		private MachineProfile machineProfile = null;
		
		
		/// <summary>
		/// Profile read from the VM during validation, before any change is made; it is passed to
		/// the access-history update after the operation.
		/// </summary>
		private MachineProfile beforeMachineProfile = null;

		/// <summary>
		/// Partインスタンスの初期化
		/// </summary>
		public SetVirtualMachine()
		{
			base.PartsParamsDescription.Add( TARGET_VM, new ParamsDescription( Resource.SetVirtualMachine_Param_TARGET_VM, true ) );
			base.PartsParamsDescription.Add( MACHINEPROFILE, new ParamsDescription( Resource.SetVirtualMachine_Param_MachineProfile ) );

			base.ParamKeyList.Add( new KeyValuePair<string, Type>( TARGET_VM, typeof( Machine ) ) );
			base.ParamKeyList.Add( new KeyValuePair<string, Type>( MACHINEPROFILE, typeof( MachineProfile ) ) );
			
			// The VM itself is locked with Choke through its parameter key, while RDM partitions
			// are added in Lock.
			base.LockTarget.AddLockTargetKey( TARGET_VM, ASLockManager.LockAction.Choke, true );

			base.PartsDescription = Resource.SetVirtualMachine_PartsDescription;
			this.EventStart = 3276;
			this.EventEnd = 3277;
			this.EventCancel = 3278;
			this.EventError = 3279;
		}
        
		/// <summary>
		/// パラメータ検証・VMのCPU情報等の変更・VMのストレージの変更の
		/// 順に処理する
		/// </summary>
		public override void Invoke()
		{
			// Validation must come first, because it sets vm, machineProfile and
			// beforeMachineProfile, which every later step uses.
			this.ValidateParameter();
			
			bool isSetCost = this.UpdateMachineCost();
			
			// A null operation leads to a not-supported failure; a cost saved just above stays in
			// place, because this throw is outside the try.
			base.Operation = OperationFactory.ModifyVM( vm, machineProfile );
			if( this.Operation == null )
			{
				base.ThrowNotSupportedException( Resource.SetVirtualMachine_NotSupport );
			}
			
			try
			{
				ProviderOperation operation = new ProviderOperation( this );
				operation.InvokeOperation<IOperation>( base.Operation );
				this.ModifyMachineAccessHistory();
			}
			catch( Exception e )
			{
				base.Logger( DLevel.FATAL, e.GetType().Name);
				base.Logger( DLevel.FATAL, e.Message);
				
				// isSetCost chooses the message; for example, a Capacity changed from 2 to 4 gives
				// the cost-set-but-operation-failed text that names the VM.
				if( isSetCost )
				{
					base.StatusDescription = string.Format(Resource.SetVirtualMachine_SetCostOK_FailOperation, vm.Name);
				}
				else
				{
					base.StatusDescription = string.Format(Resource.SetVirtualMachine_Fail);
				}
				
				throw;
			}
		}
		
		/// <summary>
		/// パラメータの検証を行う
		/// マスタから取得した情報が存在しない場合、異常終了とする
		/// </summary>
		private void ValidateParameter()
		{
			this.vm = this.PartsParams [TARGET_VM] as Machine;
			
			if (this.vm == null)
			{
				base.ThrowArgumentException( Resource.Part_MachineInfo );
			}
			if( this.vm.Identifier == Guid.Empty )
			{
				base.Logger( DLevel.ERROR, "VM ID is Invalid" );
				base.ThrowArgumentException( Resource.Part_MachineInfo );
			}
			
			// The VM is reloaded so that later steps work on its stored state; a VM that cannot be
			// loaded counts as an invalid argument.
			if ( !this.Reload<Machine>( ref this.vm ) )
			{
				base.Logger( DLevel.ERROR, "VM is Invalid" );
				base.ThrowArgumentException( Resource.Part_MachineInfo );
			}

			this.beforeMachineProfile = VMOperationUtil.GetMachineProfile( this.vm );
			
			this.machineProfile = this.PartsParams[MACHINEPROFILE] as MachineProfile;
			if( this.machineProfile == null )
			{
				base.ThrowArgumentException( "MachineProfile is invalid." );
			}

			// Without storage profiles there is no RDM check.
			if( this.machineProfile.StorageProfiles.Count <= 0)
			{
				return;
			}

			foreach ( StorageProfile storageProfile in this.machineProfile.StorageProfiles )
			{
				// Only RDM disks being added with a partition id are checked; the flag test is
				// true whenever the Rdm bit is set, whatever other bits DiskType holds.
				if( ( storageProfile.DiskType & Db.DiskType.Rdm ) == Db.DiskType.Rdm &&
					storageProfile.Request == ProfileRequest.Add &&
					storageProfile.DiskPartitionId != Guid.Empty )
				{
					using ( Transaction trans = Cmdb.Default.GetTransaction() )
					{
						DiskPartition dp = trans.GetDao<Dao.DiskPartition>().Read( storageProfile.DiskPartitionId );
						// A partition read with an empty Identifier is treated as not found.
						if( dp.Identifier == Guid.Empty )
						{
							base.ThrowArgumentNullException(@"Can not find Rdm Disk.");
						}

						// An RDM partition passes only when IsRdmInClean holds; any other
						// partition fails the whole step with a message that names the storage
						// profile.
						if(this.IsRdmInClean(dp))
						{
							continue;
						}
						
						base.Logger( DLevel.ERROR, "Rdm check. DiskPartition({0})" ,dp.Name);
						
						string message = string.Format(Resource.SetVirtualMachine_AddRdmCheck,storageProfile.Name);
						
						base.ThrowFailOperationException( message );
					}
				}
			}
		}
		
		/// <summary>
		/// CPU情報タグからMachine(VM)のCost値を変更する
		/// </summary>
		/// <returns>Cost値を変更した(True)、変更しなかった(False)</returns>
		private bool UpdateMachineCost()
		{
			// A missing profile or a request other than Change leaves the cost alone and returns
			// false.
			if( this.machineProfile.ComputerSystemProfile == null )
			{
				base.Logger(DLevel.FATAL,"ComputerSystemProfile does not specify.");
				return false; //対象情報なし
			}
			
			if( this.machineProfile.ComputerSystemProfile.Request != ProfileRequest.Change )
			{
				base.Logger(DLevel.FATAL,"Cost does not change.[Request]({0})" , this.machineProfile.ComputerSystemProfile.Request);
				return false; //対象アクションなし
			}
			
			bool result = false;
			
			// Example: a Capacity of 2 with a Cost of 4 saves Capacity 4 and returns true; a
			// Capacity of 4 with a Cost of 4 saves nothing and returns false.
			if( this.vm.Capacity != this.machineProfile.ComputerSystemProfile.Cost)
			{
				base.Logger(DLevel.Debug,"Now Cost:[{0}] Set Cost:[{1}]",this.vm.Capacity,this.machineProfile.ComputerSystemProfile.Cost);

				this.vm.Capacity = this.machineProfile.ComputerSystemProfile.Cost;
				try
				{
					ZenvoNor.DataAccess.Machine.Update( this.vm );
					result = true;
				}
				catch( Exception e )
				{
					base.Logger(DLevel.FATAL,e.GetType().Name);
					base.Logger(DLevel.FATAL,e.Message);
					// A failed save sets the cannot-set-cost text and rethrows, so Invoke ends
					// before any provider operation.
					base.StatusDescription = string.Format( Resource.SetVirtualMachine_CannotSetCost, this.vm.Name );	
	
					throw;
				}
			}
			else
			{
				return false;
			}
			
			return result;
		}

        /// <summary>
        /// 仮想マシンのアクセス先情報を設定する
        /// </summary>
        private void ModifyMachineAccessHistory()
        {
			// The VM is reloaded first so the access-history update sees what the provider
			// operation changed; a VM that can no longer be loaded fails the step.
			if( !this.Reload<Machine>( ref this.vm ) )
			{
				base.ThrowFailOperationException("vm is invalid.");
			}
			
			
			VMOperationUtil.ModifyMachineAccessHistory( this, this.vm, this.beforeMachineProfile, false);
        }
		
		/// <summary>
		/// リソースのロック
		/// </summary>
		public override void Lock()
		{
			this.machineProfile = this.PartsParams[MACHINEPROFILE] as MachineProfile;
			if( this.machineProfile == null )
			{
				base.ThrowArgumentException( "MachineProfile is invalid." );
			}

			// With no storage profiles, only the base locks are taken, which include the VM key
			// registered in the constructor.
			if( this.machineProfile.StorageProfiles.Count <= 0)
			{
				base.Lock();
				return;
			}

			foreach ( StorageProfile storageProfile in this.machineProfile.StorageProfiles )
			{
				// Unlike the validation, every RDM profile with a partition id is locked, whatever
				// its Request.
				if( ( storageProfile.DiskType & Db.DiskType.Rdm ) == Db.DiskType.Rdm &&
					storageProfile.DiskPartitionId != Guid.Empty)
				{
					base.Logger(DLevel.Debug,"DeviceName({0}) UniqueId({1}) Name({2})"
								, storageProfile.DeviceName
								, storageProfile.UniqueId
								, storageProfile.Name);
					
					base.LockTarget.AddLockTargetId(storageProfile.DiskPartitionId, ASLockManager.LockAction.SetDedicated, false);
				}
			}
			base.Lock();
		}

		/// <summary>
		/// RdmDiskがクリーニング領域かどうかをチェックする
		/// </summary>
		/// <param name="dp">DiskPartitionモデル</param>
		/// <returns>クリーニング領域である(True)、クリーニング領域ではない(False)</returns>
		private bool IsRdmInClean(DiskPartition dp)
		{
			// True only when the partition type has the ClusterA bit and the LUN is in the
			// Cleaning state; either condition alone gives false.
			if((dp.Type & Db.DiskType.ClusterA) == Db.DiskType.ClusterA &&
			   dp.LunStatus == LunStatus.Cleaning)
			{
				return true;
			}
			
			return false;
		}
	}
}
