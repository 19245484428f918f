/*
 * Pushes a stored network's firewall settings, its virtual tenant network settings, or both to
 * their controllers through the proxy. ParseParams keeps the network name and maps the type word
 * to a flags value. The network itself is looked up only in Invoke, so an unknown name surfaces as
 * an exception rather than as a parameter error. ApplyTargetSetting tests each flag bit and calls
 * the matching apply method. Each apply method skips with a logged message when the network has
 * nothing of that kind.
 */
using System;

using ZenvoNor.Tools.Util;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    /// ネットワークの設定を各コントローラにApplyするコマンドクラスです
    /// </summary>
    [CommandAttribute("network apply", Help = "COMMANDNetworkApply", Description = "TargetNetworkApply")]
    [CommandConstantsAttribute(MinParamNumber = 2, MaxParamNumber = 2)]
    class NetworkApply : CommandBase
    {
        #region メンバ変数

        string networkName = string.Empty;
        /// <summary>
        /// None means no valid type has been parsed, and ParseParams rejects it.
        /// </summary>
        TargeType targetType = TargeType.None;


        private const string NETWORKNAME = "NetworkName";
        private const string TARGETTYPE = "Type";

        /// <summary>
        /// Bit flags: All is 65535, which contains both the Firewall (1) and PFlow (2) bits, so it
        /// runs both apply steps.
        /// </summary>
        [FlagsAttribute]
        enum TargeType
        {
            None = 0,
            Firewall = 1,
            PFlow = 2,
            All = 65535,
        }

        #endregion

        #region CommandBaseの基底クラスのメソッドのオーバーライド

        /// <summary>
        /// パラメーターをパースします。
        /// </summary>
        protected override bool ParseParams(string[] args)
        {

            #region パラメーター数のチェック

            // Two positional values are needed: the network name and then the type word.
            if (CommandParams.Length > 2)
            {
                //パラメーター数が正しくありません。
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            else if (CommandParams.Length < 1)
            {
                //必須入力項目が設定されていません。[{0}]
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, NETWORKNAME);
                return false;
            }

            #endregion

            networkName = CommandParams[0];

            #region ターゲットタイプのチェック

            if (CommandParams.Length < 2)
            {
                //必須入力項目が設定されていません。[{0}]
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, TARGETTYPE);
                return false;
            }

            //ターゲットタイプを取得
            targetType = GetTargetType(CommandParams[1]);

            //指定されたターゲットタイプが不明な場合はエラー
            if (targetType == TargeType.None)
            {
                //{0} [{1}] は定義されていません。
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                            Resource.NotDefined,
                                                            TARGETTYPE,
                                                            CommandParams[1]);
                return false;
            }

            #endregion

            return true;
        }

        private TargeType GetTargetType(string target)
        {

            // Matching ignores case, so Firewall, PFLOW and all are accepted. Any other word
            // returns None and fails parsing.
            switch (target.ToLower())
            {
                case "firewall":
                    return TargeType.Firewall;

                case "pflow":
                    return TargeType.PFlow;

                case "all":
                    return TargeType.All;

            }

            return TargeType.None;
        }

        /// <summary>
        /// NetworkApplyコマンドを実行します。
        /// </summary>
        protected override string Invoke()
        {

            //指定されたネットワーク（名）の情報を取得
            NetworkSetting netSet = NetworkUtility.GetNetworkSetting(networkName);

            //ネットワークが取得できない場合、ネットワーク名が不正なのでエラー
            if (netSet == null)
            {
                //指定されたネットワークが存在していません。[{0}={1}]
                throw new ArgumentException(
                                                string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                                Resource.NotFound,
                                                                NETWORKNAME,
                                                                networkName)
                                            );
            }

            return ApplyTargetSetting(netSet);
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ターゲットの設定情報をコントローラにApplyします。
        /// </summary>
        /// <param name="network">ネットワーク</param>
        private string ApplyTargetSetting(NetworkSetting network)
        {

            //戻り値としたタグ（指定されたネットワーク以下全て、同じタグのはず）
            string result = null;

            //指定されたターゲットがFirewallを内包しているならApply
            if ((targetType & TargeType.Firewall) == TargeType.Firewall)
            {
                // When both bits are set, the PFlow result overwrites this one. If the PFlow step
                // is then skipped, the method returns null even though the firewall was reapplied.
                result = ApplyFirewallSetting(network);
            }

            //指定されたターゲットがPFlowを内包しているならApply
            if ((targetType & TargeType.PFlow) == TargeType.PFlow)
            {
                result = ApplyPFlowSetting(network);
            }

            return result;

        }

        /// <summary>
        /// 指定されたネットワークのFireWall情報を、FireWallコントローラに追加します。
        /// ※Firewall情報は、ネットワークへの情報登録の時、指定されていない場合でも、強制的にIgnoreとしてに登録されています。
        /// </summary>
        /// <param name="network">ネットワーク</param>
        private string ApplyFirewallSetting(NetworkSetting network)
        {

            //FireWallを持っていない場合はスキップ
            if (network.FirewallSettings.Count <= 0
                || network.FirewallSettings[0].FirewallDeviceId == Guid.Empty)
            {

                // Only the first firewall setting is inspected: an empty list, or a first entry
                // with no device ID, counts as no firewall. Example: with type All on a network
                // without a firewall device, this message is written and the PFlow step still
                // runs.
                string msg = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                Resource.NoDataSkip,
                                                TargeType.Firewall);

                // The skip is written to both the debug log and the console and is not treated as
                // an error.
                Logger.DebugLogging(msg, "NetworkApply");
                Logger.ConsoleWriteLine(msg);

                return null;
            }

            // The string returned by the proxy becomes this step's result unchanged.
            return Context.Instance.Proxy.ReapplyFirewallSetting(network.Network.Identifier);
        }

        /// <summary>
        /// 指定されたネットワークのVTN情報を、PFlowコントローラにApplyします。
        /// </summary>
        /// <param name="network">ネットワーク</param>
        private string ApplyPFlowSetting(NetworkSetting network)
        {

            //VTN情報を持っていない場合はスキップ
            if (!network.ExistVTNSetting)
            {

                // This skip produces the same two messages as the firewall case, naming PFlow
                // instead.
                string msg = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                Resource.NoDataSkip,
                                                TargeType.PFlow);

                Logger.DebugLogging(msg, "NetworkApply");
                Logger.ConsoleWriteLine(msg);

                return null;
            }

            // Only the network ID is passed to the proxy, not the NetworkSetting object.
            return Context.Instance.Proxy.ApplyVirtualTenantNetwork(network.Network.Identifier);

        }

        #endregion

    }
}
