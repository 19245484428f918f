/*
 * Signals that a network profile or IP address definition is absent, and passes the not-found base
 * exception a message built from the NIC number, an optional address index and the request kind.
 */
using System;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// ネットワークプロファイル登録/更新処理の指定内容がサーバー上の状態と矛盾していることを示す例外。
    /// </summary>
    internal class HttpNetworkProfileNotFoundException : HttpNotFoundException
    {
        public HttpNetworkProfileNotFoundException(int nicNumber, WebNetworkProfileRequest requestType)
            : base(String.Format("NetworkProfile not found: NicNumber={0}, RequestType={1}", nicNumber, requestType))
        { }
        /// <summary>
        /// For NIC 0 and index 3 the message begins "IPAddress definition not found: NicNumber=0,
        /// Index=3".
        /// </summary>
        public HttpNetworkProfileNotFoundException(int nicNumber, int addressIndex, WebNetworkProfileRequest requestType)
            : base(String.Format("IPAddress definition not found: NicNumber={0}, Index={1}, RequestType={2}", nicNumber, addressIndex, requestType))
        { }

        /// <summary>
        /// Converts the ProfileRequest explicitly and chains to the matching overload, so the
        /// messages look the same whichever request type the caller holds.
        /// </summary>
        public HttpNetworkProfileNotFoundException(int nicNumber, ProfileRequest requestType)
            : this(nicNumber, (WebNetworkProfileRequest)requestType)
        { }
        /// <summary>
        /// The address-level overload chains in the same way, and passes the index through
        /// unchanged.
        /// </summary>
        public HttpNetworkProfileNotFoundException(int nicNumber, int addressIndex, ProfileRequest requestType)
            : this(nicNumber, addressIndex, (WebNetworkProfileRequest)requestType)
        { }
    } // class HttpNetworkProfileNotFoundException
} // namespace ZenvoNor.WebConnector.Base
