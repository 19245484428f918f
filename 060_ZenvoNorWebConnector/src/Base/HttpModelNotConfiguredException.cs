/*
 * Defines the internal-server-error exception for a group whose model is not configured.
 */
using System;
using ZenvoNor.WebConnector;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Base.ModelExtensions;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// モデルが設定されていない場合の例外処理を定義します。
    /// </summary>
    /// <remarks>
    /// <para>HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.InternalServerError"/>です。</para>
    /// </remarks>
    class HttpModelNotConfiguredException : HttpInternalServerErrorException
    {
        /// <summary>
        /// The format prints the group type's display name first: groupPath /a with
        /// ServerGroupType.General gives "Group model not configured: group=/a".
        /// </summary>
        public HttpModelNotConfiguredException(string groupPath, ServerGroupType groupType)
            : base(String.Format("{1} model not configured: group={0}", groupPath, groupType.ToName()))
        {
        }
    }
}
