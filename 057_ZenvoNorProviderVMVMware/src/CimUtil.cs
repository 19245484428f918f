/*
 * Lists the VIBs installed on a host over WS-Management. The constructor opens a WinRM session to
 * the given address with a CIM ticket from the host, using the ticket's session id as both user
 * and password. EnumerateInstalledVibs then walks from the installed image profiles to the
 * components they contain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VimApi;
using VimWsman;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// CIM(WS-Management)を利用するクラス。
    /// </summary>
    class CimUtil
    {
        #region Constructor

        static CimUtil()
        {
            // Loaded once per process from VimCim.xml in the conf directory and shared by every
            // session.
            Config = new Configuration(Path.Combine(Utility.GetConfDirectoryPath(), "VimCim.xml"));
        }

        internal CimUtil(HostSystem host, string ipOrHostname)
        {
            HostServiceTicket ticket = host.AcquireCimServicesTicket();
            UriBuilder uri = new UriBuilder(VimWsman.WinrmSession.URL_TEMPLATE);
            uri.Host = ipOrHostname;
            Session = new WinrmSession(uri.Uri, ticket.sessionId, ticket.sessionId, Config);
        }

        #endregion

        #region Method

        /// <summary>
        /// ホストにインストール済のVIB一覧を取得する。
        /// </summary>
        /// <returns>VIBの情報</returns>
        internal IEnumerable<Tuple<string, string>> EnumerateInstalledVibs()
        {
            // Install されている ESXi Image Profile のリスト。一般にホストごとに1個。
            CimInstance[] esi = Session.Enumerate(VMwareElementSoftwareIdentity.RESOURCE_URI, "", "")
                .Where(VMwareElementSoftwareIdentity.IsInstalled)
                .ToArray();
            // With no installed profile, the result is empty and the component query is skipped.
            if (esi.Length == 0)
            {
                return Enumerable.Empty<Tuple<string, string>>();
            }
            // ESXi Image Profile に含まれる VIB の一覧
            CimInstance[] csi = Session.Enumerate(VMwareComponentSoftwareIdentity.RESOURCE_URI, "", "")
                .Where(s => esi.Any(i => VMwareElementSoftwareIdentity.IsAntecedent(i, s)))
                .ToArray();
            // Each pair holds the summary and version of one component whose antecedent is an
            // installed profile.
            return csi.Select(s => new Tuple<string,string>(VMwareComponentSoftwareIdentity.GetSummary(s), VMwareComponentSoftwareIdentity.GetVersion(s)));
        }

        #endregion

        #region Variable

        static readonly Configuration Config;
        readonly WinrmSession Session;

        #endregion
    }
}
