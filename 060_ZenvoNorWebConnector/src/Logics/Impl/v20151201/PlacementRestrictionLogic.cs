using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Common.v20140410;
namespace ZenvoNor.WebConnector.Logics.Impl.v20151201
{
	/// <summary>
	/// 配置制約ロジック
	/// </summary>
	internal class PlacementRestrictionLogic : LogicBase, ILogic
	{
	}
}
