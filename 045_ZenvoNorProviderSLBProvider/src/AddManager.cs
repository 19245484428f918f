/*
 * Registers a new load balancer manager. Missing port, host name or address are filled in, and a
 * host, address and port already recorded for the same manager type are rejected. With an SSH
 * session open, the interop flag, product name and version are detected. Worker then builds a
 * NetworkDevice record, requires the control file, and writes the manager and the device in one
 * CMDB transaction. A failure inside the SSH section is rewrapped with the operation name and
 * parameters, and the session is closed either way.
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
    /// 管理対象追加クラス
    /// </summary>
    /// <remarks>
    /// 管理対象追加処理を行う。
    /// </remarks>
    public class AddManager : SLBOperationBase, IAddManager
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理サーバ</param>
        public AddManager(Manager manager) : base(manager) { }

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
            // Runs before the start log and the duplicate check, so both see the completed port,
            // host name and address rather than what the caller passed.
            SupplementParameter();
            // ProcessTime is set here and handed back to EndLog at the end to report the elapsed
            // time.
            Logger.StartLog(
                Utility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, Resources.OperationAddManager, GetParameterString(Manager)),
                out ProcessTime);
            CheckArgumentParameter();

            SetProgressPercentage(Utility.GetMethodName(), 25);

            SSHOpen();
            SetProgressPercentage(Utility.GetMethodName(), 50);
            try
            {
                NetworkDevice cmdbNetworkDevice = CreateLoadBalancerData();

                // Adds one interop flag to the SLB flag set by CreateLoadBalancerData:
                // SLBInteropID when the file at IDFilePass is found, otherwise SLBInteropKEY. This
                // must happen before GetProductData, which reads the combined flags.
                cmdbNetworkDevice.FunctionType |= FindFile(IDFilePass) ? FunctionType.SLBInteropID : FunctionType.SLBInteropKEY;

                string serviceName = GetProductData(cmdbNetworkDevice.FunctionType);
                // For an InterSec VMLB the version number is stored with one decimal place;
                // otherwise the service name string itself becomes the OS version.
                cmdbNetworkDevice.OsVersion = Utility.IsInterSecVmlb(cmdbNetworkDevice.FunctionType)
                    ? GetVersionData(cmdbNetworkDevice.FunctionType).ToString("F1") : serviceName;
                // Pairs with the line above: for InterSec VMLB the service name is the product
                // name, and in the other case the LinuxVirtualServer resource text is used.
                Manager.ProductName = Utility.IsInterSecVmlb(cmdbNetworkDevice.FunctionType) ? serviceName : Resources.LinuxVirtualServer;
                Manager.Version = cmdbNetworkDevice.OsVersion;
                Manager.RefreshAllTarget = true;
                Manager.ConnectionStatus = ConnectionStatus.Connected;

                // Checked after the device data is built but before any CMDB write, so a missing
                // control file leaves nothing registered; the NotSupportedException is caught
                // below and rewrapped.
                if (!FindControlFile(cmdbNetworkDevice.FunctionType))
                {
                    throw new NotSupportedException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotFoundControlFile));
                }

                // The manager and its network device are created in the same transaction, and
                // Commit is reached only when both creation calls return.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    CreateManager(transaction, Manager);
                    CreateNetworkDevice(transaction, Manager, cmdbNetworkDevice);
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                ThrowOperationException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorOperation, Resources.OperationAddManager, GetParameterString(Manager), ex.Message),
                    ex);
            }
            finally
            {
                SSHClose();
            }

            SetProgressPercentage(Utility.GetMethodName(), 100);
            Logger.EndLog(
                Utility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, Resources.OperationAddManager, GetParameterString(Manager)),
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
        /// CMDB登録済みの管理サーバ、追加する管理サーバ重複チェック
        /// </summary>
        private void CheckDuplicateManager()
        {
            List<Manager> managerList = new List<Manager>();

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The transaction is only read from and is never committed; only managers of the
                // same Type are compared.
                managerList = GetManagers(transaction, Manager.Type);
            }
            // Host name, address and port are matched after SupplementParameter, so a port of 0 is
            // compared as the configured default.
            if (ContainsManager(Manager.HostName, Manager.IpAddress, Manager.PortNo, managerList))
            {
                // 該当データが既に登録されているため、登録不可とする。
                ThrowOperationException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorDuplicateData));
            }
        }

        /// <summary>
        /// NetworkDevice情報作成
        /// </summary>
        /// <returns>NetworkDeviceデータ</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private NetworkDevice CreateLoadBalancerData()
        {
            // NetworkDeviceデータ作成
            NetworkDevice cmdbNetworkDevice = new NetworkDevice()
            {
                Name = Manager.HostName,
                IpAddress = Manager.IpAddress,
                Type = NetworkDeviceType.LB,
                FunctionType = FunctionType.SLB,
                ManagedStatus = ManagedStatus.Managed,
                ManagedSubStatus = ManagedSubStatus.NORMAL_MANAGED
            };

            // Only the SLB flag is set here; Worker adds the interop flag and the OS version
            // afterwards.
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
                // A port of 0 means unset and is replaced by the Default_PortNumber setting.
                Manager.PortNo = Settings.Default.Default_PortNumber;
            }

            if (string.IsNullOrEmpty(Manager.HostName))
            {
                Manager.HostName = Manager.IpAddress.ToString();
                Logger.DebugLog(Utility.GetMethodName(), DLevel.Lv5, GetParameterString(Manager));
            }
            else
            {
                // A given host name takes precedence: the address is re-resolved from it and
                // overwrites any supplied address. A null result is kept, and only the debug log
                // is skipped.
                Manager.IpAddress = Utility.GetHostIPAddress(Manager.HostName);
                if (Manager.IpAddress != null)
                {
                    Logger.DebugLog(Utility.GetMethodName(), DLevel.Lv5, GetParameterString(Manager));
                }
            }
        }
    }
}
