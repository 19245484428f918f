namespace ZenvoNor.WebConnector.Base
{
    // The request check that Invoke runs before every operation: AuthorizeLogic verifies the
    // request's signature and sets the client factory's credential for the signing account.
    internal abstract partial class WebOperationBase<T>
    {
        private void Authorize()
        {
            LogicFactory.Get<ZenvoNor.WebConnector.Logics.IAuthorizeLogic>().Authorize();
        }
    }
}
