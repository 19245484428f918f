/*
 * Refreshes machine records from a DPM server and sends sysprep data to it. Target data is built
 * for each machine and requested from the server with WinlinuxDpmApi.GetTgtData in batches of up
 * to 64. The resulting machine-to-data dictionary is then handed to CmdbUtility to update the
 * machine records. Most refresh overloads compare how many machines went in with how many came
 * back updated. On a mismatch they find the failed machines by UUID, or by MAC address when the
 * UUID is empty, and throw OperationException naming at most ten of them. SendSysprepData rewrites
 * the sysprep text with the machine's MAC addresses, encodes it as UTF-8 and sends it with the
 * decoded credentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.CustomizationIdentity;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.DpmProvider
{
    class TargetOperation
    {
        /// <summary>
        /// 一度に取得するTGTDAT情報の上限値
        /// </summary>
        private const int GET_TGTDATA_MAX_COUNT = 64;

        /// <summary>
        /// ターゲット情報の更新を行う
        /// please see comment of GetTargetData
        /// </summary>
        /// <param name="manager">DPM Server object</param>
        /// <param name="serverGroup">server group</param>
        /// <returns>機種変更対象のマシン</returns>
        internal static List<Machine> RefreshMachines(Manager manager, ServerGroup serverGroup)
        {
            string methodName = Utility.GetMethodName();
            DpmProviderLog.Begin(methodName);

            // Machines are first read for the server group, then refreshed exactly as in the list
            // overload below.
            List<Machine> machineList = CmdbUtility.GetMachineList(serverGroup, manager);
            Dictionary<Machine, DpmTgtData> dpmTgts = GetTargetData(manager, machineList);
            List<Machine> updateMachines = CmdbUtility.UpdateMachines(dpmTgts);

            // UpdateMachines で更新が失敗した機器が存在するかどうか判定し、存在する場合は異常終了とする。
            if (machineList.Count != updateMachines.Count)
            {
                // Only the counts are compared, e.g. 5 machines in and 3 updated triggers this,
                // and GetFailedMachines then picks out the 2 that are not in the updated list.
                List<Machine> failedMachines = GetFailedMachines(machineList, updateMachines);
                string error = string.Format(Resources.PVM_DPM_UPDATE_MACHINE_ERR, failedMachines.Count, GetMachineName(failedMachines));
                throw new OperationException(error);
            }

            DpmProviderLog.End(methodName);

            return updateMachines;
        }
        
        /// <summary>
        /// ターゲット情報の更新を行う
        /// please see comment of GetTargetData
        /// </summary>
        /// <param name="manager">DPM Server object</param>
        /// <param name="machineList">machines</param>
        /// <returns>機種変更対象のマシン</returns>
        internal static List<Machine> RefreshMachines(Manager manager, List<Machine> machineList)
        {
            string methodName = Utility.GetMethodName();
            DpmProviderLog.Begin(methodName);

            // The caller supplies the machine list directly; failure handling matches the group
            // overload.
            Dictionary<Machine, DpmTgtData> dpmTgts = GetTargetData(manager, machineList);
            List<Machine> updateMachines = CmdbUtility.UpdateMachines(dpmTgts);

            // UpdateMachines で更新が失敗した機器が存在するかどうか判定し、存在する場合は異常終了とする。
            if (machineList.Count != updateMachines.Count)
            {
                List<Machine> failedMachines = GetFailedMachines(machineList, updateMachines);
                string error = string.Format(Resources.PVM_DPM_UPDATE_MACHINE_ERR, failedMachines.Count, GetMachineName(failedMachines));
                throw new OperationException(error);
            }

            DpmProviderLog.End(methodName);

            return updateMachines;
        }

        /// <summary>
        /// ターゲット情報の更新を行う
        /// please see comment of GetTargetData
        /// </summary>
        /// <param name="manager">DPM Server object</param>
        /// <param name="machineList">machines</param>
        /// <returns>機種変更対象のマシン</returns>
        internal static List<Machine> RefreshMachines(Manager manager, List<Machine> machineList, bool isReservedDb, bool isDeleteNIC)
        {
            string methodName = Utility.GetMethodName();
            DpmProviderLog.Begin(methodName);

            Dictionary<Machine, DpmTgtData> dpmTgts = GetTargetData(manager, machineList);

            // NIC情報削除・予約DBパス設定有無で呼び分け
            List<Machine> updateMachines = CmdbUtility.UpdateMachines(dpmTgts, isReservedDb, isDeleteNIC);

            // No count comparison is made in this overload, so machines that failed to update
            // raise no exception and are just absent from the returned list.
            DpmProviderLog.End(methodName);
            
            return updateMachines;
        }

        /// <summary>
        /// ターゲット情報の更新を行う
        /// please see comment of GetTargetData
        /// </summary>
        /// <param name="manager">DPM Server object</param>
        /// <param name="machine">machine</param>
        /// <returns>機種変更対象のマシン</returns>
        internal static Machine RefreshMachine(Manager manager, Machine machine)
        {
            string methodName = Utility.GetMethodName();
            DpmProviderLog.Begin(methodName);

            // Uses the single-machine GetTargetData, so one GetTgtData call is made with a
            // one-element array.
            Machine updateMachine = CmdbUtility.UpdateMachine(machine, GetTargetData(manager, machine));

            // UpdateMachines で更新が失敗した場合は異常終了とする。
            if (updateMachine == null)
            {
                // The count argument is the string "1", since exactly one machine was attempted.
                string error = string.Format(Resources.PVM_DPM_UPDATE_MACHINE_ERR, "1", machine.Name);
                throw new OperationException(error);

            }

            DpmProviderLog.End(methodName);

            return updateMachine;
        }

        /// <summary>
        /// 更新に失敗した機器情報を取得する
        /// </summary>
        /// <param name="machines">全ての機器情報</param>
        /// <param name="completedMachines">更新が完了した機器情報</param>
        /// <returns>更新に失敗した機器情報</returns>
        private static List<Machine> GetFailedMachines(List<Machine> machines, List<Machine> completedMachines)
        {
            List<Machine> failedMachines = new List<Machine>();
            foreach (Machine machine in machines)
            {
                // Machines with a UUID are matched by UUID, compared as upper-case strings so
                // letter case does not matter.
                if (machine.Uuid != Guid.Empty)
                {
                    if (completedMachines.FindAll(completedMachine => completedMachine.Uuid.ToString().ToUpper() == machine.Uuid.ToString().ToUpper()).Count == 0)
                    {
                        failedMachines.Add(machine);
                    }
                }
                else
                {
                    // Without a UUID, the MAC address from Utility.GetMacAddress is the key,
                    // compared ignoring case; a machine counts as failed when no updated machine
                    // shares it.
                    if (completedMachines.FindAll(completedMachine => string.Equals(Utility.GetMacAddress(completedMachine), Utility.GetMacAddress(machine), StringComparison.OrdinalIgnoreCase)).Count == 0)
                    {
                        failedMachines.Add(machine);
                    }
                }
            }
            return failedMachines;
        }

        /// <summary>
        /// マシン名の取得
        /// </summary>
        /// <param name="machines">マシン</param>
        /// <returns>マシン名</returns>
        private static string GetMachineName(List<Machine> machines)
        {
            // Limits the error message to ten names, e.g. 12 failed machines give "A,B,...,J,
            // etc." and 3 give "A,B,C".
            const int VIEW_NAME_COUNT = 10;

            StringBuilder sbMachine = new StringBuilder();
            for (int index = 0; index < VIEW_NAME_COUNT && index < machines.Count; index++)
            {
                sbMachine.Append(machines[index].Name + ",");
            }
            if (machines.Count > VIEW_NAME_COUNT)
            {
                sbMachine.Append(" etc.");
            }

            // TrimEnd removes only the trailing comma left by the loop; after " etc." there is
            // none to trim, and an empty list yields an empty string.
            return sbMachine.ToString().TrimEnd(',');
        }

        /// <summary>
        /// SendSysprepData
        /// </summary>
        /// <param name="customProfile">CustomProfile</param>
        /// <param name="manager">Manager</param>
        /// <param name="machine">Machine</param>
        /// <param name="sysprepData">SysprepData</param>
        internal static void SendSysprepData(CustomProfile customProfile, Manager manager, Machine machine, string sysprepData)
        {
            TcpIp.InterfaceSpec interfaceSpec = new TcpIp.InterfaceSpec();
            // The MAC address list comes from both the machine and the custom profile and is used
            // by ReplaceToXml when rewriting the sysprep text.
            interfaceSpec.MacAddressList = Utility.GetMacAddressList(machine, customProfile);
            // @@4 ADD START
            Sysprep sysprepProfile = Sysprep.Convert(customProfile);
            string convSysprepData = sysprepProfile.ReplaceToXml(sysprepData, interfaceSpec);
            byte[] sysprepDataByte = System.Text.Encoding.UTF8.GetBytes(convSysprepData);
            // @@4 ADD END

            // @@6 ADD START
            DpmPrepFileCopyDataInfo srcFile = new DpmPrepFileCopyDataInfo();
            srcFile.FileData = sysprepDataByte;
            // ByteSize is the UTF-8 byte count, not the character count, so multi-byte characters
            // are sized correctly.
            srcFile.ByteSize = (uint)sysprepDataByte.Length;
            // @@6 ADD END

            DpmPrepFileCopyComputerInfo mscData = new DpmPrepFileCopyComputerInfo();
            // The profile's stored default password goes through Encoding.Decode before it is
            // sent.
            mscData.AdminiPasswd = Encoding.Decode(customProfile.OsCustomSetting.DefaultPassword);
            // @@5 MOD START
            mscData.TgtKey = machine.Uuid.ToString();
            mscData.MacAddress = Utility.GetMacAddress(machine);
            // @@5 MOD END
            // @@10 MOD START
            string osType = OsNames.ExchangeOsCode(customProfile.OsCustomSetting.OperatingSystemNameCode, "dpm");
            // The OS name code is first exchanged to its "dpm" form; Convert.ToInt32 throws
            // FormatException if that form is not numeric and returns 0 for null.
            mscData.OsType = (uint)Convert.ToInt32(osType);
            // @@10 MOD END

            WinlinuxDpmApi dpmApi = new WinlinuxDpmApi();
            uint nAPIResult = 0;
            string sErrorMessage = "";
            // On failure the API's error message is logged and thrown as OperationException;
            // nAPIResult is not examined here.
            if (!dpmApi.SendSysprepData(
              manager.IpAddress.ToString(),
              Encoding.Decode(manager.Password),
              srcFile,
              mscData,
              ref nAPIResult,
              ref sErrorMessage))
            {
                DpmProviderLog.Error(Utility.GetMethodName(), sErrorMessage);
                throw new OperationException(sErrorMessage);
            }
        }

        /// <summary>
        /// ターゲット機器情報を取得する
        /// </summary>
        /// <param name="manager">DpmManager</param>
        /// <param name="machineList">機器情報リスト</param>
        /// <returns>マシン情報とターゲットデータのディクショナリ</returns>
        internal static Dictionary<Machine, DpmTgtData> GetTargetData(Manager manager, List<Machine> machineList)
        {
            string methodName = Utility.GetMethodName();
            Dictionary<Machine, DpmTgtData> dpmTgts = new Dictionary<Machine, DpmTgtData>();

            List<DpmTgtData> targetDatas = new List<DpmTgtData>();
            WinlinuxDpmApi dpmApi = new WinlinuxDpmApi();

            // DPM3個以前のバージョンで作成したターゲットは管理下の機器情報が更新されないので、
            // 更新処理より先に70エラーが発生する可能性があります。
            // 一度に取得出来る機器情報が少ないので、機器情報登録画面で取込ボタン押下時に0エラー
            // が発生する発生率に比べ、高い発生率となります。
            // マニュアルに記載することで、個別ツールを利用することを推奨しています。

            DpmTgtData dpmTgt;
            // Each machine's data object is stored in the result dictionary before it is sent, so
            // the dictionary pairs each Machine with the same object passed to GetTgtData.
            foreach (Machine machine in machineList)
            {
                dpmTgt = Utility.MachineToDpmtgtdata(machine);
                // Dictionary.Add throws ArgumentException if the same Machine key occurs twice in
                // machineList.
                dpmTgts.Add(machine, dpmTgt);
                targetDatas.Add(dpmTgt);

                // A batch is sent as soon as it reaches 64 entries; for 130 machines, calls happen
                // after the 64th and 128th, and the loop leaves 2 for the final call.
                if (targetDatas.Count == GET_TGTDATA_MAX_COUNT)
                {
                    dpmApi.GetTgtData(
                        manager.IpAddress.ToString(),
                        targetDatas.ToArray());

                    DpmProviderLog.DpmTgtDatas(methodName, targetDatas.ToArray());
                    // Clearing starts the next batch empty, while the entries already added to
                    // dpmTgts are kept.
                    targetDatas.Clear();
                }
            }
            
            // Sends the last partial batch; an empty machineList makes no API call and returns an
            // empty dictionary.
            if (targetDatas.Count > 0)
            {
                dpmApi.GetTgtData(
                    manager.IpAddress.ToString(),
                    targetDatas.ToArray());

                DpmProviderLog.DpmTgtDatas(methodName, targetDatas.ToArray());
            }
            return dpmTgts;
        }

        /// <summary>
        /// ターゲット機器情報を取得する
        /// </summary>
        /// <param name="manager">DpmManager</param>
        /// <param name="machine">機器情報</param>
        /// <returns>ターゲットデータ</returns>
        internal static DpmTgtData GetTargetData(Manager manager, Machine machine)
        {
            string methodName = Utility.GetMethodName();
            // Wraps the single machine's data in a one-element array because GetTgtData takes an
            // array, and returns element 0 after the call.
            DpmTgtData[] dpmTgts = new DpmTgtData[1];
            dpmTgts[0] = Utility.MachineToDpmtgtdata(machine);
            
            WinlinuxDpmApi dpmApi = new WinlinuxDpmApi();
            dpmApi.GetTgtData(
                manager.IpAddress.ToString(),
                dpmTgts);

            DpmProviderLog.DpmTgtDatas(methodName, dpmTgts);

            return dpmTgts[0];
        }
    }
}
