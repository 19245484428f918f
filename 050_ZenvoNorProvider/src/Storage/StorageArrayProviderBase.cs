using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// ディスクアレイを管理マネージャ経由で扱うストレージプロバイダ（Clarix, SeldaTor, Symmetrix）の操作の
    /// 共通基底クラス: 管理マネージャの状態更新、アレイ種別の統一、マシンプロファイルからの HBA と
    /// ボリュームの組の作成（削除保留の一覧とメッセージ）、接続の確認。
    /// </summary>
    public abstract class StorageArrayProviderBase : OperationBase
    {
        private readonly List<Parts> hbaIsDeletePendingList = new List<Parts>();
        private readonly List<DiskVolume> diskVolumeIsDeletePendingList = new List<DiskVolume>();

        /// <summary>
        /// Runs an array's command-line program (found on the PATH) and waits for it at most
        /// <paramref name="timeoutMilliseconds"/>: false, with the program killed, when it gave no answer in
        /// time. A program that cannot be started throws as Process.Start does.
        /// </summary>
        protected static bool RunCommand(string command, string arguments, int timeoutMilliseconds, out int exitCode, out string output, out string error)
        {
            ProcessStartInfo info = new ProcessStartInfo(command, arguments);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                var errorText = process.StandardError.ReadToEndAsync();
                var outputText = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(timeoutMilliseconds))
                {
                    try { process.Kill(); } catch (InvalidOperationException) { }
                    exitCode = 0;
                    output = null;
                    error = null;
                    return false;
                }
                process.WaitForExit();
                exitCode = process.ExitCode;
                output = outputText.Result;
                error = errorText.Result;
                return true;
            }
        }

        protected StorageArrayProviderBase(Manager manager, bool cancelSupported)
            : base(manager, cancelSupported)
        {
        }

        /// <summary>
        /// ディスクボリュームと接続する LUN 番号の組（LUN 未指定は -1）
        /// </summary>
        public class diskVolumeInfo
        {
            public DiskVolume diskVolume;
            public int lun;
        }

        /// <summary>
        /// プロバイダのデバッグログに書きます。
        /// </summary>
        protected abstract void DebugLog(string methodName, DLevel level, string message);

        /// <summary>
        /// 操作名（実行時の型名）
        /// </summary>
        public string Name
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// CreateHbaInfo で削除保留のため外した HBA
        /// </summary>
        protected List<Parts> HBAIsDeletePendingList
        {
            get { return hbaIsDeletePendingList; }
        }

        /// <summary>
        /// CreateHbaInfo で削除保留のため外したディスクボリューム
        /// </summary>
        protected List<DiskVolume> DiskVolumeIsDeletePendingList
        {
            get { return diskVolumeIsDeletePendingList; }
        }

        /// <summary>
        /// 例外処理メソッド: 中断・タイムアウト・操作例外はそのまま、CMDB のアクセス例外は
        /// CmdbOperationException に変換し、それ以外はログを残してそのまま返します。
        /// </summary>
        public Exception ParseException(string methodname, Exception e)
        {
            if (e is NotSupportedException || e is TimeoutException || e is ThreadAbortException || e is OperationException)
            {
                return e;
            }
            DebugLog(methodname, DLevel.ERROR, e.ToString());
            if (e is DataAccessException)
            {
                return new CmdbOperationException(e.Message, e);
            }
            return e;
        }

        /// <summary>
        /// 管理マネージャの接続状態を CMDB に書きます（変わった時だけ、自分のトランザクションで）。
        /// </summary>
        public static void ManagerStateUpdate(Manager manager, ConnectionStatus status)
        {
            if (manager == null || manager.ConnectionStatus == status)
            {
                return;
            }
            manager.ConnectionStatus = status;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                transaction.GetDao<Dao.Manager>().Update(manager, false);
                transaction.Commit();
            }
        }

        /// <summary>
        /// 管理マネージャのディスクアレイのうち、種別が type と書かれていないものをその種別にします
        /// （AddStorage と RemoveStorage はプロバイダの種別のアレイだけを扱います）。
        /// </summary>
        protected static void ConvertedStorage(Manager manager, string type)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.DiskArray diskArrayDao = transaction.GetDao<Dao.DiskArray>();
                foreach (DiskArray diskArray in new List<DiskArray>(diskArrayDao.Enumerate(manager)))
                {
                    if (diskArray.Type != type)
                    {
                        diskArray.Type = type;
                        diskArrayDao.Update(diskArray);
                    }
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// アドレスから区切り（'-' と ':'）を除きます。null は空文字列。
        /// </summary>
        protected static string ToNoSeparator(string address)
        {
            return address == null ? string.Empty : address.Replace("-", string.Empty).Replace(":", string.Empty);
        }

        /// <summary>
        /// 同じディスクアレイ（ElementId）を一覧から返します。なければ null。
        /// </summary>
        protected static DiskArray GetDiskArrayInfo(DiskArray diskArray, List<DiskArray> diskArrays)
        {
            return diskArrays.Find(da => da.ElementId == diskArray.ElementId);
        }

        /// <summary>
        /// 一覧に同じ名前のボリュームがあるか。
        /// </summary>
        protected static bool IsDiskVoulumeByName(List<diskVolumeInfo> list, diskVolumeInfo info)
        {
            return list.Exists(dv => dv.diskVolume.Name == info.diskVolume.Name);
        }

        /// <summary>
        /// 使われていない最小の番号（0 から）を選び、使用中に加えて返します。
        /// </summary>
        protected static int AutoSelectNumber(ref List<int> used)
        {
            int number = 0;
            while (used.Contains(number))
            {
                number++;
            }
            used.Add(number);
            return number;
        }

        /// <summary>
        /// ボリュームがコントローラにつながっているか。
        /// </summary>
        public static bool IsDiskVolumeRelation(DiskVolume diskVolume, DiskController diskController, Transaction transaction)
        {
            foreach (DiskVolume volume in transaction.GetDao<Dao.DiskVolume>().Enumerate(diskController))
            {
                if (volume.ElementId == diskVolume.ElementId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ボリュームがその LUN でコントローラにつながっているか（接続の LUN は DiskVolumeRelation）。
        /// </summary>
        public static bool IsDiskVolumeRelation(DiskVolume diskVolume, DiskController diskController, int lun, Transaction transaction)
        {
            DiskVolumeRelation relation = transaction.GetDao<Dao.DiskVolumeRelation>().Read(diskVolume.Identifier, diskController.Identifier);
            return relation != null && relation.Lun == lun;
        }

        /// <summary>
        /// マシンプロファイルのストレージプロファイル（アレイ TargetGuid、ボリューム名 Name、HBA アドレス
        /// Address）から、この管理マネージャのアレイについて HBA ごとのボリューム（LUN は指定なし -1）を返し、
        /// そのアレイを diskArrays に加えます。削除保留の HBA とボリュームは除き、保留の一覧に入れます。
        /// </summary>
        protected Dictionary<Parts, List<diskVolumeInfo>> CreateHbaInfo(Manager manager, MachineProfile machineProfile, ref List<DiskArray> diskArrays, Transaction transaction)
        {
            Dao.DiskArray diskArrayDao = transaction.GetDao<Dao.DiskArray>();
            Dao.DiskVolume volumeDao = transaction.GetDao<Dao.DiskVolume>();
            Dao.Parts partsDao = transaction.GetDao<Dao.Parts>();

            List<DiskArray> managed = new List<DiskArray>(diskArrayDao.Enumerate(manager));
            Machine machine = transaction.GetDao<Dao.Machine>().Read(new Guid(machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"]));
            List<Parts> hbas = new List<Parts>(partsDao.Enumerate(machine, PartsType.Hba));
            Dictionary<Parts, List<diskVolumeInfo>> result = new Dictionary<Parts, List<diskVolumeInfo>>();

            foreach (StorageProfile profile in machineProfile.StorageProfiles)
            {
                DiskArray diskArray = managed.Find(da => da.ElementId == profile.TargetGuid);
                if (diskArray == null)
                {
                    continue;
                }
                DiskVolume volume = new List<DiskVolume>(volumeDao.Enumerate(diskArray)).Find(dv => dv.Name == profile.Name);
                if (volume == null)
                {
                    DebugLog(Name, DLevel.ERROR, string.Format(Resources.ErrorNotExistDiskVolume, profile.Name));
                    throw new OperationException(string.Format(Resources.ErrorNotExistDiskVolume, profile.Name));
                }
                Parts hba = hbas.Find(p => !string.IsNullOrEmpty(p.Address) && p.Address.Equals(profile.Address, StringComparison.CurrentCultureIgnoreCase));
                if (hba == null)
                {
                    DebugLog(Name, DLevel.ERROR, string.Format(Resources.ErrorNotExistHBA, profile.Address));
                    throw new OperationException(string.Format(Resources.ErrorNotExistHBA, profile.Address));
                }
                if ((hba.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)
                {
                    if (!hbaIsDeletePendingList.Exists(p => p.ElementId == hba.ElementId)) hbaIsDeletePendingList.Add(hba);
                    continue;
                }
                if ((volume.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)
                {
                    if (!diskVolumeIsDeletePendingList.Exists(dv => dv.ElementId == volume.ElementId)) diskVolumeIsDeletePendingList.Add(volume);
                    continue;
                }

                Parts key = null;
                foreach (Parts p in result.Keys)
                {
                    if (p.ElementId == hba.ElementId) key = p;
                }
                if (key == null)
                {
                    key = hba;
                    result.Add(key, new List<diskVolumeInfo>());
                }
                if (!result[key].Exists(dv => dv.diskVolume.ElementId == volume.ElementId))
                {
                    result[key].Add(new diskVolumeInfo { diskVolume = volume, lun = -1 });
                }
                if (!diskArrays.Exists(da => da.ElementId == diskArray.ElementId))
                {
                    diskArrays.Add(diskArray);
                }
            }
            return result;
        }

        /// <summary>
        /// 削除保留の HBA のアドレスを並べた文字列
        /// </summary>
        protected string CreateHBADeletePendingMsg()
        {
            return string.Join(", ", hbaIsDeletePendingList.ConvertAll(p => p.Address).ToArray());
        }

        /// <summary>
        /// 削除保留のディスクボリュームの名前を並べた文字列
        /// </summary>
        protected string CreateDiskVolumeDeletePendingMsg()
        {
            return string.Join(", ", diskVolumeIsDeletePendingList.ConvertAll(dv => dv.Name).ToArray());
        }
    }
}
