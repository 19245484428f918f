/*
 * Returns the service profile stored for a server definition. When none is stored, it builds an
 * unsaved profile from the server's machine. The transaction is used only for reads, so it takes
 * no lock and makes no commit. The result is null when neither a profile nor a machine is found.
 */
namespace ZenvoNor.UniversalConnector
{
    #region "using"


    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement;
    #endregion

    /// <summary>
    /// サービスプロファイルの取得時の処理を行う操作契約クラスです。
    /// </summary>
    internal class GetServiceProfile : OperationContract<ServiceProfile>
    {
        #region "Property"
        /// <summary>
        /// 操作権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Operators; } }

        #endregion

        #region "Field"

        /// <summary>
        /// パラメタの識別キーのサーバ定義
        /// </summary>
        private const string serverDefinitionParamKey = "serverDefinition";

        #endregion

        #region "Constructor"
        /// <summary>
        /// サービスプロファイルの取得時の処理を行う操作契約クラスです。
        /// </summary>
        /// <param name="model">サーバ定義</param>
        public GetServiceProfile(ServerDefinition model)
        {
            this.ParameterList[serverDefinitionParamKey] = model;
        }
        #endregion

        #region "method"

        /// <summary>
        /// サービスプロファイルを取得する。
        /// </summary>
        /// <returns>サービスプロファイル</returns>
        protected override ServiceProfile InvokeImpl()
        {
            // This stays null when neither a stored profile nor a machine for the server
            // definition is found.
            ServiceProfile result = null;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.ServiceProfile serviceProfileDao = transaction.GetDao<ConfigurationManagement.Dao.ServiceProfile>();
                // サービスプロファイルの取得
                ServerDefinition serverDefinition = (ServerDefinition)this.ParameterList[serverDefinitionParamKey];
                result = serviceProfileDao.Read(serverDefinition);

                if (result == null)
                {
                    ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                    // The flag is set before the read so the machine comes back with its
                    // AccessHistory, which supplies the start date below.
                    machineDao.AccessHistoryFlag = true;
                    Machine machine = machineDao.Read(serverDefinition);
                    if (machine != null)
                    {
                        // The built profile is not saved. Only ParentId and ServiceStartDate are
                        // filled, taking the start date from the machine's running time.
                        result = new ServiceProfile();
                        result.ParentId = serverDefinition.Identifier;
                        result.ServiceStartDate = machine.AccessHistory.Running;
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
