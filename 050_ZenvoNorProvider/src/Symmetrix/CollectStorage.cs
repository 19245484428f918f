using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Reflection;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;

namespace ZenvoNor.Provider.Symmetrix
{
#if DUPLICATE_ICollectStorage
    // duplicate of 036_ZenvoNorProvider/src/ICollectStorage.cs
    /// <summary>
    /// ストレージイベント情報と状態の収集をするOperationのインターフェースです。
    /// </summary>
    public interface ICollectStorage : IOperation
    {
    }
#endif

    /// <summary>
    /// ディスクアレイイベント情報と状態の収集を行うOperationクラスです。
    /// </summary>
    public class CollectStorage : SymmetrixProviderBase, ICollectStorage
    {
        #region Constractor
        /// <summary>
        /// コンストラクタです。
        /// インスタンスを初期化します。
        /// </summary>
        public CollectStorage()
            : base(null, true)
        {
        }
        #endregion // Constractor

        #region SymmetrixProviderBase Member
        /// <summary>
        /// ストレージイベント情報と状態の収集のメインルーチンを実装します。
        /// </summary>
        protected override void Worker()
        {
            List<Manager> managerList;
            try
            {
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceCollectStorage, Resources.Start));
                // This first transaction only reads the EM manager list. It is disposed before any
                // command runs.
                using (Transaction tx = Cmdb.Default.GetTransaction())
                {
                    ManagerDao managerDao = tx.GetDao<ManagerDao>();
                    managerList = new List<Manager>(managerDao.Enumerate(ManagerType.EM));
                }

