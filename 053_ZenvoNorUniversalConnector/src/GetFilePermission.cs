/*
 * Reads the file permission stored for one target and software at a given scenario point. The two
 * ids travel through ParameterList and the point through a field. The DAO read runs in its own
 * transaction, and its result is returned unchanged, so null comes back when nothing is stored.
 */
using System;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>配置先のファイル権限を取得します。</summary>
    class GetFilePermission : OperationContract<DeployFilePermission>
    {
        private const string KEY_TARGET = "targetId";
        private const string KEY_SOFTWARE = "softwareId";
        private ScenarioPoint scenarioPoint;

        protected override UserAccountType Authority { get { return UserAccountType.LimitedReadWrite; } }
       
        /// <summary>コンストラクタ</summary>
        public GetFilePermission(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint)
        {
            ParameterList[KEY_TARGET] = targetId;
            ParameterList[KEY_SOFTWARE] = softwareId;
            this.scenarioPoint = scenarioPoint;
        }

        /// <summary>ファイル権限を取得します。</summary>
        protected override DeployFilePermission InvokeImpl()
        {
            //指定された配置先のファイル権限を返す
            Guid targetId = (Guid)ParameterList[KEY_TARGET];
            Guid softwareId = (Guid)ParameterList[KEY_SOFTWARE];

            DeployFilePermission result = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                var deploymentFileDao = transaction.GetDao<Dao.DeployFilePermission>();
                // The DAO takes the point between the two ids, an order that differs from the
                // constructor's (target, software, point).
                result = deploymentFileDao.Read(targetId, scenarioPoint, softwareId);
            }
            return result;
        }
    }
}
