/*
 * Queues a job that creates an image from a software template's master virtual machine. The
 * constructor stores its arguments in ParameterList, and GetActionOrder reads them back. In one
 * transaction it looks up the template, master machine, optional snapshot, storage partition, VM
 * server and that server's manager, throwing ArgumentException at the first check that fails. It
 * then builds a single image-creation action order. GetResult returns the job ID, rethrowing the
 * first action's exception when the job ran synchronously.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using DfDao = ZenvoNor.ConfigurationManagement.Dao;


namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// The type argument string is the result type, which GetResult fills with the job ID.
	/// </summary>
	class AddImage : JobOperation<string>
	{
		private const string softwareIdParamaKey = "softwareId";
		private const string scenarioImageParamKey = "scenarioImage";
		private const string diskPartitionParamKey = "diskPartitionId";
		private const string vmsMachineIdParamKey = "vmsMachineId";
		private const string masterVmIdParamKey = "masterVmId";

		/// <summary>
		/// Whether the new image becomes the default; it is kept in a field rather than
		/// ParameterList and passed straight to CreateImageOrder.
		/// </summary>
		private bool defaultKey;

		/// <summary>
		/// 操作を実行する権限を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.OperationGroup; }
		}

		/// <summary>
		/// 作成処理を実行するコンストラクタです。
		/// </summary>
		public AddImage(Guid softwareId, ScenarioImage scenarioImage, Guid diskPartitionId, Guid vmsMachineId,
			Guid masterVmId, bool isDefault)
		{
			// Each value is stored under its key so GetActionOrder can cast it back, so the casts
			// there must match the types stored here.
			this.ParameterList[softwareIdParamaKey] = softwareId;
			this.ParameterList[scenarioImageParamKey] = scenarioImage;
			this.ParameterList[diskPartitionParamKey] = diskPartitionId;
			this.ParameterList[vmsMachineIdParamKey] = vmsMachineId;
			this.ParameterList[masterVmIdParamKey] = masterVmId;
			this.defaultKey = isDefault;
		}

		/// <summary>
		/// イメージを作成するためのアクションオーダをJobに挿入するために取得します。
		/// </summary>
		/// <returns>アクションオーダの配列</returns>
		protected override ActionOrder[] GetActionOrder()
		{
			List<ActionOrder> actionOrders = new List<ActionOrder>();

			Guid softwareId = (Guid)this.ParameterList[softwareIdParamaKey];
			ScenarioImage scenarioImage = (ScenarioImage)this.ParameterList[scenarioImageParamKey];
			Guid partitionId = (Guid)this.ParameterList[diskPartitionParamKey];
			Guid vmsMachineId = (Guid)this.ParameterList[vmsMachineIdParamKey];
			Guid masterVmId = (Guid)this.ParameterList[masterVmIdParamKey];
			// Only one order is built, so it is numbered 0.
			int actionNumber = 0;

			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				DfDao.Scenario scenarioDao = tran.GetDao<DfDao.Scenario>();
				DfDao.ScenarioImage scenarioImageDao = tran.GetDao<DfDao.ScenarioImage>();
				DfDao.DiskPartition diskPartitionDao = tran.GetDao<DfDao.DiskPartition>();
				DfDao.Machine machineDao = tran.GetDao<DfDao.Machine>();
				DfDao.Manager managerDao = tran.GetDao<DfDao.Manager>();

				// Template （Software のこと）の取得
				Model.Scenario scenario = scenarioDao.Read(softwareId);
				if (scenario == null)
				{
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSoftwareNotFound));
				}

				// Type is a flag set: the Software bit must be present, and other bits may be set
				// as well.
				if ((scenario.Type & ScenarioType.Software) != ScenarioType.Software)
				{
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageSpecifyNotUsed, scenario.Name));
				}

				// マスターサーバの取得
				Machine machine = machineDao.GetMasterMachine(scenario);
				if (machine == null)
				{
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageSpecifyNotFound, "SourceVM"));
				}
				else if (machine.Identifier != masterVmId)
				{
					// A master machine that exists but is not the one the caller named fails with
					// the same SourceVM message as a missing one.
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageSpecifyNotFound, "SourceVM"));
				}

				// スナップショットの取得
				// 管理者の場合はスナップショットが必ず必要
				Snapshot snapshot = null;
				// A snapshot is looked up only for templates with the SoftwareForAdmin flag; for
				// other templates snapshot stays null and is passed to the order as null.
				if ((scenario.Type & ScenarioType.SoftwareForAdmin) == ScenarioType.SoftwareForAdmin)
				{
					IEnumerable<Snapshot> snapshots = SnapshotUtility.GetSnapshotList(machine);
					snapshot = SnapshotUtility.GetSnapshotBySnapshotName(snapshots, scenarioImage.SnapshotName);

					// A missing snapshot is tolerated only when the master machine has the
					// AgentLess flag, and the order then gets a null snapshot.
					if ((snapshot == null) && ((machine.Type & MachineType.AgentLess) != MachineType.AgentLess))
					{
						throw new ArgumentException(
							String.Format(
								CultureInfo.CurrentCulture,
								Resource.ArgumentExceptionMessageSpecifyNotFound, "Snapshot"));
					}
				}

				// 格納先情報の取得
				DiskPartition diskPartition = diskPartitionDao.Read(partitionId);
				if (diskPartition == null)
				{
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageSpecifyNotFound, "Location"));
				}

				// VMS情報の取得
				Machine vmServer = machineDao.Read(vmsMachineId);
				if (vmServer == null)
				{
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageSpecifyNotFound, "VM Server"));
				}
				// The machine must carry the VmsMachine flag; otherwise it is rejected with its
				// own name in the message.
				if ((vmServer.Type & MachineType.VmsMachine) != MachineType.VmsMachine)
				{
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageSpecifyNotUsed, vmServer.Name));
				}

				// VMSの取得
				Manager vmsManager = managerDao.Find(vmServer);
				if (vmsManager == null)
				{
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageSpecifyNotFound, "VM Server Manager"));
				}

				/////////////////////////////////////////////////////////
				//ScenarioImage画面取得
				ScenarioImage paramScenarioImage = new ScenarioImage();

				//イメージ名
				//UIで検知されたデータバリデート処理のうち上記また下記以外の取得データに関しては、swagentが不正なデータを受信してアクションエラーになるので
				//設けたイメージ名の不正文字列、複数スペース入力条件
				//※hostname.shの不正文字列と同じく、「イメージファイル名が記号のみ（既存内容にて文字列のスペース？記号ひと文字？）」だと
				//テンプレートエラーがあります

				//イメージ名、最大指定長
				const int ImageNameMaxLength = 53;

				//イメージ名未入力
				if (String.IsNullOrEmpty(scenarioImage.Name))
				{
					// An empty or null name fails here, before the length checks below read
					// Name.Length.
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, "Image Name"));
				}

				//「ホスト名長」＋「イメージファイル長」が「イメージファイル名入力可能長」以上
				//「ホスト名長」＋「イメージファイル長」＋「拡張子」が「イメージファイル名入力可能長」を超えた場合
				if (ImageNameMaxLength - machine.Name.Length <= 0)
				{
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, machine.Name));
				}
				// The image name may have at most 53 minus the master machine name length
				// characters. For example, a 10-character machine name leaves 43, so a
				// 43-character image name passes and a 44-character one is rejected. A machine
				// name of 53 or more characters has already failed the check above.
				if (ImageNameMaxLength - machine.Name.Length < scenarioImage.Name.Length)
				{
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, scenarioImage.Name));
				}

				//イメージ名の不適切な文字列がないかをチェック（既存の処理を踏襲）
				if (Utility.IsFreeString(scenarioImage.Name, "[^ 0-9a-zA-Z\\-_()]"))
				{
					// The pattern matches any character other than space, digits, ASCII letters,
					// hyphen, underscore and parentheses, and the name is rejected when
					// IsFreeString returns true for it.
					throw new ArgumentException(
						String.Format(
							CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, scenarioImage.Name));
				}
				//////////////////////////////////////////////////////////

				// 管理者認証情報
				string password = scenarioImage.MasterMachinePassword;
				// With no password given, the order's image gets no password; a given one must
				// pass CheckLinuxPassword before it is encoded.
				if (password != null)
				{
					Utility.CheckLinuxPassword(password);
					paramScenarioImage.MasterMachinePassword = Encoding.Encode(password);
				}

				// Only the name, password, replica flag and VM mode are copied from the input into
				// the image handed to the order.
				paramScenarioImage.Name = scenarioImage.Name;

				//レプリカによる縮退の設定を引き継がせる。
				paramScenarioImage.FixedReplicaFlag = scenarioImage.FixedReplicaFlag; 
				
				//タスク作成時のにVM登録モードを指定する処理を追加する。
				paramScenarioImage.VmMode = scenarioImage.VmMode;

				Logger.DebugLogging(DLevel.L3,
					String.Format(CultureInfo.CurrentCulture, "ActionOrder.CreateImage: Image is {0}", paramScenarioImage.Name));

				// アクションオーダの作成
				ActionOrder actionOrder = ActionOrder.CreateImageOrder(
					Guid.Empty, actionNumber, scenario, paramScenarioImage, snapshot, vmsManager, diskPartition, this.defaultKey, null, machine);
				// The image name is appended to the order's description, so a name Web01 adds "
				// (Web01)".
				actionOrder.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", paramScenarioImage.Name);
				// logParameter is set to the template name in the form "Template : <name>".
				this.logParameter = String.Format(CultureInfo.CurrentCulture, "Template : {0}", scenario.Name);
				actionOrders.Add(actionOrder);
			}

			return actionOrders.ToArray();
		}

		/// <summary>
		/// ジョブの実行が完了した際に、処理結果を返却するオーバーライドメソッドです。
		/// </summary>
		/// <param name="job">実行したJob</param>
		/// <returns>処理結果を表すDataTransfer</returns>
		protected override string GetResult(Job job)
		{
			// 同期の場合
			if (this.IsSync && (job.GetActionFrame().Length > 0))
			{
				// 例外があれば例外処理する
				Exception ex = job.GetActionFrame()[0].HappenedException;
				// Only a synchronous job with at least one action frame is checked, and only the
				// first frame's exception is rethrown.
				if (ex != null)
				{
					throw ex;
				}
			}

			return job.JobId;
		}
	}
}
