/*
 * Answers the web API's requests about softwares and templates and applies software settings to
 * hosts. Lookups go through EnumerateSoftwareDetail and IsMatch, which match a SoftwareDesignator
 * against the client's software list; version-specific TemplateLogic or SoftwareLogic converters
 * from the logic factory then build the responses. For deployment, CreateScenarioModels and
 * SetScenarioRelations turn request entries into numbered relations sent to the client, and
 * UpdateSoftwareOptions sends file permissions packed into integers by the PermissionSetting
 * helpers, which also unpack them for responses. Deploy history and installed software are read
 * from the CMDB in their own transactions.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.UniversalConnector;
using ZenvoNor.ConfigurationManagement;
using ModelCommon = ZenvoNor.WebConnector.Models.Common;
using WebResponse = ZenvoNor.WebConnector.Models.Responses;
using Scenario = ZenvoNor.Model.Scenario;

namespace ZenvoNor.WebConnector.Logics
{
	public partial class SoftwareLogic : LogicBase, ISoftwareLogic
	{
		/// <summary>
		/// テンプレート情報取得
		/// </summary>
		/// <param name="templateName">シナリオ名</param>
		/// <returns>シナリオ情報</returns>
		public Scenario GetTemplate(string templateName)
		{
			// Templates are softwares whose type includes OS images; an unknown name throws from
			// GetSoftwareInternal.
			return this.GetSoftware(templateName, ScenarioType.IncludeOSImage);
		}
		
		/// <summary>
		/// シナリオと物理サーバとの関連付けを行う
		/// </summary>
		/// <param name="host">物理サーバの情報</param>
		/// <param name="collection">シナリオの情報</param>
		/// <exception cref="WebException">処理に失敗した場合</exception>
		/// <remarks>
		/// この処理は破壊的な動作であり一度実行すると再構成しない限り解除できない
		/// </remarks>
		public void SetScenarioRelations(ServerDefinition host, IEnumerable<ScenarioModels> collection)
		{
			// Nothing is sent when there is no host or no scenario.
			if (host == null || collection.IsEmpty())
			{
				return;
			}

			// Counts entries per scenario point so each point gets its own numbering.
			var priory = new Dictionary<ScenarioPoint, int>();

			foreach (var item in collection)
			{
				if (!priory.ContainsKey(item.ScenarioPoint))
				{
					priory[item.ScenarioPoint] = 0;
				}
				// Priorities start at 1 per point in collection order. Example: points A, B, A get
				// 1, 1 and 2.
				item.Priority = ++priory[item.ScenarioPoint];
			}

			Logger.Info("SetSoftwareAll: host={0} ({1})", host.HostName, host.Identifier);
			foreach (var item in collection)
			{
				Logger.Info("  Software: {0}", item);
			}

			var relations = collection.Select(e => e.ScenarioRelation);
			// All relations for the host are sent in one call.
			Client.SetSoftwareAll(host.Identifier, relations.ToCollection());
		}
		
		#region PermissionSetting

		/// <summary>
		/// Windows uses only the file owner entry; an empty list gives 0, and a list without that
		/// entry throws from GetPermission.
		/// </summary>
		private int ConvertWindowsPermission(IEnumerable<ZenvoNor.WebConnector.Models.Common.v20151201.Permission> permissions)
		{
			if (permissions.IsEmpty())
			{
				return 0;
			}
			var file = GetPermission(permissions, WebPermissionTarget.File, WebPermissionRole.Owner);
			return ConvertPermission(file, OperatingSystemType.WindowsServer);
		}

		/// <summary>
		/// Packs owner, group and other rights for one target into one int. All three entries must
		/// be present or GetPermission throws; an empty list gives 0.
		/// </summary>
		private int ConvertLinuxPermission(IEnumerable<ZenvoNor.WebConnector.Models.Common.v20151201.Permission> permissions, WebPermissionTarget target)
		{
			if (permissions.IsEmpty())
			{
				return 0;
			}

			var owner = GetPermission(permissions, target, WebPermissionRole.Owner);
			var group = GetPermission(permissions, target, WebPermissionRole.Group);
			var other = GetPermission(permissions, target, WebPermissionRole.Other);

			int result = 0;
			// Owner goes to bits 16-23, group to 8-15 and other to 0-7. Example: if the three
			// convert to 7, 5 and 3, the result is 0x070503.
			result |= ConvertPermission(owner, OperatingSystemType.Linux) << 16;
			result |= ConvertPermission(group, OperatingSystemType.Linux) << 8;
			result |= ConvertPermission(other, OperatingSystemType.Linux);

			return result;
		}

		private ZenvoNor.WebConnector.Models.Common.v20151201.Permission GetPermission(IEnumerable<ZenvoNor.WebConnector.Models.Common.v20151201.Permission> permissions, WebPermissionTarget target, WebPermissionRole role)
		{
			// The first entry whose parsed target and role both match is used.
			var result = permissions.AsSafeEnumerable().FirstOrDefault(e => e.Target.ToEnum<WebPermissionTarget>("Softwares.FilePermissionSetting.Permissions.Target") == target && e.Role.ToEnum<WebPermissionRole>("Softwares.FilePermissionSetting.Permissions.Role") == role);
			if (result == null)
			{
				throw new HttpInvalidFilePermissionException(target, role);
			}
			return result;
		}

		/// <summary>
		/// Null flags count as not set. Modify and FullControl are read only for Windows, where
		/// Execute also grants Read.
		/// </summary>
		private int ConvertPermission(ZenvoNor.WebConnector.Models.Common.v20151201.Permission permission, OperatingSystemType osType)
		{
			int result = 0;
			
			if (permission.Read ?? false) result |= (int)PermissionMode.Read;
			if (permission.Write ?? false) result |= (int)PermissionMode.Write;
			if (permission.Execute ?? false) result |= (int)PermissionMode.Execute;
			if (osType.IsWindowsFamily())
			{
				if (permission.Modify ?? false) result |= (int)PermissionMode.Modify;
				if (permission.FullControl ?? false) result |= (int)PermissionMode.FullControl;
				if (permission.Execute ?? false) result |= (int)PermissionMode.Read;
			}

			return result;
		}

		public ZenvoNor.WebConnector.Models.Common.v20151201.Permissions ConvertPermissions(DeployFilePermission permission)
		{
			// Unpacks stored permissions into request-shaped entries, choosing the layout by the
			// stored OS type.
			return ConvertPermissions(permission.FilePermission, permission.DirectoryPermission, permission.OperatingSystemType);
		}

		private ZenvoNor.WebConnector.Models.Common.v20151201.Permissions ConvertPermissions(int filePermission, int directoryPermission, OperatingSystemType osType)
		{
			var result = new ZenvoNor.WebConnector.Models.Common.v20151201.Permissions();
			if (osType.IsWindowsFamily())
			{
				SetWindowsPermissions(result, filePermission);
			}
			else
			{
				SetLinuxPermissions(result, filePermission, directoryPermission);
			}
			return result;
		}

		private void SetWindowsPermissions(ZenvoNor.WebConnector.Models.Common.v20151201.Permissions r, int filePermission)
		{
			SetPermissions(r, filePermission, WebPermissionTarget.File, WebPermissionRole.Owner, OperatingSystemType.WindowsServer);
		}

		/// <summary>
		/// Directory entries are added before file entries.
		/// </summary>
		private void SetLinuxPermissions(ZenvoNor.WebConnector.Models.Common.v20151201.Permissions r, int filePermission, int directoryPermission)
		{
			//direcory
			SetLinuxPermissions(r, directoryPermission, WebPermissionTarget.Directory);
			//file
			SetLinuxPermissions(r, filePermission, WebPermissionTarget.File);
		}

		/// <summary>
		/// Takes each role's byte from the packed value. Example: 0x070503 gives owner 0x07, group
		/// 0x05 and other 0x03.
		/// </summary>
		private void SetLinuxPermissions(ZenvoNor.WebConnector.Models.Common.v20151201.Permissions r, int permission, WebPermissionTarget target)
		{
			//owner
			SetPermissions(r, (permission >> 16) & 0xFF, target, WebPermissionRole.Owner, OperatingSystemType.Linux);
			//group
			SetPermissions(r, (permission >>  8) & 0xFF, target, WebPermissionRole.Group, OperatingSystemType.Linux);
			//other
			SetPermissions(r, (permission >>  0) & 0xFF, target, WebPermissionRole.Other, OperatingSystemType.Linux);
		}

		/// <summary>
		/// A role with no rights adds no entry, so the result lists only roles that have some
		/// right.
		/// </summary>
		private void SetPermissions(Models.Common.v20151201.Permissions r, int permission, WebPermissionTarget target, WebPermissionRole role, OperatingSystemType osType)
		{
			// 許可されている権限を持たない場合は、スキップ
			if (permission == ((int)PermissionMode.None))
			{
				return;
			}
			// 設定する権限情報を作成
			var p = new ZenvoNor.WebConnector.Models.Common.v20151201.Permission
			{
				Target = target.ToString(),
				Role = role.ToString(),
				Read = permission.IsSet((int)PermissionMode.Read),
				Write = permission.IsSet((int)PermissionMode.Write),
				Execute = permission.IsSet((int)PermissionMode.Execute),
			};
			// Modify and FullControl stay unset for Linux entries.
			if (osType.IsWindowsFamily())
			{
				p.Modify = permission.IsSet((int)PermissionMode.Modify);
				p.FullControl = permission.IsSet((int)PermissionMode.FullControl);
			}
			// 設定する末尾に追加
			r.Add(p);
		}

		#endregion

		/// <summary>
		/// Pairs each named request entry with its designator, keeping request order. Entries with
		/// a blank name are skipped, and an empty list gives an empty result.
		/// </summary>
		private List<KeyValuePair<SoftwareDesignator, ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSetting>> CreateSoftwareDesignators(IEnumerable<ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSetting> softwares)
		{
			var result = new List<KeyValuePair<SoftwareDesignator, ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSetting>>();

			// 引数の検証
			if (softwares.IsEmpty())
			{
				return result;
			}

			foreach (var e in softwares.Where(e => e.Name.IsNotBlank()))
			{
				// Scenario 用の情報
				var scenarioType = (ScenarioType)e.Type.ToEnum<WebSoftwareType>("Softwares.Type");
				// The manager type is fixed to DpmWinLinux; the deployment manager comes from the
				// request and the type from Type cast by number.
				var designator = new SoftwareDesignator(e.Name, e.DeploymentManager, scenarioType, ManagerType.DpmWinLinux);
				result.Add(new KeyValuePair<SoftwareDesignator, ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSetting>(designator, e));
			}
			return result;
		}
		#region Template
		/// <summary>
		/// Both versions share GetTemplateInternal and differ only in the converter and response
		/// type.
		/// </summary>
		public Models.Responses.v20121020.TemplateDetail GetTemplate(string template, string image, string hostSystem)
		{
			return GetTemplateInternal<Models.Responses.v20121020.TemplateDetail>(template, image, hostSystem, LogicFactory.Get<Impl.v20121020.TemplateLogic>());
		}

		public Models.Responses.v20140410.TemplateDetail GetTemplate2(string template, string image, string hostSystem)
		{
			return GetTemplateInternal<Models.Responses.v20140410.TemplateDetail>(template, image, hostSystem, LogicFactory.Get<Impl.v20140410.TemplateLogic>());
		}

		internal T GetTemplateInternal<T>(string template, string image, string hostSystem, Impl.v20121020.TemplateLogic conv)
			where T : Models.Responses.v20121020.TemplateDetailBase
		{
			// The cast needs the converter to return an object of type T.
			return (T)conv.CreateTemplateDetailFromCmdbModel(GetSoftwareDetail(template, image, hostSystem));
		}

		public Models.Responses.v20121020.TemplateDetails EnumerateTemplateList()
		{
			var conv = LogicFactory.Get<Impl.v20121020.TemplateLogic>();
			return EnumerateTemplateListInternal<Models.Responses.v20121020.TemplateDetails, WebResponse::v20121020.TemplateDetail>(conv);
		}

		public WebResponse::v20140410.TemplateDetails EnumerateTemplateList2()
		{
			var conv = LogicFactory.Get<Impl.v20140410.TemplateLogic>();
			return EnumerateTemplateListInternal<Models.Responses.v20140410.TemplateDetails, WebResponse::v20140410.TemplateDetail>(conv);
		}
		#endregion

		#region Software
		public WebResponse::v20140410.Software GetSoftware(SoftwareDesignator softwareDesignator)
		{
			var conv = LogicFactory.Get<Impl.v20140410.SoftwareLogic>();
			return GetSoftwareInternal<Models.Responses.v20140410.Software>(softwareDesignator, conv);
		}

		public WebResponse::v20140410.Softwares EnumerateSoftwareList()
		{
			var conv = LogicFactory.Get<Impl.v20140410.SoftwareLogic>();
			return EnumerateSoftwareInternal<Models.Responses.v20140410.Softwares, WebResponse::v20140410.Software>(conv);
		}
		#endregion

		#region History
		/// <summary>
		/// Passing null as machine gives the histories of every machine.
		/// </summary>
		public WebResponse::v20140410.DeployHistories EnumerateDeployHistory(SoftwareDesignator softwareDesignator)
		{
			return EnumerateDeployHistoryByHost(null, softwareDesignator);
		}

		public WebResponse::v20140410.DeployHistories EnumerateDeployHistoryByHost(Machine machine, SoftwareDesignator softwareDesignator)
		{
			var conv = LogicFactory.Get<Impl.v20140410.SoftwareLogic>();
			return EnumerateDeployHistoryInternal<Models.Responses.v20140410.DeployHistories, Models.Responses.v20140410.DeployHistory>(machine, softwareDesignator, conv);
		}
		#endregion

		#region Software lookup

		/// <summary>
		/// The software (scenario) that the designator names; not found is an error.
		/// </summary>
		public Scenario GetSoftwareInternal(SoftwareDesignator softwareDesignator)
		{
			// FindSoftwareDetail returns the first IsMatch hit in the client's order.
			var software = FindSoftwareDetail(softwareDesignator);
			if (software == null)
			{
				throw new HttpSoftwareNotFoundException(softwareDesignator.ToString(), softwareDesignator.ScenarioType);
			}
			return software;
		}

		internal Scenario GetSoftware(string softwareName, ScenarioType scenarioType)
		{
			// Builds a designator with no deployment manager from the plain name.
			return GetSoftwareInternal(new SoftwareDesignator(softwareName, null, scenarioType));
		}

		internal ZenvoNor.DataAccess.SoftwareDetail FindSoftwareDetail(SoftwareDesignator softwareDesignator)
		{
			return EnumerateSoftwareDetail().FirstOrDefault(e => IsMatch(e, softwareDesignator));
		}

		internal IEnumerable<ZenvoNor.DataAccess.SoftwareDetail> EnumerateSoftwareDetail()
		{
			// A null client result becomes an empty array, so lookups simply find nothing.
			return Client.EnumerateSoftwareDetail() ?? new ZenvoNor.DataAccess.SoftwareDetail[0];
		}

		/// <summary>
		/// A managed name (no deployment manager given) matches the software's name or managed
		/// name; a scenario name matches the name and deployment manager that the software's
		/// scenario name (name/host&lt;type&gt;) or its manager carries. A type, when given, must be
		/// one of the software's.
		/// </summary>
		internal bool IsMatch(ZenvoNor.DataAccess.SoftwareDetail software, SoftwareDesignator softwareDesignator)
		{
			// The types are flags. Example: a designator asking for Template matches only software
			// whose Type has the Template bit; None skips this check.
			if (softwareDesignator.ScenarioType != ScenarioType.None && (software.Type & softwareDesignator.ScenarioType) == 0)
			{
				return false;
			}
			var designator = ToSoftwareDesignator(software);
			if (!softwareDesignator.IsScenarioName)
			{
				// These name comparisons are case-sensitive.
				return software.Name == softwareDesignator.SoftwareName || software.ManagedName == softwareDesignator.SoftwareName || designator.SoftwareName == softwareDesignator.SoftwareName;
			}
			// The name must match exactly, while the deployment manager is compared ignoring case.
			return designator.SoftwareName == softwareDesignator.SoftwareName &&
				string.Equals(designator.DeploymentManager, softwareDesignator.DeploymentManager, StringComparison.OrdinalIgnoreCase);
		}

		internal SoftwareDesignator ToSoftwareDesignator(ZenvoNor.DataAccess.SoftwareDetail software)
		{
			SoftwareDesignator r;
			// A software whose name follows the designator format is parsed from it; otherwise the
			// designator is built from its name, manager name and type.
			if (SoftwareDesignator.TryParse(software.Name, out r))
			{
				return r;
			}
			return new SoftwareDesignator(software.Name, software.ManagerName, software.Type);
		}

		/// <summary>
		/// The template with its image (the default one when none is named) on the host system
		/// (any, when none is named).
		/// </summary>
		internal ZenvoNor.DataAccess.SoftwareDetail GetSoftwareDetail(string template, string image, string hostSystem)
		{
			// Looks the template up by name only, with no deployment manager.
			var software = FindSoftwareDetail(new SoftwareDesignator(template, null, ScenarioType.Template));
			if (software != null)
			{
				// Images are the keys of the client's map; a blank image or host system filters
				// nothing, and host names are compared ignoring case.
				var images = (Client.EnumerateScenarioImageOfTemplate(software.Identifier) ?? new Dictionary<Model.ScenarioImage, int>()).Keys
					.Where(e => (image.IsBlank() || e.Name == image) && (hostSystem.IsBlank() || string.Equals(e.HostName, hostSystem, StringComparison.OrdinalIgnoreCase)))
					.ToList();
				// With an image named, the first filtered image is taken; with none, the
				// template's default image is preferred, then any other match. Example: images X
				// and Y on the host, default Y, no image named gives Y.
				var found = images.FirstOrDefault(e => image.IsNotBlank() || e.Identifier == software.ScenarioImageId) ?? images.FirstOrDefault();
				if (found != null)
				{
					return Client.GetSoftwareDetailByScenarioImageId(found.Identifier);
				}
			}
			// Reached when the template or a matching image is missing.
			throw new HttpTemplateNotFoundException(template, image, hostSystem);
		}

		internal T EnumerateTemplateListInternal<T, E>(Impl.v20121020.TemplateLogic conv)
			where T : List<E>, new()
			where E : Models.Responses.v20121020.TemplateDetailBase
		{
			// Only templates, sorted by name, each converted by the given converter.
			return EnumerateSoftwareDetail()
				.Where(e => e.Type.IsSet(ScenarioType.Template))
				.OrderBy(e => e.Name)
				.Select(e => (E)conv.CreateTemplateDetailFromCmdbModel(e))
				.ToCollection<T, E>();
		}

		internal T GetSoftwareInternal<T>(SoftwareDesignator softwareDesignator, Impl.v20140410.SoftwareLogic conv)
			where T : Models.Responses.v20140410.Software
		{
			var software = GetSoftwareInternal(softwareDesignator);
			// The found object is a SoftwareDetail from FindSoftwareDetail, so the cast holds; the
			// designator passed is rebuilt from the software itself, not taken from the caller.
			return (T)conv.CreateSoftwareFromCmdbModel(ToSoftwareDesignator((ZenvoNor.DataAccess.SoftwareDetail)software), software);
		}

		/// <summary>
		/// The softwares that are no template, by name.
		/// </summary>
		internal T EnumerateSoftwareInternal<T, E>(Impl.v20140410.SoftwareLogic conv)
			where T : List<E>, new()
			where E : Models.Responses.v20140410.Software
		{
			return EnumerateSoftwareDetail()
				.Where(e => !e.Type.IsSet(ScenarioType.Template))
				.OrderBy(e => e.Name)
				.Select(e => (E)conv.CreateSoftwareFromCmdbModel(ToSoftwareDesignator(e), e))
				.ToCollection<T, E>();
		}

		/// <summary>
		/// The deploy history of the machine (of every machine when null), of the designated software
		/// only when one is given.
		/// </summary>
		internal T EnumerateDeployHistoryInternal<T, E>(Machine machine, SoftwareDesignator softwareDesignator, Impl.v20140410.SoftwareLogic conv)
			where T : List<E>, new()
			where E : Models.Responses.v20140410.DeployHistory
		{
			// Resolved before the transaction opens, so an unknown designator throws here.
			var software = softwareDesignator == null ? null : GetSoftwareInternal(softwareDesignator);
			using (var session = Cmdb.Default.GetTransaction())
			{
				var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeployHistory>();
				var histories = machine == null ? dao.Enumerate() : dao.EnumerateAll(machine);
				// Filtered by scenario id, sorted by deploy date and materialized inside the using
				// block, since the converter reads through the open session.
				return histories
					.Where(e => software == null || e.ScenarioId == software.Identifier)
					.OrderBy(e => e.DeployDate)
					.Select(e => (E)conv.CreateDeployHistoryFromCmdbModel(session, e))
					.ToCollection<T, E>();
			}
		}

		#endregion

		#region Deploy settings

		/// <summary>
		/// The softwares of the request with their deploy points, in request order.
		/// </summary>
		public IEnumerable<ScenarioModels> CreateScenarioModels(ModelCommon::v20151201.DeploySoftwareSettings softwares)
		{
			// ToList makes every lookup run here, so an unknown software throws before anything is
			// returned, and the models are built only once.
			return CreateSoftwareDesignators(softwares).Select(e =>
			{
				var scenario = GetSoftwareInternal(e.Key);
				var relation = new ScenarioRelation
				{
					ScenarioId = scenario.Identifier,
					ScenarioImageId = scenario.ScenarioImageId,
					ScenarioPoint = (ScenarioPoint)e.Value.Point.ToEnum<WebScenarioPoint>("Softwares.Point"),
				};
				return new ScenarioModels(scenario, relation);
			}).ToList();
		}

		/// <summary>
		/// The file permission settings of the deployed files, by the host's OS type: Windows
		/// takes the file owner's permission, others the owner, group and other bytes.
		/// </summary>
		public void UpdateSoftwareOptions(ServerDefinition host, ModelCommon::v20151201.DeploySoftwareSettings deploySoftwareSettings)
		{
			// OS type is None when the host has no profile or no OS setting.
			var hostProfile = LogicFactory.Get<IHostLogic>().GetHostProfile(host);
			var osType = hostProfile == null || hostProfile.OsCustomSetting == null ? OperatingSystemType.None : hostProfile.OsCustomSetting.OperatingSystemType;
			var permissions = new List<DeployFilePermission>();
			// Only entries with a FilePermissionSetting are used.
			foreach (var e in CreateSoftwareDesignators(deploySoftwareSettings).Where(e => e.Value.FilePermissionSetting != null))
			{
				var scenario = GetSoftwareInternal(e.Key);
				var setting = e.Value.FilePermissionSetting;
				// ExecuteScript true gives ExecuteProcess; false or null gives TransferToTarget.
				var permission = new DeployFilePermission
				{
					TargetId = host.Identifier,
					ScenarioImageId = scenario.ScenarioImageId,
					ScenarioPoint = (ScenarioPoint)e.Value.Point.ToEnum<WebScenarioPoint>("Softwares.Point"),
					DeployPath = setting.DeployPath,
					UserName = setting.UserName,
					OperationType = setting.ExecuteScript == true ? DeployFileType.ExecuteProcess : DeployFileType.TransferToTarget,
					OperatingSystemType = osType,
				};
				if (osType.IsWindowsFamily())
				{
					// Windows hosts store only the file permission; DirectoryPermission stays
					// unset.
					permission.FilePermission = ConvertWindowsPermission(setting.Permissions);
				}
				else
				{
					permission.FilePermission = ConvertLinuxPermission(setting.Permissions, WebPermissionTarget.File);
					permission.DirectoryPermission = ConvertLinuxPermission(setting.Permissions, WebPermissionTarget.Directory);
				}
				permissions.Add(permission);
			}
			// Nothing is logged or sent when no entry had a permission setting.
			if (permissions.IsEmpty())
			{
				return;
			}
			Logger.Info("UpdateFilePermission: host={0} ({1}), count={2}", host.HostName, host.Identifier, permissions.Count);
			Client.UpdateFilePermission(permissions.ToArray());
		}

		#endregion

		#region Installed software

		/// <summary>
		/// The operating system installed on the machine (key) and its other installed software.
		/// </summary>
		public KeyValuePair<string, ModelCommon::v20110902.InstalledSoftware> GetInstalledSoftware(Machine machine)
		{
			using (var session = Cmdb.Default.GetTransaction())
			{
				// The value is always a new, empty InstalledSoftware; only the OS name is read.
				return new KeyValuePair<string, ModelCommon::v20110902.InstalledSoftware>(FindInstalledOSName(session, machine), new ModelCommon::v20110902.InstalledSoftware());
			}
		}

		public string FindInstalledOSName(Transaction session, Machine machine)
		{
			// The first installed software of type OperatingSystem, or null when there is none.
			var os = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.InstalledSoftware>().Enumerate(machine)
				.FirstOrDefault(e => e.Type == SoftwareType.OperatingSystem);
			return os == null ? null : os.Name;
		}

		#endregion

		public CustomProfile GetHostProfile(Scenario scenario)
		{
			var cmdb = Cmdb.Default;
			using (var session = cmdb.GetTransaction())
			{
				var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomProfile>();
				dao.ExtendedParameterFlag = false;
				var profile = dao.GetCustomProfile(scenario.ToCmdbModel()).ToUcModel();

				// Without a stored profile, a new one names the scenario as the source of its OS
				// setting.
				if (profile == null)
				{
					profile = new CustomProfile();
					profile.OsCustomSetting = new OsCustomSetting();
					profile.OsCustomSetting.SourceName = scenario.Name;
					profile.OsCustomSetting.Source = ProfileSource.Scenario;
				}

				return profile;
			}
		}

		/// <summary>
		/// 展開シナリオ名から展開エージェント名を抜き出す
		/// </summary>
		/// <param name="scenarioName">展開シナリオ名</param>
		/// <returns>
		/// 展開シナリオ名から抜き出せたDPM.Hostname</returns>
		/// <remarks>
		/// <para>
		/// 展開シナリオ名を解析し、 展開シナリオ名の規約に従っているときは対象の展開エージェント名を返す。
		/// それ以外は、null.
		/// </para>
		/// <para>
		/// なお、ここでいう「展開エージェント名」はWebコネクタのAPIの引数hostでは
		/// HostIdentifierと区別がつかないため、外部からの引数に指定されたものは
		/// 常にHostIdentifierの場合でもある。
		/// </para>
		/// </remarks>
		public string ParseDpmHostName(string scenarioName)
		{
			// 規約に従っているかを調べる(scenarioName=DPM.hostname:Name:Manager)
			String softName;
			String hostName;
			ManagerType softManager;
			if (SoftwareDesignator.TryParse(scenarioName, out softName, out hostName, out softManager))
			{
				return hostName;
			}
			return null;
		}
	}
}
