/*
 * Returns the effective machine profile of a server definition, read with GetLogicalMachineProfile
 * inside a transaction that is never committed. If no profile, or no computer-system part, is
 * found, a placeholder computer-system profile is built from the server definition. Callers
 * therefore always get a MachineProfile with a non-null ComputerSystemProfile unless the server
 * definition is missing.
 */
using System;
using ZenvoNor.Model;
using CMGrp = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using System.ServiceModel;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 有効プロファイルを取得するデータアクセスのコントラクト
    /// </summary>
    internal class GetLogicalMachineProfile : OperationContract<MachineProfile>
    {
        #region パラメータキー
        /// <summary>
        /// 有効プロファイルにアクセスする対象のサーバ定義IDを指定するためのキー
        /// </summary>
        const string targetHostIdParamKey = "serverDefinitionId";
        #endregion

        #region プロパティ
        /// <summary>
        /// 認可されたユーザー領域クラス。（権限ベースのイベントログ送出）
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.UserRead; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 有効プロファイル取得のための情報を初期化する。
        /// </summary>
        /// <param name="serverDefinitionId">有効プロファイルにアクセスする対象のサーバ定義ID</param>
        internal GetLogicalMachineProfile(Guid serverDefinitionId)
        {
            ParameterList[targetHostIdParamKey] = serverDefinitionId;
        }
        #endregion

        #region InvokeImpl
        /// <summary>処理の本体</summary>
        protected override MachineProfile InvokeImpl()
        {
            Guid serverDefinitionId = (Guid)ParameterList[targetHostIdParamKey];

            using (CMGrp.Transaction transaction = CMGrp.Cmdb.Default.GetTransaction())
            {
                Dao.MachineProfile machineProfileDao = transaction.GetDao<Dao.MachineProfile>();
                Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<Dao.ServerDefinition>();

                // 指定されたサーバ定義が存在するか
                Model.ServerDefinition serverDefinition = serverDefinitionDao.Read(serverDefinitionId);
                // An unknown ID throws ArgumentException instead of returning a placeholder.
                if (serverDefinition == null)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound));
                }
                // 有効プロファイルを探す
                MachineProfile machineProfile = machineProfileDao.GetLogicalMachineProfile(serverDefinition);

                // 見つからなかったか固有情報がない場合にはUnknownプロファイルを作る
                if (machineProfile == null || machineProfile.ComputerSystemProfile == null)
                {
                    // An existing MachineProfile whose ComputerSystemProfile is null is kept and
                    // only that part is created; a null result gets a new MachineProfile.
                    if (machineProfile == null)
                    {
                        machineProfile = new MachineProfile();
                    }

                    machineProfile.ComputerSystemProfile = new ComputerSystemProfile();
                    // The placeholder is marked by Guid.Empty as Identifier,
                    // ProfileSource.ServerDefinition as Source, the host name as SourceName and an
                    // empty ModelName.
                    machineProfile.ComputerSystemProfile.Identifier = Guid.Empty;
                    machineProfile.ComputerSystemProfile.SourceName = serverDefinition.HostName;
                    machineProfile.ComputerSystemProfile.Source = ProfileSource.ServerDefinition;
                    machineProfile.ComputerSystemProfile.ModelName = "";
                }

                // Returned from inside the using block, so the transaction is disposed on return
                // without Commit.
                return machineProfile;
            }
        }
        #endregion
    }
}
