namespace ZenvoNor.WebConnector.Logics
{
	/// <summary>
	/// Marks a business logic that LogicFactory creates (ILogicFactory.Get constrains T to it).
	/// </summary>
	public interface ILogic
	{
	}
}
