/*
 * Applies a MachineSpec to one machine, declaring Admin as its authority with event logging on. It
 * updates the manufacturer in the settings record, replaces memory and processor parts, and sets
 * the CPU counts on the machine's CPU parts group. ValidateParameter checks that processor name
 * and clock are given together when CPU parts change, and loads the target machine into
 * targetMachine for InvokeImpl. InvokeImpl locks the machine, does all writes in one transaction
 * committed at the end and releases the lock in finally. It logs an update event only after
 * success.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Specの情報を更新する
	/// パーツ情報、対象機器情報を更新する
	/// </summary>
    class UpdateMachineSpecSetting : OperationContract<object>
    {
        #region 属性
        /// <summary>
        /// 更新内容に関するパラメータ名。
        /// <para>更新内容とは、対してのMachine、MachineSettingsをここに列挙されている条件に沿って更新する
        /// </para>
        /// </summary>
        private const string MACHINE_SPEC = "MachineSpec";

        /// <summary>更新対象機器</summary>
        private Machine targetMachine;

        /// <summary>
        /// 更新内容。
        /// </summary>
        private MachineSpec UpdateSpec
        {
            // Reads the spec from ParameterList on every access. The cast fails if something other
            // than a MachineSpec was stored.
            get { return (MachineSpec)this.ParameterList[MACHINE_SPEC]; }
        }

        /// <summary>
        /// 管理者権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Admin; }
        }
        /// <summary>イベントログ情報を記録するか、どうか</summary>
		protected override bool UseEvent { get { return true; } }

        #endregion
        #region 公開メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineSpec">更新設定情報</param>
        public UpdateMachineSpecSetting(MachineSpec machineSpec)
        {
            this.ParameterList[MACHINE_SPEC] = machineSpec;
        }



		/// <summary>
		/// パラメータ検証を行う
		/// </summary>
		protected override void ValidateParameter()
		{
			base.ValidateParameter();
			//CPU
			if (this.UpdateSpec.ModifyCpuParts == true)
			{
				// When CPU parts change, CpuClock and ProcessorName must both be set or both be
				// null. A name with no clock fails here, naming CpuClock.
				if ( this.UpdateSpec.CpuClock == null &&
					this.UpdateSpec.ProcessorName != null)
				{
					throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageInputDataAreShort, "CpuClock"));
				}
			}
			if (this.UpdateSpec.ModifyCpuParts == true)
			{
				// The mirror case: a clock with no name fails, naming ProcessorName.
				if (this.UpdateSpec.CpuClock != null &&
					this.UpdateSpec.ProcessorName == null)
				{
					throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageInputDataAreShort, "ProcessorName"));
				}
			}
			//対象機器
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				var machineDao = tran.GetDao<ConfigurationManagement.Dao.Machine>();
				// InvokeImpl uses targetMachine without reading it again, so it depends on this
				// read having happened first.
				this.targetMachine = machineDao.Read(this.UpdateSpec.MachineIdentifier);
				if (this.targetMachine == null)
				{
					throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
				}
			}
		}

        /// <summary>
        /// Invoke時に実行される処理クラス
        /// </summary>
        /// <returns>スクリプトラン単位で共有するデータ</returns>
		protected override object InvokeImpl()
		{
			//排他対象リソースの取得
			var reservations = this.LockResource(
				new Guid[] { this.targetMachine.Identifier });

			// The lock is taken before the transaction and released in finally, so it is freed
			// even when a DAO call throws.
			try
			{
				using (var tran = Cmdb.Default.GetTransaction())
				{
					var macSetDAO = tran.GetDao<ConfigurationManagement.Dao.MachineSettings>();
					var pGroupDao = tran.GetDao<ConfigurationManagement.Dao.PartsGroup>();
					var partsDao = tran.GetDao<ConfigurationManagement.Dao.Parts>();

					//機器設定情報を更新する
					if (UpdateSpec.ManufacturerId != null)
					{
						// The settings record is touched only when a manufacturer is given. No
						// other spec field changes it.
						this.updateMachineSettings(macSetDAO);
					}

					//更新するパーツ情報を準備
					var parts = new PartsCollection();

					// Replacement works as delete-then-add. Existing memory parts are removed
					// whenever ModifyMemoryParts is set, and a new part is created only if
					// MemorySize has a value, so a missing size just clears the memory parts.
					if (UpdateSpec.ModifyMemoryParts)
					{
						//既存メモリパーツの削除
						this.deletePartsByType(partsDao, PartsType.Memory);
						//新規メモリパーツのモデル作成
						if (UpdateSpec.MemorySize != null)
						{
							var memPart = this.createMemoryParts(partsDao);
							parts.Add(memPart);
						}
					}

					// With both clock and name null, processor parts are removed and none are
					// added.
					if (UpdateSpec.ModifyCpuParts)
					{
						//既存プロセッサパーツの削除
						this.deletePartsByType(partsDao, PartsType.Processor);
						//新規プロセッサパーツのモデル作成
						if (UpdateSpec.CpuClock != null &&
							UpdateSpec.ProcessorName != null)
						{
							var cpuPart = this.createCpuParts(partsDao);
							parts.Add(cpuPart);
						}
					}
					//PartsGroupModelの取得
					PartsGroup toPG = null;
					// Only the first CPU parts group returned is used. Any others are left as they
					// are.
					foreach (var pg in pGroupDao.Enumerate(this.targetMachine, PartsGroupType.Cpu))
					{
						toPG = pg;
						break;
					}

					//パーツグループ情報を更新
					//存在しなければ新規作成
					if (toPG == null)
					{
						var newPG = new PartsGroup();
						newPG = new PartsGroup();
						newPG.Type = PartsGroupType.Cpu;
						//パーツグループ情報をUpdateSpecの内容で更新
						if (modifyPartsGroupModel(newPG))
						{
							// A new group is created and linked only when at least one count was
							// supplied. Otherwise toPG stays null.
							pGroupDao.Create(newPG);

							//パーツグループと機器の紐付け
							var groups = new PartsGroupCollection();
							groups.Add(newPG);
							pGroupDao.Connect(this.targetMachine, groups);

							//そのほかの処理のためにPartsGroupModelにも設定しておく
							toPG = newPG;
						}
					}
					//存在していれば更新
					else
					{
						//パーツグループ情報をUpdateSpecの内容で更新
						if (modifyPartsGroupModel(toPG))
						{
							// An existing group is written back only when a count was supplied.
							pGroupDao.Update(toPG);
						}
					}
					//パーツ情報更新
					if (parts.Count > 0)
					{
						//パーツグループがなければ新規作成
						if (toPG == null)
						{
							// Reached when new parts exist but no group was found or built because
							// no counts were given. For example, memory size 4096 with no counts
							// on a machine without a CPU group gets an empty CPU group here as the
							// parent for its parts.
							toPG = new PartsGroup();
							toPG.Type = PartsGroupType.Cpu;
							pGroupDao.Create(toPG);

							//パーツグループと機器の紐付け
							var groups = new PartsGroupCollection();
							groups.Add(toPG);
							pGroupDao.Connect(this.targetMachine, groups);
						}
						//パーツをパーツグループにつなげる
						partsDao.Connect(toPG, parts);
					}

					// All writes above are committed together here.
					tran.Commit();
				}
			}
			finally
			{

				//排他対象リソースの解放
				this.UnlockResource(reservations);
			}

			// Logged after the lock is released, and only when no exception occurred.
			this.InformationLog(
				EventHistoryLevel.None,
				ActionLog.GetMessageWithTarget(
					EventData.EventHistory,
					Resource.TargetMachine,
					targetMachine.Name,
					Resource.ActionUpdate));

			// The operation has no result value.
			return null;
		}
		#region privateメソッド

		/// <summary>
		/// 機器設定情報を更新する
		/// </summary>
		private void updateMachineSettings(ConfigurationManagement.Dao.MachineSettings macSetDao)
		{
			// Reading ManufacturerId.Value below relies on the only caller having checked
			// ManufacturerId for null.
			var isNew = false;
			//DBから更新機器の機器設定情報を取得
			MachineSettings machineSettings = null;
			// When no record exists, a new one is built for this machine and isNew sends it to
			// Create instead of Update.
			machineSettings = macSetDao.ReadByMachineId(this.targetMachine.Identifier);

			//もし、機器設定情報が登録されていなかったら新規作成 
			if (machineSettings == null)
			{
				isNew = true;
				machineSettings = new MachineSettings();
				machineSettings.MachineId = this.targetMachine.Identifier;
			}

			//機器設定情報に編集情報を適用
			machineSettings.ManufacturerId = UpdateSpec.ManufacturerId.Value;

			//新規作成の場合は、新規登録、そうでなければ更新
			if (isNew == true)
			{
				macSetDao.Create(machineSettings);
			}
			else
			{
				
				macSetDao.Update(machineSettings);
			}
		}

		/// <summary>
		/// パーツグループ情報の更新
		/// </summary>
		/// <param name="targetPG">更新対象のパーツグループ</param>
		/// <returns>更新の必要がある場合はtrue, そうでない場合はfalse</returns>
		private bool modifyPartsGroupModel(PartsGroup targetPG)
		{
			// Each supplied count overwrites its field, and the result is true if any was
			// supplied. For example, only CoreCount 8 sets CpuCores to 8 and returns true, while
			// all four null return false and leave the group unchanged.
			var isModify = false;
			//ソケット数
			if (UpdateSpec.SocketCount != null)
			{
				targetPG.CpuSockets = UpdateSpec.SocketCount.Value;
				isModify = true;
			}
			//スレッド数
			if (UpdateSpec.ThreadCount != null)
			{
				targetPG.CpuThreads = UpdateSpec.ThreadCount.Value;
				isModify = true;
			}
			//コア数
			if (UpdateSpec.CoreCount != null)
			{
				targetPG.CpuCores = UpdateSpec.CoreCount.Value;
				isModify = true;
			}
			//論理CPU数
			if (UpdateSpec.LcpuCount != null)
			{
				targetPG.LogicalCpus = UpdateSpec.LcpuCount.Value;
				isModify = true;
			}
			return isModify;
		}

		/// <summary>
		/// パーツ情報の削除
		/// </summary>
		/// <param name="partsDao">パーツのDao</param>
		/// <param name="partsType">削除対象パーツの種類</param>
		private void deletePartsByType(ConfigurationManagement.Dao.Parts partsDao, PartsType partsType)
		{
			//対象機器の機器種別のパーツを削除
			foreach (var part in partsDao.Enumerate(this.targetMachine, partsType))
			{
				// Deletes each part of the given type enumerated for the machine, including parts
				// this class did not create.
				partsDao.Delete(part);
			}
		}

		/// <summary>
		/// メモリパーツの新規作成
		/// </summary>
		/// <param name="partsDao">パーツのDao</param>
		/// <returns>メモリパーツのモデル</returns>
		private Parts createMemoryParts(ConfigurationManagement.Dao.Parts partsDao)
		{
			var part = new Parts();
			part.Name = "MemoryParts";
			part.ManagedStatus = ManagedStatus.Managed;
			part.Type = PartsType.Memory;
			// New parts are marked Managed, with the Partial and InformationChanged sub-status
			// flags combined.
			part.ManagedSubStatus = ManagedSubStatus.Partial | ManagedSubStatus.InformationChanged;
			// Reading .Value relies on the caller having checked MemorySize for null.
			part.Spec = UpdateSpec.MemorySize.Value;

			// Created before being returned, so partsDao.Connect in InvokeImpl links parts that
			// are already stored.
			partsDao.Create(part);
			return part;
		}

		/// <summary>
		/// プロセッサパーツの新規作成
		/// </summary>
		/// <param name="partsDao">パーツのDao</param>
		/// <returns>プロセッサパーツのモデル</returns>
		private Parts createCpuParts(ConfigurationManagement.Dao.Parts partsDao)
		{
			var part = new Parts();
			part.Name = "ProcessorParts";
			part.ManagedStatus = ManagedStatus.Managed;
			part.Type = PartsType.Processor;
			part.ManagedSubStatus = ManagedSubStatus.Partial | ManagedSubStatus.InformationChanged;
			// Spec holds the clock and Product holds the name. The caller checked both for null.
			part.Spec = UpdateSpec.CpuClock.Value;
			part.Product = UpdateSpec.ProcessorName;

			partsDao.Create(part);
			return part;
		}
		#endregion

		#endregion
	}
}
