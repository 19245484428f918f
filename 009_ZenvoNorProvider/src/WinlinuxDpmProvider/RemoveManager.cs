/*
 * Removes a deployment-server manager from both the DPM library and the CMDB. Worker rejects other
 * manager types, unregisters the server from DPMLib when it is still present, then deletes it from
 * the CMDB inside a transaction. Every failure is rethrown as a CmdbOperationException that
 * carries the manager's address.
 */
namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using System;
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Provider.DpmProvider;
    using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

    /// <summary>
    /// RemoveManager class
    /// </summary>
    class RemoveManager : OperationBase, IRemoveManager
    {
        /// <summary>
        /// RemoveManager constructor
        /// </summary>
        /// <param name="manager">Manager</param>
        public RemoveManager(Manager manager)
            : base(manager, false)
        {
        }

        /// <summary>
        /// Worker method
        /// </summary>
        protected override void Worker()
        {
            string functionName = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(functionName);

                // Only DeploymentServer managers can be removed; any other type fails before
                // anything is changed.
                if (base.Manager.Type != ManagerType.DeploymentServer)
                {
                    DpmProviderLog.Error(functionName, "ERROR ManagerType: " + base.Manager.Type.ToString());
                    throw new ArgumentException(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SUBSYSTEM_NOT_DELETE);
                }
                DpmProviderLog.Manager(functionName, base.Manager);

                WinlinuxDpmApi wapi = new WinlinuxDpmApi();

                // DPM消し
                uint errCode = 0;
                string errMsg = "";
                DpmWebSvCon conn = ManagerOperation.ConvertToDpmWebSvCon(base.Manager);
                // When ManagerExist returns false, the DPMLib call is skipped and only the CMDB
                // record is removed.
                if (ManagerOperation.ManagerExist(base.Manager) &&
                    !wapi.SetWebServer(conn, false, false, ref errCode, ref errMsg))
                {
                    DpmProviderLog.Error(functionName, "ERROR Failed to delete DPMServer from DPMLib: " + base.Manager.IpAddress.ToString() + " " + errMsg);
                    throw new Exception(errMsg);
                }
                // cmdbの消し処理
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ManagerOperation managerOper = new ManagerOperation();
                    managerOper.Session = tran;
                    // The transaction is committed only when DeleteServer succeeds.
                    if (managerOper.DeleteServer(base.Manager))
                    {
                        tran.Commit();
                    }
                    else
                    {
                        // cmdbのエラー
                        DpmProviderLog.Error(functionName, "ERROR Failed to delete DPMServer from cmdb: " + base.Manager.IpAddress.ToString());
                        // After a CMDB failure, SetWebServer is called again with the first flag
                        // true where the removal passed false, so DPMLib is set back while the
                        // CMDB still holds the manager; the result of this call is not checked.
                        wapi.SetWebServer(conn, true, false, ref errCode, ref errMsg);
                        throw new Exception();
                    }
                }
                DpmProviderLog.End(functionName);
            }
            catch (Exception e)
            {
                DpmProviderLog.Exception(functionName, e);
                // Every exception from the steps above, including the ArgumentException for a
                // wrong manager type, leaves as a CmdbOperationException.
                throw new CmdbOperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_MANAGER_REMOVE_ERR, base.Manager.IpAddress.ToString(), e.Message));
            }
        }
    }
}
