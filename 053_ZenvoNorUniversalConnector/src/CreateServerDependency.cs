/*
 * Registers server-to-server dependencies. The constructor stores the caller's list under a
 * parameter key. ValidateParameter reads each entry back, checks inside one CMDB transaction that
 * both its source and destination server definitions exist, and copies each passing entry into a
 * private list. InvokeImpl sends that list as an array to DependencyUtility.CreateServerDependency
 * under a lock on the UniversalConnectorServer type, then writes an info event. InvokeImpl depends
 * on ValidateParameter having run first, because the private list starts empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 依存関係のサーバ情報を登録するWCFサービスの操作(Operation)を規定するクラス。
    /// </summary>
    internal class CreateServerDependency : OperationContract<Object>
    {
        private const string KEY_SERVERDEPENDENCY = "serverDependencies";

        /// <summary>
        /// Holds only entries whose source and destination both passed CheckExistHost. The
        /// constructor leaves it empty, so InvokeImpl writes nothing unless ValidateParameter has
        /// filled it.
        /// </summary>
        private List<ServerDependency> serverDependencies;

        /// <summary>
        /// 操作の権限属性の取得
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        /// アクションの権限チェックフラグの取得
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// A privilege keyword.
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get
            {
                // Same keyword string as the other dependency setting and server dependency
                // operations in this document.
                return "dependencyoperation";
            }
        }

        ///
        /// <summary>
        /// The use event.
        /// </summary>
        ///
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Initializes a new instance of the CreateServerDependency class.
        /// </summary>
        ///
        /// <param name="serverDependencies">
        /// the serverDependencies.
        /// </param>
        ///
        public CreateServerDependency(IList<ServerDependency> serverDependencies)
        {
            ParameterList[KEY_SERVERDEPENDENCY] = serverDependencies;
            this.serverDependencies = new List<ServerDependency>();
        }

        /// <summary>
        /// The validate parameter.
        /// </summary>
        ///
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // One transaction and one DAO serve every existence check in the loop. The block only
            // reads and has no Commit.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ServerDefinitionDao serverDao = transaction.GetDao<ServerDefinitionDao>();

                // サーバ依存情報を取得
                foreach (ServerDependency temp in (IList<ServerDependency>)ParameterList[KEY_SERVERDEPENDENCY])
                {
                    // sourceの実在チェック
                    CheckExistHost(serverDao, temp.SourceId);

                    // Destinationの実在チェック
                    CheckExistHost(serverDao, temp.DestinationId);

                    // A failing check throws before this line. For example, with three entries
                    // whose second has an unknown destination, only the first is kept and the
                    // exception ends validation.
                    this.serverDependencies.Add(temp);
                }
            }
        }

        /// <summary>ホストの存在チェックを行い、存在しない場合例外をスローする。</summary>
        ///
        /// <param name="serverDao">Auto generated parameter.</param>
        /// <param name="hostId">  Identifier for the host.</param>
        ///
        private void CheckExistHost(ServerDefinitionDao serverDao, Guid hostId)
        {
            // A null result counts as a missing host. The host id goes only to the debug log,
            // because the thrown message formats a resource string with no arguments.
            ServerDefinition host = serverDao.Read(hostId);
            if (host == null)
            {
                Logger.DebugLogging(DLevel.Info, string.Format("Host not found. Guid={0}", hostId));
                throw new ExecuteException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageHostNotFound));
            }
            else
            {
                Logger.ServerDefinitionLogging(host);
            }
        }

        /// <summary>
        /// The invoke impl.
        /// </summary>
        ///
        /// <returns>
        /// A System.Object.
        /// </returns>
        ///
        protected override object InvokeImpl()
        {
            // This is the same type-object lock the other dependency operations in this document
            // hold around their DependencyUtility calls, so these writes run one at a time within
            // the process.
            lock (typeof(UniversalConnectorServer))
            {
                DependencyUtility.CreateServerDependency(this.serverDependencies.ToArray());
            }

            this.InformationLog(EventHistoryLevel.Info, ActionLog.GetMessageWithoutTarget(EventData.EventHistory, Resource.TargetDependency, Resource.ActionAdd));

            return null;
        }
    }
}
