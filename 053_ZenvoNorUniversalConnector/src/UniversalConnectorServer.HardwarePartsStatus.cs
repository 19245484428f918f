/*
 * Reads, updates and deletes the per-part hardware status of a machine, and writes an information
 * log entry for each change. Every method wraps its work in a lambda inside a ModifyCommand and
 * runs it through TryInvokeUsers. The read methods cast the returned object back with as, so a
 * result of any other type reaches the caller as null. The update and delete lambdas keep one
 * fixed order: change the stored status first, then build an event history for the logged-on user,
 * and finally record an INFO message naming the affected parts. A change that throws therefore
 * leaves no log entry.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using HardwarePartsStatus = ZenvoNor.DataAccess.HardwarePartsStatus;
    using HardwarePartsStatusHistory = ZenvoNor.DataAccess.HardwarePartsStatusHistory;

    /// <summary>
    /// Hardwareの情報を処理するApplication層クラス
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// 機器のパーツ状態を取得します。
        /// </summary>
        /// <param name="machineId">機器の識別子。</param>
        /// <returns>パーツ状態の一覧。
        /// 対象のパーツの情報が取得できなかったら、一覧にそのパーツの情報は含まない。</returns>
        public List<HardwarePartsStatus> EnumerateHardwarePartsStatus(Guid machineId)
        {
            // The lambda's return value is what TryInvokeUsers hands back. The as cast turns
            // anything that is not a List<HardwarePartsStatus> into null.
            return this.TryInvokeUsers(new ModifyCommand(() =>
            {
                return HardwarePartsStatusSetting.EnumerateHardwarePartsStatus(machineId);
            })) as List<HardwarePartsStatus>;
        }

        /// <summary>
        /// パーツステータスを更新します。
        /// </summary>
        /// <param name="machineId">機器の識別子。</param>
        /// <param name="partsName">パーツ状態を識別する名前。</param>
        /// <param name="status">新しい状態。書式があるので<see cref="HardwarePartsState"/>を参照。</param>
        public void UpdateHardwarePartsStatusByEnum(Guid machineId, HardwarePartsStatusName partsName, HardwarePartsState status)
        {
            this.TryInvokeUsers(new ModifyCommand(() =>
            {
                // Runs before any logging, so an exception here skips both the event history and
                // the log entry below.
                HardwarePartsStatusSetting.UpdateHardwarePartsStatus(machineId, partsName, status);
                // The logged-on user's name and login IP address become part of the event history.
                UserAccount login = UserManagement.GetLogOnUser();
                var evdata = new UniversalConnectorEvent();
                evdata.SetEventInfo();
                evdata.CreateEventHistory(login.Name, Utility.GetJobHistoryOutline(Utility.GetMethodName(3)), login.LoginIPAddress);

                // The message names the parts-status target, the display name looked up from the
                // enum's string form, and the update action.
                var ev = ActionLog.GetMessageWithTarget(
                    evdata.EventHistory,
                    Resource.TargetHardwarePartsStatus,
                    HardwarePartsStatusSetting.GetDisplayName(partsName.ToString()),
                    Resource.ActionUpdate);
                // Logged under the new event's ID at INFO level.
                ManagementLog.InformationLog(evdata.ID, EventHistoryLevel.INFO, ev);

                // This void method discards TryInvokeUsers' result; true only gives the lambda a
                // value to return.
                return true;
            }));
        }

        /// <summary>
        /// パーツステータスを更新します。
        /// </summary>
        /// <param name="machineId">機器の識別子。</param>
        /// <param name="partsName">パーツ状態を識別する名前。</param>
        /// <param name="status">新しい状態。書式があるので<see cref="HardwarePartsState"/>を参照。</param>
        public void UpdateHardwarePartsStatusByString(Guid machineId, string partsName, string status)
        {
            this.TryInvokeUsers(new ModifyCommand(() =>
            {
                // Same flow as the enum overload, except the raw strings go to the settings layer.
                // The name is also used unchanged for the display-name lookup.
                HardwarePartsStatusSetting.UpdateHardwarePartsStatus(machineId, partsName, status);
                UserAccount login = UserManagement.GetLogOnUser();
                var evdata = new UniversalConnectorEvent();
                evdata.SetEventInfo();
                evdata.CreateEventHistory(login.Name, Utility.GetJobHistoryOutline(Utility.GetMethodName(3)), login.LoginIPAddress);
                
                var ev = ActionLog.GetMessageWithTarget(
                    evdata.EventHistory,
                    Resource.TargetHardwarePartsStatus,
                    HardwarePartsStatusSetting.GetDisplayName(partsName),
                    Resource.ActionUpdate);
                ManagementLog.InformationLog(evdata.ID, EventHistoryLevel.INFO, ev);
                
                return true;
            }));
        }

        /// <summary>
        /// 機器のパーツ状態の履歴を取得します。
        /// </summary>
        /// <remarks>部品の識別に名前を用いるのは、センサ名と、部品の名前が一致するとは限らないため。</remarks>
        /// <param name="partsStatus">履歴を調べる対象。</param>
        /// <returns>
        /// パーツ状態の履歴一覧。
        /// 対象のパーツの情報が取得できなかったら、一覧にそのパーツの情報は含まない。
        /// </returns>
        public List<HardwarePartsStatusHistory> EnumerateHardwarePartsStatusHistory(HardwarePartsStatus partsStatus)
        {
            // The whole status object is passed, not a machine id. As above, the as cast yields
            // null for any other result type.
            return this.TryInvokeUsers(new ModifyCommand(() =>
            {
                return HardwarePartsStatusSetting.EnumerateHardwarePartsStatusHistory(partsStatus);
            })) as List<HardwarePartsStatusHistory>;
        }

        /// <summary>
        /// 機器のパーツ状態の履歴を取得します。
        /// </summary>
        /// <param name="machineId">対象の機器識別子。</param>
        /// <returns>
        /// パーツ状態の履歴一覧。
        /// 対象のパーツの情報が取得できなかったら、一覧にそのパーツの情報は含まない。
        /// </returns>
        public List<HardwarePartsStatusHistory> EnumerateHardwarePartsStatusHistoryAll(Guid machineId)
        {
            return this.TryInvokeUsers(new ModifyCommand(() =>
            {
                // Covers every part of the machine, with the same null-on-mismatch cast.
                return HardwarePartsStatusSetting.EnumerateHardwarePartsStatusHistoryAll(machineId);
            })) as List<HardwarePartsStatusHistory>;
        }

        /// <summary>
        /// パーツステータスを削除します。
        /// </summary>
        /// <param name="machineId">機器の識別子。</param>
        /// <param name="partsNames">パーツ状態を識別する名前の一覧。</param>
        public void DeleteHardwarePartsStatus(Guid machineId, string[] partsNames)
        {
            this.TryInvokeUsers(new ModifyCommand(() =>
            {
                // Deletion runs first; the log entry below is built only if it returns.
                HardwarePartsStatusSetting.DeleteHardwarePartsStatus(machineId, partsNames);
                UserAccount login = UserManagement.GetLogOnUser();
                var evdata = new UniversalConnectorEvent();
                evdata.SetEventInfo();
                evdata.CreateEventHistory(login.Name, Utility.GetJobHistoryOutline(Utility.GetMethodName(3)), login.LoginIPAddress);
                var names = new List<string>();
                // Each name is mapped to its display name in input order. partsNames must not be
                // null here, since foreach over null throws.
                foreach (var item in partsNames)
                {
                    names.Add(HardwarePartsStatusSetting.GetDisplayName(item));
                }

                // Display names are joined with commas: parts A and B give "dispA,dispB", and an
                // empty array gives an empty target string. The action here is Remove rather than
                // Update.
                var ev = ActionLog.GetMessageWithTarget(
                    evdata.EventHistory,
                    Resource.TargetHardwarePartsStatus,
                    string.Join(",", names),
                    Resource.ActionRemove);
                ManagementLog.InformationLog(evdata.ID, EventHistoryLevel.INFO, ev);
                
                return true;
            }));
        }
    }
}
