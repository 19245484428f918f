/*
 * Copies an existing machine into a new machine as a job. ValidateParameter checks the new
 * machine's name and must run before GetActionOrder, which reads the stored target. GetActionOrder
 * checks that the VMS server, its manager, the source machine and the target datastore all exist,
 * and it rejects template sources. It then sets the text for warning log suppression and builds
 * exactly one copy action order. GetResult returns the job id, and in synchronous mode it first
 * rethrows any exception recorded on the first action frame.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 仮想マシンを複製する
	/// </summary>
	internal class CopyVirtualMachine : JobOperation<string>
	{

		#region パラメータキー名

		/// <summary>
		/// VMSの物理サーバのIdentifier
		/// </summary>
		private const string vmsMachineIdParamKey = "vmsMachineId";
		/// <summary>
		/// 元マシンのIdentifier
		/// </summary>
		private const string sourceMachineIdParamKey = "sourceMachineId";
		/// <summary>
		/// Copyの先になるデータストアのIdentifier
		/// </summary>
		private const string datastoreIdParamKey = "datastoreId";
		/// <summary>
		/// マシン
		/// </summary>
		private const string copyMahineKey = "copyMahine";

		#endregion

		#region パラメータ

		/// <summary>
		/// 複製VM名
		/// </summary>
		private Machine targetCopyMachine = null;

		#endregion

		#region プロパティ

		/// <summary>
		/// 操作者権限
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Operators; }
		}

		#endregion

		#region インスタンス変数

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="copyMahine">コピー先情報</param>
		/// <param name="sourceMachineId">元マシンのIdentifier</param>
		/// <param name="vmsMachineId">VMSの物理サーバのIdentifier</param>
		/// <param name="datastoreId">Copyの先になるデータストアのIdentifier</param>
		public CopyVirtualMachine(Machine copyMahine, Guid sourceMachineId, Guid vmsMachineId, Guid datastoreId)
		{
			ParameterList[copyMahineKey] = copyMahine;
			ParameterList[sourceMachineIdParamKey] = sourceMachineId;
			ParameterList[vmsMachineIdParamKey] = vmsMachineId;
			ParameterList[datastoreIdParamKey] = datastoreId;
		}
		#endregion

		#region パラメータの検証

		/// <summary>
		/// パラメータのチェックを行う。
		/// </summary>
		protected override void ValidateParameter()
		{
			base.ValidateParameter();

			//(1)VMの最大文字数チェック
			targetCopyMachine = ParameterList[copyMahineKey] as Machine;
			// Fails on an empty name or one rejected by the VMName string check, and both cases
			// use the too-long message. A null copy target fails here with a
			// NullReferenceException instead of an argument error.
			if (String.IsNullOrEmpty(targetCopyMachine.Name) || !Utility.StringChecke(Utility.StringCheckType.VMName, targetCopyMachine.Name))
			{
				throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageDataIsTooLong, targetCopyMachine.Name));
			}
		}
		#endregion

		#region ジョブで実行するのは案件コールのみ

		/// <summary>
		/// 仮想マシン複製のアクションオーダーを作成する。
		/// </summary>
		/// <returns>アクションオーダー</returns>
		protected override ActionOrder[] GetActionOrder()
		{
			//VMSの物理サーバのIdentifierを取得
			Guid vmsMachineId = (Guid)ParameterList[vmsMachineIdParamKey];
			//元マシンのIdentifierを取得
			Guid sourceMachineId = (Guid)ParameterList[sourceMachineIdParamKey];
			//Copyの先になるデータストアのIdentifierを取得
			Guid datastoreId = (Guid)ParameterList[datastoreIdParamKey];

			List<ActionOrder> actionOrders = new List<ActionOrder>();

			//リクエストのTemplateIdは複数Actionで同じIdを使用する
			int requestTemplteId = 0;

			// One read transaction covers every lookup, and any missing item throws
			// ArgumentException before any order is created.
			using (ConfigurationManagement.Transaction session = ConfigurationManagement.Cmdb.Default.GetTransaction())
			{
				//ダオ取得
				var machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
				var diskPartitionDao = session.GetDao<ConfigurationManagement.Dao.DiskPartition>();
				var managerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();

				//VMS情報の取得
				Machine vmsMachine = machineDao.Read(vmsMachineId);
				//VMSがNullの場合Exception送出
				if (vmsMachine == null)
				{
					throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageVMServerNotFound));
				}

				//VMS Manager情報の取得
				Manager vmsManager = managerDao.Find(vmsMachine);
				//VMS Managerがnullの場合Exception送出
				if (vmsManager == null)
				{
					// A VMS server without a manager is reported with the same not-found message
					// as a missing server.
					throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageVMServerNotFound));
				}

				//コピー元マシン情報の取得
				Machine sourceMachine = machineDao.Read(sourceMachineId);
				//コピー元マシンがnullの場合Exception送出
				if (sourceMachine == null)
				{
					throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageServerNotFound));
				}
				//コピー元マシンがVM-Templateの場合はExceptionを送出する。
				if (((sourceMachine.MachineSubType & MachineSubType.VMTemplate) == MachineSubType.VMTemplate)
					|| ((sourceMachine.MachineSubType & MachineSubType.VTTemplate) == MachineSubType.VTTemplate))
				{
					throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageTypeError, sourceMachine.Name));
				}
				//VMファイルが配置されたデータストア情報の取得
				DiskPartition diskPartition = diskPartitionDao.Read(datastoreId);
				//デイスクパーティションがnullの場合Exception送出
				if (diskPartition == null)
				{
					throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageVMFSNotFound));
				}

				#region 警告ログ抑止用情報のセット
				string managerName = ManagerUtility.GetManagerNameInternal(vmsManager);
				// Stored in the inherited logParameter field and names the target, source, manager
				// and datastore.
				logParameter = String.Format(Culture, "Machine is {0}, Source Machine is {1}, VMS Manager is {2}, Disk is {3}", targetCopyMachine.Name, sourceMachine.Name, managerName, diskPartition.Name);
				#endregion

				//アクションオーダー作成
				ActionOrder actionOrder = ActionOrder.CopyVirtualMachineOrder(
									Guid.Empty, requestTemplteId, targetCopyMachine, sourceMachine, vmsManager, diskPartition);
				actionOrders.Add(actionOrder);
			} //using
			return actionOrders.ToArray();
		}

		/// <summary>
		/// ジョブの結果を取得する。
		/// ジョブのジョブＩｄ返却。
		/// </summary>
		/// <param name="job">ジョブ</param>
		/// <returns>返却文字列</returns>
		protected override string GetResult(Job job)
		{
			// In asynchronous mode, or when the job has no action frames, the job id is returned
			// without checking for errors.
			if (this.IsSync && job.GetActionFrame().Length > 0)
			{
				Exception exception = job.GetActionFrame()[0].HappenedException;
				if (exception != null)
				{
					throw exception;
				}

			}
			return job.JobId;
		}
		#endregion

	}
}
