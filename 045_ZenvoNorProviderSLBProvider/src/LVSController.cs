/*
 * Builds ipvsadm and shell command strings for a Linux Virtual Server load balancer but never runs
 * them; SLBAdapter sends each string over SSH and then checks its exit status. Adding and editing
 * a virtual server both go through ServiceCommand, so both carry the scheduler and persistence
 * options. Real-server commands identify the service by protocol, virtual IP and port. Members
 * with nothing to do for LVS return an empty string or hand their input back unchanged, and
 * parsing of ipvsadm and ip output is left to LVSDataReader.
 */
using System;
using System.Text;
using System.IO;

namespace ZenvoNor.Provider.SLBProvider
{
    public class LVSController : DeviceController
    {
        #region public method

        public LVSController()
            : base(ErrorCode.LVS_ERROR_LIST)
        {
            // The error list goes to the DeviceController base. FunctionType is what
            // SLBAdapter.GetLoadBalancerTable passes to Utility.IsInterSecVmlb before deciding
            // whether to make its extra per-server queries.
            this.FunctionType = ZenvoNor.FunctionType.LVS;
        }

        /// <summary>
        /// 仮想サーバ作成コマンド
        /// </summary>
        public override string CreateVirtualServer(VirtualServer vs)
        {
            Utility.CheckParameter(vs);

            return ServiceCommand("A", vs);
        }

        /// <summary>
        /// The ipvsadm command (-A add, -E edit) that sets a service with its scheduler and
        /// persistence.
        /// </summary>
        private static string ServiceCommand(string command, VirtualServer vs)
        {
            StringBuilder buf = new StringBuilder();
            buf.AppendFormat("ipvsadm -{4} -{0} {1}:{2} -s {3}",
                                Utility.ToProtocolParameter(vs.Protocol).Substring(0, 1),
                                vs.Ip, vs.Port,
                                Utility.ToScheduler(vs.Type), command);
            // A persistence time of zero means no persistence, so the command ends after the
            // scheduler and neither -p nor -M is added.
            if (vs.PersistentTime == 0)
            {
                return buf.ToString();
            }
            buf.AppendFormat(" -p {0}", vs.PersistentTime);
            if (vs.PersistentType == SessionType.SCH_IP)
            {
                buf.Append(" -M 255.255.255.255");
            }
            else if (vs.PersistentType == SessionType.SCH_NETMASK)
            {
                buf.AppendFormat(" -M {0}", vs.Netmask);
            }
            return buf.ToString();
        }

        /// <summary>
        /// 仮想サーバ削除コマンド
        /// </summary>
        public override string DeleteVirtualServer(VirtualServer vs)
        {
            Utility.CheckParameter(vs);

            // -D needs only the service address, and ipvsadm removes the service together with its
            // real servers.
            return (string.Format("ipvsadm -D -{0} {1}:{2}",
                Utility.ToProtocolParameter(vs.Protocol).Substring(0, 1),
                vs.Ip, vs.Port));
        }

        /// <summary>
        /// 仮想サーバ編集コマンド
        /// </summary>
        public override string EditVirtualServer(VirtualServer vs)
        {
            Utility.CheckParameter(vs);

            // Edit sends the scheduler and persistence as create does: without -p, ipvsadm -E takes
            // the service's persistence away.
            return ServiceCommand("E", vs);
        }

        /// <summary>
        /// 実サーバ追加コマンド
        /// </summary>
        public override string AddRealServer(VirtualServer vs, RealServer rs)
        {
            Utility.CheckParameter(vs);
            Utility.CheckParameter(rs);

            // The forwarding method comes from the virtual server, not from rs, so every real
            // server added here gets the same method letter. The weight is sent exactly as
            // rs.Weight.
            return (string.Format("ipvsadm -a -{0} {1}:{2} -r {3}:{4} -{5} -w {6}",
                Utility.ToProtocolParameter(vs.Protocol).Substring(0, 1),
                vs.Ip, vs.Port, rs.Ip, rs.Port,
                Utility.ToForwardType(vs.ForwardType),
                rs.Weight));
        }

