using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20160708;

namespace ZenvoNor.WebConnector.Logics.Impl.v20160708
{
	/// <summary>
	/// サブシステムロジック
	/// </summary>
	internal class SubsystemLogic : LogicBase, ILogic
	{
	}
}
