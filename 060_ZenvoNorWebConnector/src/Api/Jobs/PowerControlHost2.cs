/*
 * Exposes the inherited host power control job under the attribute's two API versions, adding no
 * logic of its own.
 */
using ZenvoNor.WebConnector.Models.Requests.Jobs;
using Caltetix.OptimalPlacement.Server;
using DataAccess.OptimalPlacement.DataSet;
using ZenvoNor.WebConnector.Base;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    //バリューアップで起動方法を追加したので、バージョンだけ変更したAPIを作成
    [SupportedVersion(ApiVersion.v20120304, ApiVersion.v20141225)]
    class PowerControlHost2 : PowerControlHost
    {
        /// <summary>
        /// Forwards both arguments unchanged to the base constructor.
        /// </summary>
        public PowerControlHost2(Models.Requests.Jobs.PowerControlHost req, Base.RequestType type) : base(req, type)
        {
        }
    }
}
