/*
 * Lists VXLAN scopes under a vCenter or a datacenter picked by a path in the virtual view,
 * optionally narrowed to one scope by name. ParseParams resolves the path to a tree node and turns
 * it into a vCenter manager, plus a datacenter when the node is a datacenter. It also stores the
 * scope name and the -vertical flag. Invoke fetches every scope for the vCenter and filters by
 * datacenter and then by name. It prints the result, and prints each matching scope's VXLAN list
 * when a name was given.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Network;
using ZenvoNor.Tools.Util;
using ZenvoNor.Model;
using System.Globalization;
using Manager = ZenvoNor.Model.Manager;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;

namespace ZenvoNor.Tools.Network
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    ///  taltanor show vxlan
    /// </summary>
    [CommandAttribute("show vxlan",Alias="vxlan show")]
    [CommandConstantsAttribute(MinParamNumber = 1, MaxParamNumber = 3, Options = new string[] { "-vertical" })]
    [CommandAttribute("vxlan show",
        Help = "COMMANDVxlanShow",
        Description = "TargetVxlanShow")]
    [CommandAttribute("vxlanshow", Alias = "vxlan show")]
    internal class VxlanShow : CommandBase
    {
        #region Const

        private const string PATH = "Path";
        private const string SCOPE_NAME = "VxlanScope";
        private const string OPTION_VERTICAL = "-vertical";

        #endregion

        #region Field

        /// <summary>
        /// Vcenter
        /// </summary>
        private Manager VCenter;

        /// <summary>
        /// Datacenter
        /// </summary>
        private PhysicalGroup Datacenter;

        /// <summary>
        /// 縦表示形式
        /// </summary>
        private bool IsVerticalFormat;

        /// <summary>
        /// スコープ名
        /// </summary>
        private string ScopeName = string.Empty;

        #endregion

        #region Method

        protected override bool ParseParams(string[] args)
        {
            //パラメーター数チェック
            if (CommandParams.Length > 2)
            {
                // At most two positional values are accepted: the path, which the attribute makes
                // mandatory, and an optional scope name.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            int length;
            TreeNodeItem node = Utility.GetTargetTreeNodeItem(ViewType.VirtualView, CommandParams[0], out length, false);

     
            if (node == null || node.Guid == Guid.Empty)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, PATH, CommandParams[0]);
                 return false;
            }

            // Only a vCenter manager node or a datacenter physical group node is accepted, and any
            // other resolved node is rejected as an illegal path.
            if ((node.ManagerType != ManagerType.VirtualCenter) && (node.PhysicalGroupType != PhysicalGroupType.Datacenter))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, PATH, CommandParams[0]);
                return false;
            }

            Logger.DebugLogging(string.Format("Path ID : {0}", node.Guid));
            if (node.ManagerType == ManagerType.VirtualCenter)
            {
                VCenter = new Manager()
                {
                    Identifier = node.Guid,
                    HostName = node.Name,
                    Type = ManagerType.VirtualCenter
                };
            }
            else
            {
                // Past the check above, this branch is reached only for a datacenter node, whose
                // ParentId is used as the vCenter identifier for the scope query.
                VCenter = new Manager()
                {
                    Identifier = node.ParentId,
                    Type = ManagerType.VirtualCenter
                };
                Datacenter = new PhysicalGroup
                {
                    Identifier = node.Guid,
                    Name = node.Name,
                    Type = PhysicalGroupType.Datacenter
                };
            }

            if (CommandParams.Length == 2)
            {
                ScopeName = CommandParams[1];
            }

            if (this.OptionParamTable.ContainsKey(VxlanShow.OPTION_VERTICAL))
            {
                this.IsVerticalFormat = true;
            }

            return true;
        }


        protected override string Invoke()
        {
            Logger.StartMessage();
        
            // Scopes are always fetched per vCenter, so a datacenter path first receives every
            // scope of its parent vCenter and is narrowed below.
            List<VirtualNetworkScope> scopeList = new List<VirtualNetworkScope>(Context.Instance.Proxy.EnumerateVxlanScopeInfo(VCenter.Identifier));
           
            //Datacenter指定とスコープ名未指定の場合、Vcenter配下の情報が取得されているので不要な情報を除外する
            if (Datacenter != null)
            {
                // A scope is kept only if one of its datacenters has the same name as the chosen
                // one. This uses string.Equals without a comparison type, so it is ordinal and
                // case-sensitive, unlike the scope-name filter. An empty result here is not an
                // error and prints only the header.
                scopeList.RemoveAll(scope => !(new List<PhysicalGroup>(scope.DatacenterList)).Exists(dc => dc.Name.Equals(Datacenter.Name)) );
            }

            if (!string.IsNullOrEmpty(ScopeName))
            {
                // The scope name is matched ignoring case, and a name that matches nothing throws
                // rather than printing an empty table.
                scopeList.RemoveAll(scope => !scope.Name.Equals(ScopeName, StringComparison.CurrentCultureIgnoreCase));
                if (scopeList.Count < 1)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, SCOPE_NAME, ScopeName));
                }
            }

            ShowVirtualNetworkScope(scopeList);

            Logger.CompleteMessage();
            return null;
        }


        private void ShowVirtualNetworkScope(List<VirtualNetworkScope> scopeList)
        {
            List<string> formatHeader = ShowUtility.GetFormatHeader(null,ElementType.VirtualNetworkScope, null);

            if (!this.IsVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(formatHeader);
            }

            int count = 0;
            string type = "Scope";

            foreach (VirtualNetworkScope scope in scopeList)
            {
                if (scope == null)
                {
                    continue;
                }

                Dictionary<string, string> scopeDictionary = ShowUtility.GetVirtualNetworkScope(scope);
                // A single scope is labelled "Scope", while several are labelled "Scope-1",
                // "Scope-2" and so on, with null entries skipped without using a number.
                ShowUtility.ShowData(IsVerticalFormat? "":"CSV", scopeDictionary, formatHeader, scopeList.Count == 1 ? type : string.Format("{0}-{1}", type, ++count));

                // VXLAN details are printed only when a scope name was given, directly after that
                // scope's own row.
                if (!string.IsNullOrEmpty(ScopeName))
                {
                    ShowDetail(scope);
                }
            }

        }

        private void ShowDetail(VirtualNetworkScope scope)
        {
            List<string> formatHeader = ShowUtility.GetFormatHeader(null, ElementType.OverlayVlanSetting, null);

            if (!IsVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(formatHeader);
            }

            int count = 0;
            string type = "VXLAN";
            foreach (var vlanInfo in scope.VxlanList)
            {
                Dictionary<string, string> infoDictionary = ShowUtility.GetOverlayVlanSetting(vlanInfo);
                // Each VXLAN in the scope's VxlanList gets a numbered row, "VXLAN-1" onward, under
                // the overlay VLAN header.
                ShowUtility.ShowData(IsVerticalFormat ? "" : "CSV", infoDictionary, formatHeader, string.Format("{0}-{1}", type, ++count));
            }
        }
        #endregion
    }
}
