/*
 * Converts machine and host profiles between the CMDB model and the versioned web models, in both
 * directions, and merges web change requests into existing profiles. The display conversions
 * either hand the work to a version-specific logic object from LogicFactory or copy
 * OS-family-specific fields by hand. The registration conversions first build a request-only CMDB
 * profile, then merge it disk by disk (keyed by device slot) and NIC by NIC (keyed by IndexId)
 * into a base profile, and throw HTTP exceptions on conflicts. The network merge ends in checks
 * that NIC numbers are consecutive and that Add or Remove requests sit only at the tail. IP
 * address, name server, custom property and first-logon-command conversions feed the same
 * registration path, an OS name list is cached per instance, and the Log methods write profiles to
 * the logger while catching any exception they raise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.WebConnector.Logics.Impl.v20110902;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;

namespace ZenvoNor.WebConnector.Logics
{
    public partial class ProfileLogic : WebConnector.Logics.LogicBase, IProfileLogic
    {
        // 本クライアント独自規定
        private const string WindowsDefaultAccount = "Administrator";
        /// <summary>
        /// Used by GetDefaultAccount when the request gives no account; every OS type outside the
        /// Windows family falls back to this value.
        /// </summary>
        private const string UnixDefaultAccount = "root";

        #region 表示時の変換

        /// <summary>
        /// Machine Profileの情報をCMDBモデルからWebモデルに変換する
        /// </summary>
        /// <param name="machineConfiguration"></param>
        /// <returns></returns>
        public MachineProfile CreateMachineProfileFromCmdbModel(ZenvoNor.Model.MachineProfile machineConfiguration)
        {
            // The factory returns the v20110902 logic, and its result is cast down to this
            // version's MachineProfile; an object of any other type would make the cast throw
            // InvalidCastException.
            var logic = this.LogicFactory.Get<Logics.Impl.v20110902.MachineProfileLogic>();
            return (MachineProfile)logic.CreateMachineProfileFromCmdbModel(machineConfiguration);
        }

        /// <summary>
        /// Machine Profileの情報をCMDBモデルからWebモデルに変換する
        /// </summary>
        /// <param name="machineConfiguration"></param>
        /// <returns></returns>
        public Models.Common.v20131013.MachineProfile CreateMachineProfileFromCmdbModel2(Model.MachineProfile machineConfiguration, string vmsVirtualViewPath)
        {
            var logic = this.LogicFactory.Get<Logics.Impl.v20131013.MachineProfileLogic>();
            // The path is stored on the logic object rather than passed as an argument, so it has
            // to be set before the conversion call that may use it.
            logic.VMServerVirtualViewPath = vmsVirtualViewPath;
            return (Models.Common.v20131013.MachineProfile)logic.CreateMachineProfileFromCmdbModel(machineConfiguration);
        }

        /// <summary>
        /// Machine Profileの情報をCMDBモデルからWebモデルに変換する
        /// </summary>
        /// <param name="machineConfiguration"></param>
        /// <returns></returns>
        public Models.Common.v20140410.MachineProfile CreateMachineProfileFromCmdbModel3(Model.MachineProfile machineProfile, Model.MachineProfile machineConfiguration, string vmsVirtualViewPath)
        {
            // Copies the server-level custom setting profile onto the OS-level configuration
            // before converting, so the web model built from the configuration carries it; this
            // changes the caller's machineConfiguration object in place.
            machineConfiguration.CustomSettingProfile = machineProfile.CustomSettingProfile;

            var logic = this.LogicFactory.Get<Logics.Impl.v20140410.MachineProfileLogic>();
            logic.VMServerVirtualViewPath = vmsVirtualViewPath;
            return (Models.Common.v20140410.MachineProfile)logic.CreateMachineProfileFromCmdbModel(machineConfiguration);
        }

        /// <summary>
        /// Machine Profileの情報をCMDBモデルからWebモデルに変換する
        /// </summary>
        /// <param name="machineConfiguration"></param>
        /// <returns></returns>
        public Models.Common.v20140410.MachineProfile CreateTemplateMachineProfileFromCmdbModel(Model.MachineProfile machineProfile, Model.Machine vms, string vmsVirtualViewPath)
        {
            var logic = this.LogicFactory.Get<Logics.Impl.v20140410.MachineProfileLogic>();
            logic.VMServerVirtualViewPath = vmsVirtualViewPath;
            // Unlike CreateMachineProfileFromCmdbModel3, this path also hands the VM server
            // machine to the logic and converts machineProfile itself, with no custom settings
            // copied across.
            logic.VMServer = vms;
            return (Models.Common.v20140410.MachineProfile)logic.CreateMachineProfileFromCmdbModel(machineProfile);
        }

        /// <summary>
        /// カスタムプロファイルの情報をCMDBモデルからWebモデルに変換する
        /// </summary>
        /// <param name="machineConfiguration"></param>
        /// <returns></returns>
        public HostProfile CreateHostProfileFromCmdbModel(ZenvoNor.Model.CustomProfile hostProfile)
        {
            // A missing profile, or one with no OS setting, gives null rather than a partly filled
            // HostProfile.
            if (hostProfile == null)
            {
                return null;
            }

            // OSが未設定だった場合はnull
            if (hostProfile.OsCustomSetting == null)
            {
                return null;
            }

            var profile = new HostProfile();

            // The OS type decides which field groups are copied below: the Windows family gets
            // owner, organization, product key, timezone and domain data, Windows Server also gets
            // the licence mode, and the Linux family gets the domain suffix.
            var osType = hostProfile.OsCustomSetting.OperatingSystemType;
            profile.Account = hostProfile.OsCustomSetting.DefaultAccount;
            // Account and password are copied for every OS type; the stored password goes through
            // Decrypt before it is placed in the web model.
            profile.Password = Decrypt(hostProfile.OsCustomSetting.DefaultPassword);

            if (hostProfile.OrganizedDefinition != null)
            {
                if (osType.IsWindowsFamily())
                {
                    profile.Owner = hostProfile.OrganizedDefinition.Owner;
                    profile.Organization = hostProfile.OrganizedDefinition.Organization;
                    profile.ProductKey = hostProfile.OrganizedDefinition.ProductId;
                    // The stored timezone code is read as base 10 and written in base 16 for the
                    // web model, e.g. "85" becomes "55"; ConvertTimeZoneBaseTo performs the
                    // reverse when a request is stored.
                    profile.Timezone = this.ConvertTimeZoneBaseTo(16, hostProfile.OrganizedDefinition.TimezoneCustomCode);
                }

                if (osType.IsWindowsServer())
                {
                    LicenseMode licenseMode = hostProfile.OrganizedDefinition.LicenseMode;
                    profile.LicenseMode = licenseMode.ToString();
                    // MaxConnection is copied only for per-server licensing, so for any other mode
                    // it stays at its default in the web model.
                    if (licenseMode == LicenseMode.PerServer)
                    {
                        profile.MaxConnection = hostProfile.OrganizedDefinition.MaxConnection;
                    }
                }
            }

            if (hostProfile.OsCustomDefinition != null)
            {
                if (osType.IsWindowsFamily())
                {
                    DomainType domainType = hostProfile.OsCustomDefinition.DomainType;
                    // The domain type goes out as a lower-case string; the domain account and the
                    // decrypted domain password are exported only when the type is Domain.
                    profile.DomainType = domainType.ToLowerString();
                    profile.NetworkName = hostProfile.OsCustomDefinition.NetworkName;

                    if (domainType == DomainType.Domain)
                    {
                        profile.DomainAccount = hostProfile.OsCustomDefinition.DomainAccount;
                        profile.DomainPassword = Decrypt(hostProfile.OsCustomDefinition.DomainPassword);
                    }
                }

                if (osType.IsLinuxFamily())
                {
                    // DomainSuffix is the only OS custom definition field copied for the Linux
                    // family.
                    profile.DomainSuffix = hostProfile.OsCustomDefinition.DomainSuffix;
                }
            }
            return profile;
        }

        /// <summary>
        /// Shared by the account password and the domain password; the stored value is passed
        /// straight to Encoding.Decode, so what happens on null or blank input depends on that
        /// call.
        /// </summary>
        private string Decrypt(string encrypted)
        {
            return Encoding.Decode(encrypted);
        }

        /// <summary>
        /// ネットワークプロファイル群の情報をCMDBモデルからWebモデルに変換する
        /// </summary>
        /// <param name="machineProfile">サーバに設定されたMachineProfile情報</param>
        /// <param name="hostProfile">OSに設定されたCustomProfile情報</param>
        /// <param name="addressDefinitions">指定のIPAddressDefinition</param>
        /// <returns></returns>
        public Models.Common.v20110902.NetworkProfiles CreateNetworkProfilesFromCmdbModel(Model.MachineProfile machineProfile, Model.CustomProfile hostProfile, IEnumerable<Model.IpAddressDefinition> addressDefinitions)
        {
            var logic = this.LogicFactory.Get<Logics.Impl.v20110902.NetworkProfileLogic>();
            // The versioned logic returns a sequence of a base type; Cast throws
            // InvalidCastException if any element is not a v20110902 NetworkProfile, and
            // ToCollection wraps the elements in the NetworkProfiles collection type.
            return logic.CreateNetworkProfilesFromCmdbModel(machineProfile, hostProfile, addressDefinitions).Cast<Models.Common.v20110902.NetworkProfile>().ToCollection<Models.Common.v20110902.NetworkProfiles, Models.Common.v20110902.NetworkProfile>();
        }

        /// <summary>
        /// ネットワークプロファイル群の情報をCMDBモデルからWebモデルに変換する
        /// </summary>
        /// <param name="machineProfile">サーバに設定されたMachineProfile情報</param>
        /// <param name="hostProfile">OSに設定されたCustomProfile情報</param>
        /// <param name="addressDefinitions">指定のIPAddressDefinition</param>
        /// <returns></returns>
        public Models.Common.v20131013.NetworkProfiles CreateNetworkProfilesFromCmdbModel2(Model.MachineProfile machineProfile, Model.MachineProfile machineConfiguration, Model.CustomProfile hostProfile, IEnumerable<Model.IpAddressDefinition> addressDefinitions, Dictionary<int, string> macAddresses)
        {
            var logic = this.LogicFactory.Get<Logics.Impl.v20131013.NetworkProfileLogic>();
            // Same shape as the v20110902 conversion, with the OS-level configuration and the MAC
            // address map passed through unchanged to the v20131013 logic.
            return logic.CreateNetworkProfilesFromCmdbModel2(machineProfile, machineConfiguration, hostProfile, addressDefinitions, macAddresses).Cast<Models.Common.v20131013.NetworkProfile>().ToCollection<Models.Common.v20131013.NetworkProfiles, Models.Common.v20131013.NetworkProfile>();
        }

        /// <summary>
        /// カスタムプロファイルの情報をCMDBモデルからWebモデルに変換する
        /// </summary>
        /// <param name="machineConfiguration"></param>
        /// <returns></returns>
        public Models.Common.v20121020.TemplateHostProfile CreateTemplateHostProfileFromCmdbModel(ZenvoNor.Model.CustomProfile hostProfile)
        {
            // Returns null for a missing profile, a missing OS setting or a missing
            // OrganizedDefinition; every template field other than OS type and name comes from
            // OrganizedDefinition.
            if (hostProfile == null)
            {
                return null;
            }

            // OSが未設定だった場合はnull
            if (hostProfile.OsCustomSetting == null)
            {
                return null;
            }

            if (hostProfile.OrganizedDefinition == null)
            {
                return null;
            }

            var profile = new Models.Common.v20121020.TemplateHostProfile();

            var osType = hostProfile.OsCustomSetting.OperatingSystemType;
            // The CMDB OS type is cast to WebOSType by numeric value, and the name of the matching
            // WebOSType member becomes the web string.
            profile.OSType = ((WebOSType)osType).ToString();
            // The OS name is looked up by code through OsNames, not through the per-instance list
            // that EnumerateOsNameInformation builds.
            profile.OSName = OsNames.GetOsNameByCode(hostProfile.OsCustomSetting.OperatingSystemNameCode);

            // The field selection mirrors CreateHostProfileFromCmdbModel, except that no account,
            // password or domain data is exported for a template.
            if (osType.IsWindowsFamily())
            {
                profile.Owner = hostProfile.OrganizedDefinition.Owner;
                profile.Organization = hostProfile.OrganizedDefinition.Organization;
                profile.ProductKey = hostProfile.OrganizedDefinition.ProductId;
                profile.Timezone = this.ConvertTimeZoneBaseTo(16, hostProfile.OrganizedDefinition.TimezoneCustomCode);
            }

            if (osType.IsWindowsServer())
            {
                LicenseMode licenseMode = hostProfile.OrganizedDefinition.LicenseMode;
                profile.LicenseMode = licenseMode.ToString();
                if (licenseMode == LicenseMode.PerServer)
                {
                    profile.MaxConnection = hostProfile.OrganizedDefinition.MaxConnection;
                }
            }
            return profile;
        }

        #endregion

        #region 登録時の変換

        /// <summary>
        /// Machine Profileの情報をWebモデルからCMDBモデルに変換する
        /// </summary>
        /// <param name="baseMachineProfile">更新元プロファイル</param>
        /// <param name="machineProfile">Webモデルの格納クラス</param>
        /// <param name="networkProfiles">Webモデルの格納クラス</param>
        /// <returns></returns>
        public ZenvoNor.Model.MachineProfile CreateMachineProfileFromWebModel2(
            ProfileSource baseProfileSource, ZenvoNor.Model.ServerGroup group,
            ZenvoNor.Model.Machine machine,
            ZenvoNor.Model.MachineProfile baseMachineProfile,
            ZenvoNor.Model.MachineProfile baseMachineConfiguration,
            Models.Common.v20140410.MachineProfile machineProfile,
            IEnumerable<NetworkProfileBase> networkProfiles)
        {
            // シナリオ由来のネットワークプロファイルを除外
            RemoveScenarioNetworkProfiles(baseMachineProfile);
            // Both base objects are changed in place, so neither the complement step nor the merge
            // below ever sees scenario-sourced NICs.
            RemoveScenarioNetworkProfiles(baseMachineConfiguration);

            // ネットワーク情報をスタンダードプロファイルからホストプロファイルに補完
            // 2013-10-14　昔ホストにあって今更追加されたネットワーク情報がプロビジョニングされない
            if (baseProfileSource == ProfileSource.Host)
            {
                // NICの数が増えている場合に補完する
                this.ComplementNetworkProfiles(baseMachineProfile, baseMachineConfiguration);
            }

            // baseMachineConfiguration is not passed on; it affects the result only through the
            // changes ComplementNetworkProfiles made to baseMachineProfile.
            return this.CreateMachineProfileFromWebModel(baseProfileSource, group, machine, baseMachineProfile, machineProfile, networkProfiles);
        }

        /// <summary>
        /// ネットワークプロファイルの情報をスタンダードプロファイルからホストプロファイルに補完
        /// </summary>
        /// <param name="baseMachineProfile">サーバに設定されたMachineProfile情報</param>
        /// <param name="baseMachineConfiguration">OSに設定されたMachineProfile情報</param>
        /// <returns></returns>
        //  2013-10-14　昔ホストにあって今更追加されたネットワーク情報がプロビジョニングされない
        public void ComplementNetworkProfiles(Model.MachineProfile baseMachineProfile, Model.MachineProfile baseMachineConfiguration)
        {
            // Rebuilds the server-level NIC list in the configuration's NIC order: each
            // configuration NIC keeps the standard definition at the same IndexId when there is
            // one, and otherwise the configuration entry itself is taken and marked host-sourced.
            // Standard NICs that are absent from the configuration are left out of the rebuilt
            // list.
            if (baseMachineProfile == null || baseMachineConfiguration == null)
            {
                return; // 呼び出し側と整合性合わすために、nullでも例外送出せず無視する
            }

            // NRE対策
            if (baseMachineProfile.NetworkProfiles == null)
            {
                baseMachineProfile.NetworkProfiles.SetItems(new Model.NetworkProfile[0]);
            }
            if (baseMachineConfiguration.NetworkProfiles == null)
            {
                baseMachineConfiguration.NetworkProfiles.SetItems(new Model.NetworkProfile[0]);
            }

            // ToDictionary throws ArgumentException if two standard NICs share an IndexId;
            // RemoveOrphanNetworkProfiles uses SafeToDictionary here instead.
            var baseProfiles = baseMachineProfile.NetworkProfiles.ToDictionary(e => e.IndexId);
            var newNetProfiles = new List<Model.NetworkProfile>();

            foreach (var e in baseMachineConfiguration.NetworkProfiles)
            {
                // NICの指定がおかしい場合は本処理ではスルーしておく
                if (e.IndexId <= 0)
                {
                    // Configuration NICs numbered zero or below are only logged, so they never
                    // reach the rebuilt list, and a standard NIC with that number is left out with
                    // them.
                    base.Logger.Debug("Invalid NIC number (ignored): Index={0}", e.IndexId);
                    continue;
                }

                if (baseProfiles.ContainsKey(e.IndexId))
                {
                    // OSプロファイルでなく、スタンダードが指定されていたらそっち優先
                    // スタンダードのプロファイルをホストプロファイルに反映させる
                    base.Logger.Debug("Use network definition: Index={0}", e.IndexId);
                    // Example: standard NICs {1, 2} and configuration NICs {1, 2, 3} give three
                    // NICs, where 1 and 2 are the standard objects and 3 is the configuration
                    // object with Source set to Host.
                    newNetProfiles.Add(baseProfiles[e.IndexId]);
                }
                else
                {
                    // スタンダードでもホストでも未定義だったらホストの定義を使用
                    base.Logger.Trace("Network definition not found. use network configuration instead: Index={0}", e.IndexId);
                    // This changes the configuration's own NetworkProfile object, which from here
                    // on is referenced by both profiles.
                    e.Source = ProfileSource.Host;
                    newNetProfiles.Add(e);
                }
            }

            // The list is replaced wholesale, so its order is the configuration's order, not the
            // standard profile's.
            baseMachineProfile.NetworkProfiles.SetItems(newNetProfiles.ToArray());
        }

        /// <summary>
        /// ネットワークプロファイルの不整合を補正
        /// </summary>
        /// <param name="baseMachineProfile">サーバに設定されたMachineProfile情報</param>
        /// <param name="baseMachineConfiguration">OSに設定されたMachineProfile情報</param>
        /// <returns></returns>
        public void RemoveOrphanNetworkProfiles(Model.MachineProfile baseMachineProfile, Model.MachineProfile baseMachineConfiguration)
        {
            // Keeps only the standard NICs whose IndexId also appears in the configuration, in
            // their original order; for example, standard {1, 2, 3} against configuration {1, 2}
            // leaves {1, 2}.
            if (baseMachineProfile == null || baseMachineConfiguration == null)
            {
                return; // 呼び出し側と整合性合わすために、nullでも例外送出せず無視する
            }

            // NRE対策
            if (baseMachineProfile.NetworkProfiles == null)
            {
                baseMachineProfile.NetworkProfiles.SetItems(new Model.NetworkProfile[0]);
            }
            if (baseMachineConfiguration.NetworkProfiles == null)
            {
                baseMachineConfiguration.NetworkProfiles.SetItems(new Model.NetworkProfile[0]);
            }

            // Only key presence is tested here, so the dictionary's values are never read.
            var currentProfiles = baseMachineConfiguration.NetworkProfiles.SafeToDictionary(e => e.IndexId);
            var newNetProfiles = new List<Model.NetworkProfile>();

            foreach (var e in baseMachineProfile.NetworkProfiles)
            {
                // 2013-09-25 ホスト内に存在しないスタンダード側のNIC定義は削除する
                if (!currentProfiles.ContainsKey(e.IndexId))
                {
                    base.Logger.Trace("Ignore orphan network definition: Index={0}, ConnectedDevice={1}", e.IndexId, e.ConnectedDevice);
                    continue;
                }

                newNetProfiles.Add(e);
            }

            baseMachineProfile.NetworkProfiles.SetItems(newNetProfiles.ToArray());
        }

        /// <summary>
        /// MachineProfileからシナリオプロファイル由来のネットワークプロファイルを削除.
        /// </summary>
        /// <param name="machineProfile">対象MachineProfile</param>
        /// <remarks>
        /// タスク投入後のポストチェックの整合性を保つ為の削除処理にあわせて.
        /// CMDBと同じように削除することでポストチェックを通過させる.
        /// </remarks>
        public void RemoveScenarioNetworkProfiles(Model.MachineProfile machineProfile)
        {
            // A null profile or an empty NIC list is left as it is; otherwise every NIC whose
            // Source is Scenario is removed from the list in place.
            if (machineProfile == null)
            {
               return;
            }

            if (machineProfile.NetworkProfiles.IsEmpty())
            {
                return;
            }

            machineProfile.NetworkProfiles.SetItems(
                machineProfile.NetworkProfiles
                    .Where(e => e.Source != ProfileSource.Scenario).ToArray());
        }

        /// <summary>
        /// Machine Profileの情報をWebモデルからCMDBモデルに変換する
        /// </summary>
        /// <param name="machineProfile"></param>
        /// <returns></returns>
        public Model.MachineProfile CreateMachineProfileFromWebModel(ProfileSource baseProfileSource, Model.ServerGroup group, Model.Machine machine, Model.MachineProfile baseMachineProfile, Models.Common.v20140410.MachineProfile machineProfile, IEnumerable<Models.Common.v20110902.NetworkProfileBase> networkProfiles)
        {
            // A missing base is treated as an empty profile, so CPU, memory, disks and NICs then
            // come only from the request.
            if (baseMachineProfile == null)
            {
                baseMachineProfile = new ZenvoNor.Model.MachineProfile();
            }

            // The request-only profile is built first; the steps below decide, resource by
            // resource, whether the request or the base wins.
            ZenvoNor.Model.MachineProfile result = this.CreateMachineProfileFromWebModel(group, machineProfile, networkProfiles);

            // A null CPU profile means the request did not mention CPU, so the base object is
            // reused unchanged; a CPU profile built from the request is marked Modify.
            if (result.CpuProfile == null)
            {
                // Web入力がない場合はベースプロファイルの入力値を維持
                result.CpuProfile = baseMachineProfile.CpuProfile;
            } else {
                // 入力している場合はModify指定する
                result.CpuProfile.Request = ProfileRequest.Modify;
            }
            // Memory follows the same rule as CPU: the base is reused when the request has none,
            // and otherwise the request is marked Modify.
            if (result.MemoryProfile == null)
            {
                // Web入力がない場合はベースプロファイルの入力値を維持
                result.MemoryProfile = baseMachineProfile.MemoryProfile;
            } else {
                // 入力している場合はModify指定する
                result.MemoryProfile.Request = ProfileRequest.Modify;
            }
            // Disk requests are merged only when the base comes from the machine; for any other
            // source the base disks are copied over and the request's disks are discarded.
            if (baseProfileSource == ProfileSource.Machine)
            {
                // After the merge, disks being added without a location are placed where the
                // system disk is.
                result.StorageProfiles.SetItems(this.MergeStorageModifyRequest(baseMachineProfile.StorageProfiles, result.StorageProfiles));
                result = this.SetStorageDestination(machine, result);
            }
            else
            {
                // サーバからくる情報は現存しているものなので、ディスク情報はSkipしてよい
                result.StorageProfiles.SetItems(baseMachineProfile.StorageProfiles);
            }

            // ネットワークは増減あり得るから、スタンダードの有無は判定する
            result.NetworkProfiles.SetItems(this.MergeNetworkModifyRequest(baseProfileSource, group, baseMachineProfile.NetworkProfiles, result.NetworkProfiles));
            // Unlike disks, NICs were merged above for every source, and MergeNetworkModifyRequest
            // may throw on conflicts, unknown NICs or badly ordered NIC numbers.
            return result;
        }

        /// <summary>
        /// Disks added to an existing machine without a location go where its system disk is.
        /// </summary>
        internal Model.MachineProfile SetStorageDestination(Model.Machine machine, Model.MachineProfile result)
        {
            // Only a system disk with a non-blank location can serve as the destination; if there
            // is none, the profile is returned untouched.
            var systemDisk = result.StorageProfiles.FirstOrDefault(e => e.Type == StorageType.SystemDisk && e.Location.IsNotBlank());
            if (systemDisk == null)
            {
                return result;
            }
            // Only disks being added that have a blank location and a non-raw disk type are given
            // the system disk's location. For example, a system disk at location L and a new data
            // disk with no location leave the data disk at L; the disk objects are updated in
            // place, and the same result object is returned.
            foreach (var disk in result.StorageProfiles.Where(e => e.Request == ProfileRequest.Add && e.Location.IsBlank() && !e.DiskType.IsRaw()))
            {
                // The machine may be null, in which case a null name is logged.
                this.Logger.Info("Disk destination: machine={0}, DeviceSlot={1}, Location={2}", machine == null ? null : machine.Name, disk.GetDeviceSlot(), systemDisk.Location);
                disk.Location = systemDisk.Location;
            }
            return result;
        }

        /// <summary>
        /// ストレージプロファイルの要求情報を基礎情報にマージする
        /// サーバプロファイルの変更時に必要（仮想マシンへの変更は含まれない）
        /// </summary>
        /// <param name="baseProfiles">基礎情報(詳細プロファイルから取得した情報)</param>
        /// <param name="modifyRequests">要求情報(RestController等への入力情報)</param>
        /// <returns>要求情報をマージした基礎情報</returns>
        internal Model.StorageProfile[] MergeStorageModifyRequest
            (IEnumerable<Model.StorageProfile> baseProfiles, IEnumerable<Model.StorageProfile> modifyRequests)
        {
            // 引数空なら，空配列で上書き
            baseProfiles = baseProfiles.ToEmptyIfNull();
            // Null inputs become empty sequences, so a null base with no requests gives an empty
            // array.
            modifyRequests = modifyRequests.ToEmptyIfNull();

            // DeviceSlot==nullはPostになるので，基礎情報を持たない特殊ケースにつき，個別に対応
            List<Model.StorageProfile> insert = modifyRequests.Where(e => e.GetDeviceSlot().IsBlank()).ToList();
            // Requests without a device slot are new disks with nothing to match against; they are
            // split off before the dictionaries are built and appended at the end.
            modifyRequests = modifyRequests.Where(e => e.GetDeviceSlot().IsNotBlank()).ToList();

            // マージ
            var baseDic = baseProfiles.ToDictionary(e => e.GetDeviceSlot());
            // Both dictionaries throw ArgumentException when two disks on the same side share a
            // device slot.
            var reqDic = modifyRequests.ToDictionary(e => e.GetDeviceSlot());
            // Distinct keeps the first-seen order, base slots first and then request-only slots,
            // and this fixes the order of the returned array.
            var allSlots = baseProfiles.Concat(modifyRequests).Select(e => e.GetDeviceSlot()).Distinct().ToArray();
            List<Model.StorageProfile> result = new List<Model.StorageProfile>();
            foreach (var slot in allSlots)
            {
                Model.StorageProfile baseProfile = baseDic.SafeGetValue(slot);
                // SafeGetValue gives null for a slot that is missing on one side, and the checks
                // below depend on that null.
                Model.StorageProfile reqProfile = reqDic.SafeGetValue(slot);
                // State, Postは WebConnecter で整合性チェック済み (変更しない場合Stateそのもの)
                if (reqProfile == null || reqProfile.Request == ProfileRequest.State)
                {
                    // No request, or a State request, keeps the base disk as it is; a State
                    // request for a slot with no base disk is dropped silently.
                    if (baseProfile != null)
                    {
                        result.Add(baseProfile);
                    }
                    continue;
                }
                //else State以外のリクエスト
                if (baseProfile == null)
                {
                    //  基礎情報ない場合は，エラー (Put, Patch, Delete 指定かつ指定デバイスあり)
                    throw new HttpDiskProfileNotFoundException(slot, reqProfile.Request);
                }
                //else 基礎情報あり + State以外のリクエスト
                MergeStorageProfile(baseProfile, reqProfile);
                // MergeStorageProfile changes the base object in place, so the caller's base list
                // sees the new Request, DiskType and Size as well.
                result.Add(baseProfile);
            }

            // Slot-less new disks come after all matched slots; for example, base {A, B} with
            // requests {B: Modify, no slot: Add} gives [A, merged B, new disk].
            return result.ToArray().Concat(insert).ToArray();
        }


        /// <summary>
        /// ストレージプロファイルの要求情報を基礎情報にマージする
        /// </summary>
        /// <param name="baseProfile">基礎情報(詳細プロファイルから取得した情報)</param>
        /// <param name="modifyRequest">要求情報(RestController等への入力情報)</param>
        internal void MergeStorageProfile(Model.StorageProfile baseProfile, Model.StorageProfile modifyRequest)
        {
            // DiskType, Type 変更はエラー (既に上位で整合性チェック済み)
            if (baseProfile.Type != modifyRequest.Type)
            {
                // The slice type may never change, and this check runs before anything on the base
                // is touched.
                throw new HttpInvalidDiskProfileException(
                    "Cannot modify Type: {0} => {1}, DeviceSlot={2}",
                    baseProfile.Type, modifyRequest.Type, modifyRequest.GetDeviceSlot());
            }
            // If either side is a raw disk, the full disk types are compared by their JSON string
            // form and must match exactly; non-raw disks may differ and are reconciled below.
            if (baseProfile.DiskType.IsRaw() || modifyRequest.DiskType.IsRaw())
            {
                string baseDiskType = baseProfile.DiskType.ToJsonString();
                string newDiskType = modifyRequest.DiskType.ToJsonString();
                if (baseDiskType != newDiskType)
                {
                    throw new HttpInvalidDiskProfileException(
                        "Cannot modify DiskType: {0} => {1}, DeviceSlot={2}",
                        baseDiskType, newDiskType, modifyRequest.GetDeviceSlot());
                }
            }

            // Requestは，要求情報の内容を反映する
            baseProfile.Request = modifyRequest.Request;

            // Modify指定以外は，さらにDetailは不要
            if (modifyRequest.Request != ProfileRequest.Modify)
            {
                // For every request other than Modify only the Request value is copied, and
                // DiskType and Size keep their base values.
                return;
            }

            // Thick/Thin の切り替え
            if (baseProfile.DiskType.IsSet(DiskType.Thick) && modifyRequest.DiskType.IsSet(DiskType.Thin))
            {
                // Thick and Thin are flags: switching clears one and sets the other while keeping
                // the base's remaining flags. For example, a Thick base with a Thin request
                // becomes Thin, and a request that carries neither flag changes nothing.
                baseProfile.DiskType &= ~DiskType.Thick;
                baseProfile.DiskType |= DiskType.Thin;
            }
            else if (baseProfile.DiskType.IsSet(DiskType.Thin) && modifyRequest.DiskType.IsSet(DiskType.Thick))
            {
                baseProfile.DiskType &= ~DiskType.Thin;
                baseProfile.DiskType |= DiskType.Thick;
            }

            // Size
            baseProfile.Size = modifyRequest.Size;
        }

        /// <summary>
        /// Merges NIC requests into the base list by IndexId and returns the result sorted by
        /// IndexId after validation. With a machine-sourced base, a request with no matching NIC
        /// must be Add and a request with a matching NIC must not be, and the affected NICs get
        /// their logical network resolved to a VLAN name. With any other source, a non-State
        /// request replaces or adds the NIC as given, and a Remove request leaves it out.
        /// </summary>
        internal Model.NetworkProfile[] MergeNetworkModifyRequest(
            ProfileSource baseProfileSource,Model.ServerGroup group, IEnumerable<Model.NetworkProfile> baseProfiles, IEnumerable<Model.NetworkProfile> modifyRequests)
        {
            // 引数空なら，空配列で上書き
            baseProfiles = baseProfiles.ToEmptyIfNull();
            // Null inputs become empty sequences, so with no base and no requests the validation
            // receives an empty array.
            modifyRequests = modifyRequests.ToEmptyIfNull();

            // マージ
            var baseDic = baseProfiles.ToDictionary(e => e.IndexId);
            // Both dictionaries throw ArgumentException when two NICs on the same side share an
            // IndexId.
            var reqDic = modifyRequests.ToDictionary(e => e.IndexId);
            // The order of allNicNumbers does not matter, because the merged list is sorted by
            // IndexId before it is returned.
            var allNicNumbers = baseProfiles.Concat(modifyRequests).Select(e => e.IndexId).Distinct().ToArray();
            List<Model.NetworkProfile> result = new List<Model.NetworkProfile>();
            List<Model.NetworkProfile> insert = new List<Model.NetworkProfile>();
            foreach (var nicNumber in allNicNumbers)
            {
                Model.NetworkProfile baseProfile = baseDic.SafeGetValue(nicNumber);
                Model.NetworkProfile reqProfile = reqDic.SafeGetValue(nicNumber);

                // No request, or a State request, keeps the base NIC; a State request for an
                // unknown NIC is dropped.
                if (reqProfile == null || reqProfile.Request == ProfileRequest.State)
                {
                    if (baseProfile != null)
                    {
                        result.Add(baseProfile);
                    }
                    continue;
                }
                //else State以外のリクエスト
                if (baseProfile == null)
                {
                    if (baseProfileSource == ProfileSource.Machine)
                    {
                        // 基礎情報ない場合は，エラー (Put, Patch, Delete 指定)
                        if (reqProfile.Request != ProfileRequest.Add)
                        {
                            throw new HttpNetworkProfileNotFoundException(nicNumber, reqProfile.Request);
                        }
                        // A new machine NIC is marked active and resolved to its VLAN name, then
                        // held in insert, which is joined with result before sorting.
                        reqProfile.ActiveState = true;
                        ResolveVirtualNetworkName(group, reqProfile);
                        insert.Add(reqProfile);
                    }
                    else
                    {
                        // ホスト情報の場合，リクエストの要求をそのまま引き継ぐ
                        if (reqProfile.Request != ProfileRequest.Remove)
                        {
                            // From the host side, a request with no base NIC is taken without VLAN
                            // resolution; a Remove in that case has nothing to remove and is
                            // dropped.
                            result.Add(reqProfile);
                        }
                    }
                    continue;
                }
                //else 基礎情報あり + State以外のリクエスト

                if (baseProfileSource == ProfileSource.Machine)
                {
                    // 基礎情報がある場合でAddがあったらエラー (Post など)
                    if (reqProfile.Request == ProfileRequest.Add)
                    {
                        // On a machine-sourced base, a NIC that already exists cannot be added
                        // again.
                        throw new HttpNetworkProfileConflictException(nicNumber, reqProfile.Request);
                    }

                    // MergeNetworkProfile turns the base NIC into a Logical one unless the request
                    // is Remove, and ResolveVirtualNetworkName then maps it to a VLAN name and
                    // switches it back to NetworkAdapter; a Remove on a NetworkAdapter NIC skips
                    // resolution entirely.
                    MergeNetworkProfile(baseProfile, reqProfile);
                    ResolveVirtualNetworkName(group, baseProfile);
                    result.Add(baseProfile);   
                }
                else
                {
                    // On the host side the request object replaces the base NIC outright, and a
                    // Remove drops the NIC from the result.
                    if (reqProfile.Request != ProfileRequest.Remove)
                    {
                        // ホストのみ修正では リクエストで要求があるスタンダードはEditされていなくても
                        // ホスト側下記情報にマージして要求を反映
                        result.Add(reqProfile);
                    }
                }
            }

            // The sort by IndexId is what makes the consecutive-number and tail-position checks
            // meaningful; for example, base {1, 2} from the machine with request {3: Add} gives
            // [1, 2, 3 (Add)], which passes.
            return ValidateNetworkProfiles(result.ToArray().Concat(insert).OrderBy(e => e.IndexId).ToArray());
        }

        /// <summary>
        /// Copies the request type onto the base NIC. Unless the request is Remove, it also takes
        /// the request's index and connected device and marks the type Logical instead of
        /// NetworkAdapter, because the connected device coming from
        /// CreateNetworkProfilesFromWebModel is a logical network name that still needs resolving.
        /// </summary>
        internal void MergeNetworkProfile(Model.NetworkProfile baseProfile, Model.NetworkProfile modifyRequest)
        {
            // Requestは，要求情報の内容を反映する
            baseProfile.Request = modifyRequest.Request;

            // Delete指定時，さらにDetailは不要 
            if (modifyRequest.Request == ProfileRequest.Remove)
            {
                return;
            }

            baseProfile.Type &= ~NetworkType.NetworkAdapter;
            baseProfile.Type |= NetworkType.Logical;
            baseProfile.IndexId = modifyRequest.IndexId;
            baseProfile.ConnectedDevice = modifyRequest.ConnectedDevice;
        }

        /// <summary>
        /// Only Logical NICs are resolved: the logical name is looked up within the server group,
        /// the VLAN name replaces ConnectedDevice, and the Logical flag is swapped for
        /// NetworkAdapter. A NetworkAdapter NIC returns silently, and any other type is logged as a
        /// warning and left unchanged.
        /// </summary>
        internal void ResolveVirtualNetworkName(Model.ServerGroup group ,Model.NetworkProfile p)
        {
            // 論理ネットワーク名から仮想ネットワーク名の解決
            if (!p.Type.IsSet(NetworkType.Logical))
            {
                if (!p.Type.IsSet(NetworkType.NetworkAdapter))
                {
                    this.Logger.Warn("NetworkType not supported: {0}", p.Type);
                }
                return;  // 2012-09-18 サーバごとのネットワーク割当変更考慮
            }

            // 論理ネットワーク名から仮想ネットワーク名の解決
            var networkLogic = LogicFactory.Get<INetworkLogic>();
            string vlanName = networkLogic.GetVlanNameByNetworkName(group, p.ConnectedDevice);
            this.Logger.Info("Resolve VLAN name from logical network name: [{0}] => [{1}]", p.ConnectedDevice, vlanName);
            p.ConnectedDevice = vlanName;
            p.Type &= ~NetworkType.Logical;
            p.Type |= NetworkType.NetworkAdapter; // 仮想ネットワーク名が取れたら、変更を実施できる状態になったとする
        }

        /// <summary>
        /// 前後関係（NicNumber連番同士）が不正ならエラーにする
        /// </summary>
        /// <param name="profiles"></param>
        internal Model.NetworkProfile[] ValidateNetworkProfiles(Model.NetworkProfile[] profiles)
        {
            // An empty array skips every check.
            if (profiles.IsEmpty())
            {
                return profiles;
            }

            // The checks expect the profiles sorted by IndexId, which is how
            // MergeNetworkModifyRequest supplies them; each check trace-logs the whole list before
            // it throws HttpInvalidNetworkProfileException.
            ValidateNetworkProfilesNicNumber(profiles);
            ValidateNetworkProfilesOrder(profiles, ProfileRequest.Add);
            ValidateNetworkProfilesOrder(profiles, ProfileRequest.Remove);

            return profiles;
        }

        internal void ValidateNetworkProfilesNicNumber(Model.NetworkProfile[] profiles)
        {
            // -1 means no NIC has been seen yet, so the first NIC may carry any number and each
            // later one must be exactly one higher. For example, 1, 2, 4 fails at 4 with a skip
            // from 2, while 2, 3 passes; 1, 1 also fails because its two numbers are not one
            // apart.
            int latestNicNumber = -1;

            foreach (var p in profiles)
            {
                if (latestNicNumber != -1 && latestNicNumber + 1 != p.IndexId)
                {
                    DebugLogNetworkProfiles(profiles);
                    throw new HttpInvalidNetworkProfileException("Invalid NetworkProfile: NetworkProfile skipped from NicNumber={0} to NicNumber={1}.", latestNicNumber, p.IndexId);
                }
                latestNicNumber = p.IndexId;
            }
        }

        /// <summary>
        /// Add/Remove が混在していた場合は不正
        /// </summary>
        /// <param name="profiles"></param>
        internal void ValidateNetworkProfilesOrder(Model.NetworkProfile[] profiles, ProfileRequest request)
        {
            // Skips the leading NICs with another request type, then the run of NICs with the
            // given type; anything left means a NIC follows that run, so the requests of that type
            // were not all at the tail. For Add, [State, Add, Add] leaves nothing and passes,
            // while [Add, State] leaves [State] and throws, naming that State NIC's number.
            Model.NetworkProfile[] existings = profiles.SkipWhile(e => e.Request != request).SkipWhile(e => e.Request == request).ToArray();

            if (existings.Length == 0)
            {
                return;
            }

            DebugLogNetworkProfiles(profiles);
            throw new HttpInvalidNetworkProfileException("Invalid NetworkProfile: Cannot {0} NetworkProfile(s) before existing NetworkProfile(s) (NicNumber={1})", request.ToLowerString(), existings[0].IndexId);
        }

        internal void DebugLogNetworkProfiles(Model.NetworkProfile[] profiles)
        {
            // Trace-level dump of the whole list, written just before a validation error is
            // thrown.
            if (profiles.IsEmpty())
            {
                this.Logger.Trace("Empty NetworkProfiles.");
                return;
            }

            foreach (var e in profiles)
            {
                this.Logger.Trace("NetworkProfile NicNumber={0}, RequestType={1}, ConnectedDevice={2}, Address={3}", e.IndexId, e.Request, e.ConnectedDevice, e.Address);
            }
        }

        /// <summary>
        /// Merges the DNS and WINS definitions from the network requests into the base host
        /// profile, keyed by NIC number and name server type, and returns that same object, or a
        /// new one when none was given.
        /// </summary>
        public Model.CustomProfile CreateHostProfileFromWebModel(Model.MachineProfile baseMachineProfile, Model.CustomProfile baseHostProfile, IEnumerable<Models.Common.v20110902.NetworkProfileBase> modifyRequests)
        {
            // A new profile gets an empty OsCustomSetting so that the OS type read below does not
            // hit null.
            if (baseHostProfile == null)
            {
                baseHostProfile = new Model.CustomProfile()
                {
                    OsCustomSetting = new Model.OsCustomSetting()
                };
            }

            // With no requests there is nothing to merge, so the base profile, which may have just
            // been created, is returned unchanged.
            if (modifyRequests.IsEmpty())
            {
                return baseHostProfile; // モニタリング設定も更新していないので、メソッドを抜けてOK
            }

            var baseNetworks = baseHostProfile.NetworkCustomDefinitions.ToEmptyIfNull();

            // proposal由来のリクエストは除外
            // これはホストプロファイル登録後にスタンダードプロファイルが更新された際に、その情報が失われてしまうのを防ぐ為である
            modifyRequests = modifyRequests.ToEmptyIfNull()
                .Where(e => { var reqType = e.RequestType.ToEnum<WebNetworkProfileRequest>("A"); return reqType == WebNetworkProfileRequest.Add || reqType == WebNetworkProfileRequest.Modify; }).ToList();


            // The filter above keeps only Add and Modify requests, so State and Remove NICs add no
            // name servers; the OS type then decides which kinds of name server
            // CreateNetworkCustomDefinition produces.
            var osType = baseHostProfile.OsCustomSetting.OperatingSystemType;

            var newNetworks = this.CreateNetworkCustomDefinition(modifyRequests, osType).ToList();

            // This is the server's NIC list; an existing name server definition is kept only if
            // its NIC number still appears in it.
            var baseNetProfiles = baseMachineProfile.NetworkProfiles.ToEmptyIfNull();

            // 既存のNICに対応する定義は、リクエストに同じ種別の定義があればそれで置き換え、なければ既存の定義を残す
            var newNetworksList = new List<Model.NetworkCustomDefinition>();
            foreach (var network in baseNetworks)
            {
                // Existing definitions for NICs the server no longer has are dropped. For a NIC
                // that is kept, a new definition with the same NIC number and name server type
                // replaces the old one and is taken out of newNetworks so it is not added twice;
                // otherwise the old definition stays.
                if (baseNetProfiles.FirstOrDefault(e => network.NicNumber == e.IndexId) != null)
                {
                    var removeTarget = newNetworks.FirstOrDefault(e => network.NicNumber == e.NicNumber && network.NameServerType == e.NameServerType);
                    newNetworksList.Add(removeTarget ?? network);
                    // When nothing matched, removeTarget is null and List.Remove finds no null
                    // entry, so the list is unchanged.
                    newNetworks.Remove(removeTarget);
                }
            }

            // New definitions with no existing counterpart are appended after the kept ones. For
            // example, existing DNS for NICs 1 and 2, a server with NIC 1 only, and a request with
            // only WINS addresses for NIC 1 give [DNS NIC 1 (existing), WINS NIC 1 (new)].
            newNetworksList.AddRange(newNetworks);
            baseHostProfile.NetworkCustomDefinitions.SetItems(newNetworksList.ToArray());

            return baseHostProfile;
        }

        /// <summary>
        /// Machine Profileの情報をWebモデルからCMDBモデルに変換する
        /// </summary>
        /// <param name="machineProfile"></param>
        /// <returns></returns>
        public Model.MachineProfile CreateMachineProfileFromWebModel(Model.ServerGroup group, Models.Common.v20140410.MachineProfile machineProfile, IEnumerable<Models.Common.v20110902.NetworkProfileBase> networkProfiles)
        {
            // Builds a profile from the request alone: CPU, memory and disks only when a machine
            // profile is given, and NICs only when network profiles are given; anything missing
            // stays null or empty for the caller to fill from a base.
            var result = new ZenvoNor.Model.MachineProfile();

            // Machine Profileはスタンダードにしかそんざいしない
            result.ComputerSystemProfile = new ZenvoNor.Model.ComputerSystemProfile { NamedFlag = false };

            if (machineProfile != null)
            {
                result.CpuProfile = this.CreateCpuProfileFromWebModel(machineProfile.CPU);
                result.MemoryProfile = this.CreateMemoryProfileFromWebModel(machineProfile.Memory);
                result.StorageProfiles.SetItems(this.CreateStorageProfilesFromWebModel(machineProfile.Disks));
            }

            if (networkProfiles != null)
            {
                result.NetworkProfiles.SetItems(this.CreateNetworkProfilesFromWebModel(group, networkProfiles));
            }

            return result;
        }

        /// <summary>
        /// Machine ProfileのCPUプロファイルの情報をWebモデルからCMDBモデルに変換する
        /// </summary>
        /// <param name="cpuProfile"></param>
        /// <returns></returns>
        internal Model.ResourceAllocationBase CreateCpuProfileFromWebModel(CpuProfile cpuProfile)
        {
            // Null in gives null out, which CreateMachineProfileFromWebModel reads as no CPU
            // change requested.
            if (cpuProfile == null)
            {
                return null;
            }

            // Share is parsed as a CpuShare member name and stored as that member's numeric value
            // in Weight; count, limit and reservation are copied as given.
            return new Model.ResourceAllocationBase()
            {
                Source = ProfileSource.Host,
                VirtualQuantity = cpuProfile.Count,
                Limit = cpuProfile.Limit,
                Weight = (int)cpuProfile.Share.ToEnum<CpuShare>("CPU.Share"),
                Reservation = cpuProfile.Reservation,

            };
        }

        /// <summary>
        /// Machine ProfileのMemoryプロファイルの情報をWebモデルからCMDBモデルに変換する
        /// </summary>
        /// <param name="memoryProfile"></param>
        /// <returns></returns>
        internal Model.ResourceAllocationBase CreateMemoryProfileFromWebModel(MemoryProfile memoryProfile)
        {
            // Same mapping as the CPU conversion, with the memory size as VirtualQuantity and
            // Share parsed as a MemoryShare.
            if (memoryProfile == null)
            {
                return null;
            }

            return new Model.ResourceAllocationBase()
            {
                Source = ProfileSource.Host,
                VirtualQuantity = memoryProfile.Size,
                Limit = memoryProfile.Limit,
                Weight = (int)memoryProfile.Share.ToEnum<MemoryShare>("Memory.Share"),
                Reservation = memoryProfile.Reservation,
            };
        }

        /// <summary>
        /// Machine ProfileのDiskプロファイルの情報をWebモデルからCMDBモデルに変換する
        /// </summary>
        /// <param name="diskProfiles"></param>
        /// <returns></returns>
        internal Model.StorageProfile[] CreateStorageProfilesFromWebModel(Models.Common.v20131013.DiskProfiles diskProfiles)
        {
            // An empty disk list gives null rather than an empty array.
            if (diskProfiles.IsEmpty())
            {
                return null;
            }

            var result = new List<Model.StorageProfile>();
            foreach (var e in diskProfiles)
            {
                // Each web enum is parsed from its string and then cast to the CMDB enum, so the
                // mapping follows their numeric values.
                var requestType = (ProfileRequest)e.RequestType.ToEnum<WebDiskProfileRequest>("Disks.RequestType");
                var sliceType = (StorageType)e.Type.ToEnum<WebStorageType>("Disks.Type");
                var diskType = (DiskType)e.DiskType.ToEnum<WebDiskType>("Disks.DiskType");
                var p = new Model.StorageProfile
                {
                    Source = ProfileSource.Host,
                    Request = requestType,
                    Type = sliceType,
                    DiskType = diskType,
                    Condition = e.DatastoreTags.Join(" "),
                    Size = e.Size
                };

                // The device slot is set after construction through SetDeviceSlot; a blank slot is
                // what later marks the disk as new in MergeStorageModifyRequest.
                p.SetDeviceSlot(e.DeviceSlot);
                // Only raw disks that are being added have their size converted; every other disk
                // keeps the request's Size as given.
                if (requestType == ProfileRequest.Add && diskType.IsRaw())
                {
                    // 特別規約の変換 MB => GB
                    p.Size = this.ConvertRawDiskSize(e);
                }
                result.Add(p);
            }
            return result.ToArray();
        }

        /// <summary>
        /// プロパティ情報を変換する
        /// </summary>
        /// <param name="r"></param>
        /// <param name="machineProfileRequest"></param>
        public void UpdateCustomProperties(Model.MachineProfile r, Guid targetId, ElementType targetType, Models.Common.v20140410.MachineProfile machineProfileRequest)
        {
            // A null request, or one with no properties, removes the custom setting profile
            // entirely; otherwise an existing one is reused, marked host-sourced, and its property
            // list is replaced.
            if (machineProfileRequest == null || machineProfileRequest.Properties.IsEmpty())
            {
                r.CustomSettingProfile = null;
                return;
            }

            if (r.CustomSettingProfile == null)
            {
                r.CustomSettingProfile = new Model.CustomSettingProfile();
            }

            r.CustomSettingProfile.Source = ProfileSource.Host;
            r.CustomSettingProfile.Properties = this.CreateCustomProperties(targetId, targetType, machineProfileRequest.Properties);
        }

        /// <summary>
        /// プロパティ情報を変換する
        /// </summary>
        /// <param name="r"></param>
        /// <param name="props"></param>
        public void UpdateCustomProperties(Model.CustomProfile r, Guid targetId, ElementType targetType, Models.Common.v20140410.CustomProperties props)
        {
            // Empty properties clear the list; otherwise the whole list is replaced with
            // properties bound to the given target id and type.
            if (props.IsEmpty())
            {
                r.CustomProperties.Clear();
                return;
            }

            r.CustomProperties.SetItems(this.CreateCustomProperties(targetId, targetType, props));
        }

        /// <summary>
        /// Each web property becomes a CMDB property that carries the same target id and type;
        /// empty input gives null.
        /// </summary>
        private Model.CustomProperty[] CreateCustomProperties(Guid targetId, ElementType targetType, Models.Common.v20140410.CustomProperties props)
        {
            if (props.IsEmpty())
            {
                return null;
            }

            return props.Select(e => new Model.CustomProperty
            {
                TargetId = targetId,
                TargetType = targetType,
                Name = e.Name,
                Value = e.Value
            }).ToArray();
        }

        /// <summary>
        /// The request gives a raw disk size that must be an exact multiple of unit, which is the
        /// LUN size range from settings times DiskSizeBase; the size is then divided by
        /// DiskSizeBase. For example, with a range of 2, a size of 5 times DiskSizeBase throws,
        /// while 4 times DiskSizeBase gives 4.
        /// </summary>
        private int ConvertRawDiskSize(Models.Common.v20110902.DiskProfile diskProfile)
        {
            // 特殊な場合として排他
            var logic = this.LogicFactory.Get<ISettingLogic>();
            int unit = logic.GetLunSizeRange() * Constants.DiskSizeBase; // MB
            if (diskProfile.Size % unit != 0)
            {
                throw new HttpInvalidDiskProfileException("Invalid DiskProfile: Size must be multiple of {0}: Size={1}, DiskType={2}", unit, diskProfile.Size, diskProfile.DiskType);
            }

            int result = diskProfile.Size / Constants.DiskSizeBase; // GB
            this.Logger.Trace("Convert {0} disk size: {1:#,0}MB => {2:#,0}GB", diskProfile.DiskType, diskProfile.Size, result);
            return result;
        }

        /// <summary>
        /// ネットワークプロファイルの情報をWebモデルからCMDBモデルに変換する
        /// </summary>
        /// <param name="networkProfiles"></param>
        internal Model.NetworkProfile[] CreateNetworkProfilesFromWebModel(Model.ServerGroup group, IEnumerable<Models.Common.v20110902.NetworkProfileBase> networkProfiles)
        {
            // Empty input gives null. Each request becomes a host-sourced Logical NIC whose
            // ConnectedDevice is still the logical network name; ResolveVirtualNetworkName turns
            // it into a VLAN name during the merge.
            if (networkProfiles.IsEmpty())
            {
                return null;
            }

            var networkLogic = this.LogicFactory.Get<INetworkLogic>();

            var result = new List<Model.NetworkProfile>();
            foreach (var e in networkProfiles)
            {
                // The request type is parsed as a web enum and cast to ProfileRequest by numeric
                // value.
                var requestType = (ProfileRequest)e.RequestType.ToEnum<WebNetworkProfileRequest>("NetworkProfiles.RequestType");

                string vlanName = null;
                if (requestType != ProfileRequest.State)
                {
                    // 論理ネットワーク名から仮想ネットワーク名の解決
                    vlanName = networkLogic.GetVlanNameByNetworkName(group, e.LogicalNetwork);
                    this.Logger.Info("Logical network=[{0}], VLAN name=[{1}]", e.LogicalNetwork, vlanName);
                }

                var p = new Model.NetworkProfile
                {
                    Source = ProfileSource.Host,
                    Request = requestType,
                    Type = NetworkType.Logical,
                    IndexId = e.NicNumber,
                    ConnectedDevice = e.LogicalNetwork,
                    // Addressは処理中で記録するので、ここでは省略
                };
                result.Add(p);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Host Profileの情報をWebモデルからCMDBモデルに変換する
        /// </summary>
        /// <param name="hostProfile"></param>
        public Model.CustomProfile CreateHostProfileFromWebModel(Models.Common.v20140410.HostProfile hostProfile, IEnumerable<Models.Common.v20110902.NetworkProfileBase> networkProfiles, OsNameInformation osInfo, Dictionary<string, bool> updatePasswords, ApiVersion ver)
        {
            // All three parts are created up front so that UpdateHostProfile can assign fields
            // without null checks; NetworkCustomDefinitions are filled only by the second
            // UpdateHostProfile call.
            var result = new Model.CustomProfile
            {
                OsCustomSetting = new Model.OsCustomSetting(),      // null回避は先にかましておかないと            
                OrganizedDefinition = new Model.OrganizedDefinition(),
                OsCustomDefinition = new Model.OsCustomDefinition(),
                // NetworkCustomDefinitions: left empty, 更新対象でないので
            };

            // Without a host profile the result keeps only its empty parts, and the network
            // profiles are ignored too.
            if (hostProfile != null)
            {
                // updatePasswords gets an entry set to true for each password field this call
                // writes, so the caller can tell which were supplied.
                UpdateHostProfile(result, hostProfile, osInfo, updatePasswords, ver);
                UpdateHostProfile(result, networkProfiles, osInfo.OsType);
            }

            return result;
        }

        /// <summary>
        /// Host Profileの情報をWebモデルからCMDBモデルに変換する
        /// </summary>
        internal void UpdateHostProfile(Model.CustomProfile r, Models.Common.v20140410.HostProfile hostProfile, OsNameInformation osInfo, Dictionary<string, bool> updatePasswords, ApiVersion ver)
        {
            // Marks all three parts as host-sourced, then copies fields by OS family in the same
            // groups that the display conversion reads back.
            r.OsCustomSetting.Source = ProfileSource.Host;
            r.OrganizedDefinition.Source = ProfileSource.Host;
            r.OsCustomDefinition.Source = ProfileSource.Host;

            r.OsCustomSetting.OperatingSystemType = osInfo.OsType;
            r.OsCustomSetting.OperatingSystemNameCode = osInfo.OsNameCode;
            r.OsCustomSetting.DefaultAccount = this.GetDefaultAccount(hostProfile, osInfo.OsType);
            r.OsCustomSetting.DefaultPassword = hostProfile.Password;
            // The account password is flagged as updated in every case, even when the request's
            // password is blank; the domain password is flagged only in the Domain branch below.
            updatePasswords["AccountPassword"] = true;

            // Before v20140410, first logon commands in the request are ignored.
            if (ApiVersion.v20140410 <= ver)
            {
                r.OsCustomSetting.OperatingSystemNameCode = osInfo.OsNameCode;
                r.FirstLogonCommands.SetItems(CreateFirstLogonCommands(hostProfile.FirstLogonCommands));
            }

            if (osInfo.OsType.IsWindowsFamily())
            {
                r.OrganizedDefinition.Owner = hostProfile.Owner;
                r.OrganizedDefinition.Organization = hostProfile.Organization;
                r.OrganizedDefinition.ProductId = hostProfile.ProductKey;
                // The timezone arrives in base 16 and is stored in base 10, the reverse of the
                // display conversion; for example, "55" becomes "85".
                r.OrganizedDefinition.TimezoneCustomCode = this.ConvertTimeZoneBaseTo(10, hostProfile.Timezone);

                DomainType domainType = hostProfile.DomainType.ToEnum<DomainType>("HostProfile.DomainType");
                r.OsCustomDefinition.DomainType = domainType;
                r.OsCustomDefinition.NetworkName = hostProfile.NetworkName;
                // The domain account, the domain password and the DomainPassword flag are set only
                // for the Domain type.
                if (domainType == DomainType.Domain)
                {
                    r.OsCustomDefinition.DomainAccount = hostProfile.DomainAccount;
                    r.OsCustomDefinition.DomainPassword = hostProfile.DomainPassword;
                    updatePasswords["DomainPassword"] = true;
                }
            }

            // The licence mode is optional, so a blank value leaves the new OrganizedDefinition's
            // default; MaxConnection is taken only for per-server mode and, unlike in
            // CreateTemplateProfileFromWebModel, is not range-checked here.
            if (osInfo.OsType.IsWindowsServer() && hostProfile.LicenseMode.IsNotBlank())
            {
                LicenseMode licenseMode = hostProfile.LicenseMode.ToEnum<LicenseMode>("HostProfile.LicenseMode");
                r.OrganizedDefinition.LicenseMode = licenseMode;
                if (licenseMode == LicenseMode.PerServer)
                {
                    r.OrganizedDefinition.MaxConnection = hostProfile.MaxConnection;
                }
            }

            if (osInfo.OsType.IsLinuxFamily())
            {
                r.OsCustomDefinition.DomainSuffix = hostProfile.DomainSuffix;
            }
        }

        /// <summary>
        /// Host Profileの情報をWebモデルからCMDBモデルに変換する
        /// </summary>
        internal void UpdateHostProfile(Model.CustomProfile r, IEnumerable<Models.Common.v20110902.NetworkProfileBase> networkProfiles, OperatingSystemType osType)
        {
            // Replaces every name server definition with those built from all the requests,
            // including State and Remove ones, which the other CreateHostProfileFromWebModel
            // overload filters out.
            r.NetworkCustomDefinitions.SetItems(CreateNetworkCustomDefinition(networkProfiles, osType).ToArray());
        }

        /// <summary>
        /// Each NIC yields a DNS definition and, for the Windows family, a WINS definition; a
        /// tertiary DNS address is read only for the Linux family. Definitions with no address at
        /// all are skipped by AddNetworkCustomDefinition, and empty input gives an empty list,
        /// never null.
        /// </summary>
        internal IEnumerable<Model.NetworkCustomDefinition> CreateNetworkCustomDefinition(IEnumerable<Models.Common.v20110902.NetworkProfileBase> networkProfiles, OperatingSystemType osType)
        {
            var result = new List<Model.NetworkCustomDefinition>();

            if (networkProfiles.IsEmpty())
            {
                return result;
            }

            foreach (var p in networkProfiles)
            {
                AddNetworkCustomDefinition(result, NameServerType.Dns, p.NicNumber, p.PrimaryDNS, p.SecondaryDNS, osType.IsLinuxFamily() ? p.TertiaryDNS : null);
                if (osType.IsWindowsFamily())
                {
                    AddNetworkCustomDefinition(result, NameServerType.Wins, p.NicNumber, p.PrimaryWINS, p.SecondaryWINS, null); // WINSはNULLを渡す
                }
            }

            return result;
        }

        /// <summary>
        /// アカウント・パスワードの情報を考慮のうえデフォルトのアカウントを算出する
        /// </summary>
        /// <param name="hostProfile"></param>
        internal string GetDefaultAccount(Models.Common.v20110902.HostProfile hostProfile, OperatingSystemType osType)
        {
            // A non-blank account in the request wins; otherwise the per-family constant is used.
            if (hostProfile.Account.IsNotBlank())
            {
                return hostProfile.Account;
            }

            if (osType.IsWindowsFamily())
            {
                // windowsは文字列だけでOK
                return WindowsDefaultAccount;
            }

            return UnixDefaultAccount;
        }

        /// <summary>
        /// The upper-case name of the type is appended to each field label passed to
        /// SafeToIPAddress, so DNS and WINS errors name different fields; a definition is added
        /// unless all three addresses come back null.
        /// </summary>
        internal void AddNetworkCustomDefinition(List<Model.NetworkCustomDefinition> networks, NameServerType type, int nicNumber, string primaryIPAddress, string secondaryIPAddress, string tertiaryIPAddress)
        {
            string t = type.ToUpperString();
            var primary = primaryIPAddress.SafeToIPAddress("NetworkProfiles.Primary" + t);
            var secondary = secondaryIPAddress.SafeToIPAddress("NetworkProfiles.Secondary" + t);
            var tertiary = tertiaryIPAddress.SafeToIPAddress("NetworkProfiles.Tertiary" + t);

            if (primary == null && secondary == null && tertiary == null)
            {
                return;
            }

            var r = new Model.NetworkCustomDefinition
            {
                Source = ProfileSource.Host,
                NicNumber = nicNumber,
                NameServerType = type,
                PrimaryIpAddress = primary,
                SecondaryIpAddress = secondary,
                TertiaryIpAddress = tertiary
            };
            networks.Add(r);
        }

        /// <summary>
        /// toBase is the target radix and the input is read in the other one: 16 reads decimal and
        /// writes hexadecimal, and 10 reads hexadecimal and writes decimal. Any other radix throws
        /// ArgumentException before the input is looked at, and a blank code gives null.
        /// </summary>
        internal string ConvertTimeZoneBaseTo(int toBase, string tzCode)
        {
            switch (toBase)
            {
                case 10:
                case 16:
                    break;
                default:
                    throw new ArgumentException("toBase must be 10 or 16");
            }
            // 入力が空の場合はスルー
            if (tzCode.IsBlank())
            {
                return default(string);
            }
            // 基数変換の場合は逆変換
            int fromBase = toBase == 10 ? 16 : 10;
            // Example: "85" with toBase 16 gives "55", and "55" with toBase 10 gives "85".
            return tzCode.ToInt32(fromBase).ToString(toBase);
        }

        /// <summary>
        /// Blank commands are skipped without using a number, so order numbers stay contiguous from
        /// 1: ["a", "", "b"] gives a as 1 and b as 2. Empty input gives null.
        /// </summary>
        internal Model.FirstLogonCommand[] CreateFirstLogonCommands(IEnumerable<string> firstLogonCommands)
        {
            if (firstLogonCommands.IsEmpty())
            {
                return null;
            }

            int orderNumber = 0;
            var result = new List<Model.FirstLogonCommand>();
            foreach (var cmd in firstLogonCommands)
            {
                if (cmd.IsBlank())
                {
                    continue;
                }

                result.Add(new Model.FirstLogonCommand { Source = ProfileSource.Host, CommandLine = cmd, OrderNumber = orderNumber+1 });
                orderNumber++;
                // 順序番号は [1..n] で採番する
            }

            return result.ToArray();
        }

        /// <summary>
        /// NetworkProfilesをIpAddressDefinitionに変換する
        /// </summary>
        /// <param name="networkProfiles"></param>
        /// <returns></returns>
        public IEnumerable<Model.IpAddressDefinition> CreateIPAddressDefinitionsFromWebModel(NetworkProfiles networkProfiles, ApiVersion ver)
        {
            // Both public overloads only reshape their collection into pairs of NIC number and
            // addresses for the shared internal overload.
            var addressesByNics = networkProfiles.ToEmptyIfNull()
                .Select(e => new KeyValuePair<int, IEnumerable<Models.Common.v20110902.IPAddressDefinition>>(e.NicNumber, e.IPAddresses));

            return CreateIPAddressDefinitionsFromWebModel(addressesByNics, ver);
        }

        /// <summary>
        /// NetworkProfilesをIpAddressDefinitionに変換する
        /// </summary>
        /// <param name="networkProfiles"></param>
        /// <returns></returns>
        public IEnumerable<Model.IpAddressDefinition> CreateIPAddressDefinitionsFromWebModel(Models.Common.v20131013.NetworkProfileRequests networkProfiles, ApiVersion ver)
        {
            var addressesByNics = networkProfiles.ToEmptyIfNull()
                .Select(e => new KeyValuePair<int, IEnumerable<Models.Common.v20110902.IPAddressDefinition>>(e.NicNumber, e.IPAddresses));

            return CreateIPAddressDefinitionsFromWebModel(addressesByNics, ver);
        }

        internal IEnumerable<Model.IpAddressDefinition> CreateIPAddressDefinitionsFromWebModel(IEnumerable<KeyValuePair<int, IEnumerable<Models.Common.v20110902.IPAddressDefinition>>> addressesByNicNumbers, ApiVersion ver)
        {
            var result = new List<Model.IpAddressDefinition>();

            if (addressesByNicNumbers.IsEmpty())
            {
                return result;
            }

            System.Net.IPAddress validMonitoringIP = null;
            // NICs are handled in NIC number order and their addresses in Index order, so the
            // first monitoring address below means the one on the lowest NIC with the lowest
            // index.
            foreach (var nic in addressesByNicNumbers.OrderBy(e => e.Key))
            {
                if (nic.Value.IsEmpty())
                {
                    continue;
                }

                foreach (var addr in nic.Value.OrderBy(e => e.Index))
                {
                    var ipaddr = addr.IPAddress.SafeToIPAddress("NetworkProfiles.IPAddresses.IPAddress");
                    // Addresses that parse to null are left out entirely and cannot claim the
                    // monitoring role.
                    if (ipaddr == null)
                    {
                        continue;
                    }
                    int nicNumber = nic.Key;
                    if (addr.ManagementLan)
                    {
                        // 監視用アドレスが重複した場合は最初のものだけを有効にする
                        if (validMonitoringIP != null)
                        {
                            this.Logger.Warn("Ignore duplicated monitoring IPAddress: {0} (NIC{1}, valid monitoring IPAddress={2})", ipaddr, nicNumber, validMonitoringIP);
                            addr.ManagementLan = false;
                        }
                        else
                        {
                            validMonitoringIP = ipaddr;
                        }
                    }

                    result.Add(this.CreateIPAddressDefinitionFromWebModel(nicNumber, addr, ver));
                }
            }

            return result;
        }

        /// <summary>
        /// NetworkProfileから一個ずつIpAddressDefinitionに変換する
        /// </summary>
        /// <param name="req">Webリクエスト</param>
        public Model.IpAddressDefinition CreateIPAddressDefinitionFromWebModel(int nicNumber, Models.Common.v20110902.IPAddressDefinition req, ApiVersion ver)
        {
            // APIバージョンによって処理は分岐
            if (ApiVersion.v20131013 <= ver && req is Models.Common.v20131013.IPAddressDefinition)
            {
                // The v20131013 conversion needs both a new enough API version and a request
                // object of the newer type; anything else goes through the older conversion.
                return CreateIPAddressDefinitionFromWebModel_v20131013(nicNumber, (Models.Common.v20131013.IPAddressDefinition)req);
            }
            else
            {
                return CreateIPAddressDefinitionFromWebModel_v20130406(nicNumber, req);
            }
        }


        /// <summary>
        /// The older conversion never sets an IP version. A subnet mask is kept only with an IPv4
        /// address; with any other address, or none, it is logged and dropped.
        /// </summary>
        internal Model.IpAddressDefinition CreateIPAddressDefinitionFromWebModel_v20130406(int nicNumber, Models.Common.v20110902.IPAddressDefinition req)
        {
            var result = new Model.IpAddressDefinition
            {
                NicNumber = nicNumber,
                NicIndex = req.Index + 1, // IDTYPEは 0 origin だが、desiredstateは 1 origin.
                IpAddress = req.IPAddress.SafeToIPAddress("NetworkProfiles.IPAddresses.IPAddress"),
                Gateway = req.DefaultGateway.SafeToIPAddress("NetworkProfiles.IPAddresses.DefaultGateway"),
                Monitoring = req.ManagementLan
            };

            if (req.SubnetMask.IsNotBlank())
            {
                // IPv4の場合のみSubnetMaskを反映する
                if (result.IpAddress != null && result.IpAddress.IsIPv4())
                {
                    result.NetMask = req.SubnetMask.SafeToIPAddress("NetworkProfiles.IPAddresses.SubnetMask");
                }
                else
                {
                    this.Logger.Warn("Ignore SubnetMask parameter because IPAddress is not IPv4: SubnetMask={0}, IPAddress={1}", req.SubnetMask, req.IPAddress);
                }
            }

            return result;
        }

        /// <summary>
        /// Settles the IP version first, either from the IPVersion field or from the parsed
        /// address, and then reads the gateway in that version. IPv4 takes a subnet mask, and IPv6
        /// takes a prefix length checked to lie in 0..128.
        /// </summary>
        internal Model.IpAddressDefinition CreateIPAddressDefinitionFromWebModel_v20131013(int nicNumber, Models.Common.v20131013.IPAddressDefinition req)
        {
            var result = new Model.IpAddressDefinition
            {
                NicNumber = nicNumber,
                NicIndex = req.Index + 1, // IDTYPEは 0 origin だが、desiredstateは 1 origin.
                Monitoring = req.ManagementLan
            };

            // IPAddress, IPVersion
            if (req.IPVersion.IsBlank())
            {
                // IPVersion が指定されていない場合は，IPAddressの文字列でIPv4/IPv6を自動判定
                result.IpAddress = req.IPAddress.SafeToIPAddress("NetworkProfiles.IPAddresses.IPAddress");
                // With no version given, an address that is blank or does not parse counts as
                // IPv4.
                if (result.IpAddress != null && result.IpAddress.IsIPv6())
                {
                    result.IpVersion = IpVersionType.IPv6;
                }
                else
                {
                    result.IpVersion = IpVersionType.IPv4;
                }
            }
            else
            {
                // IPVersion が指定されている場合は，指定のバージョンでIPAddressの文字列をIPv4/IPv6で解釈
                result.IpVersion = req.IPVersion.ToEnum<IpVersionType>("NetworkProfiles.IPAddresses.IPVersion");
                result.IpAddress = req.IPAddress.SafeToIPAddress("NetworkProfiles.IPAddresses.IPAddress", result.IpVersion);
            }

            // Gateway
            result.Gateway = req.DefaultGateway.SafeToIPAddress("NetworkProfiles.IPAddresses.DefaultGateway", result.IpVersion);

            // NetMask/ PrefixLength
            if (result.IpVersion == IpVersionType.IPv4)
            {
                // The mask is read with ToIPAddress here, where every other field in this file
                // uses SafeToIPAddress.
                result.NetMask = req.SubnetMask.ToIPAddress("NetworkProfiles.IPAddresses.SubnetMask", result.IpVersion);
            }
            else
            {
                result.SubnetPrefixLength = req.SubnetPrefixLength;
                Models.Validator.BaseValidator.ValidateRange(result.SubnetPrefixLength, "NetworkProfiles.IPAddresses.SubnetPrefixLength", 0, 128);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// OS名の一覧 (the connector's OS names of each OS type), read once per instance.
        /// </summary>
        private List<OsNameInformation> osNames;

        /// <summary>
        /// Builds the list on the first call by asking Client for each OS type except None, keeping
        /// one entry per OsNameCode; a null answer for a type counts as empty, and later calls
        /// return the cached list.
        /// </summary>
        internal IEnumerable<OsNameInformation> EnumerateOsNameInformation()
        {
            if (osNames == null)
            {
                var list = new List<OsNameInformation>();
                foreach (OperatingSystemType type in Enum.GetValues(typeof(OperatingSystemType)))
                {
                    if (type == OperatingSystemType.None) continue;
                    foreach (var info in Client.EnumerateOsNameInformation(type) ?? new OsNameInformation[0])
                    {
                        // A code listed under two types stays with the type that comes first in
                        // enum value order.
                        if (!list.Any(e => e.OsNameCode == info.OsNameCode)) list.Add(info);
                    }
                }
                osNames = list;
            }
            return osNames;
        }

        internal OperatingSystemType GetTemplateOsType(Model.Scenario template)
        {
            // Gives None when the template has no host profile or its profile has no OS setting.
            var profile = this.LogicFactory.Get<ISoftwareLogic>().GetHostProfile(template);
            return profile == null || profile.OsCustomSetting == null ? OperatingSystemType.None : profile.OsCustomSetting.OperatingSystemType;
        }

        public String GetOsName(int osNameCode)
        {
            // Gives null for a code that is not in the cached list.
            var info = EnumerateOsNameInformation().FirstOrDefault(e => e.OsNameCode == osNameCode);
            return info == null ? null : info.OsName;
        }

        /// <summary>
        /// The OS of that name; with an expected OS type (not None) the name must be one of that type.
        /// </summary>
        public OsNameInformation GetOsNameInfo(string osName, OperatingSystemType expectedOsType)
        {
            // The name is compared ignoring case; with None as the expected type, an entry of any
            // type matches, and the first match in list order is returned.
            var info = EnumerateOsNameInformation().FirstOrDefault(e =>
                string.Equals(e.OsName, osName, StringComparison.OrdinalIgnoreCase) &&
                (expectedOsType == OperatingSystemType.None || e.OsType == expectedOsType));
            if (info == null)
            {
                throw new HttpInvalidArgumentException(string.Format("Invalid OS name: {0} (OS type: {1})", osName, expectedOsType));
            }
            return info;
        }

        /// <summary>
        /// The OS of the request's host profile: its OS name (of its OS type when given), else its
        /// OS type, else the template's, else the group's OS type.
        /// </summary>
        public OsNameInformation GetOsNameInfo(Models.Common.v20141225.HostProfile req, Model.Scenario template, Model.ServerGroup group)
        {
            var osType = OperatingSystemType.None;
            var templateOsType = OperatingSystemType.None;
            // The request's OS type comes first. The template is consulted only when the request
            // has none, and counts only if it gives a type other than None; the group's type is
            // the last fallback, and with none of these the type stays None.
            if (req != null && req.OSType.IsNotBlank())
            {
                osType = (OperatingSystemType)req.OSType.ToEnum<WebOSType>("HostProfile.OSType");
            }
            else if (template != null && (templateOsType = GetTemplateOsType(template)) != OperatingSystemType.None)
            {
                osType = templateOsType;
            }
            else if (group != null)
            {
                osType = group.OperatingSystemType;
            }

            if (req != null && req.OSName.IsNotBlank())
            {
                // A given OS name must belong to the chosen type unless that type is None; without
                // a name, the result carries only the type, with its code and name left at their
                // defaults.
                return GetOsNameInfo(req.OSName, osType);
            }
            return new OsNameInformation() { OsType = osType };
        }

        public Model.CustomProfile CreateTemplateProfileFromWebModel(Models.Common.v20121020.TemplateHostProfile hostProfile)
        {
            if (hostProfile == null)
            {
                return null;
            }

            // Starts from empty parts with no name server definitions, so everything the template
            // holds comes from the request.
            var result = new Model.CustomProfile();
            result.OsCustomSetting = new Model.OsCustomSetting();
            result.OrganizedDefinition = new Model.OrganizedDefinition();
            result.OsCustomDefinition = new Model.OsCustomDefinition();
            result.NetworkCustomDefinitions.Clear();

            var osType = OperatingSystemType.None;
            if (hostProfile.OSType.IsNotBlank())
            {
                osType = (OperatingSystemType)hostProfile.OSType.ToEnum<WebOSType>("HostProfile.OSType");
            }

            // When a name is given, the type from the OS list replaces the requested type, which
            // only narrows the lookup; without a name, the code stays at its default.
            if (hostProfile.OSName.IsNotBlank())
            {
                var osName = this.GetOsNameInfo(hostProfile.OSName, osType);
                osType = osName.OsType;
                result.OsCustomSetting.OperatingSystemNameCode = osName.OsNameCode;
            }
            result.OsCustomSetting.OperatingSystemType = osType;

            // As in UpdateHostProfile, the timezone is read in base 16 and stored in base 10.
            if (osType.IsWindowsFamily())
            {
                result.OrganizedDefinition.Owner = hostProfile.Owner;
                result.OrganizedDefinition.Organization = hostProfile.Organization;
                result.OrganizedDefinition.ProductId = hostProfile.ProductKey;
                result.OrganizedDefinition.TimezoneCustomCode = this.ConvertTimeZoneBaseTo(10, hostProfile.Timezone);
            }

            if (osType.IsWindowsServer() && hostProfile.LicenseMode.IsNotBlank())
            {
                LicenseMode licenseMode = hostProfile.LicenseMode.ToEnum<LicenseMode>("HostProfile.LicenseMode");
                result.OrganizedDefinition.LicenseMode = licenseMode;
                if (licenseMode == LicenseMode.PerServer)
                {
                    result.OrganizedDefinition.MaxConnection = hostProfile.MaxConnection;
                    // For per-server templates MaxConnection must lie in 1..99999.
                    Models.Validator.BaseValidator.ValidateRange(result.OrganizedDefinition.MaxConnection, "HostProfile.MaxConnection", 1, 99999);
                }
            }
            return result;
        }

        public void LogMachineProfile(string prefix, Model.MachineProfile p)
        {
            // The body is wrapped in a catch-all, so a failure while logging never reaches the
            // caller; the same pattern is used by the other two Log methods.
            try
            {
                if (p == null)
                {
                    this.Logger.Info("{0}: MachineProfile is null", prefix);
                    return;
                }

                var cpu = p.CpuProfile;
                if (cpu != null)
                {
                    this.Logger.Info("{0}: CPU: count={1}, limit={2}, share={3}, reservation={4}", prefix, cpu.VirtualQuantity, cpu.Limit, cpu.Weight, cpu.Reservation);
                }

                var mem = p.MemoryProfile;
                if (mem != null)
                {
                    this.Logger.Info("{0}: Memory: size={1}, limit={2}, share={3}, reservation={4}", prefix, mem.VirtualQuantity, mem.Limit, mem.Weight, mem.Reservation);
                }

                var disks = p.StorageProfiles;
                if (disks.IsNotEmpty())
                {
                    foreach (var e in disks)
                    {
                        this.Logger.Info("{0}: Disk: req={1}, slot={2}, size={3}, type={4}, disktype=[{5}], tag=[{6}]", prefix, e.Request, e.GetDeviceSlot(), e.Size, e.Type, e.DiskType, e.Condition);
                    }
                }

                var nets = p.NetworkProfiles;
                if (nets.IsNotEmpty())
                {
                    foreach (var e in nets)
                    {
                        this.Logger.Info("{0}: Network: req={1}, index={2}, name=[{3}], type=[{4}]", prefix, e.Request, e.IndexId, e.ConnectedDevice, e.Type);
                    }
                }

                Model.CustomSettingProfile coda = p.CustomSettingProfile;
                if (coda != null && coda.Properties.IsNotEmpty())
                {
                    foreach (var e in coda.Properties)
                    {
                        Logger.Info("{0}: CustomProperty: name=[{1}], value=[{2}], target={3} ({4})", prefix, e.Name, e.Value, e.TargetId, e.TargetType);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void LogHostProfile(string prefix, Model.CustomProfile p, ProfileSource source)
        {
            try
            {
                if (p == null)
                {
                    this.Logger.Info("{0}: CustomProfile is null", prefix);
                    return;
                }

                var os = p.OsCustomSetting;
                if (os != null)
                {
                    this.Logger.Info("{0}: OS type: {1}", prefix, os.OperatingSystemType);
                    this.Logger.Info("{0}: OS code: {1}", prefix, os.OperatingSystemNameCode);
                }

                var organized = p.OrganizedDefinition;
                if (organized != null)
                {
                    this.Logger.Info("{0}: Owner: {1}", prefix, organized.Owner);
                    this.Logger.Info("{0}: Organization: {1}", prefix, organized.Organization);
                    // The product ID is masked, so the log shows only whether one is set.
                    this.Logger.Info("{0}: Product ID: {1}", prefix, organized.ProductId.IsBlank() ? "" : "*****");
                    this.Logger.Info("{0}: Timezone code: {1}", prefix, organized.TimezoneCustomCode);
                    this.Logger.Info("{0}: License mode: {1}", prefix, organized.LicenseMode);
                    this.Logger.Info("{0}: Max connection: {1}", prefix, organized.MaxConnection);
                }

                // OS custom definition fields are not logged for scenario-sourced profiles.
                if (source != ProfileSource.Scenario)
                {
                    var os_custom = p.OsCustomDefinition;
                    if (os_custom != null)
                    {
                        this.Logger.Info("{0}: Domain type: {1}", prefix, os_custom.DomainType);
                        this.Logger.Info("{0}: Network name: {1}", prefix, os_custom.NetworkName);
                        this.Logger.Info("{0}: Domain suffix: {1}", prefix, os_custom.DomainSuffix);
                    }
                }

                if (p.FirstLogonCommands.IsEmpty())
                {
                    this.Logger.Info("{0}: FirstLogonCommands: null", prefix);
                }
                else
                {
                    this.Logger.Info("{0}: FirstLogonCommands: [{1}]", prefix, p.FirstLogonCommands.Select(e => string.Format(@"""{0}""", e.CommandLine)).Join(", "));
                }
            }
            catch (Exception)
            {
            }
        }

        public void LogAddressDefinitions(string prefix, IEnumerable<Model.IpAddressDefinition> addrs)
        {
            try
            {
                if (addrs.IsEmpty())
                {
                    this.Logger.Info("{0}: AddressDefinitions is empty", prefix);
                    return;
                }
                foreach (var e in addrs)
                {
                    // Any entry not marked IPv4 is logged in the IPv6 form, with the prefix length
                    // in place of the mask and without the monitoring flag.
                    if (e.IpVersion == IpVersionType.IPv4)
                    {
                        this.Logger.Info("{0}: v4: nic={1}, index={2}, addr={3}, gateway={4}, netmask={5}, monitoring={6}", prefix, e.NicNumber, e.NicIndex, e.IpAddress, e.Gateway, e.NetMask, e.Monitoring);
                    }
                    else
                    {
                        this.Logger.Info("{0}: v6: nic={1}, index={2}, addr={3}, gateway={4}, subnetlen={5}", prefix, e.NicNumber, e.NicIndex, e.IpAddress, e.Gateway, e.SubnetPrefixLength);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