                // With no EM managers the method returns early. The hbacheckincollect warning
                // check below is then skipped.
                if (0 == managerList.Count)
                {
                    SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceCollectStorage, Resources.End));
                    return;
                }

                foreach (Manager manager in managerList)
                {
                    
                    // Collection is serialized through SymmetrixProviderMutex.collect. The lock is
                    // held for all commands and database work of one manager.
                    lock(SymmetrixProviderMutex.collect)
                    {
                        ConvertedStorage(manager);
                        string cmdResult = null;
                        string callCmd;

                        // Each manager gets its own transaction. Managers collected earlier stay
                        // committed if a later one fails.
                        Transaction tx = Cmdb.Default.GetTransaction();
                        try
                        {
                            tx.GetDao<ManagerDao>();

                            try
                            {
                                callCmd = "list -output XML";
                                cmdResult = ExecuteCmd("symcfg.exe", callCmd);
                                SymmetrixProviderBase.ManagerStateUpdate(manager, ConnectionStatus.OK);

                                // AnalyzeSymmId turns the symcfg list output into this manager's
                                // arrays. Each array's Number is then used as -sid.
                                List<DiskArray> analyzeDiskArrayInfoList = SymmetrixProviderBase.AnalyzeSymmId(cmdResult, manager, tx);

                                foreach (DiskArray analyzeDiskArrayInfo in analyzeDiskArrayInfoList)
                                {
                                    SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG, string.Format("//// Array of collection target. [Name:{0}, SerialNumber:{1}, ManagedStatus:{2}]", analyzeDiskArrayInfo.Name, analyzeDiskArrayInfo.SerialNumber, analyzeDiskArrayInfo.ManagedStatus));
                                    callCmd = "list -FA ALL -sid " + analyzeDiskArrayInfo.Number + " -output XML";
                                    cmdResult = null;
                                    cmdResult = ExecuteCmd("symcfg.exe", callCmd);
                                    Dictionary<string, string> analyzeFaDictionary = SymmetrixProviderBase.AnalyzeFa(cmdResult, analyzeDiskArrayInfo, tx);

                                    callCmd = "list -sid " + analyzeDiskArrayInfo.Number + " -output XML";
                                    cmdResult = null;
                                    // symdev must run before the DIR listing, because AnalyzeDir
                                    // needs the sizes from AnalyzeLdSize.
                                    cmdResult = ExecuteCmd("symdev.exe", callCmd);
                                    Dictionary<string, int> analyzeLdSizeDictionary = SymmetrixProviderBase.AnalyzeLdSize(cmdResult);

                                    callCmd = "list -DIR ALL -address -sid " + analyzeDiskArrayInfo.Number + " -output XML";
                                    cmdResult = null;
                                    cmdResult = ExecuteCmd("symcfg.exe", callCmd);
                                    Dictionary<DiskController, List<DiskVolume>> analyzeDiskControllerList = SymmetrixProviderBase.AnalyzeDir(cmdResult, analyzeDiskArrayInfo, analyzeLdSizeDictionary, tx);

                                    callCmd = "-sid " + analyzeDiskArrayInfo.Number + " list logins -output XML";
                                    cmdResult = null;
                                    cmdResult = ExecuteCmd("symmask.exe", callCmd);

                                    // The login list is applied to the controllers just built by
                                    // AnalyzeDir.
                                    SymmetrixProviderBase.AnalyzeWwpn(cmdResult, analyzeDiskControllerList, tx);

                                    // Deletion runs only after every analysis step for this array.
                                    // The order is volumes per controller, then controllers, then
                                    // ports, each given what was just collected.
                                    foreach (DiskController diskController in analyzeDiskControllerList.Keys)
                                    {
                                        SymmetrixProviderBase.DeleteDBVolume(analyzeDiskControllerList[diskController], diskController, tx);
                                    }
                                    SymmetrixProviderBase.DeleteDBController(analyzeDiskArrayInfo, analyzeDiskControllerList, tx);
                                    SymmetrixProviderBase.DeleteDevicePort(analyzeDiskArrayInfo, analyzeFaDictionary, tx);
                                }
                                // Arrays are handled after all their contents, using the full list
                                // for this manager.
                                SymmetrixProviderBase.DeleteDBArray(manager, analyzeDiskArrayInfoList, tx);
                                StorageUtility.DeleteHBAWithDBCommit(delegate(DLevel lvl, string msg) { SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, lvl, msg); });
                                tx.Commit();
                            }
                            catch (SymcliErrorException e)
                            {
                                string strErrId = null;
                                // Id 0 is reported by its message. Any other id is reported by
                                // number, but only 19 and 1 set COMMUNICATION_ERROR.
                                if (0 == e.ErrId)
                                {
                                    SymmetrixProviderBase.ManagerStateUpdate(manager, ConnectionStatus.COMMUNICATION_ERROR);
                                    strErrId = e.Message;
                                }
                                else
                                {
                                    if (19 == e.ErrId || 1 == e.ErrId)
                                    {
                                        SymmetrixProviderBase.ManagerStateUpdate(manager, ConnectionStatus.COMMUNICATION_ERROR);
                                    }
                                    strErrId = string.Format(Resources.ErrorID, e.ErrId);
                                }
                                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorSymcliOperationFailedTraceEnd, Resources.End, strErrId));
                                NotifyMessage(Resources.ErrorSymcliOperationFailed, new object[] { strErrId });
                                // The exception ends the whole manager loop, so later managers are
                                // not collected in this run.
                                throw new OperationException(string.Format(Resources.ErrorSymcliOperationFailed, strErrId));
                            }
                            catch (SymcliRetryOverException)
                            {
                                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorSymcliOperationFailedTraceEnd, Resources.End, Resources.ErrorStorageCollectIsRetryOver));
                                NotifyMessage(Resources.ErrorSymcliOperationFailed, new object[] { Resources.ErrRetryTimeout });
                                throw new OperationException(string.Format(Resources.ErrorSymcliOperationFailed, Resources.ErrorStorageCollectIsRetryOver));
                            }
                        }
                        finally
                        {
                            // The transaction is disposed whether or not Commit was reached.
                            if (tx != null)
                            {
                                tx.Dispose();
                            }
                        }
                    }
                }

                // The default of 1 enables the access-control warning. A registry value of 0 turns
                // it off.
                int registryValue = StorageUtility.GetNumberFromRegistry("hbacheckincollect", 1);
                if (registryValue != 0)
                {
                    string warningMessage = StorageUtility.CreateWarningSettingMessage(ManagerType.EM);
                    if (string.IsNullOrEmpty(warningMessage) == false)
                    {
                        NotifyMessage(EventHistoryLevel.ERROR, Resources.WarningUnabletoAccessControl, warningMessage);
                    }
                }
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceCollectStorage, Resources.End));
            }
            catch (ThreadAbortException)
            {
                SymmetrixProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceOperationCanceled, this.Name));
                OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                throw this.ParseException(this.Name, e);
            }
        }
        #endregion // SymmetrixProviderBase Member
    }
}
