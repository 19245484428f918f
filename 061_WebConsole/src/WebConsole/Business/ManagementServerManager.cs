/*
 * Forwards management-server requests to the WCF client inherited from AbstractManager: listing,
 * adding, updating, deleting by name and triggering information collection. Every method converts
 * service faults into TALTANORException and lets other exceptions through. The class keeps no
 * state of its own beyond the client the base class manages.
 */
using ZenvoNor.UniversalConnector;
using System.ServiceModel;
using WebConsole.Web.Util;
namespace WebConsole.Business
{
    /// <summary>
    /// 管理サーバーのマネージャ
    /// </summary>
    internal class ManagementServerManager : AbstractManager, IManagementServerManager
    {
        /// <summary>
        /// すべての管理サーバーを取得する。
        /// </summary>
        /// <returns>すべての管理サーバー情報</returns>
        public ManagementServerInformation[] EnumerateManagementServer()
        {
            try
            {
                // Service faults are turned into TALTANORException so the UI can handle them; other
                // exceptions pass through.
                return WcfClient.EnumerateManagementServer();
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 管理サーバーを追加する。
        /// </summary>
        /// <param name="managementServerInformation">管理サーバーを追加する。</param>
        public void CreateManagementServer(ManagementServerInformation managementServerInformation)
        {
            try
            {
                // The information object is sent as given; nothing in it is checked before the
                // call.
                WcfClient.CreateManagementServer(managementServerInformation);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 管理サーバーを更新する。
        /// </summary>
        /// <param name="managementServerInformation">管理サーバー情報</param>
        /// <param name="updataPassword">パスワードを更新するか。</param>
        public void UpdateManagementServer(ManagementServerInformation managementServerInformation, bool updataPassword)
        {
            try
            {
                // updataPassword is forwarded as a separate flag; this manager never inspects the
                // password carried in the information object.
                WcfClient.UpdateManagementServer(managementServerInformation, updataPassword);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 管理サーバーを削除する。
        /// </summary>
        /// <param name="managementServerNameList">管理サーバー名のリスト</param>
        public void DeleteManagementServer(string[] managementServerNameList)
        {
            try
            {
                // Servers are identified here by name rather than by an id, and all the names are
                // sent in one call.
                WcfClient.DeleteManagementServer(managementServerNameList);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 管理サーバー情報を収集する
        /// </summary>
        public void CollectManagementServerInformation()
        {
            try
            {
                // Takes no arguments and returns nothing here, so a caller that needs the
                // collected data reads it with a separate call.
                WcfClient.CollectManagementServerInformation();
            }
            catch (FaultException e)
            {
                // Same conversion as the other methods, so a fault during collection reaches the
                // caller as TALTANORException.
                throw new TALTANORException(e);
            }
        }
    }
}
