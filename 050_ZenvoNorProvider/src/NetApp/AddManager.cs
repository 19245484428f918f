/*
 * Adds the one NetApp manager record to the configuration database as an operation run on a
 * worker. Worker opens a transaction, stops with an OperationException if any NetApp manager is
 * already stored, clears the new record's connection fields and saves it. Thread aborts are
 * reported as a completed operation; every other failure is mapped by the inherited ParseException
 * before being rethrown.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ConfigurationManagement = ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.NetApp
{
    class AddManager : NetAppOperationBase, IAddManager
    {
        public AddManager(Manager manager) : base(manager, false)
        {
        }

        protected override void Worker()
        {
            try
            {
                NetAppProviderLog.DebugLog(Name, DLevel.INFO, String.Format(Resources.TraceAddManager, Resources.Start));
                using (ConfigurationManagement.Transaction transaction = Cmdb.Default.GetTransaction())
                {

                    var daoManager = transaction.GetDao<ConfigurationManagement.Dao.Manager>();
                    // The body throws on the first element, so this loop is an existence check:
                    // one stored NetApp manager blocks the add before anything is written.
                    foreach (Manager mgr in daoManager.Enumerate(ManagerType.NetApp))
                    {
                        NetAppProviderLog.DebugLog(Name, DLevel.DEBUG, String.Format(Resources.ErrorManagerAlreadyExist, Manager.Type));
                        throw new OperationException(String.Format(Resources.ErrorManagerAlreadyExist, Manager.Type));
                    }

                    // The stored record gets no host, address or port and an UNKNOWN status; only
                    // the product name is filled in.
                    Manager.HostName = "";
                    Manager.IpAddress = null;
                    Manager.ProductName = Resources.NetAppStorage;
                    Manager.PortNo = 0;

                    Manager.ConnectionStatus = ConnectionStatus.UNKNOWN;

                    daoManager.Create(Manager);

                    // Commit is reached only when the duplicate check and Create both finished
                    // without throwing.
                    transaction.Commit();
                }

                NetAppProviderLog.DebugLog(Name, DLevel.INFO, String.Format(Resources.TraceAddManager, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(Name, DLevel.INFO, String.Format(Resources.TraceOperationCanceled, Name));
                // A canceled run is reported as completed with true and no error instead of going
                // through ParseException.
                OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                // The duplicate check's OperationException comes back unchanged, so callers see it
                // as thrown.
                throw ParseException(Name, e);
            }
        }
    }
}
