using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;

using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Common.v20130406;
using ZenvoNor.WebConnector.Models.Requests.v20120304;

using ZenvoNor.WebConnector.Models.Responses.v20121020;


namespace ZenvoNor.WebConnector.Logics.Impl.v20121020
{
	/// <summary>
	/// /system-templates/{path}に使用するビジネスロジック
	/// </summary>
	internal class TemplateLogic : LogicBase, ILogic
	{
		/// <summary>
		/// TemplateDetailを生成する
		/// </summary>
		/// <returns></returns>
		internal virtual TemplateDetailBase CreateTemplateDetail()
		{
			// Virtual so later versions can return a derived template detail type.
			return new TemplateDetail();
		}
	}
}
