/*
 * An exception type derived from System.Exception, offering the three usual constructors that
 * forward to the base class.
 */
namespace WebConsole.Web.Util
{
    public class TALTANORWebException : System.Exception
    {
        public TALTANORWebException()
        {
        }

        public TALTANORWebException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Wraps a causing exception, exposed as InnerException, so its details stay available.
        /// </summary>
        public TALTANORWebException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
