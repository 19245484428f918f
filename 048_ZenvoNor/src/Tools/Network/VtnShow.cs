/*
 * Prints virtual tenant networks (VTNs), either all of them as a list or a single one by name
 * together with its bridges, routers and external nodes. ParseParams stores the optional name and
 * the -vertical flag. Invoke fetches every VTN record, narrows the list by name when one was
 * given, and passes it to the display methods. Each section prints a column header through
 * ShowUtility unless vertical output is on, and then prints one numbered row per entry. For detail
 * sections the header is widened with numbered interface and routing columns, sized to the longest
 * list in that section.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Network;
using ZenvoNor.Tools.Util;
using ZenvoNor.Model;
using System.Globalization;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    ///  taltanor show vtn
    /// </summary>
    [CommandAttribute("vtn show",
        Help = "COMMANDVtnShow",
        Description = "TargetVtnShow")]
    [CommandConstantsAttribute(MaxParamNumber = 2, Options = new string[] { "-vertical" })]
    [CommandAttribute("vtnshow", Alias = "vtn show")]
    [CommandAttribute("show vtn", Alias = "vtn show")]
    internal class VtnShow : CommandBase
    {
        #region Const

        // When this option is present, column headers are not printed and ShowData gets an empty
        // format string instead of "CSV".
        private const string OPTION_VERTICAL = "-vertical";

        /// <summary>
        /// 縦表示形式
        /// </summary>
        private bool IsVerticalFormat;

        /// <summary>
        /// VTN名
        /// </summary>
        private string VtnName = string.Empty;

        /// <summary>
        /// VTN名
        /// </summary>
        private string VTN_NAME = "VtnName";
        
        #endregion

        #region Method

        // Accepts zero or one positional value, and with none, VtnName stays empty so every VTN is
        // listed without details.
        protected override bool ParseParams(string[] args)
        {
            //パラメーター数チェック
            if (CommandParams.Length > 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            if (CommandParams.Length == 1)
            {
                VtnName = CommandParams[0];
            }

            if (this.OptionParamTable.ContainsKey(VtnShow.OPTION_VERTICAL))
            {
                this.IsVerticalFormat = true;
            }

            return true;
        }


        protected override string Invoke()
        {
            Logger.StartMessage();
            List<VirtualTenantNetworkInfo> vtnInfoList = new List<VirtualTenantNetworkInfo>(Context.Instance.Proxy.EnumerateVirtualTenantNetworkInfo());
            
            //VTN名が指定されている場合２つ以上の仮想ネットワーク情報を取得していたら不要な情報を除外する。
            if (!string.IsNullOrEmpty(VtnName))
            {
                // Null entries and every VTN whose name differs are dropped, with the name
                // compared ignoring case. If nothing is left, the command throws.
                vtnInfoList.RemoveAll(vtnInfo => vtnInfo == null || !vtnInfo.VirtualTenantNetwork.Name.Equals(VtnName, StringComparison.CurrentCultureIgnoreCase));
                if (vtnInfoList.Count < 1)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, VTN_NAME, CommandParams[0]));
                }
            }

            // The method always returns null, so everything the user sees is produced inside the
            // display methods.
            ShowVirtualTenantNetworkInfo(vtnInfoList);

            Logger.CompleteMessage();
            return null;
        }


        private void ShowVirtualTenantNetworkInfo(List<VirtualTenantNetworkInfo> vtnInfoList)
        {
            List<string> formatHeader = ShowUtility.GetFormatHeader(null,ElementType.VirtualTenantNetwork, null);

            if (!this.IsVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(formatHeader);
            }

            int count = 0;
            string type = "VTN";

            foreach (VirtualTenantNetworkInfo vtnInfo in vtnInfoList)
            {
                if (vtnInfo == null)
                {
                    continue;
                }

                Dictionary<string, string> vtnDictionary = ShowUtility.GetVirtualTenantNetworkInfo(vtnInfo);
                // A list of exactly one entry is labelled "VTN"; otherwise rows are labelled
                // "VTN-1", "VTN-2" and so on. Null entries are skipped without using a number.
                ShowUtility.ShowData(IsVerticalFormat? "":"CSV", vtnDictionary, formatHeader, vtnInfoList.Count == 1 ? type : string.Format("{0}-{1}", type, ++count));

                // Detail sections appear only when a name was given, which by this point has
                // narrowed the list to VTNs with that name.
                if (!string.IsNullOrEmpty(VtnName))
                {
                    ShowDetail(vtnInfo);
                }
            }

        }

        private void ShowDetail(VirtualTenantNetworkInfo vtnInfo)
        {
            // Sections print in a fixed order: bridges, then routers, then external nodes, each
            // with its own header.
            ShowVirtualBridgeDetail(vtnInfo);
            ShowVirtualRouterDetail(vtnInfo);
            ShowVirtualExternalDetail(vtnInfo);
        }

        private void ShowVirtualBridgeDetail(VirtualTenantNetworkInfo vtnInfo)
        {
            List<string> formatHeader = ShowUtility.GetFormatHeader(null, ElementType.VirtualBridgeDefinition, null);
            // The extra columns go after the standard bridge columns, so each row can fill as many
            // interface columns as its own interface count.
            formatHeader.AddRange(CreateBridgeInfoHeader(vtnInfo.VirtualBridgeList));

            if (!this.IsVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(formatHeader);
            }

            int count = 0;
            string type = "vBridge";
            foreach(var bridgeInfo in vtnInfo.VirtualBridgeList)
            {
                Dictionary<string, string> infoDictionary = ShowUtility.GetVirtualBridgeInfo(bridgeInfo);
                // Detail rows are always numbered, even for a single entry, so one bridge is shown
                // as "vBridge-1".
                ShowUtility.ShowData(IsVerticalFormat ? "" : "CSV", infoDictionary, formatHeader, string.Format("{0}-{1}", type, ++count));
            }
        }

        private List<string> CreateBridgeInfoHeader(IList<VirtualBridgeInfo> bridgeInfo)
        {

            // The column count is the largest interface count in the list. For bridges with 2 and
            // 3 interfaces, the header gains three columns with suffixes -1 to -3, and with no
            // bridges it gains none.
            int maxInterface = 0;

            //各リストのサイズを取得する
            foreach (VirtualBridgeInfo info in bridgeInfo)
            {
                if (maxInterface < info.InterfaceList.Count)
                {
                    maxInterface = info.InterfaceList.Count;
                }
            }

            List<string> header = new List<string>();

            for (int i = 1; i <= maxInterface; ++i)
            {
                header.Add(ShowUtility.csvType_Interface + "-" + i.ToString());
            }

            return header;
        }

        private void ShowVirtualRouterDetail(VirtualTenantNetworkInfo vtnInfo)
        {
            List<string> formatHeader = ShowUtility.GetFormatHeader(null, ElementType.DeviceRouting, null);
            // The router header combines the standard routing columns with the interface and route
            // columns built below.
            formatHeader.AddRange(CreateRouterDetailHeader(vtnInfo.VirtualRouterList));

            if (!this.IsVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(formatHeader);
            }

            int count = 0;
            string type = "vRouter";
            foreach (var routerInfo in vtnInfo.VirtualRouterList)
            {
                Dictionary<string, string> infoDictionary = ShowUtility.GetVirtualRouterInfo(routerInfo);
                ShowUtility.ShowData(IsVerticalFormat ? "" : "CSV", infoDictionary, formatHeader, string.Format("{0}-{1}", type, ++count));
            }
        }

        private List<string> CreateRouterDetailHeader(IList<VirtualRouterInfo> routerInfo)
        {

            // Interface and route counts are tracked on their own, so each maximum can come from a
            // different router.
            int maxInterface = 0;
            int maxRoute = 0;

            //各リストのサイズを取得する
            foreach (VirtualRouterInfo info in routerInfo)
            {
                if (maxInterface < info.InterfaceList.Count)
                {
                    maxInterface = info.InterfaceList.Count;
                }
                
                if (maxRoute < info.RoutingList.Count)
                {
                    maxRoute = info.RoutingList.Count;
                }
            }

            List<string> header = new List<string>();

            for (int i = 1; i <= maxInterface; ++i)
            {
                header.Add(ShowUtility.csvType_Interface + "-" + i.ToString());
            }

            // Route columns follow all interface columns. With at most 2 interfaces and 1 route,
            // the suffixes run Interface-1, Interface-2, then Routing-1, each after its
            // ShowUtility prefix.
            for (int i = 1; i <= maxRoute; ++i)
            {
                header.Add(ShowUtility.csvType_Routing + "-" + i.ToString());
            }


            return header;
        }

        private void ShowVirtualExternalDetail(VirtualTenantNetworkInfo vtnInfo)
        {
            List<string> formatHeader = ShowUtility.GetFormatHeader(null, ElementType.LogicalDeviceInfo, null);
            // External nodes come from VirtualNodeList and get interface columns only, sized the
            // same way as for bridges.
            formatHeader.AddRange(CreateExternalDetailHeader(vtnInfo.VirtualNodeList));

            if (!this.IsVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(formatHeader);
            }

            int count = 0;
            string type = "vExternal";
            foreach (var externalInfo in vtnInfo.VirtualNodeList)
            {
                Dictionary<string, string> infoDictionary = ShowUtility.GetVirtualExternalInfo(externalInfo);
                ShowUtility.ShowData(IsVerticalFormat ? "" : "CSV", infoDictionary, formatHeader, string.Format("{0}-{1}", type, ++count));
            }
        }

        private List<string> CreateExternalDetailHeader(IList<VirtualExternalInfo> externalInfo)
        {

            int maxInterface = 0;

            //各リストのサイズを取得する
            foreach (VirtualExternalInfo info in externalInfo)
            {
                if (maxInterface < info.InterfaceList.Count)
                {
                    maxInterface = info.InterfaceList.Count;
                }
            }

            List<string> header = new List<string>();

            for (int i = 1; i <= maxInterface; ++i)
            {
                header.Add(ShowUtility.csvType_Interface + "-" + i.ToString());
            }

            return header;
        }

        #endregion
    }
}
