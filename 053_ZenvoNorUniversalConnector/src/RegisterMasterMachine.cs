/*
 * Assigns a machine to a host in a group, reusing a free host with the requested name or creating
 * one. ValidateParameter reads the RegisterMachineDetail from ParameterList, checks its fields,
 * and stores it in detail and the parent of its server group in group. InvokeImpl, GetUnusedHost
 * and CreateHost all read these two fields, so they depend on ValidateParameter having set them.
 * InvokeImpl then delegates to UniversalConnectorServer.AssignResource and returns its string
 * result.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// マスタ機動マシンをUCに登録する処理。
    /// </summary>
    internal class RegisterMasterMachine : OperationContract<String>
    {
        #region 引数キー
        /// <summary>
        /// 更新内容。
        /// </summary>
        readonly private string KEY_DETAIL = "registerMachineDetail";
        #endregion

        #region メンバ変数
        /// <summary>
        /// 更新内容。
        /// </summary>
        private RegisterMachineDetail detail;
        /// <summary>
        /// 移動先グループ。
        /// </summary>
        private ServerGroup group;
        #endregion

        protected override UserAccountType Authority
        {
            get { return UserAccountType.SystemManagerModifiable; }
        }


        #region パラメータ検証

        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // The as-cast turns a missing entry or a wrong type into null, which is reported as an
            // invalid KEY_DETAIL argument.
            detail = ParameterList[KEY_DETAIL] as RegisterMachineDetail;
            if (detail == null)
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), KEY_DETAIL));
            }
            // A Guid.Empty server group ID, a Guid.Empty machine ID and an empty host name are all
            // rejected with the same message naming KEY_DETAIL.
            if (detail.serverGroupId == Guid.Empty)
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), KEY_DETAIL));
            }
            if (detail.machineIdentifier == Guid.Empty)
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), KEY_DETAIL));
            }
            if (String.IsNullOrEmpty(detail.hostName))
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), KEY_DETAIL));
            }

            // 指定されたグループが存在するか。
            ServerGroup serverGroup = DataAccess.ServerGroup.Read(detail.serverGroupId);
            if (serverGroup == null)
            {
                throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageGroupNotFound));
            }

            // group is the parent of the detail's server group, not that group itself: host lookup
            // and creation happen in this parent, while AssignResource receives serverGroupId as
            // the destination.
            group = DataAccess.ServerGroup.Read(serverGroup.ParentGroupId);
            if (group == null)
            {
                throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageGroupNotFound));
            }

            // 移動するマシンが存在するか
            Machine targetMachine = DataAccess.Machine.Read(detail.machineIdentifier);
            // Only the machine's existence is checked here.
            if (targetMachine == null)
            {
                throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageServerNotFound));
            }
        }

        #endregion

        /// <summary>
        /// 引数付きコンストラクタ。
        /// </summary>
        /// <param name="registerMachineDetail">登録するマシン情報</param>
        public RegisterMasterMachine(RegisterMachineDetail registerMachineDetail)
        {
            ParameterList[KEY_DETAIL] = registerMachineDetail;
        }

        #region 操作実行

        /// <summary>処理の本体</summary>
        protected override String InvokeImpl()
        {
            // 空きホスト探し
            ServerDefinition host = GetUnusedHost();

            // 空きホストがなかったら、新規に作る
            if (host == null)
            {
                // A new host is created only when group has no unused host with the requested
                // name.
                host = CreateHost();
            }

            // アサイン実行
            UniversalConnectorServer uc = new UniversalConnectorServer();
            // The arguments are, in order, the destination group, the source machine, the host,
            // two false flags and the resource pool ID; the inline comments name each position.
            return uc.AssignResource(
                                    detail.serverGroupId, // 移動先グループ
                                    detail.machineIdentifier, //　アサイン元マシン
                                    host.Identifier, // アサイン先ホスト
                                    false,  //　寄せるでなく確保する
                                    detail.resourcePoolId, // 移動元リソースグループのリソースプールID設定値
                                    false // ライブマイグレーション実行可否
                                    );
        }

    /// <summary>
    /// 空きホストを探す
    /// </summary>
    /// <returns>空きホスト情報</returns>
    private ServerDefinition GetUnusedHost()
    {
        using (Transaction transaction = Cmdb.Default.GetTransaction())
        {
            Dao.ServerDefinition host = transaction.GetDao<Dao.ServerDefinition>();

            // Host names are compared case-insensitively under the current culture, and the first
            // match with UsedFlag false wins, so a matching host already in use is skipped; for
            // example, "Node1" matches an unused "NODE1".
            foreach (ServerDefinition item in host.Enumerate(group))
            {
                if (item.HostName.Equals(detail.hostName, StringComparison.CurrentCultureIgnoreCase)
                    && !item.UsedFlag)
                {
                    return item;
                }
            }
        }

        // null tells InvokeImpl to create a host.
        return null;
    }

    /// <summary>
    /// 指定した形式のホストを作成する
    /// </summary>
    /// <returns>作成したホスト情報</returns>
    private ServerDefinition CreateHost()
    {
        //Modelの取得
        ServerDefinition host = new ServerDefinition();

        // Only HostName is set on the new model before HostUtility.CreateHostInfo creates it under
        // group, and the first element of the returned array is used.
        host.HostName = detail.hostName;

        //5.5時点、物理サーバ固定
        return HostUtility.CreateHostInfo(group.Identifier, host, 1, null, null, null, null)[0];
    }

    #endregion
}
}
