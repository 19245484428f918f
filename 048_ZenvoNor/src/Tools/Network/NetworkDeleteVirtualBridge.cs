/*
 * Removes one named virtual bridge from a network's virtual tenant network settings and sends the
 * changed network back through the proxy. ParseParams only stores the network name and puts the
 * bridge name into the vbr field. Invoke loads the network and replaces its bridge list with one
 * that omits the target. When no bridges and no router definitions remain, Invoke also drops the
 * VTN setting and resets the virtualization type, then calls UpdateNetworkSetting with the
 * network's tag. A missing network, an empty bridge list or an unknown bridge name throws before
 * the update call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    /// ネットワーク内のバーチャルブリッジを削除するコマンドクラスです。
    /// </summary>
    [CommandAttribute("network delete-virtualbridge", Help = "COMMANDNetworkDeleteVirtualBridge", Description = "TargetNetworkDeleteVirtualBridge")]
    [CommandConstantsAttribute(MinParamNumber = 2, MaxParamNumber = 2)]
    class NetworkDeleteVirtualBridge : CommandBase
    {
        #region メンバ変数

        private string networkName = string.Empty;
        /// <summary>
        /// Used only as a search key; just its Name is set, from the second parameter.
        /// </summary>
        private VirtualBridgeDefinition vbr = new VirtualBridgeDefinition();

        private const string NETWORKNAME = "NetworkName";
        private const string BRIDGENAME = "BridgeName";

        #endregion

        #region 基底クラスのメソッドのオーバーライド

        /// <summary>
        /// パラメーターをパースします。
        /// </summary>
        /// <returns>issucess</returns>
        protected override bool ParseParams(string[] args)
        {
            #region パラメーター数のチェック

            // Two positional values: the network name, then the bridge name.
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

            #region ブリッジ名のチェック
            //ブリッジ名が与えられていない場合はエラー
            if (CommandParams.Length < 2)
            {
                //必須入力項目が設定されていません。[{0}]
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, BRIDGENAME);
                return false;
            }

            vbr.Name = CommandParams[1];

            #endregion

            return true;
        }

        /// <summary>
        /// 仮想Brigeを削除コマンドを実行します。
        /// </summary>
        /// <returns>処理結果</returns>
        protected override string Invoke()
        {

            Logger.StartMessage();

            //指定されたネットワーク名から、ネットワークの情報を取得する
            NetworkSetting netSet = NetworkUtility.GetNetworkSetting(networkName);
            //ネットワークが取得できなかった場合エラー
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

            //削除対象を除いたVirtualBridgeDefinition配列を取得
            netSet.VirtualTenantNetworkSetting.VirtualBridgeDefinitions.SetItems(GetTargetDeletedVirtualBridgeDefinitionList(netSet));

            //削除対象ブリッジが存在しなくなったら、VTNを削除する
            if (netSet.VirtualTenantNetworkSetting.VirtualBridgeDefinitions.Count < 1
                    && netSet.RouterDefinitions.Count < 1)
            {

                //VAAアップグレード版のみ、xmlMode_VirtualTenantNetworkSettingは、readonlyではなくしたため、
                //仮想ネットワークを削除する場合は、NetworkのVirtualNetworkTypeと、VirtualTenantNetworkSettingを削除する必要があります。
                netSet.Network.NetworkVirtualizationType = NetworkVirtualizationType.None;

                netSet.VirtualTenantNetworkSetting = null;
            }

            //更新
            Context.Instance.Proxy.UpdateNetworkSetting(netSet, Context.Instance.Proxy.GetTagByNetworkId(netSet.Network.Identifier));

            Logger.CompleteMessage();

            return null;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 指定されたブリッジを除いたVirtualBridgeDefinition配列を取得します。
        /// </summary>
        /// <param name="network">ネットワーク</param>
        /// <returns>削除後のVirtualBridgeDefinition配列</returns>
        private VirtualBridgeDefinition[] GetTargetDeletedVirtualBridgeDefinitionList(NetworkSetting network)
        {

            //VirtualBridgeDefinitionが存在しない
            if (network.VirtualTenantNetworkSetting.VirtualBridgeDefinitions == null || network.VirtualTenantNetworkSetting.VirtualBridgeDefinitions.Count < 1)
            {
                //指定された{0}[{1}]がネットワーク[{2}]に存在しません
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                            Resource.NotFound2,
                                                            BRIDGENAME,
                                                            vbr.Name,
                                                            network.Network.Name));
            }


            // The copy is what gets edited and returned; the caller then puts it into the network
            // with SetItems.
            List<VirtualBridgeDefinition> tmpVBDList = new List<VirtualBridgeDefinition>(network.VirtualTenantNetworkSetting.VirtualBridgeDefinitions);

            // NetworkUtility does the matching against vbr, which carries only the name; a null
            // result means no match.
            VirtualBridgeDefinition target = NetworkUtility.GetVirtualBridgeDefinition(vbr, tmpVBDList);

            if (target == null)
            {
                //指定された{0}[{1}]がネットワーク[{2}]に存在しません
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                            Resource.NotFound2,
                                                            BRIDGENAME,
                                                            vbr.Name,
                                                            network.Network.Name));
            }

            //削除
            tmpVBDList.Remove(target);

            return tmpVBDList.ToArray();
        }

        #endregion


    }
}
