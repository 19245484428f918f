/*
 * Registers a Symmetrix manager in the configuration database inside one transaction. Worker first
 * runs ExistCmdIf and DuplicateManager. It then overwrites the connection fields of the shared
 * Manager object with fixed values, creates the record, and commits only if every step succeeds.
 * Both symcli exception types become an OperationException with the manager-not-found message, and
 * every exception leaves through ParseException.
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
    /// The add manager class.
    /// </summary>
    class AddManager : SymmetrixProviderBase, IAddManager
    {
        #region Constructor
        /// <summary>
        /// Reference information of the <c>AddManager</c> class constructor.
        /// </summary>
        /// <param name="manager">Manager object</param>
        public AddManager(Model.Manager manager) : base(manager, false)
        {
        }
        #endregion Constructor

        #region Worker
        /// <summary>
        /// Executes the processing of the manager registration.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.Informational, string.Format(Resources.TraceAddManager, Resources.Start));

                try
                {
                    // DuplicateManager receives this transaction, so the duplicate check and the
                    // Create share one unit of work; an exception before Commit leaves the using
                    // block without committing.
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        //Check the symcli command
                        ExistCmdIf();
                        //Duplicate Manager check
                        DuplicateManager(Manager, transaction);

                        Dao.Manager dao = transaction.GetDao<Dao.Manager>();

                        // Host, address and port are always replaced with empty, null and zero,
                        // whatever the caller put in Manager, and the status is set to Normal
                        // before the row is written.
                        Manager.HostName = "";
                        Manager.IpAddress = null;
                        Manager.ProductName = Resources.Symmetrix;
                        Manager.PortNo = 0;
                        Manager.ConnectionStatus = ConnectionStatus.Normal;

                        dao.Create(Manager);

                        transaction.Commit();
                    }
                }
                catch (SymcliErrorException)
                {
                    // Both symcli exception types map to the same message, so a caller cannot tell
                    // them apart; the new OperationException then passes through the outer catch
                    // into ParseException.
                    SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                        DLevel.Error, Resources.ErrorManagerNotFound);

                    throw new OperationException(Resources.ErrorManagerNotFound);
                }
                catch (SymcliRetryOverException)
                {
                    SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                        DLevel.Error, Resources.ErrorManagerNotFound);

                    throw new OperationException(Resources.ErrorManagerNotFound);
                }

                // Reached only when every step succeeded; any thrown exception skips this end
                // trace.
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.Informational, string.Format(Resources.TraceAddManager, Resources.End));
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }
        #endregion Worker
    }
}
