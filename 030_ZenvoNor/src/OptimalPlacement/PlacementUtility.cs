/*
 * Runs a reconfiguration placement search for the storage profiles of a virtual machine profile
 * that are required and not yet bound to a location. Profiles without an identifier get a
 * temporary Guid so the strategy can tell them apart. The machine's current resources, host,
 * system disk and server definition are read in one transaction and passed to
 * Strategy_Reconfigure, which is initialised and searched. A strategy error becomes a
 * FailOperationException. Cleanup, reservation release and resetting the temporary identifiers
 * always run afterwards.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.OptimalPlacement.TaltanorDev;

namespace ZenvoNor.OptimalPlacement
{
    public static class PlacementUtility
    {
        /// <summary>
        /// ストレージロケーションの設定指定を受けてストレージ配置戦略を実行する。
        /// </summary>
        /// <param name="vm">配置対象の仮想マシン。</param>
        /// <param name="vmProfile">仮想マシン作成プロファイル。</param>
        public static void SetStorageDestination(Machine vm, MachineProfile vmProfile)
        {
            // 配置戦略を実行できる条件を満たしているか
            if (vm == null) throw new ArgumentNullException("vm");
            if (vmProfile == null) throw new ArgumentNullException("vmProfile");

            var targets = new List<StorageProfile>(); // 配置戦略に投げるプロファイル
            var added = new List<StorageProfile>(); // 配置戦略用の識別子を付与したプロファイルを保持

            // プロファイルから記載のある構成定義の抽出
            foreach (var sp in vmProfile.StorageProfiles)
            {
                if (IsSearchTarget(sp))
                {
                    // Guid.Empty means no identifier; the profile goes into added so that its
                    // identifier is reset to empty in the finally block.
                    if (sp.Identifier == Guid.Empty)
                    {
                        sp.Identifier = Guid.NewGuid();
                        added.Add(sp);
                    }
                    // Profiles that already had an identifier are searched too, but their
                    // identifier is left unchanged.
                    targets.Add(sp);
                }
            }

            // Without targets no transaction is opened and no strategy is created.
            if (targets.Count <= 0)
            {
                EngineLogger.Trace1.Log("{0} : nothing to do", vm.Name);
                return; // 手を加えるものがない
            }

            // 1 ～ 4 の準備
            ResourceSet vmResource; // (1) vmの使用リソース
            Machine targetHost; // (3) 現在のvmのホスト
            DiskPartition currentSystemDiskLocation; // (2) 現vmシステム領域
            ServerDefinition serverDefinition; // (4) HVと無関係に制約条件として使用する情報
            // The four lookups share one transaction, which is disposed before the search starts.
            using (var sequence = MyTransaction.Begin())
            {
                vmResource = sequence.GetResource(vm);
                targetHost = sequence.GetHostVMServer(vm);
                currentSystemDiskLocation = sequence.GetSystemDiskLocation(vm);
                serverDefinition = sequence.GetServerDefinition(vm);
                // Fallback definition carrying only the machine's identifier and name as host
                // name.
                if (null == serverDefinition)
                {
                    // 登録されていないことはないはずだが念のため
                    serverDefinition = new ServerDefinition();
                    serverDefinition.Identifier = vm.Identifier;
                    serverDefinition.HostName = vm.Name;
                }
            }

            // A missing host or system disk is logged as "-".
            EngineLogger.Trace1.Log("{0} : current={1}, host={2}, systemDiskLocation={3}",
                vm.Name, vmResource, (null == targetHost ? "-" : targetHost.Name), 
                (null == currentSystemDiskLocation ? "-" : currentSystemDiskLocation.Name));

            // 配置戦略に仮想マシンプロファイルや、現在クラスタにある仮想マシン使用済みリソース等を渡す
            var strategy = new Strategy_Reconfigure();
            strategy.Cmdb = new CmdbCache_Create();
            strategy.VMProfile = vmProfile;
            strategy.VMDefinition = serverDefinition;
            strategy.VMResource = vmResource;
            strategy.SystemDiskLocation = currentSystemDiskLocation;
            // The strategy is given only the machine's current host, which may be null.
            strategy.AddHost(targetHost, null);
            strategy.AddStorageProfilesToCreate(targets);
            strategy.NotifyResult += () =>
            {
                return true;
            };

            try
            {
                // 配置戦略による最適な離散構成を探索
                strategy.Initialize();
                strategy.Search();

                // 指定されたストレージプロファイルに当てはまる候補がない
                if (strategy.Error != null)
                {
                    // Thrown after the finally block has run, so reservations and temporary
                    // identifiers are already undone.
                    throw new FailOperationException(strategy.Error);
                }
            }
            finally
            {
                // 配置戦略によって確保された予約を解除
                strategy.Cleanup();
                // Reservations are released on success as well, so this search leaves nothing
                // reserved.
                strategy.UnreserveResources();

                // 配置戦略のために付与したIDを解除する
                foreach (StorageProfile sp in added)
                    sp.Identifier = Guid.Empty;
            }
        }

        // 配置戦略の条件を満たすストレージプロファイル定義かどうか。
        // RAWは最適配置がない。
        private static bool IsSearchTarget(StorageProfile sp)
        {
            // Only profiles requested as Require are searched.
            if (sp.Request != ProfileRequest.Require)
                return false;

            // A non-RAW profile is a target when it has no Location; a RAW profile is a target
            // when it has no UniqueId, even if a Location is set.
            if (!IsRaw(sp))
                return String.IsNullOrEmpty(sp.Location);

            return String.IsNullOrEmpty(sp.UniqueId);
        }

        // RAWストレージか どうか。
        // RAWは最適配置技能がない。
        private static bool IsRaw(StorageProfile sp)
        {
            // Any disk type with the Raw flag set counts as RAW, whatever other flags it has.
            return ((sp.DiskType & DiskType.Raw) == DiskType.Raw);
        }
    }
}
