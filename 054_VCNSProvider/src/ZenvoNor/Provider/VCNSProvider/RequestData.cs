namespace ZenvoNor.Provider.VCNSProvider
{
    using System;

    /// <summary>
    /// Class to hold the data required for request
    /// </summary>
    public class RequestData
    {
        public string Account { get; private set; }
        public string Password { get; private set; }
        public MethodType MethodType { get; private set; }
        public Uri SendUri { get; private set; }
        public string BodyMessage { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestData"/> class.
        /// </summary>
        /// <param name="account">User ID of a manager</param>
        /// <param name="password">Password of a manager</param>
        /// <param name="methodType">MethodType of the request</param>
        /// <param name="uri">SendUri to send</param>
        public RequestData(string account, string password, MethodType methodType, Uri uri)
        {
            Account = account;                        //UserID
            // The stored password is encoded and is decoded here; a null or empty password is kept
            // as it is, since there is nothing to decode.
            Password = string.IsNullOrEmpty(password) ? password : Encoding.Decode(password);//Password
            MethodType = methodType;                  //MethodType
            SendUri = uri;                            //SendURI
            // Starts empty so that a GET or DELETE request never carries a null body.
            BodyMessage = string.Empty;               //BodyMessage
        }
    }
}
