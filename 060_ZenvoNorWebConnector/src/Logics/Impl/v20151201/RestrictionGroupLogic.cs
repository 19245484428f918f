using ZenvoNor.DataAccess;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20110902;

namespace ZenvoNor.WebConnector.Logics.Impl.v20151201
{
	/// <summary>
	/// 配置制約グループロジック
	/// </summary>
	internal class RestrictionGroupLogic : LogicBase, ILogic
	{
	}
}
