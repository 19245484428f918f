using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Responses.v20131013;

namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
	/// <summary>
	/// /datastores のビジネスロジック
	/// </summary>
	internal partial class HostSearchLogic_Datastore : HostSearchLogicBase
	{
	}
}
