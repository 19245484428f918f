/*
 * Reports a missing disk profile as a not-found exception whose message is formatted from the
 * device slot and the request kind.
 */
using System;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// DiskProfile 更新処理の指定内容がサーバー上の状態と矛盾していることを示す例外。
    /// </summary>
    internal class HttpDiskProfileNotFoundException : HttpNotFoundException
    {
        public HttpDiskProfileNotFoundException(string deviceSlot, WebDiskProfileRequest requestType)
            : base(String.Format("DiskProfile not found: DeviceSlot={0}, RequestType={1}", deviceSlot, requestType))
        { }

        /// <summary>
        /// Converts the request kind explicitly and delegates to the first constructor, so both
        /// overloads produce the same message text.
        /// </summary>
        public HttpDiskProfileNotFoundException(string deviceSlot, ProfileRequest requestType)
            : this(deviceSlot, (WebDiskProfileRequest)requestType)
        { }
    } // class HttpDiskProfileNotFoundException
} // namespace ZenvoNor.WebConnector.Base
