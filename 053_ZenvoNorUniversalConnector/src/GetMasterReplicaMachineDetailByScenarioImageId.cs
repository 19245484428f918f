/*
 * Returns the machine detail of the master replica VM linked to a scenario image. The constructor
 * stores the image id in ParameterList, and InvokeImpl reads it back. InvokeImpl loads the image,
 * asks the Machine DAO for its replica VM, and collects that VM's detail through MachineUtility. A
 * missing image throws ArgumentException. A missing replica or an empty detail collection yields a
 * placeholder detail holding a new Machine, so the caller does not get null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// シナリオ画像のマスタレプリカ仮想マシンの仮想マシン詳細情報を取得する。
    /// </summary>
    internal class GetMasterReplicaMachineDetailByScenarioImageId : OperationContract<MachineDetail> {

        /// <summary>引数のシナリオ画像のIDのキー名称</summary>
        private const string scenarioImageIdParamKey = "scenarioImageId";

        /// <summary>
        /// 操作に必要な実行権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.General; } }

        /// <summary>
        /// シナリオ画像のマスタレプリカ仮想マシンの仮想マシン詳細情報の取得
        /// </summary>
        /// <param name="scenarioImageId">シナリオ画像ID</param> 
        public GetMasterReplicaMachineDetailByScenarioImageId(Guid scenarioImageId) {
            ParameterList[scenarioImageIdParamKey] = scenarioImageId;
        }

        /// <summary>
        /// シナリオ画像のマスタレプリカ仮想マシンの仮想マシン詳細情報の取得
        /// </summary>
        /// <returns>仮想マシン詳細情報</returns>
        /// <exception cref="System.ArgumentException">シナリオ画像の情報が見つからない場合にスローされます。</exception>
        protected override MachineDetail InvokeImpl() {
            Guid scenarioImageId = (Guid)ParameterList[scenarioImageIdParamKey];
            MachineDetail detail = null;
            using (Transaction sesstion = Cmdb.Default.GetTransaction()) {
                
                // DAOの取得
                Dao.Machine daoMachine = sesstion.GetDao<Dao.Machine>();
                Dao.ScenarioImage daoScenarioImage = sesstion.GetDao<Dao.ScenarioImage>();
                Dao.MachineDetail daoMachineDetail = sesstion.GetDao<Dao.MachineDetail>();

                // シナリオ画像の情報取得
                ScenarioImage scenarioImage = daoScenarioImage.Read(scenarioImageId);
                if (scenarioImage == null) {
                    // The not-found message is formatted with the invariant culture and names
                    // "ScenarioImage" as the missing item.
                    throw new ArgumentException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            Resource.ArgumentExceptionMessageSpecifyNotFound,
                            "ScenarioImage"));
                }

                Machine master = daoMachine.GetReplicaVM(scenarioImage, null);

                if (master == null) {
                    return GetMachineDetail();
                }

                IList<Machine> list = new List<Machine>(){master};
                // The one-element list is handed to CollectMachineDetail, and the loop breaks
                // after the first detail it yields, so only that one is kept.
                foreach (MachineDetail md in MachineUtility.CollectMachineDetail(sesstion, list)) {
                    detail = md;
                    break;
                }

                if (detail == null) {
                    return GetMachineDetail();
                }
            }

            return detail;
        }

        /// <summary>
        /// The placeholder gives callers a non-null Machine to read; its values are those of a
        /// newly constructed Machine.
        /// </summary>
        private MachineDetail GetMachineDetail() {
            MachineDetail detail = new MachineDetail();
            detail.Machine = new Machine();
            return detail;
        }
    }
}
