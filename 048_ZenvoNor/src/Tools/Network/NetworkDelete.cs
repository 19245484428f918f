/*
 * Implements the network delete command. ParseParams accepts exactly one positional argument as
 * the network name, and Invoke looks that network up and passes its identifier to the service
 * proxy's DeleteNetwork call.
 */
namespace ZenvoNor.Tools.Network
{
    using System;
    using System.Globalization;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;

    /// <summary>
    /// network delete コマンドの処理です。
    /// </summary>
    [Command("network delete", Help = "COMMANDNetworkDelete", Description = "TargetNetworkDelete")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 1)]
    internal class NetworkDelete : CommandBase
    {
        /// <summary>
        /// NETWORKNAME is the parameter label inserted into error messages, not a network name.
        /// </summary>
        private const string NETWORKNAME = "NetworkName";
        private string networkName = string.Empty;   // Networkアダプター名

        /// <summary>
        /// コマンド引数チェック
        /// </summary>
        /// <param name="args">コマンド引数</param>
        /// <returns>true:OK/false:NG</returns>
        protected override bool ParseParams(string[] args)
        {
            // 引数チェック
            if (CommandParams.Length > 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // 引数チェック
            if (CommandParams.Length < 1)
            {
                // Zero arguments gets its own message naming the missing NetworkName parameter,
                // rather than the generic argument-count error used above.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, NETWORKNAME);
                return false;
            }

            this.networkName = CommandParams[0];

            return true;
        }

        /// <summary>
        /// ネットワークアダプター情報削除メイン処理
        /// </summary>
        /// <returns>処理結果</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // ネットワークアダプター情報取得
            NetworkSetting network = NetworkUtility.GetNetworkSetting(this.networkName);
            // A name that matches no network raises ArgumentException carrying the label and the
            // given name, and DeleteNetwork is not called.
            if (network == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, NETWORKNAME, networkName));
            }

            // DeleteNetwork takes an array of identifiers, so the single looked-up network is
            // wrapped in a one-element array.
            Context.Instance.Proxy.DeleteNetwork(new Guid[] { network.Network.Identifier });

            Logger.CompleteMessage();

            return null;
        }
    }
}
