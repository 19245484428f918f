/*
 * Updates a stored Symmetrix manager record in one transaction. Worker overwrites the same
 * connection fields as registration with fixed values, calls Update with UpdatePassword, then
 * commits. Unlike registration, it runs no symcli or duplicate check and leaves ConnectionStatus
 * as the caller set it. Any exception is passed through ParseException.
 */
using System;
using System.Reflection;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

#pragma warning disable 0618

namespace ZenvoNor.Provider.Symmetrix
{
    /// <summary>
    /// The modify manager class.
    /// </summary>
    class ModifyManager : SymmetrixProviderBase, IModifyManager
    {
        #region UpdatePassword
        /// <summary>
        /// Update password flag
        /// </summary>
        public bool UpdatePassword
        {
            // Always false; this is the value the Update call in Worker receives as its second
            // argument.
            get
            {
                return false;
            }
        }
        #endregion UpdatePassword
        
        #region Constructor
        /// <summary>
        /// Reference information of the <c>ModifyManager</c> class constructor.
        /// </summary>
        /// <param name="manager">Manager object</param>
        public ModifyManager(Model.Manager manager) : base(manager, false)
        {
        }
        #endregion Constructor

        #region Worker
        /// <summary>
        /// Executes the processing of the manager update.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.Informational, string.Format(Resources.TraceModifyManager, Resources.Start));

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Dao.Manager dao = transaction.GetDao<Dao.Manager>();

                    // Host, address and port are reset to empty, null and zero whatever the caller
                    // supplied, and the product name is fixed to the Symmetrix resource string.
                    Manager.HostName = "";
                    Manager.IpAddress = null;
                    Manager.ProductName = Resources.Symmetrix;
                    Manager.PortNo = 0;

                    dao.Update(Manager, UpdatePassword);

                    // Commit is reached only if Update returns; an exception leaves the using
                    // block uncommitted and goes to ParseException.
                    transaction.Commit();
                }

                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.Informational, string.Format(Resources.TraceModifyManager, Resources.End));
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }
        #endregion Worker
    }
}
