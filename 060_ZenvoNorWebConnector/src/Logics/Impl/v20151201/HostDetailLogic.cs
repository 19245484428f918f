/*
 * Adds a list of deployable software to the host detail response. SetExtra runs the base class's
 * extras first and then loads the software records by the host's id. ConvertSoftwares drops
 * template entries and sorts the rest by scenario point, then by priority. Each entry then becomes
 * a setting with a name, point, type and deployment manager. Application and update entries can
 * also get package command options, and deploy-file entries can get a file permission setting.
 */
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Common.v20140410;
using ZenvoNor.WebConnector.Models.Common.v20151201;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using System;
using System.Collections.Generic;
using System.Linq;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.WebConnector.Logics.Impl.v20151201
{
	/// <summary>
	/// サーバ 詳細ロジック
	/// </summary>
	internal class HostDetailLogic : ZenvoNor.WebConnector.Logics.Impl.v20140410.HostDetailLogic
	{
		#region LogicBase

		/// <summary>
		/// HostDetail インスタンスを生成する。
		/// </summary>
		internal override HostDetailBase CreateHostDetail()
		{
			// SetSoftwares casts the response to this v20151201 HostDetail type, so any subclass
			// that overrides this method must still return that type or a subtype of it.
			return new ZenvoNor.WebConnector.Models.Responses.v20151201.HostDetail();
		}
		#endregion


		#region HostDetailLogic

		/// <summary>
		/// サーバ詳細モデルクラスにソフトウェアを格納する
		/// </summary>
		/// <param name="r">サーバ詳細モデルクラス</param>
		/// <param name="details">サーバの詳細</param>
		internal override void SetExtra(HostDetailBase r, ZenvoNor.WebConnector.Models.HostModels details)
		{
			// The base extras are filled in first, so the software list is added on top of what
			// the older API versions already set.
			base.SetExtra(r, details);
			// The host id is passed where a server definition id is expected, so the software list
			// belongs to the host's server definition.
			var softwares = this.Client.EnumerateSoftwareDetailByServerDefinitionId(details.HostId);
			this.SetSoftwares(r, details.ServerDefinition, softwares);
		}

		/// <summary>
		/// サーバ詳細モデルクラスにソフトウェアを格納する機能を提供する仮想メソッド。
		/// 任意のクラスに格納する必要がある場合にはオーバーライドする。
		/// </summary>
		internal virtual void SetSoftwares(HostDetailBase r, ServerDefinition host, IEnumerable<DataAccess.SoftwareDetail> softwares)
		{
			((ZenvoNor.WebConnector.Models.Responses.v20151201.HostDetail)r).Softwares = this.ConvertSoftwares(host, softwares);
		}

		/// <summary>
		/// Example: entries at points 2/prio 1, 1/prio 5 and 1/prio 3 come out in the order (1,3),
		/// (1,5), (2,1), and any entry with the Template flag is dropped.
		/// </summary>
		private DeploySoftwareSettings ConvertSoftwares(ServerDefinition host, IEnumerable<DataAccess.SoftwareDetail> softwares)
		{
			return softwares.AsSafeEnumerable()
				.Where(e => e.Type.IsNotSet(ScenarioType.Template))
				.OrderBy(e => (int)e.ScenarioPoint)
				.ThenBy(e => e.Priority)
				.Select(e => this.ConvertSoftwares(host, e))
				.ToCollection<DeploySoftwareSettings>();
		}

		/// <summary>
		/// Builds one setting from the software record; the command option and file permission
		/// parts are added only when their own conditions hold.
		/// </summary>
		private DeploySoftwareSetting ConvertSoftwares(ServerDefinition host, DataAccess.SoftwareDetail sw)
		{
			var logic = this.LogicFactory.Get<ISoftwareLogic>();

			// The scenario point enum is cast through its numeric value to the web enum before it
			// becomes text, so both enums must keep the same values.
			var r = new DeploySoftwareSetting()
			{
				Name = sw.ManagedName,
				Point = ((WebScenarioPoint)sw.ScenarioPoint).ToString(),
				Type = sw.Type.ToWebSoftwareType().ToLowerString(),
				DeploymentManager = logic.ParseDpmHostName(sw.Name),
			};

			this.SetCommandOption(r, host, sw);
			this.SetFilePermission(r, host, sw);

			return r;
		}

		private void SetCommandOption(DeploySoftwareSetting r, ServerDefinition host, DataAccess.SoftwareDetail sw)
		{
			// Command options apply only when the type has the Application or Update flag;
			// otherwise SoftwareSetting stays unset.
			if (sw.Type.IsNotSet(ScenarioType.Application) && sw.Type.IsNotSet(ScenarioType.Update))
			{
				return;
			}

			// Options are looked up per host, software and scenario point, so the same software at
			// two points can have different options.
			var settings = this.Client.EnumerateCommandOptions(host.Identifier, sw.Identifier, sw.ScenarioPoint);
			// When no option record exists, SoftwareSetting is left null rather than filled with
			// an empty setting.
			if (settings == null)
			{
				return;
			}

			r.SoftwareSetting = new SoftwareSetting
			{
				PackageResult = settings.IsReflectResult,
				PackageOptions = this.ConvertPackageOptions(settings.SoftwareImageDetailList),
			};
		}

		private PackageOptions ConvertPackageOptions(SoftwareImageDetail[] pkgs)
		{
			// Packages are sorted by name so the output order does not depend on the order the
			// records were stored.
			return pkgs.AsSafeEnumerable().OrderBy(e => e.Name).Select(e => this.ConvertPackageOptions(e)).ToCollection<PackageOptions>();
		}

		private PackageOption ConvertPackageOptions(SoftwareImageDetail pkg)
		{
			return new PackageOption
			{
				Package = pkg.Name,
				Option = pkg.CommandOption,
			};
		}

		private void SetFilePermission(DeploySoftwareSetting r, ServerDefinition host, DataAccess.SoftwareDetail sw)
		{
			// Only deploy-file software carries a file permission setting.
			if (sw.Type.IsNotSet(ScenarioType.DeployFile))
			{
				return;
			}

			var src = sw.DeployFilePermission;
			if (src == null)
			{
				return;
			}

			// A permission record with an empty deploy path is treated the same as having no
			// record.
			if (src.DeployPath.IsEmpty())
			{
				return;
			}

			var logic = this.LogicFactory.Get<ISoftwareLogic>();

			// ExecuteScript is true only when the operation type is ExecuteProcess, and every
			// other operation type maps to false.
			r.FilePermissionSetting = new ZenvoNor.WebConnector.Models.Common.v20151201.FilePermissionSetting
			{
				DeployPath = src.DeployPath,
				UserName = src.UserName,
				ExecuteScript = src.OperationType == DeployFileType.ExecuteProcess,
				Permissions = logic.ConvertPermissions(src),
			};
		}

		#endregion
	}
}
