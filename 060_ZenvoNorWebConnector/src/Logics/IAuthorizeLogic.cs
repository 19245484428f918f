namespace ZenvoNor.WebConnector.Logics
{
	/// <summary>
	/// 認証ロジック (the request signature check that AuthorizeLogic implements).
	/// </summary>
	public interface IAuthorizeLogic : ILogic
	{
		/// <summary>
		/// 要求の署名を確認し、コネクタへの資格情報を設定する (401 when it cannot be verified).
		/// </summary>
		void Authorize();
	}
}
