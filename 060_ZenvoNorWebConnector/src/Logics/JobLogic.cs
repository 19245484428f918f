using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

using WebResponse = ZenvoNor.WebConnector.Models.Responses;
using WebRequest = ZenvoNor.WebConnector.Models.Requests;

using v20121020 = ZenvoNor.WebConnector.Models.Requests.v20121020;
using v20140410 = ZenvoNor.WebConnector.Models.Requests.v20140410;

namespace ZenvoNor.WebConnector.Logics
{
	/// <summary>
	/// The job operations are in other partial files or the base class; this class only binds
	/// IJobLogic to LogicBase.
	/// </summary>
	public class JobLogic : LogicBase, IJobLogic
	{
	}
}
