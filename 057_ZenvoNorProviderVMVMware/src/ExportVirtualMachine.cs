/*
 * Exports a virtual machine, or one of its snapshots, as OVF files or as a single OVA archive into
 * the directory given by Contents. WorkerImpl runs the steps in a fixed order: validate the
 * arguments, pick a working directory, download every disk through an HttpNfcLease, write the OVF
 * descriptor, tar the files if OVA was requested, then publish the resulting file names.
 * ContentsInternal is the shared working state: its BaseFullPath is where the files are written,
 * and its RelativeFilePathList holds the produced names until they are copied to Contents.
 * Subclasses only choose the VM (FindTargetVirtualMachine) and the archive name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 仮想マシンの可搬メディアを生成する操作です。
    /// </summary>
    /// <remarks>
    /// 内部で作成する一時ディレクトリの最低保証サイズは [ TempDirLowerBoundSize ] の値に従います。
    /// </remarks>
    public abstract class ExportVirtualMachine : EntityOperation
    {
        /// <summary>
        /// 一時的なコンテキスト情報
        /// </summary>
        private DirectoryContents ContentsInternal = null;

        /// <summary>
        /// 作成した一時作業ディレクトリパス
        /// </summary>
        private string tempWorkingDir = null;

        /// <summary>
        /// 一時ディレクトリの最低保証サイズ [MB]
        /// </summary>
        private int TempDirLowerBoundSize;

        /// <summary>
        /// 可搬メディアを生成する仮想マシンを検索します。
        /// </summary>
        /// <param name="conn">コネクションへの参照です。</param>
        /// <returns>可搬メディアを生成する仮想マシンを返却します。</returns> 
        protected abstract VirtualMachine FindTargetVirtualMachine(Connection conn);

        /// <summary>
        /// 仮想マシンファイルフォーマットを設定もしくは取得します。
        /// </summary>
        public VirtualMachineFormat Format { get; private set; }

        /// <summary>
        /// 仮想マシンファイルの生成先を取得します。
        /// </summary>
        public DirectoryContents Contents { get; private set; }

        /// <summary>
        /// アーカイブファイル名を取得します。
        /// </summary>
        protected abstract string ArchiveName { get; }

        /// <summary>
        /// バックアップ操作対象仮想化基盤を取得します。
        /// </summary>
        public Manager VMServerManager { get; private set; }

        /// <summary>
        /// バックアップ操作を行うスナップショットを取得します。
        /// </summary>
        public Snapshot Snapshot { get; private set; }

        /// <summary>
        /// エンティティオペレーションコンストラクタ
        /// </summary>
        /// <param name="manager">操作を行うエンティティを保持しているManagerへの参照</param>
        /// <param name="format">ovf形式で作成するか、ova形式で作成するか</param>
        /// <param name="contents">ovf,ovaファイルの作成先</param>
        /// <param name="vmServerManager">操作を行うエンティティを保持しているManagerへの参照</param>
        /// <param name="snapshot">操作を行うスナップショット</param>
        /// <param name="timeout">エンティティ操作のタイムアウト</param>
        public ExportVirtualMachine(Manager manager, VirtualMachineFormat format, DirectoryContents contents, Manager vmServerManager, Snapshot snapshot, int timeout)
            : base(manager, timeout)
        {
            this.Format = format;
            this.Contents = contents;
            this.VMServerManager = vmServerManager;
            this.Snapshot = snapshot;
            // Loaded once here so that ExportVirtualDisk can fall back to it when the server
            // manager has no password.
            this.DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, string.Empty);
            // The value is read from the registry in megabytes and defaults to 100. CheckFreeSpace
            // converts it to bytes on every progress callback.
            this.TempDirLowerBoundSize = RegistryUtility.TryGetDword("TempDirLowerBoundSize", 100);
        }

        /// <summary>
        /// ワーカスレッドで実行される実際の処理です。
        /// </summary>
        protected override void WorkerImpl()
        {
            // Checks run before anything is created, so a bad argument leaves no temporary
            // directory behind.
            this.ValidateArguments();
            this.CheckManagerConnectionStatus(this.VMServerManager);
            this.ProgressPercentage = 10;
            // CreateTempContext must run before CreateTempDirectory, which overwrites the
            // BaseFullPath that CreateTempContext sets.
            this.CreateTempContext();
            this.CreateTempDirectory();
            // The cap is raised to 80 before the export, so the interpolated download progress can
            // move from 10 up to 80.
            this.ProgressLimit = 80;
            this.ExportVM();
            this.ProgressPercentage = 80;
            // Archiving reads the files from the working directory, so it must run before that
            // directory is deleted.
            this.ArchiveTarArchive();
            this.DeleteTempWorkingDir();
            // Contents is only filled in after everything has succeeded. On failure it keeps the
            // list it had before.
            this.Contents.RelativeFilePathList = this.ContentsInternal.RelativeFilePathList;
            this.ProgressPercentage = 100;
        }

        /// <summary>
        /// クリーンアップ操作を行ないます。
        /// </summary>
        protected override void CleanUpOperation()
        {
            // The same deletion also runs on the error path. Because DeleteTempWorkingDir resets
            // the path to null, a second call does nothing.
            this.DeleteTempWorkingDir();
            base.CleanUpOperation();
        }

        /// <summary>
        /// エンティティオペレーションの引数を検査します。
        /// </summary>
        private void ValidateArguments()
        {
            if (this.Format == null)
                throw new ArgumentNullException("format");
            // Only OVA and OVF are accepted. Any other extension type fails here, before any
            // connection is used.
            if (!Equals(this.Format.Type, FileExtensionType.OVA) &&
                !Equals(this.Format.Type, FileExtensionType.OVF))
                throw new ArgumentException("format.Type");

            if (this.Contents == null)
                throw new ArgumentNullException("contents");
            if (string.IsNullOrWhiteSpace(this.Contents.BaseFullPath))
                throw new ArgumentNullException("contents.BaseFullPath");
            // The output directory must already exist. It is never created.
            if (!Directory.Exists(this.Contents.BaseFullPath))
                throw new DirectoryNotFoundException(this.Contents.BaseFullPath);
        }

        /// <summary>
        /// 一時的なコンテキスト情報を生成します。
        /// </summary>
        private void CreateTempContext()
        {
            // The working context starts out pointing at the final output directory. For OVF this
            // is where the files are written directly.
            this.ContentsInternal = new DirectoryContents();
            this.ContentsInternal.BaseFullPath = this.Contents.BaseFullPath;
        }

        /// <summary>
        /// テンポラリディレクトリを作成します。
        /// </summary>
        private void CreateTempDirectory()
        {
            // Only OVA needs a staging area, because its separate files are later packed into one
            // tar.
            if (this.Format.Type == FileExtensionType.OVA)
            {
                // Unless the TempWorkingDir environment value is set, the default is %TEMP%. The
                // value is expanded below, and a new GUID subfolder keeps concurrent exports
                // apart.
                string EnvTemp = DbUtil.GetEnvironmentValiable("TempWorkingDir", "%TEMP%");
                this.tempWorkingDir = Path.Combine(
                    System.Environment.ExpandEnvironmentVariables(EnvTemp),
                    Guid.NewGuid().ToString());
                Directory.CreateDirectory(this.tempWorkingDir);
                Logger.Out.Trace1("created {0}", this.tempWorkingDir);

                // From here on, every download and the descriptor go into the GUID folder instead
                // of the output directory.
                this.ContentsInternal.BaseFullPath = this.tempWorkingDir;
            }
        }

        /// <summary>
        /// 仮想マシンをエクスポートします。
        /// </summary>
        private void ExportVM()
        {
            Connection conn = this.GetConnection(this.Manager);
            VirtualMachine vm = this.FindTargetVirtualMachine(conn);
            VirtualMachineSnapshot vmSnap = null;

            // The VM is refreshed before a snapshot lookup or an export is started on it.
            vm.RefreshAll();

            VirtualMachineSnapshotObject vmSnapObj;
            // With no Snapshot, vmSnap stays null and the whole VM is exported. Otherwise, the
            // snapshot named by Snapshot is looked up on this VM.
            if (this.Snapshot.IsNotNull())
            {
                vmSnapObj = VirtualMachineSnapshotObject.FindByName(conn, vm, this.Snapshot.Name);
                vmSnap = vmSnapObj.Snapshot;
            }
            OvfManager ovfMgr = new OvfManager(conn, conn.ServiceContent.ovfManager);
            // Both branches return a lease, and the lease must reach the ready state before its
            // device URLs can be used.
            HttpNfcLease lease =
                vmSnap.IsNotNull()
                    ? vmSnap.ExportSnapshot()
                    : vm.ExportVm();

            try
            {
                lease.WaitForReady();
                List<string> fileNameList = new List<string>();

                // Progress is reported as 0 at the start and 100 at the end. In between,
                // UpdateProgress reports the per-disk values.
                lease.HttpNfcLeaseProgress(0);
                OvfFile[] vmdks = this.ExportVirtualDisk(lease);
                fileNameList.AddRange(vmdks.Select(o => o.path).ToArray());
                string ovf = ExportOvfDescription(ovfMgr, vmdks, vm, vmSnap);
                // The descriptor name is put at the front, so the list reads [name.ovf, disk1,
                // disk2...]. The OVA tar then holds the descriptor as its first entry, as the OVA
                // layout requires.
                fileNameList.Insert(0, ovf);
                lease.HttpNfcLeaseProgress(100);

                lease.HttpNfcLeaseComplete();
                // The list is only stored after HttpNfcLeaseComplete succeeds.
                this.ContentsInternal.RelativeFilePathList = fileNameList.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Out.Exception(ex);
                // If the server has already reported an NfcError on the lease, no abort is sent.
                // Otherwise the lease is aborted with the exception message. The exception is
                // always rethrown.
                if (lease.NfcError.IsNull())
                {
                    LocalizedMethodFault fault = new LocalizedMethodFault();
                    fault.fault = new VimFault();
                    fault.localizedMessage = ex.Message;
                    lease.HttpNfcLeaseAbort(fault);
                }
                throw;
            }
        }

        /// <summary>
        /// 仮想マシンの仮想ディスクファイルをエクスポートします。
        /// </summary>
        /// <param name="lease">操作から取得したHttpNfcLease</param>
        /// <returns>仮想ディスクのファイル情報</returns>
        private OvfFile[] ExportVirtualDisk(HttpNfcLease lease)
        {
            lease.RefreshAll();
            int totalProgress = 0;
            HttpFileAccess http = new HttpFileAccess();
            List<OvfFile> vmdks = new List<OvfFile>();
            foreach (HttpNfcLeaseDeviceUrl deviceUrl in lease.NfcInfo.deviceUrl)
            {
                // The local file takes the last segment of the device URL as its name. That same
                // name is later written into the descriptor as the disk's path.
                String deviceFileName = deviceUrl.url.Split('/').Last();
                string localFile = Path.Combine(ContentsInternal.BaseFullPath, deviceFileName);
                // The "*" in the device URL is replaced with the manager's host name. The expected
                // size passed on is totalDiskCapacityInKB converted to bytes, and TimeLeft is
                // divided by 1000 before it is passed.
                long fileSize = http.Download(
                    deviceUrl.url.Replace("*", this.VMServerManager.HostName),
                    this.VMServerManager.UserId ?? DEFAULT_USER,
                    Encoding.Decode(this.VMServerManager.Password ?? DEFAULT_PASSWD),
                    localFile,
                    lease.NfcInfo.totalDiskCapacityInKB * 1024,
                    this.TimeLeft / 1000,
                    p =>
                    {
                        // The lambda captures totalProgress itself, not a copy, so each callback
                        // sees the share of the disks already finished.
                        UpdateProgress(totalProgress, lease, p);
                    });
                // Each finished disk adds an equal integer share. With 3 disks the share is 100 /
                // 3 = 33, so the totals after the disks are 33, 66 and 99.
                totalProgress += 100 / lease.NfcInfo.deviceUrl.Length;

                OvfFile vmdk = new OvfFile();
                vmdk.deviceId = deviceUrl.key;
                vmdk.path = deviceFileName;
                vmdk.size = fileSize;
                vmdks.Add(vmdk);
            }
            return vmdks.ToArray();
        }

        /// <summary>
        /// 仮想ディスクファイルのエクスポート状態をセットアップします。
        /// </summary>
        /// <param name="totalProgress">仮想ディスクファイルのエクスポート状態</param>
        /// <param name="lease">操作から取得したHttpNfcLease</param>
        /// <param name="progress">ダウンロード中のファイルの進捗率</param>
        private void UpdateProgress(int totalProgress, HttpNfcLease lease, int progress)
        {
            try
            {
                // Running out of time or disk space mid-download is turned into an
                // OperationException. This is the only exception type the catch below lets escape,
                // so it is the way to stop the download.
                if (this.TimeLeft <= 0)
                    throw new OperationException("Canceled");
                if (this.CheckFreeSpace() == false)
                    throw new OperationException("Does not have enough free space");

                lease.RefreshAll();
                if (lease.NfcError.IsNotNull())
                    throw new OperationException(lease.NfcError.localizedMessage);

                // Example: with 3 disks, the second disk at 60% gives 33 + 60 / 3 = 53.
                int currentProgress = totalProgress + progress / lease.NfcInfo.deviceUrl.Length;
                lease.HttpNfcLeaseProgress(currentProgress);
                this.InterpolateProgress(currentProgress);
            }
            catch (OperationException) // 再送出しなければいけない
            {
                // OperationException is the deliberate cancel signal and must reach the download.
                // Other exceptions, such as a failed lease refresh, are only traced, and the
                // download continues.
                throw;
            }
            catch (Exception ex)
            {
                Logger.Out.Trace1(ex.Message);
            }
        }

        /// <summary>
        /// ディスクリプタでサマリ作成後にovfファイルを作成します。
        /// </summary>
        /// <param name="ovf">Ovf情報</param>
        /// <param name="vmdks">Vmdk情報</param>
        /// <param name="entity">仮想マシン</param>
        /// <param name="snapshot">仮想マシンのスナップショット</param>
        /// <returns>Ovf作成先情報</returns>
        private string ExportOvfDescription(OvfManager ovf, OvfFile[] vmdks, ManagedEntity entity, VirtualMachineSnapshot snapshot)
        {
            string[] missingKeys = null;
            string[] warnings = null;
            string ovfDescriptor = ovf.CreateDescriptor(entity, vmdks, snapshot, out missingKeys, out warnings);
            // The first missing key logs an error and aborts the export. Warnings are only traced.
            foreach(string missingKey in missingKeys)
            {
                Logger.Out.Error(missingKey);
                throw new OperationException(missingKey);
            }
            foreach(string warningLog in warnings)
            {
                Logger.Out.Trace5(warningLog);
            }

            // The descriptor is named after the VM entity, not after ArchiveName. Writing it with
            // FileMode.Create replaces any earlier file of that name.
            string ovfFileName = String.Format("{0}.ovf", entity.Name);
            string ovfFileFullPath = Path.Combine(ContentsInternal.BaseFullPath, ovfFileName);
            using (StreamWriter ovfWriter = new StreamWriter(new FileStream(ovfFileFullPath, FileMode.Create, FileAccess.Write)))
            {
                ovfWriter.Write(ovfDescriptor);
            }

            // Only the bare file name is returned, so the list stays relative to BaseFullPath.
            return ovfFileName;
        }

        /// <summary>
        /// 一時ディレクトリを削除します。
        /// </summary>
        private void DeleteTempWorkingDir()
        {
            // The method can be called safely when no directory was made, as with OVF or when the
            // export fails before staging, and when a second call comes after the first has
            // cleared the path.
            if (Directory.Exists(this.tempWorkingDir))
            {
                Directory.Delete(this.tempWorkingDir, true);
                Logger.Out.Trace1("deleted {0}", this.tempWorkingDir);
                this.tempWorkingDir = null;
            }
        }

        /// <summary>
        /// ova形式のアーカイブファイルを作成します。
        /// </summary>
        private void ArchiveTarArchive()
        {
            if (this.Format.Type == FileExtensionType.OVA)
            {
                string outputFile = string.Format("{0}.ova", this.ArchiveName);
                TarArchiveUtility.Archive(
                    this.ContentsInternal.RelativeFilePathList.Select(f => Path.Combine(this.ContentsInternal.BaseFullPath, f)).ToArray(),
                    Path.Combine(this.Contents.BaseFullPath, outputFile));
                // After archiving, the only output is the .ova file in the real output directory.
                // The staged files are removed later together with the temp directory.
                this.ContentsInternal.RelativeFilePathList = new[] { outputFile };
            }
        }

        /// <summary>
        /// 作業ディレクトリに十分に空き容量があるかを検査します。
        /// </summary>
        /// <returns>空き容量が十分にある場合、もしくは取得できない場合は true</returns>
        private bool CheckFreeSpace()
        {
            // The cast to long comes before the multiplication, so large sizes do not overflow
            // int. With the default of 100, the limit is 104,857,600 bytes.
            long minFreeSpace = (long)this.TempDirLowerBoundSize * 1024 * 1024;
            long totalFreeBytes = 0;
            long currentFreeBytes = Utility.GetAvailableFreeSpace(this.ContentsInternal.BaseFullPath, out totalFreeBytes);
            // A negative free-space value counts as unknown and lets the download go on. Otherwise
            // the free space must be strictly greater than the limit.
            return currentFreeBytes < 0 || minFreeSpace < currentFreeBytes;
        }

    }
}
