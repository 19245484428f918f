/*
 * Factory that is itself an ILogic and returns any ILogic by type.
 */
namespace ZenvoNor.WebConnector.Logics
{
	public interface ILogicFactory : ILogic
	{
		T Get<T>() where T : ILogic;
	}
}
