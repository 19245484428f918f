/*
 * Checks the health of a VM server and records the outcome as hardware part states. WorkerImpl
 * always checks the manager first, and that check creates the InvestigateResult the later steps
 * write into. The OS check runs when either the OS or the disk flag is requested, and the disk
 * check runs only when the OS check left the server connected, because it needs the scope that
 * check opens. The disk check creates and removes a test directory on each volume and, for
 * non-SCVMM managers, on each cluster shared volume not in maintenance. The OS and disk states are
 * then stored, written only when new or changed.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using HardwarePartsStatus = ZenvoNor.DataAccess.HardwarePartsStatus;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// VMサーバの死活監視を行うビジネスロジッククラス
    /// </summary>
    public class InvestigateVMServer : HyperVMachineOperation, IInvestigateMachine
    {
        /// <summary>
        /// GetTimeout reads this registry key, or falls back to 360; the constructor multiplies the
        /// value by 1000.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "InvestigateVMServerTimeout";
        private static readonly int defaultTimeout = 360;

        protected Model.Machine VMServerMachine;
        /// <summary>
        /// CheckManagerDiag creates this object, and the OS and disk checks then fill it in,
        /// relying on it already existing.
        /// </summary>
        protected InvestigateResult result;
        protected Model.Manager VMServerManager;
        protected InvestigateTargetType targetType;
        /// <summary>
        /// Only CheckOsDiag sets this, and only on a successful connection; CheckDiskDiag relies on
        /// it.
        /// </summary>
        private HyperVScope targetScope;

        //エラーメッセージの改善で仕方なくプロパティ化
        public InvestigateResult Result => result;

        /// <summary>
        /// Always true, so CheckManagerDiag runs on every investigation and creates result before
        /// the other checks touch it.
        /// </summary>
        protected bool CheckManager => true;

        /// <summary>
        /// targetType is a flag set; this is true whenever the VMSOS bit is present, regardless of
        /// other bits.
        /// </summary>
        protected bool CheckOS
        {
            get
            {
                return (targetType & InvestigateTargetType.VMSOS) == InvestigateTargetType.VMSOS;
            }
        }

        protected bool CheckDisk
        {
            get
            {
                return (targetType & InvestigateTargetType.VMSDisk) == InvestigateTargetType.VMSDisk;
            }
        }

        public InvestigateVMServer(Model.Manager manager, Model.Machine VMServerMachine, InvestigateTargetType targetType)
            : base(manager, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
            // The host's own manager is looked up from the database here, and its stored
            // connection status decides in CheckOsDiag whether a connection is attempted.
            VMServerManager = DaoUtility.GetHostManagerByHost(VMServerMachine);
            this.VMServerMachine = VMServerMachine;
            this.targetType = targetType;
        }

        protected virtual void CheckManagerDiag()
        {
            // For SCVMM the manager is reported available without any connection attempt.
            if (Manager.Type == ManagerType.SCVMM)
            {
                result = new InvestigateResult(true, Manager.ProductName);
                return;
            }
            //チェック方式変更
            try
            {
                // Reaching the cluster counts as the manager being available. Any failure marks it
                // unavailable, with an access-denied message for certificate errors and a cluster
                // connection message otherwise.
                GetCluster(Manager);
                result = new InvestigateResult(true, Manager.ProductName);
            }
            catch (CertificationException)
            {
                Debug.Log("Failed to connect with Cluster({0}) by CertificationException.", Manager.HostName);
                result = new InvestigateResult(false, Manager.ProductName);
                result.ErrorMessage = string.Format(Resources.MSG_ACCESS_DENIED, Manager.HostName);
            }
            catch (ConnectionException)
            {
                Debug.Log("Failed to connect with Cluster({0}) by ConnectionException.", Manager.HostName);
                result = new InvestigateResult(false, Manager.ProductName);
                result.ErrorMessage = string.Format(Resources.MSG_CONNECTION_ERROR_CLUSTER, Manager.HostName);
            }
            catch (Exception e)
            {
                Debug.Log("Failed to connect with Cluster({0}) by Exception({1}).", Manager.HostName, e);
                result = new InvestigateResult(false, Manager.ProductName);
                result.ErrorMessage = string.Format(Resources.MSG_CONNECTION_ERROR_CLUSTER, Manager.HostName);
            }
        }

        protected virtual void CheckOsDiag()
        {
            // A server already recorded as disconnected is not contacted: the result reports
            // Disconnected and targetScope stays unset, so WorkerImpl skips the disk check.
            if (VMServerManager.ConnectionStatus.Equals(ConnectionStatus.Disconnected))
            {
                Debug.Log("The connection status of VMS({0}) is disconnected", VMServerManager.HostName);

                result.OSStatusResult = ConnectionStatus.Disconnected;
                result.ErrorMessage = string.Format(Resources.MSG_VMS_DISCONNECTED, VMServerManager.HostName);
            }
            else
            {
                try
                {
                    // Opening the scope is the OS check itself; success marks the OS connected and
                    // also provides targetScope for CheckDiskDiag.
                    targetScope = GetScope(VMServerManager);

                    result.OSStatusResult = ConnectionStatus.Connected;
                }
                catch (CertificationException)
                {
                    Debug.Log("Failed to connect with VM Server Manager({0}) by CertificationException.", VMServerManager.HostName);
                    // Certificate failures get their own status, CertificationError; connection
                    // errors and any other exception map to Error.
                    result.OSStatusResult = ConnectionStatus.CertificationError;
                    result.ErrorMessage = string.Format(Resources.MSG_ACCESS_DENIED, VMServerManager.HostName);
                }
                catch (ConnectionException)
                {
                    Debug.Log("Failed to connect with VM Server Manager({0}) by ConnectionException.", VMServerManager.HostName);
                    result.OSStatusResult = ConnectionStatus.Error;
                    result.ErrorMessage = string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, VMServerManager.HostName);
                }
                catch (Exception e)
                {
                    Debug.Log("Failed to connect with VM Server Manager({0}) by Exception({1}).", VMServerManager.HostName, e);
                    result.OSStatusResult = ConnectionStatus.Error;
                    result.ErrorMessage = string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, VMServerManager.HostName);
                }
            }
        }

        /// <summary>
        /// Reports Unknown when no volumes can be read, ConnectOnly at the first volume that fails
        /// the write test, Error for a failed or inaccessible cluster shared volume, and Success
        /// only if every step passes. Each failing step returns at once, so ErrorMessage names the
        /// first failure only.
        /// </summary>
        protected virtual void CheckDiskDiag()
        {
            //新しい情報に更新する
            targetScope.UpdateVolumeList();

            //ボリューム情報が取得できなかった 
            if (targetScope.VolumeList == null || targetScope.VolumeList.Count == 0)
            {
                result.DiskResult = DiskAccessStatus.Unknown;

                result.ErrorMessage = string.Format(Resources.MSG_DISK_CHECK_ERROR, VMServerManager.HostName);

                return;
            }

            //MSクラスタの場合はそれぞれのボリュームディレクトリをチェックする 
            foreach (VolumeInfo info in targetScope.VolumeList)
            {
                // The test directory name is appended directly to the volume name, so a volume
                // named "C:\" gives "C:\DiskAccessTest".
                string fullpath = info.Name + "DiskAccessTest";

                if (!IsVolumeAvailable(targetScope, fullpath, info.Name))
                {
                    return;
                }
            }


            //ここに来たということはローカルディスクもしくはCSVへの接続はできた 
            if (Manager.Type != ManagerType.SCVMM)
            {
                //CSVの場合は Offline じゃないかどうかを判定する 
                string failedResourceName = targetScope.Cluster.GetFailedCSVResourceName();
                // A non-null name identifies a failed CSV resource; the disk is reported as Error,
                // with that name appended to the host name in the message.
                if (failedResourceName != null)
                {
                    result.DiskResult = DiskAccessStatus.Error;
                    result.ErrorMessage = string.Format(Resources.MSG_DISK_CHECK_ERROR, VMServerManager.HostName + ":" + failedResourceName);
                    return;
                }


                //CSVの状態毎にチェックする。Maintenance中のCSVはスキップする
                List<VolumeInfo> csvInfos = targetScope.Cluster.GetCSVInfoList();
                // A null or empty CSV list skips this loop and leads to Success below.
                if (csvInfos != null && csvInfos.Count > 0)
                {
                    foreach (VolumeInfo info in csvInfos)
                    {
                        // NoAccess fails at once, Maintenance is skipped, and every other state
                        // gets the same create-and-remove test as local volumes.
                        if (info.FaultState == CSVStatus.NoAccess)
                        {
                            result.DiskResult = DiskAccessStatus.Error;
                            result.ErrorMessage = string.Format(Resources.MSG_DISK_CHECK_ERROR, VMServerManager.HostName + ":" + info.Name);
                            return;
                        }
                        else if (info.FaultState == CSVStatus.Maintenance)
                        {
                            Debug.Log("Skipped CSV in maintenance mode({0}).", info.Name);
                            continue;
                        }
                        else
                        {
                            // Unlike local volumes, a backslash is inserted here, so
                            // "C:\ClusterStorage\Volume1" gives
                            // "C:\ClusterStorage\Volume1\DiskAccessTest".
                            string fullpath = info.Name + "\\DiskAccessTest";
                            if (!IsVolumeAvailable(targetScope, fullpath, info.Name))
                            {
                                return;
                            }
                        }
                    }
                }

            }
            result.DiskResult = DiskAccessStatus.Success;
        }

        /// <summary>
        /// Returns true only when a test directory can be created, confirmed and removed. A
        /// leftover directory from an earlier run is removed and confirmed gone first, and if that
        /// removal fails, the create step is skipped. Any failure, including an exception, sets
        /// DiskResult to ConnectOnly and writes an error naming diskPath.
        /// </summary>
        private bool IsVolumeAvailable(HyperVScope targetScope, string fullpath, string diskPath)
        {
            // This local flag shadows the result field, which is why the field is reached through
            // this.result below.
            bool result = true;
            try
            {
                if (targetScope.IsExistDirectory(fullpath))
                {
                    if (!targetScope.RemoveDirectoryByCondition(fullpath, true))
                    {
                        result = false;
                    }
                    else
                    {
                        ConfirmDirectoryNotExist(targetScope, fullpath);
                    }
                }
                if (result)
                {
                    if (targetScope.CreateDirectory(fullpath))
                    {
                        ConfirmDirectoryExist(targetScope, fullpath);
                        Trace.Log("Test directory({0}) was created.", fullpath);
                        // Only a successful final removal returns true; a create or remove that
                        // returns false falls through to the failure handling below.
                        if (targetScope.RemoveDirectoryByCondition(fullpath, true))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("Disk Check Error: {0}", e.Message);
            }

            this.result.DiskResult = DiskAccessStatus.ConnectOnly;

            result = false;
            this.result.ErrorMessage = string.Format(Resources.MSG_DISK_CHECK_ERROR, VMServerManager.HostName + ":" + diskPath);
            return result;
        }


        /// <summary>
        /// オペレーション処理
        /// </summary>
        protected override void WorkerImpl()
        {
            Trace.Log("called");

            // Stays true unless the OS check ran and did not connect. Because a disk request
            // always triggers the OS check, the disk check only runs on a connected server.
            bool checkingOS = true;

            if (CheckManager)
            {
                CheckManagerDiag();
            }

            // A disk check request forces the OS check too, because the disk check needs
            // targetScope from it.
            if (CheckOS || CheckDisk)
            {
                //OS 状態確認
                CheckOsDiag();
                // The OS state is stored right after the OS check, before any disk check.
                UpdateHardwarePartsStatus(HardwarePartsStatusName.VMSOS, Converter.ToHardwarePartsState(result.OSStatusResult));
                if (result.OSStatusResult != ConnectionStatus.Connected)
                {
                    checkingOS = false;
                }
            }

            //Disk 状態確認
            if (checkingOS && CheckDisk)
            {
                CheckDiskDiag();
            }
            // The disk state is stored even when the disk check did not run, using whatever
            // DiskResult the result holds.
            UpdateHardwarePartsStatus(HardwarePartsStatusName.VMSDisk, Converter.ToHardwarePartsState(result.DiskResult));
            Trace.Log("Manager : " + result.IsManagerAvailable);
            Trace.Log("OS      : " + result.OSStatusResult);
            Trace.Log("Disk    : " + result.DiskResult);
            Trace.Log("Messege : " + result.ErrorMessage);
        }

        #region HardwarePartsStatus Operation(Extension)

        private void UpdateHardwarePartsStatus(HardwarePartsStatusName name, HardwarePartsState status)
        {
            // A Null name means there is nothing to store.
            if (name == HardwarePartsStatusName.Null)
            {
                return;
            }
            HardwarePartsStatus instacneStatus = HardwarePartsStatusSetting.ReadHardwarePartsStatus(VMServerMachine.Identifier, name);
            // When no record exists yet, a Null or CompletelyUnknown state creates nothing, so a
            // first record always holds some other state.
            if (instacneStatus == null)
            {
                //初回作成を行う 
                //音鳴らさない・Mail送らない 
                if (status == HardwarePartsState.Null || status == HardwarePartsState.CompletelyUnknown)
                {
                    return;
                }
                TraceAll.Log(name + " create to " + status);
                HardwarePartsStatusSetting.UpdateHardwarePartsStatus(VMServerMachine.Identifier, name, status);
                return;
            }
            // An equal stored state is left untouched, so the store is written only on creation or
            // change.
            if (instacneStatus.PartsState == status)
            {
                //変更なしの場合
                return;
            }
            //変更ありの場合 
            TraceAll.Log(name + " update to " + status);
            HardwarePartsStatusSetting.UpdateHardwarePartsStatus(VMServerMachine.Identifier, name, status);
        }

        #endregion

    }
}
