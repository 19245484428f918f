namespace ZenvoNor.Provider.VCNSProvider
{
    using System;

    /// <summary>
    /// Web API Exception.
    /// </summary>
    public class WebApiException : Exception
    {
        /// <summary>
        /// Property of Error Code.
        /// </summary>
        public string ErrorCode { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="code">Error Code.</param>
        /// <param name="innerException">InnerException object.</param>
        public WebApiException(int code, Exception innerException)
            : base(innerException.Message ?? string.Empty, innerException)
        {
            // The numeric code is stored as text so it can be compared with the Code attribute
            // read from the error message file.
            this.ErrorCode = code.ToString();
        }
    }
}
