namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// Marks a REST operation class that WebOperationFactory creates for the client's API version
    /// (IWebOperation&lt;T&gt; adds its typed Invoke).
    /// </summary>
    public interface IWebOperation
    {
    }
}
