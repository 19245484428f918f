/*
 * Updates a registered load balancer manager and its network device record. After the port, host
 * name and address are completed, a duplicate check allows a match only when it is the same
 * manager by Identifier. With the SSH session open, the interop flag is detected again and the
 * first stored network device of the manager is rewritten. The control file is then required, and
 * the manager and device are updated together in one CMDB transaction. Failures are rewrapped, and
 * the session is closed either way.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.SLBProvider.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// 管理対象変更クラス
    /// </summary>
    /// <remarks>
    /// 管理対象変更処理を行う。
    /// </remarks>
    public class ModifyManager : SLBOperationBase, IModifyManager
    {
        /// <summary>
        /// ユーザ／パスワード変更有無判定
        /// </summary>
        private bool updatePassword;

        /// <summary>
        /// ユーザ／パスワードプロパティ取得
        /// </summary>
        public bool UpdatePassword
        {
            get { return this.updatePassword; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理対象</param>
        /// <param name="updatePassword">ユーザ／パスワード変更有無判定</param>
        public ModifyManager(Manager manager, bool updatePassword) : base(manager)
        {
            // Passed to UpdateManager to tell it whether the user and password are to be written
            // as well.
            this.updatePassword = updatePassword;
        }

        #region メソッド
        /// <summary>
        /// Operation実行
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object)")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object[])")]
        protected override void Worker()
        {
            CheckParameter(Manager);
            // Runs before the duplicate check so that the completed values are the ones compared.
            SupplementParameter();
            Logger.StartLog(
                Utility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, Resources.OperationModifyManager, GetParameterString(Manager)),
                out ProcessTime);
            CheckArgumentParameter();

            SetProgressPercentage(Utility.GetMethodName(), 25);

            SSHOpen();
            SetProgressPercentage(Utility.GetMethodName(), 50);

            try
            {
                // These are set on the Manager before the CMDB update, so UpdateManager saves them
                // below.
                Manager.RefreshAllTarget = true;
                Manager.ConnectionStatus = ConnectionStatus.Connected;

                NetworkDevice cmdbNetworkDevice = UpdateLoadBalancerData();
                // If no network device was found, the flags of the default empty record are what
                // is checked here.
                if (!FindControlFile(cmdbNetworkDevice.FunctionType))
                {
                    // A plain Exception is enough here, because the catch below wraps every
                    // exception in the same operation error.
                    throw new Exception(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotFoundControlFile));
                }
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // Both updates share one transaction and are committed together after both
                    // return.
                    UpdateManager(transaction, Manager, updatePassword);
                    UpdateNetworkDevice(transaction, cmdbNetworkDevice);
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                ThrowOperationException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorOperation, Resources.OperationModifyManager, GetParameterString(Manager), ex.Message),
                    ex);
            }
            finally
            {
                SSHClose();
            }

            SetProgressPercentage(Utility.GetMethodName(), 100);
            Logger.EndLog(
                Utility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, Resources.OperationModifyManager, GetParameterString(Manager)),
                ProcessTime);
        }
        #endregion

        /// <summary>
        /// 引数チェック
        /// </summary>
        private void CheckArgumentParameter()
        {
            CheckDuplicateManager();
        }

        /// <summary>
        /// CMDB登録済みの管理サーバ、更新する管理サーバの重複チェック
        /// </summary>
        private void CheckDuplicateManager()
        {
            List<Manager> managerList = new List<Manager>();

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                managerList = GetManagers(transaction, Manager.Type);
            }
            // A match with the same Identifier is the manager being edited and is accepted, for
            // example when only its password changes while host, address and port stay the same. A
            // match with another Identifier is a duplicate.
            if (ContainsManager(Manager.HostName, Manager.IpAddress, Manager.PortNo, managerList))
            {
                if (!(Manager.Identifier == GetManager(Manager.HostName, Manager.IpAddress, Manager.PortNo, managerList).Identifier))
                {
                    // 該当データが既に登録されているため、更新不可とする。
                    ThrowOperationException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorDuplicateData));
                }
            }
        }

        /// <summary>
        /// NetworkDevice情報更新
        /// </summary>
        /// <returns>登録データ</returns>
        private NetworkDevice UpdateLoadBalancerData()
        {
            NetworkDevice cmdbNetworkDevice = new NetworkDevice();
            List<NetworkDevice> cmdbNetworkDeviceList = new List<NetworkDevice>();

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                cmdbNetworkDeviceList = GetNetworkDevices(transaction, Manager);
            }
            // Only the first device returned is updated, because the loop exits after one pass.
            // With an empty list, the new empty NetworkDevice created above is returned.
            foreach (NetworkDevice cmdbData in cmdbNetworkDeviceList)
            {
                cmdbData.Name = Manager.HostName;
                cmdbData.IpAddress = Manager.IpAddress;
                // The flags are reset to SLB before the interop flag is ORed in, so a switch
                // between SLBInteropID and SLBInteropKEY replaces the old flag instead of adding
                // to it.
                cmdbData.FunctionType = FunctionType.SLB;
                cmdbData.FunctionType |= FindFile(IDFilePass) ? FunctionType.SLBInteropID : FunctionType.SLBInteropKEY;
                // The OS version is copied from Manager.Version as supplied; nothing is read from
                // the device for it here.
                cmdbData.OsVersion = Manager.Version;
                cmdbNetworkDevice = cmdbData;
                break;
            }
            return cmdbNetworkDevice;
        }

        /// <summary>
        /// 引数の補完
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object[])")]
        private void SupplementParameter()
        {
            if (Manager.PortNo == 0)
            {
                // A port of 0 is treated as unset and becomes 22.
                Manager.PortNo = 22;
            }

            if (string.IsNullOrEmpty(Manager.HostName))
            {
                Manager.HostName = Manager.IpAddress.ToString();
                Logger.DebugLog(Utility.GetMethodName(), DLevel.Lv5, GetParameterString(Manager));
            }
            else
            {
                // A given host name takes precedence: the address is re-resolved and overwrites
                // the supplied one. A null result is kept, and only the log is skipped.
                Manager.IpAddress = Utility.GetHostIPAddress(Manager.HostName);
                if (Manager.IpAddress != null)
                {
                    Logger.DebugLog(Utility.GetMethodName(), DLevel.Lv5, GetParameterString(Manager));
                }
            }
        }
    }
}
