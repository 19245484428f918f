/*
 * Refreshes a disk array's CMDB record from the array. It first picks the first manager of type
 * MANAGER_CLARIX in the CMDB, because the base class is constructed without one. It then runs
 * "getall -array" against the array and passes the output and diskArray to AnalyzeArrayData. After
 * that it updates the record, including password and role only when updatePassword is true, and
 * commits. A CLI failure sets the manager's status, notifies a message and throws before the
 * update, so nothing is committed.
 */
using System;
using System.Reflection;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Modify Disk Array (Clarix ver.) (New, Exec)
    /// Corresponding WebAPI ModifyDiskArray
    /// </summary>
    internal class ModifyDiskArray : ClarixProviderBase, IModifyDiskArray
    {
        /// <summary>
        /// Disk Array
        /// </summary>
        private DiskArray diskArray;

        /// <summary>
        /// Update flag for password/role
        /// true  : Update password/role.
        /// false : Do not update password/role.
        /// </summary>
        private bool updatePassword;

        /// <summary>
        /// Argument: Disk Array
        /// </summary>
        public DiskArray DiskArray
        {
            get { return diskArray; }
        }

        /// <summary>
        /// Argument: Update flag for password/role
        /// true  : Update password/role.
        /// false : Do not update password/role.
        /// </summary>
        public bool UpdatePassword
        {
            get { return updatePassword; }
        }

        /// <summary>
        /// Operation Constructor
        /// </summary>
        /// <param name="diskArray">Target Disk Array</param>
        public ModifyDiskArray(DiskArray diskArray, bool updatePassword)
            : base(null, false)
        {
            // null check is executed when Taiyou(common layer) calls this provider.
            this.diskArray = diskArray;
            // The flag is not used by the CLI step. It is only passed to diskArrayDao.Update,
            // which decides whether password and role are written.
            this.updatePassword = updatePassword;
        }

        /// <summary>
        /// Operation Execution
        /// </summary>
        protected override void Worker()
        {
            try
            {
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceModifyDiskArray, Resources.Start));

                bool is_naviseccli = IsNaviseccli(diskArray);

                string strRet = null;
                string scope = null;
                string cmd = null;
                string inputData = null;
                // This stays null when the CMDB has no manager of type MANAGER_CLARIX. It is still
                // passed as is to every ManagerStateUpdate call below.
                ZenvoNor.Model.Manager clarixManager = null;

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.DiskArray diskArrayDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();
                    ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                    // Only the first manager of type MANAGER_CLARIX is used, and the loop stops as
                    // soon as it is found.
                    foreach (ZenvoNor.Model.Manager element in managerDao.Enumerate())
                    {
                        if (element.Type == ZenvoNor.ManagerType.MANAGER_CLARIX)
                        {
                            clarixManager = element;
                            break;
                        }
                    }

                    // naviseccli gets user, decoded password and scope as quoted arguments.
                    // inputData carries the stored, unquoted password. navicli gets no
                    // credentials.
                    if (true == is_naviseccli)
                    {
                        cmd = "naviseccli.exe";
                        scope = string.Format("-User {0} -Password {1} -Scope {2}", QuoteArgument(diskArray.UserId), QuoteArgument(ZenvoNor.Encoding.Decode(diskArray.Password)), QuoteArgument(Convert.ToString(diskArray.Scope)));
                        inputData = string.Format("-User {0} -Password {1} -Scope {2}", diskArray.UserId, diskArray.Password, diskArray.Scope);
                    }
                    else
                    {
                        cmd = "navicli.exe";
                        scope = "";
                        inputData = "";
                    }

                    try
                    {
                        // Execute command; navicli -h [IPaddress] getall -array
                        strRet = this.ExecuteCmd(cmd,
                            string.Format("{0} -h {1} getall -array", scope, this.diskArray.IpAddress),
                            string.Format("{0} -h {1} getall -array", inputData, this.diskArray.IpAddress)
                            );
                        // Success is recorded only after the command returns and before its output
                        // is parsed.
                        ClarixProviderBase.ManagerStateUpdate(clarixManager, ConnectionStatus.Success);
                        // diskArray is handed to AnalyzeArrayData before the CMDB update, so any
                        // values it sets on the object are the ones saved below.
                        ClarixProviderBase.AnalyzeArrayData(strRet, diskArray);
                    }
                    catch (CliErrorException e)
                    {
                        string strLog;
                        // ErrId 0 always marks the manager SendOperationFail and logs the
                        // exception message. A non-zero ErrId marks it only when
                        // CheckAgentNotRunnning finds a stopped agent in the output, and logs the
                        // formatted error id.
                        if (0 == e.ErrId)
                        {
                            // Stopped agent without NaviseccliTimeout
                            ClarixProviderBase.ManagerStateUpdate(clarixManager, ConnectionStatus.SendOperationFail);
                            strLog = e.Message;
                        }
                        else
                        {
                            if (null != (e.Output))
                            {
                                // Check if candidate agent is stopped.
                                bool checkAgent = ClarixProviderBase.CheckAgentNotRunnning(e.Output);
                                if (checkAgent == true)
                                {
                                    // Candidate agent is not running
                                    ClarixProviderBase.ManagerStateUpdate(clarixManager, ConnectionStatus.SendOperationFail);
                                }
                            }
                            strLog = string.Format(Resources.ErrorID, e.ErrId);
                        }

                       ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, strLog));
                        // This operation also notifies the failure message before throwing.
                        NotifyMessage(Resources.ErrorNavicliOperationFailed, strLog);
                        // The throw happens inside the using block, so the transaction is disposed
                        // without Commit and the record is left unchanged.
                        throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, strLog));
                    }

                    // The update and the commit run only after the CLI step succeeded and its
                    // output was applied.
                    diskArrayDao.Update(diskArray, updatePassword);
                    transaction.Commit();
                }

                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceModifyDiskArray, Resources.End));
            }
            catch (Exception e)
            {
                // Every exception, including the OperationException above, is rethrown through
                // ParseException under this operation's name.
                throw ParseException(this.Name, e);
            }
        }
    }
}
