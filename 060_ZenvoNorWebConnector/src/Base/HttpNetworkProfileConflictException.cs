/*
 * Signals a conflict with existing server state for a network profile or one of its IP address
 * definitions, and hands a formatted message to the conflict base exception; the request kind
 * appears in that message in its string form.
 */
using System;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// ネットワークプロファイル登録処理の指定内容がサーバー上の状態と矛盾していることを示す例外。
    /// </summary>
    internal class HttpNetworkProfileConflictException : HttpConflictException
    {
        public HttpNetworkProfileConflictException(int nicNumber, WebNetworkProfileRequest requestType)
            : base(String.Format("NetworkProfile already exists: NicNumber={0}, RequestType={1}", nicNumber, requestType))
        { }
        /// <summary>
        /// Adds the address index to the message, so NIC 1 with index 2 gives text starting
        /// "IPAddress definition already exists: NicNumber=1, Index=2".
        /// </summary>
        public HttpNetworkProfileConflictException(int nicNumber, int addressIndex, WebNetworkProfileRequest requestType)
            : base(String.Format("IPAddress definition already exists: NicNumber={0}, Index={1}, RequestType={2}", nicNumber, addressIndex, requestType))
        { }

        /// <summary>
        /// The explicit conversion lets callers holding a ProfileRequest reuse the same message
        /// format.
        /// </summary>
        public HttpNetworkProfileConflictException(int nicNumber, ProfileRequest requestType)
            : this(nicNumber, (WebNetworkProfileRequest)requestType)
        { }
        public HttpNetworkProfileConflictException(int nicNumber, int addressIndex, ProfileRequest requestType)
            : this(nicNumber, addressIndex, (WebNetworkProfileRequest)requestType)
        { }
    } // class HttpNetworkProfileConflictException
} // namespace ZenvoNor.WebConnector.Base
