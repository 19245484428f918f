/*
 * Part of UniversalConnectorServer that serves software and template requests. Each public method
 * runs its body inside a TryInvokeOperators, TryInvokeAdministrators or TryInvokeUsers wrapper and
 * casts the returned object back to its own result type. CreateTemplate checks a template request
 * against the template's type flags, builds the image and snapshot data, resolves the manager and
 * disk partition, and hands everything to ActionOrder.CreateTemplate, returning the job ID. The
 * query methods reject an empty Guid, read through DataAccess or a CMDB transaction, and log the
 * result; three of them also fill in deploy file permissions.
 * EnumerateUpdateSoftwareDetailByMachineId reserves the machine, server definition and server
 * groups, rereads each one after reserving it, and releases every reservation in a finally block.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.ServiceModel;
using System.Text;
using System.Threading;

using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using Scenario = ZenvoNor.Model.Scenario;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ScenarioDetailType = ZenvoNor.ScenarioType;
#endregion

namespace ZenvoNor.UniversalConnector { 
	#region UniversalConnectorServer

	/// <summary>
	/// Universal  Connector Class
	/// </summary>
	public partial class UniversalConnectorServer
		: IUniversalConnectorServer, IDisposable
	{
		#region UniversalConnectorServer - IUniversalConnector

		/// <summary>
		/// Create template
		/// テンプレート作成API
		/// </summary>
		/// <param name="template">Template data</param>
		/// <param name="customProfile">Customise profile</param>
		/// <param name="machineVM">Virtual Machine to be used for template creation</param>
		/// <param name="managerIdentifier">The instance management ID of the HyperV Manager to get the file to apply the template</param>
		/// <param name="diskPartitionIdentifier">The partition management ID of the file to apply the template</param>
		/// <param name="snapshotName">Snapshot name to be used for template creation</param>
		/// <returns>Job ID</returns>
		[APIAttribute(Outline = "CreateTemplate")]
		public string CreateTemplate(Model.Scenario template, CustomProfile customProfile, Machine machineVM, Guid managerIdentifier, Guid diskPartitionIdentifier, string snapshotName, string scenarioImageName, bool isFixedReplica, bool isModeVm, string rootPassword)
		{
			// Runs under the operators wrapper, and the wrapper's object result is cast to string,
			// the job ID returned at the end.
			return (string)this.TryInvokeOperators(delegate 
			{
				Logger.MachineLogging(machineVM);
				Logger.DebugLogging(DLevel.WARN, "Manager Identifier      : " + managerIdentifier);
				Logger.DebugLogging(DLevel.WARN, "DiskPartition Identifier          : " + diskPartitionIdentifier);

				Manager manager = null;
				DiskPartition diskPartition = null;
				ScenarioImage scenarioImage = null;
				Snapshot snapshot = null;
				Machine edvm = null;

				// A null template and a template without the template flag both fail with the same
				// ArgumentNullException message.
				if (template == null || (template.Type & ScenarioDetailType.template) != ScenarioDetailType.template)
				{
					throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "template"));
				}
				// The name must be 1 to 80 characters long. The pattern matches any character
				// other than space, digits, ASCII letters, hyphen, underscore and parentheses, and
				// such a name is rejected with the data-too-long message.
				if (template.Name.Length <= 0 || template.Name.Length > 80 || Utility.IsFreeString(template.Name, "[^ 0-9a-zA-Z\\-_()]"))
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, template.Name));
				}
				if (null != machineVM)
				{
					// The caller's machine is replaced by the stored record with the same ID, so
					// all later checks use stored type and name. If the ID is not found, the
					// variable becomes null and the next check throws.
					machineVM = DataAccess.Machine.Read(machineVM.Identifier);			// 最新を取得
				}
				if (null == machineVM)
				{
					throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineVM"));
				}
				// Image data is needed unless the type carries templateOnly without imageCreate or
				// imageAndTemplate. In that one case scenarioImage stays null, and the later block
				// that looks up the manager and partition uses the same condition.
				if ((template.Type & ScenarioDetailType.templateOnly) != ScenarioDetailType.templateOnly ||
					(template.Type & ScenarioDetailType.imageCreate) == ScenarioDetailType.imageCreate ||
					(template.Type & ScenarioDetailType.imageAndTemplate) == ScenarioDetailType.imageAndTemplate) 
				{
					// イメージ作成
					scenarioImage = new ScenarioImage();

					// 167239 ルートパスワード指定対応
					// 23文字以内で設定可能な文字種を確認してからスクリプト側に書き込み
					// テンプレート作成には影響ないのでエラー制御なし
					if (null != rootPassword)
					{
						// The password is checked before it is encoded into the image. If it is
						// null, MasterMachinePassword is left unset.
						Utility.CheckLinuxPassword(rootPassword);
						scenarioImage.MasterMachinePassword = Encoding.Encode(rootPassword);
					}
				}

				if ((template.Type & ScenarioDetailType.imageCreate) == ScenarioDetailType.imageCreate || (template.Type & ScenarioDetailType.imageAndTemplate) == ScenarioDetailType.imageAndTemplate)
				{
					// The machine name and the image name share one budget of 53 characters. For
					// example, a 20-character machine name leaves room for an image name of up to
					// 33 characters, and a machine name of 53 or more characters is rejected
					// outright.
					int MaxLength = 53;
					// 160659 パラメータチェックの順番を調整
					// master更新と条件を合わせた。
					if (string.IsNullOrEmpty(machineVM.Name))
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "Source Machine"));
					}
					if (string.IsNullOrEmpty(scenarioImageName))
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "Image Name"));
					}
					if (MaxLength - machineVM.Name.Length <= 0)
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, machineVM.Name));
					}
					if (MaxLength - machineVM.Name.Length < scenarioImageName.Length)
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, scenarioImageName));
					}
					// Same allowed character set as the template name check above.
					if (Utility.IsFreeString(scenarioImageName, "[^ 0-9a-zA-Z\\-_()]"))
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, scenarioImageName));
					}
					scenarioImage.Name = scenarioImageName;
					if ((template.Type & ScenarioDetailType.imageCreate) == ScenarioDetailType.imageCreate)
					{
						// The fixed replica flag is taken only for imageCreate, not for
						// imageAndTemplate.
						scenarioImage.FixedReplicaFlag = isFixedReplica;
					}
				}

				// スナップショット名及びタイプチェック
				if ((template.Type & ScenarioDetailType.imageCreate) == ScenarioDetailType.imageCreate)
				{
					// スナップショットの設定ありの場合
					if ((machineVM.Type & MachineType.Physical) != MachineType.Physical && string.IsNullOrEmpty(snapshotName))
					{
						throw new ArgumentNullException("snapshotName");
					}
					snapshot = new Snapshot();
					snapshot.Name = snapshotName;
				}

				// A machine that is itself an OVF or HVR template cannot be the source.
				if ((machineVM.MachineSubType & MachineSubType.ovfTemplate) == MachineSubType.ovfTemplate
				 || (machineVM.MachineSubType & MachineSubType.hvrTemplate) == MachineSubType.hvrTemplate
				)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageTypeError, machineVM.Name));
				}

				// The reservation on the machine is made and released at once, because the block
				// is empty. The steps below run without holding it.
				using (new ReserveResource(new ModelBase[] { machineVM }))
				{
				}

				// requestProfile and customProfile are the same object, so changes made through
				// either name affect the profile passed to the job.
				CustomProfile requestProfile = customProfile;
				if (customProfile != null)
				{
					// A profile without OsCustomSetting is accepted only when the type includes
					// fixReplica. Otherwise its source is marked as Ucon.
					if (customProfile.OsCustomSetting == null)
					{
						// OsCustomSettingが未登録の場合、Fix-Replica以外はエラー
						if ((template.Type & ScenarioDetailType.fixReplica) != ScenarioDetailType.fixReplica)
						{
							throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "CustomProfile"));
						}
					}
					else
					{
						requestProfile.OsCustomSetting.Source = ProfileSource.Ucon;
					}

					if (customProfile.OrganizedDefinition != null)
					{
						// An existing organized definition is replaced by one generated from the
						// profile. A missing one becomes an empty instance, so the job never
						// receives null here.
						customProfile.OrganizedDefinition = ProfileUtility.GenerateTargetOrganizedDefinition(customProfile);
					}
					else
					{
						requestProfile.OrganizedDefinition = new OrganizedDefinition();
					}

					// A missing OS custom definition is also replaced with an empty instance.
					if (customProfile.OsCustomDefinition == null)
					{
						requestProfile.OsCustomDefinition = new OsCustomDefinition();
					}

					// カスタムプロパティの整合性チェック
					CustomPropertyUtility.CheckNameRegulation(requestProfile.CustomProperties);
					// The name rule is checked first, and only then are the properties marked as
					// template type.
					CustomPropertyUtility.SetCustomPropertyType(customProfile.CustomProperties, CustomPropertyType.template);		// チェックのためにカスタムプロパティのタイプを更新する
				}

				if ((template.Type & ScenarioDetailType.templateOnly) != ScenarioDetailType.templateOnly ||
					(template.Type & ScenarioDetailType.imageCreate) == ScenarioDetailType.imageCreate ||
					(template.Type & ScenarioDetailType.imageAndTemplate) == ScenarioDetailType.imageAndTemplate)
				{
					// The manager and partition IDs are required only when image data is needed,
					// under the same condition as above.
					if (Guid.Empty == managerIdentifier)
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "managerIdentifier"));
					}
					if (Guid.Empty == diskPartitionIdentifier)
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "diskPartitionIdentifier"));
					}

					// managerIdentifier is read as a machine ID, and the manager is then looked up
					// for that machine.
					Machine vmsMachine = DataAccess.Machine.Read(managerIdentifier);
					if (null == vmsMachine)
					{
						throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "vmsMachine"));
					}

					manager = DataAccess.Manager.Find(vmsMachine);
					if (null == manager)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageVMServerNotFound);
					}

					// The partition is passed to the job as read, with no null check at this
					// point.
					diskPartition = DataAccess.DiskPartition.Read(diskPartitionIdentifier);
				}

				if ((template.Type & ScenarioDetailType.imageCreate) == ScenarioDetailType.imageCreate || (template.Type & ScenarioDetailType.imageAndTemplate) == ScenarioDetailType.imageAndTemplate)
				{
					// VM mode is stored only when an image is being made; scenarioImage is
					// non-null in exactly these cases.
					scenarioImage.VmMode = isModeVm;
				}

				// Picks the event entry keyed by the current managed thread ID; it becomes the
				// single event in the list given to the job.
				UniversalConnectorEvent eventBase = activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] eventList = new EventBase[] { eventBase };

				// template2 and edvm are never assigned, so the job receives null for both.
				Model.Scenario template2 = null;

				// ManagedNameの新規登録に対応
				template.ManagedName = template.Name;
				Logger.DebugLogging(DLevel.WARN,string.Format(CultureInfo.CurrentCulture, "ActionOrder.CreateTemplate: Template is {0}", template.Name));
				// The log text is the event history message, or an empty string if there is none,
				// followed by the template name in parentheses, for example "msg (Web01)".
				DataAccess.ManagementLog.InformationLog(eventBase.ID, EventHistoryLevel.Information, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", (eventBase.EventHistory != null) ? eventBase.EventHistory.Message : "", template.Name));


				// ジョブ生成
				Core.Job job = ActionOrder.CreateTemplate(Guid.Empty, eventList, false, template, scenarioImage, snapshot, customProfile, machineVM, manager, diskPartition, template2, edvm);
				Logger.DebugLogging(DLevel.WARN, "JobId : " + job.JobId);

				return job.JobId;
			});
		}

		/// <summary>
		/// Delete software
		/// ソフトウェア削除API
		/// </summary>
		/// <param name="softwareIdentifier">Software ID</param>
		/// <returns>Job ID</returns>
		public string DeleteSoftware(Guid softwareIdentifier)
		{
			// Runs under the administrators wrapper. The empty-Guid check comes before the
			// unsupported exception, so an empty ID reports an argument error instead.
			return (string)this.TryInvokeAdministrators(delegate
			{
				if (Guid.Empty == softwareIdentifier)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "softwareIdentifier"));
				}

				// 今は未対応
				throw new Exception("Not Support");
			});
		}

		/// <summary>
		/// Query software
		/// ソフトウェア情報の検索API
		/// </summary>
		/// <param name="softwareIdentifier">Software ID</param>
		/// <returns>ソフトウェア情報</returns>
		public Model.Scenario QuerySoftware(Guid softwareIdentifier)
		{
			return this.TryInvokeUsers(delegate
			{
				if (Guid.Empty == softwareIdentifier)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "softwareIdentifier"));
				}

				// Whatever Read returns is logged and passed back unchanged.
				Model.Scenario result = DataAccess.Scenario.Read(softwareIdentifier);
				Logger.ScenarioLogging( result );
				return result;
			}) as Model.Scenario;
		}

		/// <summary>
		/// Enumerate software
		/// ソフトウェア情報の取得API
		/// </summary>
		/// <returns>シナリオ情報の一覧</returns>
		public ScenarioCollection EnumerateSoftware()
		{
			return this.TryInvokeUsers(delegate
			{
				// Returns all scenarios, with no filtering or logging.
				ScenarioCollection scenarios = DataAccess.Scenario.Enumerate();
				return scenarios;
			}) as ScenarioCollection;
		}

		/// <summary>
		/// Enumerate installed software by machine id
		/// インストールされているソフトウェア情報を取得するAPI
		/// </summary>
		/// <param name="machineIdentifier">Machine ID</param>
		/// <returns>インストールソフトウェア情報一覧</returns>
		public InstalledSoftwareCollection EnumerateInstalledSoftwareByMachineId(Guid machineIdentifier)
		{
			return this.TryInvokeUsers(delegate
			{
				if (Guid.Empty == machineIdentifier)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
				}
				var databuf = new InstalledSoftwareCollection();

				// A CMDB transaction is opened for the lookup and disposed once the collection has
				// been copied.
				using (var transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					var machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
					var installed = transaction.GetDao<ConfigurationManagement.Dao.InstalledSoftware>();

					// The machine is read first, and the installed software is enumerated for that
					// machine object.
					var machine = machineDao.Read(machineIdentifier);
					foreach (var data in installed.Enumerate(machine))
					{
						databuf.Add(data);
					}
				}

				Logger.InstalledSoftwareCollectionLogging( databuf );
				return databuf;
			}) as InstalledSoftwareCollection;
		}

		/// <summary>
		/// Get software detail by software id
		/// ソフトウェア関連情報を取得API
		/// </summary>
		/// <param name="scenarioIdentifier">Software ID</param>
		/// <returns>ソフトウェア情報</returns>
		public SoftwareDetail GetSoftwareDetailBySoftwareId(Guid scenarioIdentifier)
		{
			return this.TryInvokeUsers(delegate
			{
				// Unlike its sibling methods, this one does not check for an empty Guid here;
				// validation is left to GetSoftwareDetail.
				SoftwareDetail result = GetSoftwareDetail(scenarioIdentifier);
				Logger.SoftwareDetailLogging(result);
				return result;
			}) as SoftwareDetail;
		}


		/// <summary>
		/// Enumerate software detail by machine id
		/// マシンIDに関連するソフトウェア情報の一覧を取得API
		/// </summary>
		/// <param name="machineIdentifier">Machine ID</param>
		/// <returns>ソフトウェア一覧</returns>
		public SoftwareDetail[] EnumerateSoftwareDetailByMachineId(Guid machineIdentifier)
		{
			return this.TryInvokeUsers(delegate
			{
				if (Guid.Empty == machineIdentifier)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
				}

				SoftwareDetail[] result = DataAccess.Scenario.EnumerateSoftwareDetailByMachineId(machineIdentifier);
				foreach (SoftwareDetail detail in result)
				{
					// Each detail gets its deploy file permission, computed from the machine ID
					// and that detail.
					detail.DeployFilePermission = GetDeployFileInfo(machineIdentifier, detail);
				}
				Logger.SoftwareDetailListLogging( result );
				return result;
			}) as SoftwareDetail[];
		}

		/// <summary>
		/// Enumerate software detail by server group id
		/// サーバーグループに対するソフトウェア情報を取得する
		/// </summary>
		/// <param name="serverGroupIdentifier">Server group ID</param>
		/// <returns>ソフトウェア一覧</returns>
		public SoftwareDetail[] EnumerateSoftwareDetailByServerGroupId(Guid serverGroupIdentifier)
		{
			return this.TryInvokeUsers(delegate
			{
				if (Guid.Empty == serverGroupIdentifier)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
				}

				SoftwareDetail[] result = DataAccess.Scenario.EnumerateSoftwareDetailByGroupId(serverGroupIdentifier);
				foreach (SoftwareDetail detail in result)
				{
					// Same as the machine variant, but the permissions are computed from the
					// server group ID.
					detail.DeployFilePermission = GetDeployFileInfo(serverGroupIdentifier, detail);
				}
				Logger.SoftwareDetailListLogging( result );
				return result;
			}) as SoftwareDetail[];
		}

		/// <summary>
		/// Enumerate software detail by server definition id
		/// サーバー定義IDに関連付けられているソフトウェアの情報を取得API
		/// </summary>
		/// <param name="serverDefinitionIdentifier">Server definition ID</param>
		/// <returns>ソフトウェア一覧</returns>
		public SoftwareDetail[] EnumerateSoftwareDetailByServerDefinitionId(Guid serverDefinitionIdentifier)
		{
			return this.TryInvokeUsers(delegate
			{
				if (Guid.Empty == serverDefinitionIdentifier)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverDefinitionIdentifier"));
				}

				SoftwareDetail[] result = DataAccess.Scenario.EnumerateSoftwareDetailByHostId(serverDefinitionIdentifier);
				foreach (SoftwareDetail detail in result)
				{
					// Same again, using the server definition ID.
					detail.DeployFilePermission = GetDeployFileInfo(serverDefinitionIdentifier, detail);
				}
				Logger.SoftwareDetailListLogging( result );
				return result;
			}) as SoftwareDetail[];
		}

		/// <summary>
		/// Enumerate software detail by virtual manager id
		/// </summary>
		/// <param name="virtualManagerIdentifier">VirtualManager ID</param>
		/// <returns>ソフトウェア一覧</returns>
		public SoftwareDetail[] EnumerateSoftwareDetailByVirtualManagerId(Guid virtualManagerIdentifier)
		{
			return this.TryInvokeUsers(delegate
			{
				if (Guid.Empty == virtualManagerIdentifier)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "virtualManagerIdentifier"));
				}

				// Details are looked up as a virtual resource of kind Manager, and no deploy
				// permissions are filled in.
				SoftwareDetail[] result = DataAccess.Scenario.EnumerateSoftwareDetailByVirtualResource(virtualManagerIdentifier, ElementType.Manager);
				Logger.SoftwareDetailListLogging( result );
				return result;
			}) as SoftwareDetail[];
		}

		/// <summary>
		/// Enumerate software detail by data center id
		/// </summary>
		/// <param name="dataCenterIdentifier">DataCenter ID</param>
		/// <returns>シナリオ一覧</returns>
		public SoftwareDetail[] EnumerateSoftwareDetailByDataCenterId(Guid dataCenterIdentifier)
		{
			return this.TryInvokeUsers(delegate
			{
				if (Guid.Empty == dataCenterIdentifier)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "dataCenterIdentifier"));
				}

				// The data center ID is looked up as a PhysicalGroup virtual resource.
				SoftwareDetail[] result = DataAccess.Scenario.EnumerateSoftwareDetailByVirtualResource(dataCenterIdentifier, ElementType.PhysicalGroup);
				Logger.SoftwareDetailListLogging( result );
				return result;
			}) as SoftwareDetail[];
		}

		/// <summary>
		/// Enumerate software detail by VMServer id
		/// VMServerに紐付くシナリオ一覧を取得OPBSAPI
		/// </summary>
		/// <param name="vmsMachineIdentifier">VMServer ID</param>
		/// <returns>シナリオ一覧</returns>
		public SoftwareDetail[] EnumerateSoftwareDetailByVMServerId(Guid vmsMachineIdentifier)
		{
			return this.TryInvokeUsers(delegate
			{
				if (Guid.Empty == vmsMachineIdentifier)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "vmsMachineIdentifier"));
				}

				Manager manager = null;

				using (var transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					var machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
					var managerDao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

					// The VM server machine and its manager are both read inside one transaction.
					var machine = machineDao.Read(vmsMachineIdentifier);

					// VMサーバ管理用のManagerを取得します
					manager = managerDao.Find(machine);
				}

				// A VM server without a manager gives an empty array rather than an error.
				if (manager == null)
				{
					// 見つからない場合は空の配列を返す
					var databuf = new List<SoftwareDetail>();
					return databuf.ToArray();
				}

				// 管理ソフトウェア取得
				SoftwareDetail[] result = DataAccess.Scenario.EnumerateSoftwareDetailByManagerId(manager.Identifier);
				Logger.SoftwareDetailListLogging( result );
				return result;
			}) as SoftwareDetail[];
		}

		/// <summary>
		/// Enumerate current application group ware detail
		/// 対象マシンが属する実行中のアプリケーショングループに配備されているグループウェアの一覧を取得するapi。
		/// </summary>
		/// <param name="machineIdentifier">Machine ID</param>
		/// <returns>マシン一覧</returns>
		public SoftwareDetail[] EnumerateUpdateSoftwareDetailByMachineId(Guid machineIdentifier)
		{
			return this.TryInvokeUsers(delegate
			{
				if (Guid.Empty == machineIdentifier)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
				}

				// Starts empty, so every early return below yields an empty array.
				var databuf = new List<SoftwareDetail>();
				Machine machine = null;
				ServerDefinition serverDefinition = null;
				ServerGroup ownerServerGroup = null;
				ServerGroup runningServerGroup = null;
				ReserveResource machineReserve = null;
				ReserveResource serverDefinitionReserve = null;
				ReserveResource ownerReserve = null;
				ReserveResource runningReserve = null;

				try
				{
					try
					{
						using (var transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
						{
							var machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
							var serverDefinitionDao = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
							var serverGroupDao = transaction.GetDao<ConfigurationManagement.Dao.ServerGroup>();

							machine = machineDao.Read(machineIdentifier);
							if (null == machine)
							{
								return databuf.ToArray();
							}

							// The machine is reserved, then read again, so the status check sees
							// the state after the reservation is held.
							machineReserve = new ReserveResource(new ModelBase[] { machine });
							machine = machineDao.Read(machineIdentifier);
							// 255923 A0900improve
							//「ジョブ実行中」→「サーバ起動済」に変更
							if ((null == machine) || (machine.RunningStatus != RunningStatus.started))
							{
								return databuf.ToArray();
							}

							serverDefinition = serverDefinitionDao.Read(machine);
							if (null == serverDefinition)
							{
								return databuf.ToArray();
							}
							// The server definition is reserved and reread in the same way.
							serverDefinitionReserve = new ReserveResource(new ModelBase[] { serverDefinition });
							serverDefinition = serverDefinitionDao.Read(machine);
							if (null == serverDefinition)
							{
								return databuf.ToArray();
							}
							ownerServerGroup = serverGroupDao.GetOwner(serverDefinition);
							runningServerGroup = serverGroupDao.GetRunning(serverDefinition);
							// Both the owner group and the running group must exist before they
							// are reserved.
							if ((null == ownerServerGroup) || (null == runningServerGroup))
							{
								return databuf.ToArray();
							}
							// Both groups are reserved and then fetched again, in case the
							// reservation changed what they resolve to.
							ownerReserve = new ReserveResource(new ModelBase[] {ownerServerGroup});
							runningReserve = new ReserveResource(new ModelBase[] {runningServerGroup});
							ownerServerGroup = serverGroupDao.GetOwner(serverDefinition);
							runningServerGroup = serverGroupDao.GetRunning(serverDefinition);
							if ((null == ownerServerGroup) || (null == runningServerGroup))
							{
								return databuf.ToArray();
							}
						}
						// Runs after the transaction has closed, but while all four reservations
						// are still held.
						databuf = DeploymentUtl.GetScenarioListFromServerGroup(machine, runningServerGroup, ownerServerGroup, serverDefinition, AS_DEPLOY_LINE.AUTO, true, false, false);
						if (databuf == null)
						{
							return new SoftwareDetail[0];
						}
						Logger.SoftwareDetailListLogging(databuf.ToArray());
					}
					catch (Exception)
					{
						// Any exception in the lookup yields an empty array instead of propagating
						// to the wrapper.
						return new SoftwareDetail[0];
					}
				}
				finally
				{
					// The finally block releases every reservation that was taken, including on
					// early returns, in the order running, machine, server definition, owner.
					if (null != runningReserve)
					{
						runningReserve.Dispose();
					}
					if (null != machineReserve)
					{
						machineReserve.Dispose();
					}
					if (null != serverDefinitionReserve)
					{
						serverDefinitionReserve.Dispose();
					}
					if (null != ownerReserve)
					{
						ownerReserve.Dispose();
					}
				}
				return databuf.ToArray();
			}) as SoftwareDetail[];
		}

		#endregion
		#region private member methods

		/// <summary>
		/// Uses the caller's session. Returns true only when the template's VM server manager is
		/// installed on a machine that has at least one VirtualResourceManager.
		/// </summary>
		private bool IsVirtualCenterManaged(ConfigurationManagement.Transaction session, Model.Scenario template)
		{
			ConfigurationManagement.Dao.Manager _managerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();
			ConfigurationManagement.Dao.Machine _systeMachineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();

			Boolean result = false;
			Machine machine = null;

			// テンプレートからvirtual Center管理の情報を調べる
			if (template == null)
			{
				// Returns false for a null template or one without the template flag.
				return false;
			}

			// テンプレート登録の場合のみ有効
			if ((template.Type & ScenarioDetailType.template) != ScenarioDetailType.template)
			{
				return false;
			}


			// Virtual Center管理かどうか調べる
			foreach (Manager manager in _managerDao.Enumerate(template))
			{
				// Only the first VM server manager found is used; the loop stops there.
				if (ManagerUtility.IsVMServerManager(manager))
				{
					machine = _systeMachineDao.Read(manager.InstalledMachineId);
					break;
				}
			}

			if (machine == null)
			{
				return false;
			}


			// VMServerに紐付く管理ソフトウェアを取得
			// 指定VMサーバ検索
			foreach (Manager vrm in _managerDao.Enumerate(machine, ManagerType.VirtualResourceManager))
			{
				// Any one VirtualResourceManager makes the result true; further matches do not
				// change it.
				result = true;
			}
			return result;
		}
		#endregion
	}
	#endregion
}
