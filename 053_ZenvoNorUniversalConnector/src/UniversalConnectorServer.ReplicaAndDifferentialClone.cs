/*
 * Queries replica machines produced from a machine scenario image. It returns all replicas, the
 * master replica, the count of replicas whose differential disk is finished, and the differential
 * clone VMs. Each method passes the scenario image id to its own command and returns the result
 * unchanged.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;

    /// <summary>
    /// UniversalConnectorサーバのマシンシナリオイメージのクローン生成に関わる部分です。
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// シナリオリプレイスでクローン生成されたレプリカマシン群を取得する
        /// </summary>
        /// <param name="scenarioImageId">シナリオリプレイス 対象のマシンシナリオイメージのID</param>
        /// <returns>対象のレプリカマシンの一覧</returns>
        public IEnumerable<MachineDetail> EnumerateReplicaMachineDetailByScenarioImageId(Guid scenarioImageId) {
            // The same scenario image id keys every query in this file.
            return new EnumerateReplicaMachineDetailByScenarioImageId(scenarioImageId).Invoke();
        }

        /// <summary>
        /// 引数のシナリオに紐づくマスタレプリカ機を探して返却する
        /// </summary>
        /// <param name="scenarioImageId">シナリオリプレイス 対象のマシンシナリオイメージのID</param>
        /// <returns>対象のマスタレプリカ機</returns>
        public MachineDetail GetMasterReplicaMachineDetailByScenarioImageId(Guid scenarioImageId)
        {
            // A single detail comes back, not a list.
            return new GetMasterReplicaMachineDetailByScenarioImageId(scenarioImageId).Invoke();
        }

        /// <summary>
        /// 引数のシナリオに紐づくレプリカ機の内，差分ディスクの作成が完了している台数取得する
        /// </summary>
        /// <param name="scenarioImageId">シナリオイメージのID</param>
        /// <returns>差分ディスクの作成が完了している台数</returns>
        public int GetDifferentialCloneInstalledCount(Guid scenarioImageId)
        {
            // The count comes as an int from its own command, not from counting the listings here.
            return new GetDifferentialCloneInstalledCount(scenarioImageId).Invoke();
        }
        
        /// <summary>
        /// 引数のシナリオからイメージ差分クローン生成されたレプリカ機取得する
        /// </summary>
        /// <param name="scenarioImageId">シナリオリプレイス 対象のマシンシナリオイメージのID</param>
        /// <returns>対象のレプリカマシンの一覧</returns>
        public IEnumerable<MachineDetail> EnumerateDifferentialCloneVMByScenarioImageId(Guid scenarioImageId)
        {
            // A separate command from the replica listing above, although both take the same id.
            return new EnumerateDifferentialCloneVMByScenarioImageId(scenarioImageId).Invoke();
        }
    }
}
