/*
 * Refreshes one Symmetrix disk array, the one whose ElementId matches the given hardware device,
 * from SYMCLI output. Under the shared collect lock and in one transaction, it runs symcfg for the
 * FA ports, symdev for volume sizes, symcfg for the directors and symmask for the logins. The XML
 * results are fed in that order to the analyzers, which update the database. Stale volumes,
 * controllers and device ports are then deleted, and the transaction is committed only when every
 * step succeeds. After the lock is released, a check that can be switched off in the registry may
 * warn about HBA ports in use.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Symmetrix
{
    /// <summary>
    /// Main operation of RefreshHardware
    /// 
    /// <list>
    /// <item>Collect the information of the device which HardwareDevice shows.</item>
    /// </list>
    /// </summary>
    public class RefreshHardware : SymmetrixProviderBase, IRefreshHardware
    {
        /// <summary>
        /// The hardware element to refresh; only its ElementId is used, to read the disk array.
        /// </summary>
        private ModelBase device;

        public ModelBase HardwareDevice { get { return device; } }

        /// <summary>
        /// Passes no manager to the base; the manager is looked up in the database during Worker.
        /// </summary>
        public RefreshHardware(ModelBase hardwareDevice)
            : base(null, true)
        {
            device = hardwareDevice;
        }

        /// <summary>
        /// It is a main operation of RefreshHardware
        /// 
        /// <list>
        /// <item>List() : Execute symcli's list command and get the configuration information of the device.</item>
        /// <item>AnalyzeFa() : Analyze the result of list command,and sort the information of port.</item>
        /// <item>AnalyzeDir() : Analyze the result of list command, and sort the information of port.</item>
        /// <item>DeleteDBController() : Delte the port that was deleted in DB.</item>
        /// </list>
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceRefreshHardware, Resources.Start));
                String cmdParam = null;
                String cmdResult = null;
                Manager manager = null;
                DiskArray diskArray = null;

                try
                {
                    // Holds the shared collect lock for all commands and database work, so this
                    // refresh does not interleave with other code that locks the same object.
                    lock (SymmetrixProviderMutex.collect)
                    {
                        using (Transaction t = Cmdb.Default.GetTransaction())
                        {
                            var storageDao = t.GetDao<Dao.DiskArray>();
                            var managerDao = t.GetDao<Dao.Manager>();

                            // Takes the first manager of type SYMMETRIX; if none exists, manager
                            // stays null, and the error handlers below check for that.
                            foreach (Manager m in managerDao.Enumerate())
                            {
                                if (m.Type == ManagerType.SYMMETRIX)
                                {
                                    manager = m;
                                    break;
                                }
                            }

                            // The disk array number read here is used as the -sid value of every
                            // command that follows.
                            diskArray = storageDao.Read(HardwareDevice.ElementId);
                            //リスト取得
                            cmdParam = "list -FA ALL -sid " + diskArray.Number + " -output XML";

                            cmdResult = null;
                            // The FA port list is parsed into the table that DeleteDevicePort
                            // later uses to decide which device ports remain.
                            cmdResult = ExecuteCmd("symcfg.exe", cmdParam);

                            //-----------------------------------------------
                            //リストのFAのとこだけ各ポートの情報取得
                            //-----------------------------------------------
                            Dictionary<String, String> uWWN_hashTable = AnalyzeFa(cmdResult, diskArray, t);

                            // Reaching this point means the first command succeeded, so the
                            // manager is marked as connected.
                            ManagerStateUpdate(manager, ConnectionStatus.COMPLETE);

                            cmdParam = "list -sid " + diskArray.Number + " -output XML";
                            cmdResult = null;
                            cmdResult = ExecuteCmd("symdev.exe", cmdParam);
                            // The volume sizes from symdev must be parsed before AnalyzeDir, which
                            // takes this table as input.
                            Dictionary<String, int> sz_hashTable = AnalyzeLdSize(cmdResult);

                            cmdParam = "list -DIR ALL -address -sid " + diskArray.Number + " -output XML";
                            cmdResult = ExecuteCmd("symcfg.exe", cmdParam);

                            // Maps each director port found in the output to the volumes seen on
                            // it; the pruning steps below rely on this map.
                            Dictionary<DiskController, List<DiskVolume>> diskController_hashTable = AnalyzeDir(cmdResult, diskArray, sz_hashTable, t);

                            //-----------------------------------------------
                            //Port_WWPNを設定
                            //-----------------------------------------------
                            cmdParam = "-sid " + diskArray.Number + " list logins -output XML";
                            cmdResult = null;
                            cmdResult = ExecuteCmd("symmask.exe", cmdParam);
                            // The login output sets the WWPNs on the controllers that AnalyzeDir
                            // returned.
                            AnalyzeWwpn(cmdResult, diskController_hashTable,t);

                            //----------------------------------------------
                            //物理リソースで登録されているボリュームのうち
                            //論理リソース.パーツが無いディスクコントローラを削除
                            //----------------------------------------------
                            foreach (DiskController di in diskController_hashTable.Keys)
                            {
                                // For each controller, removes database volumes that were not
                                // found on it in this run.
                                DeleteDBVolume(diskController_hashTable[di],di,t);
                            }

                            //----------------------------------------------
                            //物理リソースで登録されているコントローラのうち
                            //論理リソース.パーツが無いディスクコントローラを削除
                            //----------------------------------------------
                            DeleteDBController(diskArray, diskController_hashTable, t);

                            //----------------------------------------------
                            //登録されているデバイスのうち
                            //論理リソース.パーツが無いコントローラを削除
                            //----------------------------------------------
                            DeleteDevicePort(diskArray, uWWN_hashTable, t);

                            // Commit is the last step inside the lock; if an exception is thrown
                            // earlier, the using block disposes the transaction without committing
                            // it.
                            t.Commit();

                        }
                    }
                }
                catch (SymcliErrorException e)
                {
                    string errorString = null;

                    // ErrId 0 carries its own text: the message is shown as it is, and the manager
                    // is marked FAILED when it is known.
                    if (e.ErrId == 0)
                    {
                        if (manager != null)
                        {
                            ManagerStateUpdate(manager, ConnectionStatus.FAILED);
                        }
                        errorString = e.Message;

                    }
                    else
                    {
                        // For a nonzero ErrId, only 19 and 1 mark the manager FAILED; every
                        // nonzero id is reported as a formatted error number.
                        if (manager != null && (e.ErrId == 19 || e.ErrId == 1))
                        {
                            ManagerStateUpdate(manager, ConnectionStatus.FAILED);
                        }
                        errorString = String.Format(Resources.ErrorID, e.ErrId);
                    }

                    SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorSymcliOperationFailedTraceEnd,Resources.End, errorString));
                    NotifyMessage(Resources.ErrorSymcliOperationFailed, new object[] { errorString });
                    // The SYMCLI error is turned into an OperationException; the outer generic
                    // catch then passes it through ParseException.
                    throw new OperationException(String.Format(Resources.ErrorSymcliOperationFailed, errorString));
                }
                catch (SymcliRetryOverException)
                {
                    SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorSymcliOperationFailedTraceEnd, Resources.End, Resources.ErrorStorageCollectIsRetryOver));
                    NotifyMessage(Resources.ErrorSymcliOperationFailed, new object[] { Resources.ErrRetryTimeout });
                    throw new OperationException(String.Format(Resources.ErrorSymcliOperationFailed, Resources.ErrorStorageCollectIsRetryOver));
                }

                // Reads the registry setting "hbacheckincollect" with a default of 1; setting it
                // to 0 skips the HBA usage warning. The check runs after the lock and the
                // transaction have been released.
                int registryValue = StorageUtility.GetNumberFromRegistry("hbacheckincollect", 1);
                if (registryValue != 0)
                {
                    // Check to see whether the HBA port is being used for any host.
                    string warningString = StorageUtility.CreateWarningSettingMessage(diskArray);
                    // A warning event is raised only when the check returns a non-empty message.
                    if (!string.IsNullOrEmpty(warningString))
                    {
                        NotifyMessage(EventHistoryLevel.ALL, Resources.WarningUnabletoAccessControl, new object[] { warningString });
                    }
                }


                SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceRefreshHardware, Resources.End));

            }
            catch (ThreadAbortException e)
            {
                SymmetrixProviderLog.DebugLog(Name, DLevel.TRACE, String.Format(Resources.TraceOperationCanceled, Name));
                // An aborted thread is reported as a canceled completion and is not rethrown.
                OperationCompleted(true, null);
            }
            catch (Exception ee)
            {
                throw ParseException(Name, ee);
            }
        }
    }
}
