/*
 * Checks a Xen host in three stages, each overriding a hook of InvestigateMachineOperation and
 * writing into the shared result: whether the pool manager accepts a login, whether the host is
 * live and reachable, and whether its storage can take a small test disk. The manager stage sets
 * isMaster, which the two later stages read, so until it has run they treat the host as a slave. A
 * live slave is confirmed by a local login with borrowed credentials, which are restored
 * afterwards. The storage stage creates and destroys one VDI per checked disk SR through an async
 * task polled about once a second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// xenHostMachine
    /// </summary>
    public class InvestigateVMServerMachine : InvestigateMachineOperation
    {
        /// <summary>
        /// The configured value is multiplied by 1000 before it is passed to the base class; with
        /// the default of 1200 the base receives 1,200,000.
        /// </summary>
        private static readonly String KEY_TIMEOUT = "InvestigateMachineTimeout";
        /// <summary>
        /// Set only by InvestigateManagerStatus; it decides how the OS and storage stages interpret
        /// their results.
        /// </summary>
        private bool isMaster = false;

        public InvestigateVMServerMachine(Manager manager, Machine vmServerMachine, InvestigateTargetType targetType)
            : base(manager, vmServerMachine, targetType, XenOperation.GetTimeout(KEY_TIMEOUT, 1200) * 1000)
        {
        }

        /// <summary>
        /// check agent
        /// </summary>
        protected override void InvestigateManagerStatus()
        {
            XenSession session = null;
            try
            {
                // The session exists only to prove that the manager accepts a login; the finally
                // block logs it out again.
                session = SessionManager.Instance.CreateUnManagedSession(Manager, CancelLock);

                XenOperation.Info.Log(String.Format("Success to connect Manager.({0})", DaoUtility.GetHostName(Manager)));

                result = new InvestigateResult(true, Converter.MANAGER_PRODUCT_NAME);

            }
            catch (Exception e)
            {
                XenOperation.Error.Log(e.Message);
                // Any failure to connect, whatever its type, is reported as an unavailable manager
                // with the pool-master connection message.
                result = new InvestigateResult(false, Converter.MANAGER_PRODUCT_NAME);
                //メッセージ：XenServer(ホスト名){0}への接続に失敗しました。接続情報を確認してください。
                result.ErrorMessage = String.Format(Resources.POOLMASTER_CONNECTFAILED, DaoUtility.GetHostName(Manager));
            }
            finally
            {
                // The session is still null when its creation threw, so there is nothing to log
                // out.
                if (session != null)
                {
                    session.logout(CancelLock);
                }
                //Master情報をセッティング
                isMaster = DaoUtility.IsMaster(Machine);

                result.Master = isMaster;

                XenOperation.Info.Log(String.Format("Result:[{0}] ProductName:[{1}] ErrorMessage:[{2}] Master[{3}]",
                    result.IsManagerAvailable.ToString(), result.Name, result.ErrorMessage, result.Master.ToString()));
            }
        }

        /// <summary>
        /// check host
        /// </summary>
        protected override void InvestigateOsStatus()
        {
            XenOperation.Trace.Log("start.");

            // Clears any message left by an earlier stage, so that only this stage's outcome is
            // reported.
            result.ErrorMessage = null;

            // セッションが生成されていない場合、生成。
            GetSession();

            // ファクトリが生成されていない場合、生成。
            GetFactory();

            //削除されているかチェック
            XenAPI.XenRef<XenAPI.Host> hostReference = Factory.Host.GetReference(Machine);
            // A null reference means the host is no longer in the managed pool. The
            // OperationException aborts this stage instead of writing a status.
            if (hostReference == null)
            {
                //Message:指定の機器{0}は管理対象のプール内に存在しません。
                String msg = String.Format(Resources.MACHINE_NOTEXIST_INPOOL, Machine.Name);
                throw new OperationException(msg);
            }

            // A live master is treated as reachable straight away, while a live slave needs its
            // own local login to prove it.
            if (GetHostLiveState(hostReference))
            {
                if (isMaster)
                {
                    result.OSStatusResult = ConnectionStatus.AVAILABLE;
                }
                else
                {
                    TryConnectSlaveServer();
                }
            }
            else
            {
                // A host that is not live is marked unavailable without any connection attempt.
                result.OSStatusResult = ConnectionStatus.UNAVAILABLE;
                result.ErrorMessage = String.Format(Resources.XENSERVER_CONNECTFAILED, Machine.Name);
            }

            XenOperation.Info.Log(String.Format("Result:[{0}] ErrorMessage:[{1}]", result.OSStatusResult.ToString(),
                result.ErrorMessage));

            XenOperation.Trace.Log("end.");

        }

        /// <summary>
        /// スレーブへの接続を試行
        /// </summary>
        private void TryConnectSlaveServer()
        {
            XenSession session = null;
            // The credentials are saved because the call below can replace those on the shared
            // VmServerManager. The finally block puts them back and writes them with
            // CmdbUtility.UpdateManager, whether or not the login succeeded.
            string old_userId = VmServerManager.UserId;
            string old_password = VmServerManager.Password;
            try
            {
                //VmMoverManager用の認証情報を取得
                XenApiUtilities.GetAvailableVMServerManagerInfo(VmServerManager, Machine);

                // Only creating the local session matters; reaching this assignment means the
                // slave accepted the login.
                session = SessionManager.Instance.CreateUnManagedLocalSession(VmServerManager, CancelLock);

                result.OSStatusResult = ConnectionStatus.AVAILABLE;
            }
            catch (CertificationException ce)
            {
                XenOperation.Error.Log(ce.Message);
                result.OSStatusResult = ConnectionStatus.UNKNOWN;
                result.ErrorMessage = String.Format(Resources.XENSERVER_CERTIFICATIONFAILED, Machine.Name);
            }
            catch (Exception e)
            {
                XenOperation.Error.Log(e.Message);
                result.OSStatusResult = ConnectionStatus.UNAVAILABLE;
                result.ErrorMessage = String.Format(Resources.XENSERVER_CONNECTFAILED, Machine.Name);
            }
            finally
            {
                if (session != null)
                {
                    session.logout(CancelLock);
                }

                //操作対象機器に割り当てられているVmMoverManagerに対してログインが行われるので、認証情報を元に戻す
                VmServerManager.UserId = old_userId;
                VmServerManager.Password = old_password;
                CmdbUtility.UpdateManager(VmServerManager, false);
            }

            return;
        }
        /// <summary>
        /// check storage
        /// </summary>
        protected override void InvestigateStorage()
        {
            XenOperation.Trace.Log("start.");

            result.ErrorMessage = null;

            // セッションが生成されていない場合、生成。
            GetSession();

            // ファクトリが生成されていない場合、生成。
            GetFactory();

            // The storage stage repeats the pool-membership check using the host record, because
            // it needs that record to list the SRs.
            XenAPI.Host hostApi = Factory.Host.GetApi(Machine);

            if (hostApi == null)
            {
                //Message:指定の機器{0}は管理対象のプール内に存在しません。
                String msg = String.Format(Resources.MACHINE_NOTEXIST_INPOOL, Machine.Name);
                throw new OperationException(msg);
            }

            // When onlySharedStorageDiag is 1, only shared disk SRs are checked; any other value
            // checks every disk SR of the host.
            List<XenAPI.SR> storageApilist = onlySharedStorageDiag == 1 ? Factory.SR.GetApiListOnlyDiskForShared(hostApi) : Factory.SR.GetApiListOnlyDisk(hostApi);
            // With no SR to test the disk state cannot be judged, so it is UNKNOWN with a message
            // rather than an error.
            if (storageApilist.Count == 0)
            {
                result.DiskResult = DiskAccessStatus.UNKNOWN;
                result.ErrorMessage = String.Format(Resources.NOSTORAGE_UNKWNON, Machine.Name);
                XenOperation.Info.Log(String.Format("Result:[{0}] ErrorMessage:[{1}]", result.DiskResult.ToString(), result.ErrorMessage));
                XenOperation.Trace.Log("end.");
                return;
            }

            foreach (XenAPI.SR srApi in storageApilist)
            {
                // SRs without a uuid cannot be referenced for the test disk, and removable SRs are
                // excluded, so both are skipped without affecting the result.
                if (srApi == null || srApi.uuid == null)
                {
                    continue;
                }
                //自動検出ストレージチェックしない
                if (Factory.SR.IsRemovableStorage(srApi))
                {
                    continue;
                }
                XenOperation.Info.Log(String.Format("{0} Storage check.", (String.IsNullOrEmpty(srApi.name_label) ? "" : srApi.name_label)));
                // The first SR that fails the write test ends the stage, so later SRs are not
                // tested and the message names only that SR.
                if (!WriteAndDeleteDisk(Factory.SR.GetReference(srApi.uuid)))
                {
                    //ストレージ異常
                    if (isMaster)
                    {
                        result.DiskResult = DiskAccessStatus.WRITE_ERROR;
                        result.ErrorMessage = String.Format(Resources.XENSERVER_STORAGE_PATHFAILURE, Machine.Name, srApi.name_label);
                    }
                    else
                    {
                        //共有ストレージならば、以下の情報を表示
                        //Message:接続先のプール{0}は共有リソース{1}を使用できません。
                        if (Factory.SR.IsSharedStorage(srApi))
                        {
                            result.DiskResult = DiskAccessStatus.WARN_SHARED_RESOURCE_NOT_AVAILABLE;
                            result.ErrorMessage = String.Format(Resources.SLAVE_STORAGE_SHAREDRESOURCENOTAVAILABLE, DaoUtility.GetHostName(Manager), srApi.name_label);
                        }
                        //ローカルストレージならば、以下の情報を表示
                        else
                        {
                            result.DiskResult = DiskAccessStatus.WRITE_ERROR;
                            result.ErrorMessage = String.Format(Resources.XENSERVER_STORAGE_PATHFAILURE, Machine.Name, srApi.name_label);
                        }
                    }
                    XenOperation.Info.Log(String.Format("Result:[{0}] ErrorMessage:[{1}]", result.DiskResult.ToString(),
                                result.ErrorMessage));

                    XenOperation.Trace.Log("end.");
                    return;
                }
            }

            // Reached only when every tested SR passed. A slave still gets UNKNOWN with an
            // explanatory message instead of NORMAL.
            if (isMaster)
            {
                result.DiskResult = DiskAccessStatus.NORMAL;
            }
            else
            {
                result.DiskResult = DiskAccessStatus.UNKNOWN;//Slaveでは作る能力がないので参考値表示
                result.ErrorMessage = String.Format(Resources.SLAVE_STORAGE_UNKWNON, DaoUtility.GetHostName(Manager), Machine.Name);
            }

            XenOperation.Info.Log(String.Format("Result:[{0}] ErrorMessage:[{1}]", result.DiskResult.ToString(),
                                result.ErrorMessage));

            XenOperation.Trace.Log("end.");
        }

        /// <summary>
        /// チェック用のvdiを作り削除
        /// vdiの作成には負荷がかかるため、タスクでキャンセルしてアサートを防止。
        /// </summary>
        private Boolean WriteAndDeleteDisk(XenAPI.XenRef<XenAPI.SR> srReference)
        {
            XenAPI.XenRef<XenAPI.Task> taskReference = null;

            try
            {
                // The test disk is a system-type VDI. Its size is createDiskSizeDiag MiB, so a
                // value of 1 gives 1,048,576 bytes.
                XenAPI.VDI vdi = new XenAPI.VDI();
                vdi.name_label = "0";
                // The description records the current time and the thread id, so a leftover test
                // disk can be traced to the check that created it.
                vdi.name_description = String.Format("[{0}][{1}] Created by SystemProvisoning.", DateTime.Now, Thread.CurrentThread.ManagedThreadId);

                vdi.SR = srReference;
                vdi.type = XenAPI.vdi_type.system;
                vdi.virtual_size = createDiskSizeDiag * 1024 * 1024;

                // The create call is made under CancelLock, the same lock passed to session
                // creation and logout, so it never overlaps those calls on the session.
                lock (CancelLock)
                {
                    taskReference = XenAPI.VDI.async_create(Session, vdi);
                }

                //タスク処理を待機
                int sec = 0;

                XenAPI.Task task = XenApiWrapper.GetRecord<XenAPI.Task>(Session, taskReference);
                while (task.status == XenAPI.task_status_type.pending)
                {
                    double progress = XenAPI.Task.get_progress(Session, taskReference);
                    XenOperation.Trace.Log(String.Format("Progress={0}%", progress));

                    if (sec++ > createDiskWaitDiag)
                    {
                        XenOperation.Error.Log("task timeout.");
                        try
                        {
                            //タスクのキャンセル
                            CancelTask(taskReference);
                        }
                        catch (Exception e)
                        {
                            XenOperation.Error.Log(e.Message);
                        }
                        return false;
                    }

                    Thread.Sleep(1000);
                    task = XenApiWrapper.GetRecord<XenAPI.Task>(Session, taskReference);
                }

                // TaskがSuccessでもエラーがあるケースを検知
                if (task != null && task.status != XenAPI.task_status_type.success)
                {
                    if (task.error_info != null)
                    {
                        String errorInfo = String.Join(",", task.error_info);
                        XenOperation.Error.Log(errorInfo);
                        //ストレージにアクセスは可能だが、ストレージ上に作成されるdisk.vdiのデータに破断などの異常がある場合。
                        if (errorInfo.Contains("SR_BACKEND_FAILURE_44")) return true;
                    }
                    return false;
                }

                /* refからvdiを作れていなかった時の考慮 */
                XenAPI.XenRef<XenAPI.VDI> vdiReference = Factory.VDI.GetReference(taskReference);

                if ((vdiReference == null) || (!XenApiUtility.IsNotEmptyReference(vdiReference)))
                {
                    return false;
                }

                // Destroying the test disk is part of the test: if it throws, the catch blocks
                // return false.
                XenAPI.VDI.destroy(Session, vdiReference);

                return true;
            }
            catch (XenAPI.Failure f)
            {
                XenOperation.Error.Log(f.Message);
                return false;
            }
            catch (Exception ex)
            {
                XenOperation.Error.Log(ex.Message);
                return false;
            }
            finally
            {
                // The task record is destroyed on every path, including timeouts and failures.
                // Errors while doing so are swallowed so they cannot replace the result.
                try
                {
                    if (taskReference != null && XenApiUtility.IsNotEmptyReference(taskReference))
                    {
                        XenAPI.Task.destroy(Session, taskReference);
                    }
                }
                catch { }
            }
        }
    }
}
