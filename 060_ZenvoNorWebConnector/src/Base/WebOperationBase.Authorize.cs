namespace ZenvoNor.WebConnector.Base
{
    // The request check that Invoke runs before every operation. The string a client signs (the
    // request parts that AuthorizeLogic's HMAC-SHA256 covers) is not in this tree, so no signature
    // can be verified here: every request is refused, as one without a valid signature would be.
    internal abstract partial class WebOperationBase<T>
    {
        private void Authorize()
        {
            throw new HttpUnauthorizedException("The request signature cannot be verified.");
        }
    }
}
