/*
 * Implements "network delete-router": ParseParams looks up the named network. Invoke removes all
 * of its router definitions and drops its virtualization settings when no virtual bridges remain.
 * It then saves the result under the network's existing tag.
 */
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    [Command("network delete-router", Help = "COMMANDNetworkDeleteRouter", Description = "TargetNetworkDeleteRouter")]
    [CommandConstants(MaxParamNumber = 1)]
    class NetworkDeleteRouter : CommandBase
    {
        /// <summary>
        /// ネットワーク名
        /// </summary>
        private const string NETWORKNAME = "NetworkName";

        /// <summary>
        /// ネットワーク情報
        /// </summary>
        private NetworkSetting NetworkSetting;

        /// <summary>
        /// コマンド引数解析
        /// </summary>
        /// <returns>解析結果を返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            // 必須の未設定がいないかをチェックし、存在したらエラー（コマンドライン引数で未指定がありうる要素のチェック)
            if (CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, NETWORKNAME);
                return false;
            }

            //コマンドライン引数のネットワーク名を使ってネットワーク情報を取得
            NetworkSetting = NetworkUtility.GetNetworkSetting(CommandParams[0]);
            // An unknown network is reported through ParameterCheckErrorString during parsing
            // rather than by an exception.
            if (NetworkSetting == null)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, NETWORKNAME, CommandParams[0]);
                return false;
            }

            return true;
        }

        /// <summary>
        /// コマンド実行メイン
        /// </summary>
        /// <returns>コマンドの結果を返します。</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            //ルータ定義削除
            NetworkSetting.RouterDefinitions.SetItems(null);

            //仮想ブリッジ定義が存在しない場合
            if (NetworkSetting.VirtualTenantNetworkSetting == null || NetworkSetting.VirtualTenantNetworkSetting.VirtualBridgeDefinitions.Count < 1)
            {
                //ネットワーク仮想化情報の削除
                NetworkSetting.Network.NetworkVirtualizationType = NetworkVirtualizationType.None;
                // With the routers removed and no bridges left, the type is reset to None and the
                // tenant network setting is removed; if bridges exist, both are kept.
                NetworkSetting.VirtualTenantNetworkSetting = null;
            }

            // ネットワーク更新
            string tag = Context.Instance.Proxy.GetTagByNetworkId(NetworkSetting.Network.Identifier);
            // Passes the tag already stored for the network so that the update keeps it.
            Context.Instance.Proxy.UpdateNetworkSetting(NetworkSetting, tag);
            
            Logger.CompleteMessage();
            return null;
        }
    }
}