        /// <summary>
        /// 実サーバ削除コマンド
        /// </summary>
        public override string DeleteRealServer(VirtualServer vs, RealServer rs)
        {
            Utility.CheckParameter(vs);
            Utility.CheckParameter(rs);

            // ipvsadm -d identifies a real server by service and real address alone, so forwarding
            // method and weight are not sent.
            return (string.Format("ipvsadm -d -{0} {1}:{2} -r {3}:{4}",
                Utility.ToProtocolParameter(vs.Protocol).Substring(0, 1),
                vs.Ip, vs.Port, rs.Ip, rs.Port));
        }

        /// <summary>
        /// 実サーバ編集コマンド
        /// </summary>
        public override string EditRealServer(VirtualServer vs, RealServer rs)
        {
            Utility.CheckParameter(vs);
            Utility.CheckParameter(rs);

            // -e replaces the forwarding method and weight of an existing real server, using the
            // same argument layout as AddRealServer.
            return (string.Format("ipvsadm -e -{0} {1}:{2} -r {3}:{4} -{5} -w {6}",
                Utility.ToProtocolParameter(vs.Protocol).Substring(0, 1),
                vs.Ip, vs.Port, rs.Ip, rs.Port,
                Utility.ToForwardType(vs.ForwardType),
                rs.Weight));
        }

        /// <summary>
        /// 仮想サーバの外部クライアント向け設定を設定するコマンド
        /// </summary>
        public override string AddClientSetting(VirtualServer vs, RealServer rs)
        {
            // SLBAdapter's Execute skips an empty command, so for LVS no client-side setting is
            // sent.
            return (string.Empty);
        }

        /// <summary>
        /// 仮想サーバの外部クライアント向け設定を解除するコマンド
        /// </summary>
        public override string DeleteClientSetting(VirtualServer vs, RealServer rs)
        {
            return (string.Empty);
        }

        /// <summary>
        /// 製品情報取得コマンド
        /// </summary>
        public override string GetProductData()
        {
            // uname -r prints the kernel release. SLBAdapter.GetVersionData turns its first line
            // into the controller's Version.
            return ("uname -r");
        }

        /// <summary>
        /// 情報取得関連コマンド
        /// </summary>
        public override string GetVirtualServerData()
        {
            // -L lists the table and -n keeps addresses and ports numeric, which LVSDataReader
            // needs because it parses them with IPAddress.Parse and a split on ':'.
            return ("ipvsadm -Ln");
        }

        /// <summary>
        /// 情報取得関連コマンド
        /// </summary>
        public override string GetRealServerData()
        {
            return (string.Empty);
        }

        /// <summary>
        /// 情報取得関連コマンド
        /// </summary>
        public override string GetOptionSetting(string vsName, string rsName)
        {
            return (string.Empty);
        }

        /// <summary>
        /// コンフィグ保存コマンド
        /// </summary>
        public override string SaveConfigData()
        {
            // Runs the save action of the ipvsadm init script; SLBAdapter.GetLoadBalancerTable
            // runs this before every listing.
            return (@"/etc/init.d/ipvsadm save");
        }

        /// <summary>
        /// LVS仮想サーバ情報読み込み
        /// </summary>
        public override LoadBalancerTable ReadConsole(StringReader reader)
        {
            return LVSDataReader.ReadConsole(reader);
        }


        /// <summary>
        /// LVS仮想サーバ情報追加読み込み(スケジューリング方式のみ存在)
        /// </summary>
        public override LoadBalancerTable ReadConsole(StringReader reader, LoadBalancerTable lbTable)
        {
            // LVS needs no second pass over the listing, so the table from the first ReadConsole
            // is returned as it is.
            return (lbTable);
        }

        /// <summary>
        /// LVS実サーバ情報追加読み込み(クライアントIP単位の永続化の場合のみ存在)
        /// </summary>
        public override RealServer ReadConsole(StringReader reader, RealServer realServer)
        {
            // No per-server option data is read for LVS, so realServer comes back unchanged.
            return (realServer);
        }

        /// <summary>
        /// LVS実サーバネットワーク情報読み込み
        /// </summary>
        public override IfconfigTable ReadIfconfig(StringReader reader)
        {
            return LVSDataReader.ReadIfconfig(reader);
        }
        #endregion
    }
}
