using System;

namespace ZenvoNor.Provider.PFCProvider
{
    /// <summary>
    /// Data of a request sent to the web API.
    /// </summary>
    public class RequestData
    {
        #region Public Property

        /// <summary>
        /// The account of the request.
        /// </summary>
        public string Account { get; private set; }

        /// <summary>
        /// The decoded password of the request.
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// The method type of the request.
        /// </summary>
        public MethodType MethodType { get; private set; }

        /// <summary>
        /// The uri the request is sent to.
        /// </summary>
        public Uri SendUri { get; private set; }

        /// <summary>
        /// The body message of the request.
        /// </summary>
        public string BodyMessage { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of RequestData class.
        /// </summary>
        /// <param name="account">The account.</param>
        /// <param name="password">The encoded password.</param>
        /// <param name="methodType">The method type.</param>
        /// <param name="uri">The uri to send.</param>
        public RequestData(string account, string password, MethodType methodType, Uri uri)
        {
            Account = account;
            // The password is stored decoded; null or empty values are passed through as they are,
            // without being decoded.
            Password = string.IsNullOrEmpty(password) ? password : ZenvoNor.Encoding.Decode(password);
            this.MethodType = methodType;
            SendUri = uri;
            BodyMessage = string.Empty;
        }

        #endregion
    }
}
