/*
 * An internal exception type derived from HttpBadRequestException; both constructors pass their
 * arguments unchanged to the matching base constructors and add nothing else.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal class HttpInvalidArgumentException : HttpBadRequestException
    {
        public HttpInvalidArgumentException(string message)
            : base(message)
        {
        }

        public HttpInvalidArgumentException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
