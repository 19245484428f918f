/*
 * Builds and runs one job that connects disk volumes to, or disconnects them from, machines for a
 * batch of machine profiles, as chosen by the request passed to the constructor. ValidateParameter
 * rejects an empty batch or any profile without a computer system profile or storage profiles.
 * InvokeImpl then calls GetActionOrder, which turns each usable profile into one action order. A
 * profile whose machine, disk array or storage setting cannot be used is skipped with a message in
 * errMsgList, while a failed volume ownership or force-release check throws and stops the whole
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.UniversalConnector
{
    /// <summary class="GroupMaskingMapping">
    /// This is class to process for mapping to Machine from DiskVolume in Masking
    /// </summary>
    /// <remarks>
    /// ASSIGN_FORMANUAL_DISK_VOLUMEまたはRELEASE_FORMANUAL_DISK_VOLUMEから
    /// 呼ばれる
    /// </remarks>
    internal class GroupMaskingMapping : JobOperation<string>
    {
        /// <summary>
        /// ForceAssign
        /// </summary>
        private const string ForceAssignDiskVolume = "ForceAssignDiskVolume";

        /// <summary>
        /// ForceRelease
        /// </summary>
        private const string ForceReleaseDiskVolume = "ForceReleaseDiskVolume";

        /// <summary>
        /// request type
        /// </summary>
        private ProfileRequest profileRequest;   // <remarks>ASSIGN_FORMANUAL_DISK_VOLUMEかRELEASE_FORMANUAL_DISK_VOLUMEか</remarks>

        /// <summary>
        /// authority
        /// </summary>
        protected override UserAccountType Authority
        {
            // Running this request needs an account of the OPERATION type.
            get { return UserAccountType.OPERATION; }
        }

        /// <summary>
        /// name
        /// </summary>
        protected override String Name
        {
            // Reports the value the constructor stored in apiName rather than a fixed string.
            get { return apiName; }
        }

        /// <summary>
        /// MachineProfileList
        /// </summary>
        private List<MachineProfile> machineProfileList = new List<MachineProfile>();
        /// <summary>
        /// 成功、失敗をまとめるためのリスト
        /// </summary>
        private List<string> errMsgList = new List<string>();

        /// <summary>
        /// API name
        /// </summary>
        private string apiName = "";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="machineProfiles">target machine profiles</param>
        /// <param name="request">assign / release</param>
        public GroupMaskingMapping(MachineProfile[] machineProfiles, ProfileRequest request)
        {
            apiName = Utility.GetMethodName(2);
            this.profileRequest = request;
            // A null array leaves machineProfileList empty, and ValidateParameter then rejects it
            // instead of the constructor failing.
            if (machineProfiles != null)
            {
                machineProfileList.AddRange(machineProfiles);
            }
        }

        /// <summary>
        /// Static argument checking
        /// </summary>
        protected override void ValidateParameter()
        {
            //  Argument type check
            base.ValidateParameter();

            // Without this check an empty batch would reach GetActionOrder, where zero profiles
            // equal zero messages and the less specific no-more-data exception would be thrown
            // instead.
            if (machineProfileList.Count == 0)
            {
                throw new ArgumentException(
                    String.Format(Culture, Resource.ArgumentExceptionMessageInputDataAreShort, "MachineProfile"));
            }

            foreach (MachineProfile profile in machineProfileList)
            {
                // GetActionOrder reads ComputerSystemProfile.ExtendedParameters and
                // StorageProfiles[0] for every profile, so both must exist and the storage list
                // must be non-empty before any database work begins.
                if (profile.ComputerSystemProfile == null
                    || profile.StorageProfiles == null || profile.StorageProfiles.Count == 0)
                {
                    throw new ArgumentException(
                        String.Format(Culture, Resource.ArgumentExceptionMessageInputDataAreShort, "MachineProfile"));
                }
            }
        }

        /// <summary>
        /// Acquisition of execution order information
        /// </summary>
        /// <returns></returns>
        protected override Core.ActionOrder[] GetActionOrder()
        {
            // iStorageかAbelSanStarならOnline変更時の物理利用できるサーバがなくなるチェックを行う
            bool isStrictMode = ZenvoNor.Utility.IsStrictMode("Storage");
            // Strict mode is read once for the whole batch. It only affects release requests:
            // there, an operating machine needs ForceReleaseDiskVolume set to "true" on each of
            // its storage profiles, or the batch is refused.
            Logger.DebugLogging(DLevel.PARA, "IsStrictMode = " + isStrictMode);
            List<ActionOrder> retList = new List<ActionOrder>();
            // All reads for every profile happen inside one transaction, which is disposed before
            // the all-skipped check below.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                // Daoを取得
                Dao.Manager managerDao = tran.GetDao<Dao.Manager>();
                Dao.Machine machineDao = tran.GetDao<Dao.Machine>();
                Dao.ServerDefinition serverDefinitionDao = tran.GetDao<Dao.ServerDefinition>();
                Dao.DiskArray diskArrayDao = tran.GetDao<Dao.DiskArray>();
                Dao.DiskVolume diskVolumeDao = tran.GetDao<Dao.DiskVolume>();

                // Id
                int changeTaskId = 0;
                // Loop
                foreach (MachineProfile machineProfile in machineProfileList)
                {
                    // サーバの取得
                    Machine machine = machineDao.Read(new Guid(
                        machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"]));
                    // A missing machine is not fatal: the profile gets one message, naming its
                    // MachineName parameter, and no order, so the other profiles still go ahead.
                    if (machine == null)
                    {
                        errMsgList.Add(
                            String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                            machineProfile.ComputerSystemProfile.ExtendedParameters["MachineName"]));
                        continue;
                    }

                    // ストレージの情報、個数(の取得と)整合性チェック
                    DiskArray diskArray = diskArrayDao.Read(machineProfile.StorageProfiles[0].TargetGuid);
                    // Only the first storage profile's TargetGuid picks the disk array, and all of
                    // the profile's storage profiles are then checked and described against that
                    // one array.
                    if (diskArray == null)
                    {
                        errMsgList.Add(
                            String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                            machineProfile.StorageProfiles[0].ExtendedParameters["DiskArrayName"]));
                        continue;
                    }

                    // Starts from the enum default so an array with no manager still yields a
                    // value; when several managers are enumerated, the last one wins.
                    ManagerType diskArrayManagerType = default(ManagerType);
                    foreach (Manager manager in managerDao.Enumerate(diskArray))
                    {
                        diskArrayManagerType = manager.Type;
                    }

                    // stprage settingとdisk volumeが足りていないなら終了
                    if (!StorageUtility.IsEnoughStorageSetting(
                        tran, machine, diskArray, machineProfile.StorageProfiles, diskArrayManagerType))
                    {
                        // An insufficient storage setting also skips only this profile, reporting
                        // the machine name together with "HBA".
                        errMsgList.Add(
                            String.Format(Culture, Resource.ExecuteExceptionNotAvailable,
                            machine.Name, "HBA"));
                        continue;
                    }

                    // For assign requests every storage profile's volume is checked in turn; a
                    // volume whose SharedFlag is set passes without further checks.
                    if (profileRequest == ProfileRequest.ASSIGN_FORMANUAL_DISK_VOLUME)
                    {
                        // Shared属性の整合性チェック
                        foreach (StorageProfile storageProfile in machineProfile.StorageProfiles)
                        {
                            // DiskVolumeの取得
                            DiskVolume diskVolume = diskVolumeDao.ReadByName(
                                storageProfile.TargetGuid, storageProfile.Name, false);
                            // Unlike the skips above, a missing volume throws, which aborts the
                            // whole batch, including orders already built for earlier profiles.
                            if (diskVolume == null)
                            {
                                throw new ArgumentException(
                                    String.Format(Culture, Resource.ArgumentExceptionMessageDiskVolumeNotFound));
                            }

                            // When ForceAssignDiskVolume is present and its value is "true" in any
                            // letter case (for example "True"), all the ownership checks below are
                            // bypassed; any other value throws.
                            if (!diskVolume.SharedFlag)
                            {
                                // ForceAssignDiskVolumeパラメータが存在しない
                                if (!storageProfile.ExtendedParameters.ContainsKey(ForceAssignDiskVolume))
                                {
                                    // 現状unsharedのディスクボリュームにはひとつのサーバからしかアサインできない
                                    // 複数サーバのプロファイルを使ってアサインをかけたときにアサインされているサーバが複数になる場合はエラー
                                    // アサインされているサーバが1つになる場合はエラーとせず続ける

                                    // 1.MachineProfileが複数ある場合エラー
                                    if (machineProfileList.Count > 1)
                                    {
                                        // Without the force parameter, an unshared volume may end
                                        // up on at most one server. A batch of two or more
                                        // profiles is therefore refused, even if only one of them
                                        // names this volume.
                                        throw new ArgumentException(
                                            String.Format(Culture, Resource.ExecuteExceptionUnsharedDiskVolume, diskVolume.Name));
                                    }

                                    // 2.物理サーバにアサインされているサーバが複数ある場合エラー
                                    List<ServerDefinition> list = new List<ServerDefinition>(serverDefinitionDao.Enumerate(diskVolume));
                                    // The volume's existing server definitions must number zero or
                                    // one, because two already break the one-server rule.
                                    if (list.Count > 1)
                                    {
                                        throw new ArgumentException(
                                            String.Format(Culture, Resource.ExecuteExceptionUnsharedDiskVolume, diskVolume.Name));
                                    }

                                    // 3.物理サーバにアサインされているサーバが1つの場合、アサイン対象のサーバと一致していなければエラー
                                    if (list.Count == 1)
                                    {
                                        // With exactly one existing assignment, the volume can be
                                        // assigned again only to that same server. A machine with
                                        // no server definition cannot match, so it is refused.
                                        ServerDefinition serverDefinition = serverDefinitionDao.Read(machine);
                                        if (serverDefinition == null)
                                        {
                                            throw new ArgumentException(
                                                String.Format(Culture, Resource.ExecuteExceptionUnsharedDiskVolume, diskVolume.Name));
                                        }

                                        if (!(list[0].Identifier.Equals(serverDefinition.Identifier)))
                                        {
                                            throw new ArgumentException(
                                                String.Format(Culture, Resource.ExecuteExceptionUnsharedDiskVolume, diskVolume.Name));
                                        }
                                    }

                                    // 4.仮想サーバのリストを取得
                                    List<Machine> list2 = new List<Machine>(machineDao.Enumerate(diskVolume));

                                    // 5.仮想サーバにアサインされているサーバが複数ある場合エラー
                                    if (list2.Count > 1)
                                    {
                                        // The same zero-or-one rule is applied to the machines
                                        // enumerated for the volume, this time comparing
                                        // identifiers directly with the target machine.
                                        throw new ArgumentException(
                                            String.Format(Culture, Resource.ExecuteExceptionUnsharedDiskVolume, diskVolume.Name));
                                    }

                                    // 6.仮想サーバにアサインされているサーバが1つの場合、アサイン対象のサーバと一致していなければエラー
                                    if (list2.Count == 1)
                                    {
                                        if (!(list2[0].Identifier.Equals(machine.Identifier)))
                                        {
                                            throw new ArgumentException(
                                                String.Format(Culture, Resource.ExecuteExceptionUnsharedDiskVolume, diskVolume.Name));
                                        }
                                    }
                                }
                                // 指定されていた場合
                                else if (!storageProfile.ExtendedParameters[ForceAssignDiskVolume].ToLower().Equals("true"))
                                {
                                    // 指定されていた値がtrue以外だったのでエラー
                                    throw new ArgumentException(
                                    String.Format(Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid, ForceAssignDiskVolume));
                                }
                            }
                        }
                    }

                    // 稼働中ならForceReleaseがついているかをチェック
                    if (profileRequest == ProfileRequest.RELEASE_FORMANUAL_DISK_VOLUME)
                    {
                        // strictModeがtrueかつ稼働中
                        if (isStrictMode && machine.RunningStatus == RunningStatus.Operating)
                        {
                            // ForceReleaseチェック
                            foreach (StorageProfile storageProfile in machineProfile.StorageProfiles)
                            {
                                // 指定されていなかった場合
                                if (!storageProfile.ExtendedParameters.ContainsKey(ForceReleaseDiskVolume))
                                {
                                    // 稼働中なのでエラー
                                    throw new ArgumentException(
                                        String.Format(Culture, Resource.ExecuteExceptionRunningMachineRelease ,machine.Name));
                                }
                                // 指定されていた場合
                                else if (!storageProfile.ExtendedParameters[ForceReleaseDiskVolume].ToLower().Equals("true"))
                                {
                                    // 指定されていた値がtrue以外だったのでエラー
                                    throw new ArgumentException(
                                    String.Format(Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid, ForceReleaseDiskVolume));
                                }
                            }
                        }
                    }

                    // ジョブオーダーの作成
                    ActionOrder order = null;
                    // At this point the profile has passed every check. An assign request builds a
                    // connect order, and any other request builds a disconnect order; both orders
                    // carry the whole machine profile.
                    if (profileRequest == ProfileRequest.ASSIGN_FORMANUAL_DISK_VOLUME)
                    {
                        order = ActionOrder.ConnectDiskVolumeToMachineOrder(
                            Guid.Empty, changeTaskId, machine, machineProfile);
                    }
                    else
                    {
                        order = ActionOrder.DisonnectDiskVolumeToMachineOrder(
                            Guid.Empty, changeTaskId, machine, machineProfile);
                    }
                    // Appends a text naming the array and volumes for this machine to the order's
                    // description.
                    order.Description +=
                        StorageUtility.GetDiskVolumeLogString(
                            Culture, tran, diskArray, machineProfile.StorageProfiles, machine.Name, diskArrayManagerType);
                    order.Condition = PolicyActionCondition.GROUP_OPERATION.ToString();
                    retList.Add(order);
                    // The id only advances when an order is added, so ids stay consecutive from 0.
                    // For example, with three profiles where the second is skipped, the two orders
                    // get 0 and 1.
                    changeTaskId++;
                }
            }

            // Each skipped profile adds exactly one message, so equal counts mean no order was
            // built. For example, two profiles whose machines are both missing give two messages,
            // and this throws.
            if (machineProfileList.Count == errMsgList.Count)
            {
                string chkMsg = String.Format(Culture, Resource.ArgumentExceptionMessageNoMoreData) + Environment.NewLine;
                chkMsg += "[Detail]" + Environment.NewLine;
                // Each skip reason goes on its own line, prefixed with "  - ", under the
                // "[Detail]" header.
                chkMsg += String.Join(Environment.NewLine, errMsgList.Select(x => "  - " + x).ToArray());
                throw new ArgumentException(chkMsg);
            }

            // On partial success only the built orders are returned; InvokeImpl reports the
            // skipped profiles afterwards.
            return retList.ToArray();
        }

        /// <summary>
        /// Request the execution of the action order
        /// </summary>
        /// <returns></returns>
        protected override string InvokeImpl()
        {
            // GetActionOrder runs while the job is being built, and that is what fills errMsgList,
            // so the logging loop below has to come after the job is created.
            Core.EventBase[] events = new Core.EventBase[] {  this.EventData };
            // Job generation
            Job job = new Job(events, this.GetActionOrder());
            
            this.OutputInformationLog();

            // Each skipped profile is written as an information entry under this request's event
            // before the job starts.
            foreach (string logMessage in errMsgList)
            {
                ManagementLog.InformationLog(
                    EventData.ID, EventHistoryLevel.INFORMATION,
                    String.Format(Culture, Resource.ExecuteExceptionNotAction, logMessage));
            }

            // Execute jobs
            job.DoJob(IsSync);

            if (Logging)
            {
                Logger.DebugLogging(DLevel.PARA, "JobId : " + job.JobId);
            }

            return GetResult(job);
        }

        /// <summary>
        /// Generate API return value
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        protected override string GetResult(Job job)
        {
            // The exception is rethrown only for a synchronous job that has at least one frame,
            // and only the first frame is inspected. Otherwise the job id is returned, even if a
            // later frame failed.
            if (job.IsSync && job.GetActionFrame().Length > 0)
            {
                Exception ex = job.GetActionFrame()[0].HappenedException;
                if (ex != null)
                {
                    throw ex;
                }
            }

            return job.JobId;
        }
    }
}
