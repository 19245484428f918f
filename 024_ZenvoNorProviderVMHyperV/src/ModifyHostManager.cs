/*
 * Applies an edited Hyper-V host manager record after checking it against the live host.
 * WorkerImpl first runs the input checks. ValidateParameters then connects to the host over WMI
 * with the edited credentials and requires the UUID reported by Win32_ComputerSystemProduct to
 * equal the UUID stored for the installed machine. Only after that is the stored manager compared
 * with the edited one, to decide how the scope cached in HyperVWMI is handled. The record is then
 * written through CmdbUtility.UpdateManager, unless nothing changed. ProgressPercentage moves
 * through 20, 50 and 90 as these stages finish.
 */
using System;
using System.Text;
using System.Management;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.HyperV;
using ZenvoNor.Provider;

using Encoding = ZenvoNor.Encoding;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// ホストサーバ変更Operationクラス
    /// </summary>
    public class ModifyHostManager : HyperVManagerOperation, IModifyManager
    {
        /// <summary>
        /// パスワードを更新するかどうか
        /// </summary>
        private bool updatePassword;

        /// <summary>
        /// Read-only view of the flag fixed in the constructor.
        /// </summary>
        public bool UpdatePassword { get { return updatePassword; } }

        /// <summary>
        /// ホストサーバ変更Jobクラスのコンストラクタです。
        /// </summary>
        /// <param name="manager">ホストサーバ情報</param>
        /// <param name="updatePassword">パスワードを更新するかどうか</param>
        public ModifyHostManager(Manager manager, bool updatePassword)
            : base(manager)
        {
            this.updatePassword = updatePassword;
        }

        /// <summary>
        /// Operationを実施します
        /// </summary>
        protected override void WorkerImpl()
        {
            // These checks run before ValidateParameters opens a WMI connection, so an exception
            // from any of them stops the operation before the host is contacted.
            CheckIDPW(Manager);

            CheckHostname(Manager, "HostName");

            CheckNotAlreadyExists(Manager);

            ProgressPercentage = 20;

            ValidateParameters();

            ProgressPercentage = 50;

            // The stored record is loaded by identifier so each branch below compares persisted
            // values with the edited ones held in Manager.
            Manager origManager = DaoUtility.FindById<Manager, ConfigurationManagement.Dao.Manager>(Manager.Identifier);

            // Branch order matters. A network change deletes the cached scope and skips the
            // credential and description tests. A credential change resets the scope in place.
            // Only when neither applies is the description compared, and an identical description
            // ends the operation without writing.
            if (IsModifyNetworkInfo(origManager))
            {
                // ホスト名が変わった場合はScopeをWMI構造体から消す
                HyperVWMI.Instance.DeleteScope(origManager);
            }
            else if (updatePassword || origManager.UserId != Manager.UserId)
            {
                // TryGetScope may give null when no scope is cached for the old record; then there
                // is nothing to reset.
                Scope = HyperVWMI.Instance.TryGetScope(origManager);
                if (Scope != null)
                {
                    // パスワードかユーザ名が変わった時は、新しいパスワードでscopeを作成するために、Scopeを消す
                    Scope.Clear();
                    // Pointing the cleared scope at the edited Manager makes the next connection
                    // through it use the new user and password.
                    Scope.Manager = Manager;
                }
            }
            else if (origManager.Description == Manager.Description)
            {
                // ホスト名もIPもユーザも説明も変更なし
                HyperVOperation.Debug.Log("Modification is not detected.");
                return;
            }

            // ポート番号は使われていないので、0を設定（DBの制約に違反しないように）
            if (Manager.PortNo != 0)
            {
                Manager.PortNo = 0;
            }

            ProgressPercentage = 90;
            // updatePassword is forwarded so the update step knows whether the password field is
            // to be written.
            CmdbUtility.UpdateManager(Manager, updatePassword);
        }

        /// <summary>
        /// パラメータの整合性をチェックします。
        /// </summary>
        /// <exception cref="OperationException">OperationException</exception>
        private void ValidateParameters()
        {
            // GetUserID builds the login account from the manager. The log line below shows both
            // the raw UserId and this derived name.
            String username = HyperVScope.GetUserID(Manager);

            HyperVOperation.Debug.Log("Hostname: {0}", Manager.HostName);
            HyperVOperation.Debug.Log("IP Address: {0}", Manager.IpAddress);
            HyperVOperation.Debug.Log("User Name: {0} ({1})", Manager.UserId, username);

            ConnectionOptions opt = new ConnectionOptions();
            opt.Username = username;
            // The stored password is kept encoded and is decoded only for this connection.
            opt.Password = Encoding.Decode(Manager.Password);

            // For HostName "hv01" the path is \\hv01\root\cimv2, the standard WMI namespace that
            // holds Win32_ComputerSystemProduct.
            ManagementScope scope = new ManagementScope("\\\\" + Manager.HostName + "\\root\\cimv2", opt);
            try
            {
                scope.Connect();
            }
            catch (Exception e)
            {
                // Any connect failure is passed to ManagementErrorException. It is then rethrown
                // as an OperationException carrying the invalid-host message and the original
                // error.
                this.ManagementErrorException(Resources.MSG_INVALID_HOST_SETTING, e);
                throw new OperationException(Resources.MSG_INVALID_HOST_SETTING, e);
            }
            // A Connect call that returns without throwing is still checked, and an unconnected
            // scope gives the same invalid-host error.
            if (!scope.IsConnected)
            {
                throw new OperationException(Resources.MSG_INVALID_HOST_SETTING);
            }

            // 指定したホスト名に登録されているUUID取得
            Guid uuid = Guid.Empty;
            // The using blocks dispose the collection and each ManagementObject, including when
            // the loop breaks early or throws.
            using (ManagementObjectCollection systemPrductIns = HyperVWMI.GetSelectedInstances(scope, "Win32_ComputerSystemProduct"))
            {
                foreach (ManagementObject systemProductIn in systemPrductIns)
                {
                    using (systemProductIn)
                    {
                        string uuidstring = HyperVWMIBase.GetString(systemProductIn, "UUID");
                        if (!string.IsNullOrEmpty(uuidstring))
                        {
                            try
                            {
                                // The UUID string is reordered by Converter.GUIDOrderChange before
                                // parsing. The first instance with a non-empty UUID that parses
                                // wins, and break leaves the loop.
                                uuid = new Guid(Converter.GUIDOrderChange(uuidstring));
                                break;
                            }
                            catch (System.Threading.ThreadAbortException) { throw; }
                            catch (System.Runtime.InteropServices.COMException)   // セッション切断時
                            {
                                // ドメイン管理者で切断したとき、null参照になる模様
                                throw;
                            }
                            catch (Exception e)
                            {
                                // Other failures, such as a string that Guid cannot parse, become
                                // an OperationException with the UUID-not-found message naming the
                                // host. Thread aborts and COM errors are rethrown unchanged.
                                this.ManagementErrorException(string.Format(Resources.MSG_NOT_FOUND_UUID, this.Manager.HostName), e);
                                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_UUID, this.Manager.HostName), e);
                            }
                        }
                    }
                }
            }
            // This is reached with Guid.Empty when no instance exists or when every UUID value is
            // null or empty.
            if (uuid == Guid.Empty)
            {
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_UUID, this.Manager.HostName));
            }

            // ①手順で取得したUUIDではなく、ＡＲＲＯＷホストマシンに設定されているUUIDで検索を行うように変更
            Machine machine = DaoUtility.FindById<Machine, ConfigurationManagement.Dao.Machine>(Manager.InstalledMachineId);
            // The host must report the same UUID as the stored machine record. Pointing the
            // manager at a different server therefore fails here even when the login succeeds.
            if (uuid != machine.Uuid)
            {
                throw new OperationException(Resources.MSG_DIFFERENT_HOST);
            }
        }

    }
}
