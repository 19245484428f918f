/*
 * Lists software images and fetches one by identifier through ISoftwareLogic. GetSoftware requires
 * the software identifier, takes the deployment manager identifier as given, and builds a
 * SoftwareDesignator with a fixed scenario type and manager type.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20140410;
using ZenvoNor.WebConnector.Base.Extensions;
using ScenarioType = ZenvoNor.ScenarioType;
using ManagerType = ZenvoNor.ManagerType;

namespace ZenvoNor.WebConnector.Api.Softwares
{
	/// <summary>
	/// ソフトウェアイメージの一覧情報取得
	/// </summary>
	[SupportedVersion(ApiVersion.v20140410,ApiVersion.v20160708)]
	class EnumerateSoftware : WebOperationBase<SoftwareList>
	{
		internal override SoftwareList InvokeImpl()
		{
			var softwareLogic = LogicFactory.Get<ISoftwareLogic>();
			return new SoftwareList
			{
				Softwares = softwareLogic.EnumerateSoftwareList()
			};
		}
	}

	/// <summary>
	/// ソフトウェアイメージの情報取得
	/// </summary>
	[SupportedVersion(ApiVersion.v20140410,ApiVersion.v20160708)]
	class GetSoftware : WebOperationBase<Software>
	{
		/// <summary>
		/// ソフトウェアイメージ識別子
		/// </summary>
		public string Software { get; set; }

		/// <summary>
		/// DeploymentManager識別子
		/// </summary>
		public string DeploymentManager { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="software">ソフトウェアイメージ識別子</param>
		/// <param name="dpm">DeploymentManager識別子</param>
		public GetSoftware(string software,string dpm)
		{
			Software = software;
			DeploymentManager = dpm;
		}

		internal override Software InvokeImpl()
		{
			// Only the software identifier is checked; a blank DeploymentManager still reaches the
			// designator.
			if (Software.IsBlank())
			{
				throw new HttpBadRequestException("Missing software parameter.");
			}

			Logger.Info("Software: {0}", Software);
			Logger.Info("DeploymentManager: {0}", DeploymentManager);

			var softwareLogic = LogicFactory.Get<ISoftwareLogic>();
			// ScenarioType.None and ManagerType.DpmWinLinux are fixed, so callers cannot choose
			// another scenario or manager type through this operation.
			return softwareLogic.GetSoftware(new SoftwareDesignator(Software, DeploymentManager, ScenarioType.None, ManagerType.DpmWinLinux));
		}
	}

}
