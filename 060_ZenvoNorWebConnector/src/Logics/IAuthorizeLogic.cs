namespace ZenvoNor.WebConnector.Logics
{
	/// <summary>
	/// 認証ロジック (the request signature check that AuthorizeLogic implements).
	/// </summary>
	public interface IAuthorizeLogic : ILogic
	{
	}
}
