/*
 * Collects the ISO image files that can be offered for deployment by walking from VM server
 * machines to their ISO datastores and then to the files on those datastores. InvokeImpl opens one
 * transaction, stores three DAOs in fields, and then runs the Set* steps in a fixed order. Each
 * step fills one of the three lists that the next step reads: machines first, then datastores,
 * then files. The machine list comes either from the explicit vmsMachineId or from the host, VM
 * model and resource pool filters, never from both. When no machine is found, every datastore file
 * is scanned instead, and the VM agent ISO can be appended last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// EnumerateISODatastoreFile オペレーションを表します。
    /// </summary>
    /// <remarks>
    /// 配備に使用可能なISOデータストアファイルを列挙する処理を提供します。
    /// </remarks>
    internal class EnumerateISODatastoreFile :
        OperationContract<IEnumerable<DatastoreFile>>
    {
        /// <summary>
        /// 操作の実行に必要な権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.OpAdmin; } }

        /// <summary>
        /// ハイパーバイザホスト識別子
        /// </summary>
        Guid hostId = Guid.Empty;

        /// <summary>
        /// VM 設計書識別子
        /// </summary>
        Guid vmModelId = Guid.Empty;

        /// <summary>
        /// リソースプール識別子
        /// </summary>
        Guid resourcePoolId = Guid.Empty;

        /// <summary>
        /// VMサーバマシン識別子
        /// </summary>
        Guid vmsMachineId = Guid.Empty;

        /// <summary>
        /// VM Agentによってマウントされているか
        /// </summary>
        bool withVmAgent = false;

        /// <summary>
        /// VMサーバマシン一覧
        /// </summary>
        List<Machine> vmServerMachineList;

        /// <summary>
        /// ISOデータストア一覧
        /// </summary>
        List<DiskPartition> datastoreList;

        /// <summary>
        /// ISOデータストアファイル一覧
        /// </summary>
        List<DatastoreFile> datastoreFileList;

        /// <summary>
        /// マシンDao
        /// </summary>
        Dao.Machine machineDao;

        /// <summary>
        /// ディスクパーティションDao
        /// </summary>
        Dao.DiskPartition diskDao;

        /// <summary>
        /// データストアファイルDao
        /// </summary>
        Dao.DatastoreFile fileDao;

        /// <summary>
        /// EnumerateISODatastoreFile オペレーションの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="hostId">
        /// VMサーバーを絞り込むためのハイパーバイザホスト識別子。
        /// 設定する場合はVMサーバーを絞り込まず、リソースプール配下の全てを対象として返却する。
        /// </param>
        /// <param name="vmModelId">
        /// VMサーバーを絞り込むためのVM設計書識別子。
        /// 設定する場合はVMサーバーを絞り込まず、リソースプール配下の全てを対象として返却する。
        /// </param>
        /// <param name="resourcePoolId">
        /// VMサーバーを絞り込むためリソースプール識別子。
        /// </param>
        /// <param name="vmsMachineId">
        /// VM サーバマシン識別子
        /// </param>
        /// <param name="withVmAgent">
        /// VM用ISOデータストアの情報を取得するかどうか
        /// </param>
        public EnumerateISODatastoreFile(Guid hostId, Guid vmModelId, 
            Guid resourcePoolId, Guid vmsMachineId, bool withVmAgent)
        {
            // Guid.Empty in any identifier means that filter was not given; the Set* steps test
            // for it instead of for null.
            this.hostId = hostId;
            this.vmModelId = vmModelId;
            this.resourcePoolId = resourcePoolId;
            this.vmsMachineId = vmsMachineId;
            this.withVmAgent = withVmAgent;

            // The lists start empty so that each step can append to them, and the shared list
            // reference is returned as the result.
            this.vmServerMachineList = new List<Machine>();
            this.datastoreList = new List<DiskPartition>();
            this.datastoreFileList = new List<DatastoreFile>();

            // The DAOs stay null until InvokeImpl binds them to its transaction, so no Set* method
            // may run before that point.
            this.machineDao = null;
            this.diskDao = null;
            this.fileDao = null;
        }

        /// <summary>
        /// 使用可能なデータストアファイルを列挙します。
        /// </summary>
        /// <returns>
        /// 配備に使用可能なデータストアファイル
        /// </returns>
        protected override IEnumerable<DatastoreFile> InvokeImpl()
        {
            // The filter values are logged before any lookup, so a failed lookup can be traced
            // back to the input.
            Logger.DebugLogging(DLevel.INFORMATION, string.Concat("host setting  : ", hostId));
            Logger.DebugLogging(DLevel.INFORMATION, string.Concat("vm model      : ", vmModelId));
            Logger.DebugLogging(DLevel.INFORMATION, string.Concat("resource pool : ", resourcePoolId));
            Logger.DebugLogging(DLevel.INFORMATION, string.Concat("vms machine   : ", vmsMachineId));
            using (var session = Cmdb.Default.GetTransaction())
            {
                // These DAOs belong to this session and are only usable inside the using block;
                // every Set* call below reads them through the fields.
                this.machineDao = session.GetDao<Dao.Machine>();
                this.diskDao = session.GetDao<Dao.DiskPartition>();
                this.fileDao = session.GetDao<Dao.DatastoreFile>();

                // 物理サーバ
                this.SetVMServerMachineById();

                // 物理サーバ
                this.SetVMServerMachineByGroupInfo(session);

                // ISOデータストア
                this.SetDatastoreByVMServerMachineList();

                // ISOデータストア ファイル
                this.SetDatastoreFileByDatastoreList();

                // ISOデータストア ファイル（IDを明示的に指定されていない場合）
                this.SetDatastoreFileAll();

                // VMエージェント用のISOファイル
                if (withVmAgent)
                {
                    // The agent ISO is added after all datastore files, so it is always the last
                    // entry when present.
                    this.SetVmAgentIsoFile();
                }
            }
            // The list holds only IsoImage files, plus the agent ISO when requested; it can be
            // empty if no datastore or file qualifies.
            return datastoreFileList;
        }

        /// <summary>
        /// 指定されたIDのVMサーバーマシンの情報を取得してVM用ISOファイルを列挙します
        /// </summary>
        private void SetVMServerMachineById()
        {
            // 指定されていない場合は何もしない
            if (this.vmsMachineId == Guid.Empty)
            {
                // An empty id leaves the work to SetVMServerMachineByGroupInfo, which checks the
                // same condition the other way round.
                return;
            }
            // VMサーバを取得
            var vmServerMachine = this.machineDao.Read(this.vmsMachineId);
            // An id that matches no machine aborts the whole operation with an ArgumentException
            // naming vmsMachineId, instead of falling back to the group filters.
            if (vmServerMachine == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "vmsMachineId"));
                
            }
            this.vmServerMachineList.Add(vmServerMachine);
        }

        /// <summary>
        /// ハイパーバイザ、VM設計書、リソースプールで指定されたVMサーバーマシンの情報を取得して
        /// VM用ISOファイルを列挙します
        /// </summary>
        /// <param name="session">セッション</param>
        private void SetVMServerMachineByGroupInfo(Transaction session)
        {
            // This mirrors the check in SetVMServerMachineById, so exactly one of the two methods
            // adds machines.
            if (this.vmsMachineId != Guid.Empty)
            {
                // vmsMachineIdも指定された場合は無視。既に実施されているため。
                return;
            }
            // The helper may return no machines; the empty list then makes SetDatastoreFileAll
            // scan every file.
            vmServerMachineList.AddRange(MachineUtility.EnumerateVMServerByGroupInfo(session, 
                this.hostId, this.vmModelId, this.resourcePoolId));
        }

        /// <summary>
        /// VMサーバーマシンの情報を取得してVM用ISOファイルを列挙します
        /// </summary>
        private void SetDatastoreByVMServerMachineList()
        {
            // Each machine is processed in list order, and datastores shared between machines are
            // removed by SetDatastoreByDatastore.
            this.vmServerMachineList.ForEach(this.SetDatastoreByVMServerMachine);
        }

        /// <summary>
        /// VMサーバーマシンの情報を取得してVM用ISOファイルを列挙します
        /// </summary>
        /// <param name="vmServerMachine">VMサーバーマシン</param>
        private void SetDatastoreByVMServerMachine(Machine vmServerMachine)
        {
            // All partitions of the machine are read, and only those flagged as ISO stores go on.
            var diskPartitionList = this.diskDao.Enumerate(vmServerMachine);
            foreach (var diskPartition in diskPartitionList)
            {
                // This is a bit test, so a partition whose Type combines VmIso with other flags
                // still passes; a Type without the VmIso bit is skipped.
                if ((diskPartition.Type & DiskType.VmIso) == DiskType.VmIso)
                {
                    // The check at this point covers only the partition type; readiness and
                    // duplicates are checked by the method called next.
                    this.SetDatastoreByDatastore(diskPartition);
                }
            }
        }

        /// <summary>
        /// VMサーバーマシンの情報を取得してVM用ISOファイルを列挙します
        /// </summary>
        /// <param name="datastore">ISOデータストア</param>
        private void SetDatastoreByDatastore(DiskPartition datastore)
        {
            // 未初期化は飛ばす
            if (!datastore.IsoAvailable)
            {
                // Datastores that are not yet ISO-ready are left out entirely, so their files are
                // never listed.
                return;
            }

            // すでに登録済みであればなにもしない
            if (this.IsAlreadyAdded(datastore))
            {
                // The same datastore reached through two servers is stored once, matched by
                // Identifier, so its files are not listed twice.
                return;
            }
            // The datastore list fills up before any file is read; SetDatastoreFileByDatastoreList
            // depends on it being complete.
            this.datastoreList.Add(datastore);
        }

        /// <summary>
        /// すでに登録されているかを判定
        /// </summary>
        /// <param name="datastore">判定するISOデータストア</param>
        private bool IsAlreadyAdded(DiskPartition datastore)
        {
            // すでに登録済みか判定し結果を返す
            return this.datastoreList.Exists(target => target.Identifier == datastore.Identifier);
        }

        /// <summary>
        /// ISOデータストアの情報を取得して
        /// VM用ISOファイルを列挙します
        /// </summary>
        private void SetDatastoreFileByDatastoreList()
        {
            // This runs over every collected datastore; an empty list adds no files and leaves the
            // fallback to SetDatastoreFileAll.
            this.datastoreList.ForEach(this.SetDatastoreFileByDatastore);
        }

        /// <summary>
        /// ISOデータストアの情報を取得して
        /// VM用ISOファイルを列挙します
        /// </summary>
        /// <param name="datastore">ISOデータストア</param>
        private void SetDatastoreFileByDatastore(DiskPartition datastore)
        {
            // This local variable hides the field of the same name; the results here come from
            // this one datastore only.
            var datastoreFileList = this.fileDao.Enumerate(datastore);
            foreach (var datastoreFile in datastoreFileList)
            {
                // Each file goes through the same type filter that SetDatastoreFileAll uses.
                this.SetDatastoreFileByFile(datastoreFile);
            }
        }

        /// <summary>
        /// ISOファイルリストを作成
        /// </summary>
        /// <param name="file">データストアファイル</param>
        private void SetDatastoreFileByFile(DatastoreFile file)
        {
            // ISOデータストアのみ取得対象
            if (file.Type != DatastoreFileType.IsoImage)
            {
                // Files of any other DatastoreFileType are dropped, in both the per-datastore path
                // and the scan of all files.
                return;
            }

            // ファイルを記憶
            this.datastoreFileList.Add(file);
        }

        /// <summary>
        /// ISOデータストア ファイル（IDを明示的に指定されていない場合）
        /// </summary>
        private void SetDatastoreFileAll()
        {
            // VMサーバを取得していたら何もしない
            if (this.vmServerMachineList.Count != 0)
            {
                // Any machine in the list, even one whose datastores gave no files, turns this
                // fallback off.
                return;
            }
            // Here the DAO is called without a datastore argument, so files are not limited to the
            // collected datastores.
            var datastoreFileList = this.fileDao.Enumerate();
            foreach (var datastoreFile in datastoreFileList)
            {
                this.SetDatastoreFileByFile(datastoreFile);
            }
        }

        /// <summary>
        /// VMエージェント用のISOファイルを列挙
        /// </summary>
        private void SetVmAgentIsoFile()
        {
            // The agent ISO is added without the IsoImage type check that the datastore files go
            // through.
            var isoFile = VmAgentForHypervisor.CreateVmAgentForHypervisorIso();
            datastoreFileList.Add(isoFile);
        }
    }
}
