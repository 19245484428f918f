namespace ZenvoNor.WebConnector.Logics
{
	/// <summary>
	/// `Parts` 系のロジック (implemented by PartsLogic).
	/// </summary>
	public interface IPartsLogic : ILogic
	{
	}
}
