/*
 * Implements "network create": ParseParams turns a single network name and the -scope, -tenant,
 * -tag and -description options into a NetworkSetting held in a field. Invoke sends that setting
 * and the optional tag to the proxy, which creates the network.
 */
using System;
using System.Net;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    /// SemsToolsコマンド「NetworkCreate」を実行する為のクラスです。
    /// コマンド引数解析後ネットワークの登録を行います。
    /// </summary>
    [Command("network create", Help = "COMMANDNetworkCreate", Description = "TargetNetworkCreate")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 9, Options = new string[] { "-scope", "-tenant", "-tag", "-description" })]
    class NetworkCreate : CommandBase
    {
        // Built completely in ParseParams; Invoke replaces it with the setting that the proxy
        // returns.
        private NetworkSetting networkSetting;
        // Stays null unless -tag is given, and is passed as it is to CreateNetworkSetting.
        private string tag;

        /// <summary>
        /// コマンド引数解析
        /// </summary>
        /// <returns>解析結果を返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            ZenvoNor.Model.Network network = new ZenvoNor.Model.Network();

            // Exactly one positional argument, the network name, is accepted.
            if (CommandParams.Length >= 2)
            {
                //余分な引数が入っていないかをチェックし、入っていたらエラー
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            if (CommandParams.Length < 1)
            {
                // 必須の未設定がいないかをチェックし、存在したらエラー（コマンドライン引数で未指定がありうる要素のチェック)
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, "NetworkName");
                return false;
            }

            network.Name = CommandParams[0];
            // Scope defaults to public, which maps to Shared, while private maps to Dedicated;
            // values are compared after ToLower, so e.g. PUBLIC is also accepted.
            network.ResourcePoolType = ResourcePoolType.Shared;
            if (OptionParamTable.ContainsKey("-scope"))
            {
                if (OptionParamTable["-scope"].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, "-scope");
                    return false;
                }
                if (OptionParamTable["-scope"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-scope");
                    return false;
                }

                if (OptionParamTable["-scope"][0].ToLower() == "public")
                {
                    network.ResourcePoolType = ResourcePoolType.Shared;
                }
                else if (OptionParamTable["-scope"][0].ToLower() == "private")
                {
                    network.ResourcePoolType = ResourcePoolType.Dedicated;
                }
                else
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.InvalidValueError, "-scope", OptionParamTable["-scope"][0]);
                    return false;
                }
            }

            if (OptionParamTable.ContainsKey("-tenant"))
            {
                if (OptionParamTable["-tenant"].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, "-tenant");
                    return false;
                }
                if (OptionParamTable["-tenant"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-tenant");
                    return false;
                }
                // -tenant is valid only with a private scope; because -scope is handled first,
                // this check sees the final scope.
                if (network.ResourcePoolType == ResourcePoolType.Shared)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-tenant", "-scope=public");
                    return false;
                }

                //認可されている[テナント]であるかチェックする
                string tenantName = OptionParamTable["-tenant"][0];
                bool find = false;
                // Finds the tenant by case-insensitive name among the groups returned by the proxy
                // and takes the TenantId of the first match; no match is an error. Every group
                // name checked is written to the debug log.
                foreach (var grp in Context.Instance.Proxy.EnumerateResourceAvailableGroup())
                {
                    Logger.DebugLogging(grp.Name);
                    if (grp.Name.ToLower().Equals(tenantName.ToLower()))
                    {
                        network.TenantId = grp.TenantId;
                        find = true;
                        break;
                    }
                }
                if (!find)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.InvalidValueError, "-tenant", tenantName);
                    return false;
                }
            }

            if (OptionParamTable.ContainsKey("-tag"))
            {
                if (OptionParamTable["-tag"].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, "-tag");
                    return false;
                }
                if (OptionParamTable["-tag"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-tag");
                    return false;
                }
                // A tag may have at most 100 characters; longer values are rejected.
                if (OptionParamTable["-tag"][0].Length > 100)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-tag", OptionParamTable["-tag"][0]);
                    return false;
                }
                tag = OptionParamTable["-tag"][0];
            }

            if (OptionParamTable.ContainsKey("-description"))
            {
                //-descriptionの分解
                if (OptionParamTable["-description"].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, "-description");
                    return false;
                }
                if (OptionParamTable["-description"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-description");
                    return false;
                }
                // A description may have at most 255 characters.
                if (OptionParamTable["-description"][0].Length > 255)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-description", OptionParamTable["-description"][0]);
                    return false;
                }
                network.Description = OptionParamTable["-description"][0];
            }

            //パラメータのネットワーク情報に上記解析情報を反映する
            networkSetting = new NetworkSetting();
            networkSetting.Network = network;
            networkSetting.VlanDefinitions.SetItems(new VlanDefinition[0]);
            var addressPool = new IpAddressPool();
            addressPool.SubnetMask = IPAddress.Parse("255.255.255.0");
            addressPool.Gateway = null;
            addressPool.IpAddressRanges = new IpAddressRange[0];
            networkSetting.IpAddressPools.SetItems(new IpAddressPool[] { addressPool });
            return true;
        }

        /// <summary>
        /// コマンド実行メイン
        /// </summary>
        /// <returns>コマンドの結果を返します。</returns>
        protected override string Invoke()
        {
            // Returns null, so the command produces no output; the returned setting is kept in the
            // field but not used further here.
            networkSetting = Context.Instance.Proxy.CreateNetworkSetting(networkSetting, tag);
            return null;
        }
    }
}
