/*
 * Holds the data used to pick one host for each duplicated VM. HostSystemSpec pairs an ESX manager
 * and its host machine with that manager's VM machines, loaded from the database once at
 * construction. SelectManagerSpec ties one registered copy of a VM to its HostSystemSpec and
 * resolves its database machine by UUID. After SetInfo it also carries the power and OS status,
 * plus the affinity UUID and update time read from the VM's extra configuration.
 * SelectManagerSpecList groups all copies of one UUID into status buckets and chooses the primary
 * copy in stages: a bucket holding a single copy, then the newest update time with a shared
 * affinity, then the first database match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 重複ESX(VM)マネージャの解消処理用のデータスペース定義の処理
/// ・VM解除したESXを特定して削除する為。
/// ・VM解除するリストから、移行先を判定する為。
/// </summary>
namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// This is the per-host record. Message starts null and is set only when the host is
    /// disconnected or querying its VMs fails.
    /// </summary>
    class HostSystemSpec
    {
        private Model.Manager manager;
        private Model.Machine machine;
        private List<Model.Machine> VmList;
        private string message;
        internal Model.Manager Manager
        {
            get
            {
                return manager;
            }
        }
        internal Model.Machine Machine
        {
            get
            {
                return machine;
            }
        }
        internal Model.Machine[] VmArray
        {
            get
            {
                return VmList.ToArray();
            }
        }
        internal string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }
        internal HostSystemSpec(Model.Manager manager, Model.Machine machine)
        {
            this.manager = manager;
            this.machine = machine;
            // The VM list is fetched once here, so later FindVmMachine calls see the database
            // state as it was at construction.
            VmList = DbUtil.GetMachines(manager);
        }
        internal Model.Machine FindVmMachine(string uuid)
        {
            return VmList.Find(MatchMachineByUuid(uuid));
        }
        private Predicate<Model.Machine> MatchMachineByUuid(string uuid)
        {
            return delegate(Model.Machine machine)
            {
                // The match is case-insensitive against the Guid's string form, so an uppercase
                // UUID from the host still matches the lowercase text that Guid.ToString produces.
                return (String.Compare(uuid, machine.Uuid.ToString(), true) == 0);
            };
        }

    }

    /// <summary>
    /// VM情報(ESX配下に登録済み)
    /// </summary>
    class SelectManagerSpec
    {
        /// <summary>
        /// VM情報
        /// </summary>
        private VirtualMachine virtualMachine;

        /// <summary>
        /// VMマシン情報
        /// </summary>
        private Model.Machine machine;

        /// <summary>
        /// 電源ステータス
        /// </summary>
        private PowerStatus powerStatus;

        /// <summary>
        /// OSステータス
        /// </summary>
        private OperatingSystemStatus operatingSystemStatus;

        /// <summary>
        /// 移行先ESXのVMのマシングループ
        /// </summary>
        private string vmsAffinity;

        /// <summary>
        /// ESX情報
        /// </summary>
        private HostSystemSpec hostSpec;

        /// <summary>
        /// Vmx修正日
        /// </summary>
        internal DateTime date = DateTime.MinValue;

        /// <summary>
        /// VM情報
        /// </summary>
        internal VirtualMachine VirtualMachine
        {
            get
            {
                return virtualMachine;
            }
        }

        /// <summary>
        /// VMマシン情報
        /// </summary>
        internal Model.Machine Machine
        {
            get
            {
                return machine;
            }
        }

        /// <summary>
        /// 電源ステータス
        /// </summary>
        internal PowerStatus PowerStatus
        {
            get
            {
                return powerStatus;
            }
        }

        /// <summary>
        /// OSステータス
        /// </summary>
        internal OperatingSystemStatus OperatingSystemStatus
        {
            get
            {
                return operatingSystemStatus;
            }
        }

        /// <summary>
        /// 移行先ESXのVMのマシングループ
        /// </summary>
        internal string VmsAffinity
        {
            get
            {
                return vmsAffinity;
            }
        }

        /// <summary>
        /// Vmx修正日
        /// </summary>
        internal DateTime Date
        {
            get
            {
                return date;
            }
        }

        /// <summary>
        /// ESX情報
        /// </summary>
        internal HostSystemSpec HostSpec
        {
            get
            {
                return hostSpec;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="HostSpec">ESX情報</param>
        internal SelectManagerSpec(HostSystemSpec HostSpec)
        {
            // Only the host is set here. SetVirtualMachine and then SetInfo fill in the remaining
            // fields, and SelectManagerSpecList.Add needs both to have run.
            this.hostSpec = HostSpec;
        }

        /// <summary>
        /// VMを設定する
        /// </summary>
        /// <param name="VirtualMachine">VM情報</param>
        internal void SetVirtualMachine(VirtualMachine VirtualMachine)
        {
            this.virtualMachine = VirtualMachine;
            // machine stays null when the host's database VM list has no entry with this UUID;
            // UnregisterVirtualMachine then falls back to searching all hosts.
            this.machine = Array.Find<Model.Machine>(
                HostSpec.VmArray,
                delegate(Model.Machine target)
                {
                    return (String.Compare(
                        target.Uuid.ToString(),
                        virtualMachine.Uuid,
                        true)
                        ) == 0;
                });
        }

        /// <summary>
        /// VM固有の情報を設定する。
        /// </summary>
        internal void SetInfo()
        {
            // Reads the VM's current state fields and extra configuration. It must run before
            // SelectManagerSpecList.Add, which buckets copies by these statuses.
            VMwareLogger.Trace5.Log("called : " + VirtualMachine.Name);
            // 電源ステータスを設定
            powerStatus = VMwareVirtualMachine.ConvertPS(VirtualMachine.PowerState);
            // OSステータスを設定
            operatingSystemStatus = VMwareVirtualMachine.ConvertOSS(
                VirtualMachine.PowerState,
                VirtualMachine.GuestState,
                VirtualMachine.ToolsStatus
                );

            // 紐づいているESXサーバ位置を設定
            VimApi.OptionValue vmsAffinityValue = Array.Find(
                VirtualMachine.ExtraConfig,
                delegate(VimApi.OptionValue value)
                {
                    // This value is later compared against host machine UUIDs to find the affinity
                    // host; when the entry is absent, vmsAffinity stays null.
                    return value.key == "zenvonor.vm.vmware.location";
                });
            if (vmsAffinityValue == null)
            {
                this.vmsAffinity = null;
            }
            else
            {
                // A value that is not a string also yields null through the as cast.
                this.vmsAffinity = vmsAffinityValue.value as string;
            }
            VMwareLogger.Trace5.Log("ESX Uuid : " + vmsAffinity);

            // VMXのアップロード日時を設定
            VimApi.OptionValue vmxUpdateValue = Array.Find(
                VirtualMachine.ExtraConfig,
                delegate(VimApi.OptionValue value)
                {
                    // The update entry holds the time used to rank copies: newer wins.
                    return value.key == "zenvonor.vm.vmware.update";
                });
            try
            {
                if (vmxUpdateValue == null)
                {
                    this.date = DateTime.MinValue;
                }
                else if (String.IsNullOrEmpty(vmxUpdateValue.value as string))
                {
                    this.date = DateTime.MinValue;
                }
                else
                {
                    // DateTime.Parse uses the current culture; text it cannot parse lands in the
                    // catch and counts as MinValue.
                    this.date = DateTime.Parse(vmxUpdateValue.value as string);
                }
            }
            catch (Exception te)
            {
                VMwareLogger.Trace1.Log(te.Message);
                // MinValue marks the time as unknown, and GetPrimarySelectManagerSpec skips the
                // date and affinity step when the newest time is MinValue.
                this.date = DateTime.MinValue;
            }
            VMwareLogger.Trace5.Log("VMX date : " + date.ToString());
        }

        /// <summary>
        /// Sort用(新しい日付順)
        /// </summary>
        /// <param name="a">比較対象1</param>
        /// <param name="b">比較対象2</param>
        /// <returns>比較結果</returns>
        internal static int LatestSpecCompare(SelectManagerSpec a, SelectManagerSpec b)
        {
            // The arguments are swapped so that List.Sort orders newest first. With a at T1 and b
            // at a later T2, the result is positive and b sorts ahead.
            return b.Date.CompareTo(a.Date);
        }

        /// <summary>
        /// 最新VMX情報検索用
        /// </summary>
        /// <param name="spec">比較元日付</param>
        /// <returns>true:対象の日付を保持しているVM情報</returns>
        internal static Predicate<SelectManagerSpec> LatestMatch(SelectManagerSpec spec)
        {
            return delegate(SelectManagerSpec target)
            {
                // Compares against the captured spec's date; this is used to collect every copy
                // that shares the newest time.
                return (spec.date == target.date);
            };
        }

        /// <summary>
        /// 指定したuuidと移行先ESXの紐付けが一致しているか判別する
        /// 
        /// 1つのVMがHAの対象設定されているケースでは、VMの紐付けが3以上になる
        /// 可能性がある。
        /// </summary>
        /// <param name="uuid">重複VMのuuid</param>
        /// <returns>true:指定時に、アフィリエイトのESXと一致しているVM情報</returns>
        internal static Predicate<SelectManagerSpec> VmsMatchByAffinity(string uuid)
        {
            return delegate(SelectManagerSpec target)
            {
                // String.Compare returns 0 for two nulls, so copies that all lack an affinity
                // count as matching each other.
                return (String.Compare(target.VmsAffinity, uuid, true) == 0);
            };
        }

    }

    /// <summary>
    /// VM情報（Esxに紐づいているリスト（重複）情報）
    /// </summary>
    class SelectManagerSpecList
    {
        /// <summary>
        /// リスト毎のuuid。
        /// </summary>
        private string uuid;

        /// <summary>
        /// 表示名
        /// </summary>
        private string name;

        /// <summary>
        /// 移行先ESX情報
        /// </summary>
        private SelectManagerSpec primarySpec;

        /// <summary>
        /// 処理結果
        /// </summary>
        private List<string> message;

        /// <summary>
        /// 移行先ESX判定用(Unregister対象OS起動中）
        /// </summary>
        internal List<SelectManagerSpec> OsOnSpecList;

        /// <summary>
        /// 移行先ESX判定用（Unregister対象の電源オン)
        /// </summary>
        internal List<SelectManagerSpec> PowerOnSpecList;

        /// <summary>
        /// 移行先ESX判定用（Unregister対象がサスペンド)
        /// </summary>
        internal List<SelectManagerSpec> SuspendSpecList;

        /// <summary>
        /// 移行先ESX判定用(Unregister対象のその他の状態)
        /// </summary>
        internal List<SelectManagerSpec> OtherSpecList;

        /// <summary>
        /// ESXがアクセスできないデバイスを持つVM情報
        /// </summary>
        internal List<SelectManagerSpec> InvalidList;

        /// <summary>
        /// リスト毎のuuid。
        /// </summary>
        internal string Uuid
        {
            get
            {
                return uuid;
            }
        }

        /// <summary>
        /// 表示名
        /// </summary>
        internal string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// 移行先ESX情報
        /// </summary>
        internal SelectManagerSpec PrimarySpec
        {
            get
            {
                return primarySpec;
            }
        }

        /// <summary>
        /// 処理結果
        /// </summary>
        internal string[] Messages
        {
            get
            {
                return message.ToArray();
            }
            set
            {
                // Setting replaces the whole list with a copy of the given array.
                message = new List<string>(value);
            }
        }

        /// <summary>
        /// 移行先のESXの判別用
        /// </summary>
        internal List<SelectManagerSpec> TotalSpecList
        {
            get
            {
                // A new list is built on each read, in the fixed priority order OsOn, PowerOn,
                // Suspend, Other, Invalid; every first-match search below depends on that order.
                List<SelectManagerSpec> list = new List<SelectManagerSpec>();
                list.AddRange(OsOnSpecList);
                list.AddRange(PowerOnSpecList);
                list.AddRange(SuspendSpecList);
                list.AddRange(OtherSpecList);
                list.AddRange(InvalidList);
                return list;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="uuid">リスト毎に固有のUUID</param>
        internal SelectManagerSpecList(string uuid)
        {
            this.uuid = uuid;
            // All buckets start empty, so TotalSpecList and the counts in
            // GetPrimarySelectManagerSpec never see null.
            OsOnSpecList = new List<SelectManagerSpec>();
            PowerOnSpecList = new List<SelectManagerSpec>();
            SuspendSpecList = new List<SelectManagerSpec>();
            OtherSpecList = new List<SelectManagerSpec>();
            InvalidList = new List<SelectManagerSpec>();
            message = new List<string>();
        }

        /// <summary>
        /// リスト情報を登録する
        /// </summary>
        /// <param name="spec">VM情報(ESX配下の登録済み)</param>
        internal void Add(SelectManagerSpec spec)
        {
            // Every path through Add sets name, so it ends up as the VM name of the last copy
            // added.
            VirtualMachine virtualMachine = spec.VirtualMachine;
            // A disk counts as inaccessible when it is file-backed but has no datastore. One such
            // disk sends the copy to InvalidList and skips the status buckets.
            VimApi.VirtualDisk[] virtualDevices = virtualMachine.GetVirtualDevices<VimApi.VirtualDisk>();
            foreach (VimApi.VirtualDisk virtualDisk in virtualDevices)
            {
                VimApi.VirtualDeviceFileBackingInfo backing = virtualDisk.backing as VimApi.VirtualDeviceFileBackingInfo;
                if (backing != null && backing.datastore == null)
                {
                    VMwareLogger.Trace1.Log(virtualMachine.Name + " has device which ESX can not access.");
                    InvalidList.Add(spec);

                    // 更新時のアラートのリソース名用とするので必ず格納する
                    name = spec.VirtualMachine.Name;
                    return;
                }
            }
            // Buckets by status: OS started and power on goes to OsOn, any other power-on goes to
            // PowerOn, Suspend goes to Suspend, and every other power status goes to Other.
            if ((spec.OperatingSystemStatus == OperatingSystemStatus.Started) &&
                (spec.PowerStatus == PowerStatus.On))
            {
                OsOnSpecList.Add(spec);
            }
            else if (spec.PowerStatus == PowerStatus.On)
            {
                PowerOnSpecList.Add(spec);
            }
            else if (spec.PowerStatus == PowerStatus.Suspend)
            {
                SuspendSpecList.Add(spec);
            }
            else
            {
                OtherSpecList.Add(spec);
            }
            // 更新時のアラートのリソース名用とするので必ず格納する
            name = spec.VirtualMachine.Name;
        }

        /// <summary>
        /// 移行先ESX情報を取得する。
        /// CreateSelectManagerSpecをまとめて実施した後に、使用すること
        /// </summary>
        /// <returns>移行先ESX情報</returns>
        internal SelectManagerSpec GetPrimarySelectManagerSpec()
        {
            // A bucket with exactly one copy decides at once, checked in the order OsOn, PowerOn,
            // Suspend. For example, OsOn with two copies and PowerOn with one picks the PowerOn
            // copy here.
            if (OsOnSpecList.Count == 1)
            {
                primarySpec = OsOnSpecList[0];
                return primarySpec;
            }
            if (PowerOnSpecList.Count == 1)
            {
                primarySpec = PowerOnSpecList[0];
                return primarySpec;
            }
            if (SuspendSpecList.Count == 1)
            {
                primarySpec = SuspendSpecList[0];
                return primarySpec;
            }
            // どの状態でも複数ある場合は、日付、VMsAffinity、電源ステータスに基づいて判断する                
            List<SelectManagerSpec> spacialSpecList = null;
            // Otherwise the first bucket with more than one copy becomes the candidate group. If
            // no bucket has more than one, Other is used whether it holds zero, one or more
            // copies; InvalidList is never a candidate group.
            if (OsOnSpecList.Count > 1)
            {
                spacialSpecList = OsOnSpecList;
            }
            else if (PowerOnSpecList.Count > 1)
            {
                spacialSpecList = PowerOnSpecList;
            }
            else if (SuspendSpecList.Count > 1)
            {
                spacialSpecList = SuspendSpecList;
            }
            else
            {
                spacialSpecList = OtherSpecList;
            }

            // 日付で調べる
            if (spacialSpecList.Count != 0)
            {
                //     比較直近の日付を持つVMを対象に集める
                spacialSpecList.Sort(SelectManagerSpec.LatestSpecCompare);
                // The sort reorders the bucket in place, which also changes TotalSpecList order
                // for the searches and unregistration that follow. FindAll then keeps every copy
                // whose time equals the newest one.
                List<SelectManagerSpec> coincidenceSpecList =
                    spacialSpecList.FindAll(SelectManagerSpec.LatestMatch(spacialSpecList[0]));
                // The date path is used only when the newest time is known. If it is MinValue, no
                // candidate had a usable time and the affinity step is skipped.
                if ((coincidenceSpecList != null) &&
                    (coincidenceSpecList.Count > 0) &&
                    (coincidenceSpecList[0].Date != DateTime.MinValue)
                    )
                {
                    //     その中に複数のアフィリエイトすエスがあるか調べる。
                    string vmsAffinity = coincidenceSpecList[0].VmsAffinity;
                    // Affinity is trusted only when every newest copy names the same one, compared
                    // case-insensitively. For example, two newest copies both pointing to host H
                    // lead to H, while H and K fall through.
                    if (coincidenceSpecList.TrueForAll(SelectManagerSpec.VmsMatchByAffinity(vmsAffinity)))
                    {
                        // 全てのアフィリエイトすエスが、同じなのでそれに従う。
                        primarySpec = FindSelectManagerSpecByHostMachine(vmsAffinity);
                        // The affinity host is searched across TotalSpecList, not just the
                        // candidate group; null means no copy sits on that host.
                        if (primarySpec != null)
                        {
                            return primarySpec;
                        }
                    }
                }
            }

            // どれかわからないので、先勝ちにする。
            primarySpec = FindSelectManagerSpecByVmMachine();
            // As a fallback, the first copy in TotalSpecList order whose host has a database
            // machine with this UUID is chosen; the result is null when no host has one.
            return primarySpec;
        }

        /// <summary>
        /// 指定したuuidからVMモデルを取得する
        /// </summary>
        /// <param name="uuid">VM情報</param>
        /// <returns>VM情報</returns>
        internal Model.Machine FindVmMachine(string uuid)
        {
            // Walks the hosts in TotalSpecList order and returns the first database machine found,
            // or null when none match.
            foreach (SelectManagerSpec SelectManagerSpec in TotalSpecList)
            {
                Model.Machine machine = SelectManagerSpec.HostSpec.FindVmMachine(uuid);
                if (machine != null)
                {
                    return machine;
                }
            }
            return null;
        }

        /// <summary>
        /// アフィリエイトESXの情報より、OsOn、PowerOn、Suspend、その他 の優先順で
        /// ESX情報を取り出す
        /// </summary>
        /// <param name="uuid">アフィリエイトESXの情報</param>
        /// <returns>ESX情報</returns>
        private SelectManagerSpec FindSelectManagerSpecByHostMachine(string uuid)
        {
            // A null or malformed affinity matches no host, so the caller falls back to the
            // first-come choice.
            Guid affinityGuid;
            try
            {
                affinityGuid = new Guid(uuid);
            }
            catch (Exception te)
            {
                VMwareLogger.Trace1.Log(te.Message);
                return null;
            }
            foreach (SelectManagerSpec SelectManagerSpec in TotalSpecList)
            {
                // Each host UUID is turned into its string form and back into a Guid, then
                // compared with Utility.EqualsUuid; the first match in TotalSpecList order wins.
                string hostUuid = SelectManagerSpec.HostSpec.Machine.Uuid.ToString();
                if (Utility.EqualsUuid(affinityGuid, new Guid(hostUuid)))
                {
                    return SelectManagerSpec;
                }
            }
            return null;
        }

        /// <summary>
        /// アフィリエイトESXの情報で決まらない場合、VMモデルを管理しているESXの情報を
        /// OsOn、PowerOn、Suspend、その他 の優先順で取り出す
        /// </summary>
        /// <returns>ESX情報</returns>
        private SelectManagerSpec FindSelectManagerSpecByVmMachine()
        {
            foreach (SelectManagerSpec SelectManagerSpec in TotalSpecList)
            {
                // Uses this list's own uuid field; the chosen copy is the first whose host already
                // has the VM in its database list.
                Model.Machine machine = SelectManagerSpec.HostSpec.FindVmMachine(uuid);
                if (machine != null)
                {
                    return SelectManagerSpec;
                }
            }
            return null;
        }
    }
}
