using System;
using System.Reflection;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// ModifyManager class. <br/>
    /// This class modify manager object in the specified storage box. <br/>
    /// </summary>
    ///
    internal class ModifyManager : SeldaTorProviderBase, IModifyManager
    {
        #region "Property"
        /// <summary>
        /// Gets flag whether update password. <br/>
        /// If True, update password. <br/>
        /// </summary>
        /// 
        public bool UpdatePassword
        {
            // Always false, so the Update call below is told not to update the password.
            get { return false; }
        }
        #endregion

        #region "Constructor"
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="manager">request</param>
        /// <exception cref="ArgumentNullException">request is null</exception>
        /// 
        public ModifyManager(Manager manager)
            : base(manager, false)
        {
        }
        #endregion

        #region "Worker method"
        /// <summary>
        /// Worker method. <br/>
        /// This method modify manager object. <br/>
        /// </summary>
        /// <exception cref="PluginOperationException">Error occurred in this operation.</exception>
        /// 
        protected override void Worker()
        {
            try
            {
                //Set trace log
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceModifyManager, Resources.Start));

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    //Modify database 
                    ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                    // These assignments change the in-memory Manager, so it keeps the reset values
                    // even if Update or Commit throws.
                    Manager.HostName = "";
                    // The host name was set to an empty string, but the address is set to null.
                    Manager.IpAddress = null;
                    Manager.ProductName = Resources.beldeRen;
                    Manager.PortNo = 0;
                    managerDao.Update(Manager, UpdatePassword);
                    // If Update throws, this Commit is skipped, and the using block still disposes
                    // the transaction.
                    transaction.Commit();
                }

                //Set trace log
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceModifyManager, Resources.End));
            }
            catch (Exception ex)
            {
                // Any failure, including one from the transaction, leaves through ParseException
                // with this operation's Name.
                throw ParseException(Name, ex);
            }
        }
        #endregion
    }
}
