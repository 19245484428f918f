/*
 * Adds one VLAN-mapped virtual bridge to an existing network's virtual tenant network settings and
 * sends the changed network back through the proxy. ParseParams checks the network name, bridge
 * name and VLAN ID, resolves the optional -controller and -othername options, and stores the
 * results in the vtn and networkSetting fields. Invoke reads those fields, so it depends on
 * ParseParams having returned true. Invoke applies the controller, then the tenant network name,
 * then the new bridge to networkSetting, and marks the network as ProgrammableFlow. Only after
 * that does it call UpdateNetworkSetting with the network's tag, so an exception in any earlier
 * step stops before the update call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    /// ネットワーク内にバーチャルブリッジを追加するコマンドクラスです。
    /// </summary>
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 7, Options = new string[] { "-controller", "-othername" })]
    [CommandAttribute("network add-virtualbridge", Help = "COMMANDNetworkAddVirtualBridge", Description = "TargetNetworkAddVirtualBridge")]
    class NetworkAddVirtualBridge : CommandBase
    {
        #region メンバ変数

        // Staging holder for values parsed from the command line: the single new bridge, plus the
        // controller and the tenant network name when they are given. It is never passed to the
        // proxy; the Set* methods copy its values into networkSetting.
        private VirtualTenantNetworkSetting vtn = new VirtualTenantNetworkSetting();
        // The target network as loaded in ParseParams; Invoke modifies it in place and passes it
        // to UpdateNetworkSetting.
        private NetworkSetting networkSetting;

        private const string NETWORKNAME = "NetworkName";
        private const string BRIDGENAME = "BridgeName";
        private const string VLANID = "VlanId";

        private const string CONTROLLER = "-controller";
        private const string VTNNAME = "-othername";

        #endregion

        #region 基底クラスのメソッドのオーバーライド
        /// <summary>
        /// パラメーターをパースします。
        /// </summary>
        protected override bool ParseParams(string[] args)
        {

            #region パラメーター数のチェック

            // Up to three positional values are accepted: network name, bridge name and VLAN ID,
            // in that order. Missing values are reported one at a time below, so the error names
            // the first value that is absent.
            if (CommandParams.Length > 3)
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

            #region ネットワーク名のチェック

            // The network must exist now, because the controller and bridge checks in Invoke read
            // its current VTN settings.
            networkSetting = NetworkUtility.GetNetworkSetting(CommandParams[0]);

            //指定したネットワーク名のネットワークが存在しない場合はエラー
            if (networkSetting == null)
            {
                //指定されたネットワークが存在していません。[{0}={1}]
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                            Resource.NotFound,
                                                            NETWORKNAME,
                                                            CommandParams[0]);
                return false;
            }

            #endregion

            #region ブリッジ名のチェック

            //ブリッジ名が与えられていない場合はエラー
            if (CommandParams.Length < 2)
            {
                //必須入力項目が設定されていません。[{0}]
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, BRIDGENAME);
                return false;
            }

            //VirtualBridgeDefinition
            VirtualBridgeDefinition vbd = new VirtualBridgeDefinition();
            // Every bridge added by this command uses VLAN mapping, and the VLAN ID checked below
            // is the only mapping value set.
            vbd.MappingMode = NetworkResourceMappingType.Vlan;

            //ブリッジ名
            vbd.Name = CommandParams[1];

            #endregion

            #region VlanID のチェック

            //VLANIDが与えられていない場合はエラー
            if (CommandParams.Length < 3)
            {
                //必須入力項目が設定されていません[{0}]
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, VLANID);
                return false;
            }

            //VLANIDが数字でないならエラー
            int vlanId;
            // A value that is not an integer fails here with the same message as an out-of-range
            // value. That includes a number too large for int, such as 99999999999.
            if (int.TryParse(CommandParams[2], out vlanId) == false)
            {
                //入力された値([{0}={{1}]が正しくありません
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                            Resource.IllegalValueError,
                                                            VLANID,
                                                            CommandParams[2]);
                return false;
            }

            //VLANIDが1以上4094以下でないならエラー
            if (vlanId < 1 || 4094 < vlanId)
            {
                //入力された値([{0}={{1}]が正しくありません
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                            Resource.IllegalValueError,
                                                            VLANID,
                                                            CommandParams[2]);
                return false;
            }

            //VLANID
            vbd.VlanId = vlanId;

            // vtn carries exactly one bridge, and SetVirtualBridgeValue reads it back as index 0.
            vtn.VirtualBridgeDefinitions.SetItems(new VirtualBridgeDefinition[1] { vbd });

            #endregion

            #region コントローラー情報の取得

            //コントローラが指定されているならチェック
            if (OptionParamTable.ContainsKey(CONTROLLER))
            {
                //コントローラI[{0}] が指定されていません
                if (OptionParamTable[CONTROLLER].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, CONTROLLER);
                    return false;
                }

                //指定されたコントローラ名取得
                string controllerName = OptionParamTable[CONTROLLER][0];

                Manager controller = null;

                //指定されたコントローラと同じ名前のコントローラを取得
                foreach (Manager manager in Context.Instance.Proxy.EnumerateManagerByType(ManagerType.ProgrammableFlowController))
                {
                    if (NetworkUtility.CompareString(manager.HostName, controllerName))
                    {
                        controller = manager;
                        break;
                    }
                }

                //指定されたコントローラと同じ名前のコントローラが取得できなかった場合はエラー
                if (controller == null)
                {
                    //指定されたコントローラが存在していません。[{0}={1}]
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                                Resource.NotFound,
                                                                CONTROLLER,
                                                                controllerName);
                    return false;
                }

                // Setting ControllerId here marks the controller as explicitly chosen.
                // SetControllerValue treats Guid.Empty as not chosen and then picks a controller
                // itself.
                vtn.ControllerId = controller.Identifier;
                vtn.ControllerName = controller.HostName;

            }

            #endregion

            #region 仮想テナントネットワーク名の取得

            //VTNNAMEを取得
            if (OptionParamTable.ContainsKey(VTNNAME))
            {
                //仮想テナントネットワーク名[{0}] が指定されていません
                if (OptionParamTable[VTNNAME].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, VTNNAME);
                    return false;
                }

                vtn.VirtualTenantNetworkName = OptionParamTable[VTNNAME][0];

                // A name can only be given while the network's current VTN setting has no name. An
                // existing name cannot be replaced by this command, even with the same value.
                if (!string.IsNullOrEmpty(networkSetting.VirtualTenantNetworkSetting.VirtualTenantNetworkName))
                {
                    //VirtualNetworkName は既に登録されています[VirtualNetworkName]
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                                 Resource.AlreadyDefined2,
                                                                 "VirtualNetworkName");
                    return false;
                }
            }

            #endregion

            return true;

        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        protected override string Invoke()
        {

            Logger.StartMessage();

            //コントローラの設定する
            SetControllerValue();

            //VirtualTenantNetwork（Name）を設定する
            SetVirtualTenantNetworkValue();

            //VirtualBridgeの設定をセットする
            SetVirtualBridgeValue();

            //仮想化方式を更新する
            networkSetting.Network.NetworkVirtualizationType = NetworkVirtualizationType.ProgrammableFlow;

            //タグを取得
            string tag = Context.Instance.Proxy.GetTagByNetworkId(networkSetting.Network.Identifier);

            //UpdateNetworkSetting
            Context.Instance.Proxy.UpdateNetworkSetting(networkSetting, tag);

            Logger.CompleteMessage();

            return null;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// VirtualTenantNetwork（SettingProvisioning）からコントローラーを取得し、設定セットします。
        /// </summary>
        private void SetControllerValue()
        {
            //コントローラが存在していないならエラー
            List<Manager> controllerList = Context.Instance.Proxy.EnumerateManagerByType(ManagerType.ProgrammableFlowController).ToList();

            // At least one ProgrammableFlow controller must exist even when the network already
            // has a VTN setting, so this check comes before any other controller logic.
            if (controllerList.Count < 1)
            {
                //コマンドを実行できません
                throw new System.ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotExecute));
            }

            //コントローラ情報が指定されていない場合
            if (vtn.ControllerId == Guid.Empty)
            {

                //既にVTNが設定されているならオプションでコントローラを指定しなくてもOK
                if (networkSetting.ExistVTNSetting)
                {

                    // Returning here leaves the network's existing controller untouched. It also
                    // skips the mismatch check below, which would otherwise compare the existing
                    // controller against Guid.Empty and throw.
                    return;
                }

                //上記以外はコントローラーを指定しなくてはならないので、コントローラーが複数設定されていないかチェック
                if (controllerList.Count > 1)
                {
                    //{0}が重複しているため条件を特定できません。[{1}]
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                                Resource.DuplicateHit3,
                                                                string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                                                Resource.NotOmissible,
                                                                                CONTROLLER)));
                }

                //設定を取得し、セットする
                vtn.ControllerId = controllerList[0].Identifier;
                vtn.ControllerName = controllerList[0].HostName;

            }

            //ネットワークに既に登録されていて、存在していたコントローラと現在の情報が違ったら指定できない。
            if (networkSetting.ExistVTNSetting && networkSetting.VirtualTenantNetworkSetting.ControllerId != vtn.ControllerId)
            {
                //{0} は {1} に登録済みのため、{2} に設定できません。
                throw new System.ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                                    Resource.AlreadyRegistered2,
                                                                    networkSetting.VirtualTenantNetworkSetting.ControllerName,
                                                                    CONTROLLER,
                                                                    vtn.ControllerName));

            }

            // This is reached only with a chosen controller that is either new to the network or
            // equal to its current one. These writes therefore never change an existing VTN's
            // controller ID.
            networkSetting.VirtualTenantNetworkSetting.ControllerId = vtn.ControllerId;
            networkSetting.VirtualTenantNetworkSetting.ControllerName = vtn.ControllerName;
        }

        /// <summary>
        /// 仮想テナントネットワーク名が指定されていれば、設定をセットします。
        /// </summary>
        private void SetVirtualTenantNetworkValue()
        {
            // Without -othername, the network keeps its existing tenant network name, if it has
            // one.
            if (!string.IsNullOrEmpty(vtn.VirtualTenantNetworkName))
            {
                networkSetting.VirtualTenantNetworkSetting.VirtualTenantNetworkName = vtn.VirtualTenantNetworkName;
            }
        }

        /// <summary>
        /// VirtualBridgeの設定をセットします。
        /// </summary>
        private void SetVirtualBridgeValue()
        {

            // Works on a copy, so the stored list is replaced only after the duplicate check
            // passes.
            List<VirtualBridgeDefinition> tmpVBDList = new List<VirtualBridgeDefinition>(networkSetting.VirtualTenantNetworkSetting.VirtualBridgeDefinitions);

            VirtualBridgeDefinition newVbr = vtn.VirtualBridgeDefinitions[0];

            //VbrのNameかVlanIDが重複していたらエラー
            if (tmpVBDList.Count > 0 && tmpVBDList.Exists(vbr => vbr.Name.Equals(newVbr.Name) || vbr.VlanId == newVbr.VlanId))
            {
                //BridgeNameまたはVlanIDが重複しています。[{0}][{1}]
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                            Resource.DuplicateSpecify,
                                                            newVbr.Name,
                                                            newVbr.VlanId));
            }

            tmpVBDList.Add(newVbr);

            // SetItems replaces the whole list with the old bridges followed by the new one.
            networkSetting.VirtualTenantNetworkSetting.VirtualBridgeDefinitions.SetItems(tmpVBDList.ToArray());
        }

        #endregion
    }
}
