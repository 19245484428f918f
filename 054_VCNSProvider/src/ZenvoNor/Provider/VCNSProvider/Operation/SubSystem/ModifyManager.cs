using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VCNSProvider;

namespace ZenvoNor.Provider.VCNSProvider.Operation.SubSystem
{
    /// <summary>
    /// ModifyManager operation concrete class in the SubSystem for VCenter
    /// </summary>
    public class ModifyManager : VCNSOperationBase, IModifyManager
    {
        /// <summary>
        /// Gets or sets a value indicating whether or not Password update of the manager object.
        /// </summary>
        public bool UpdatePassword { get; private set; }

        /// <summary>
        /// Creates a new instance of the ModifyManager class that takes the parameter.
        /// </summary>
        /// <param name="manager">The manager object which is operation subject.</param>
        /// <param name="updatePassword">A value indicating whether or not UpdatePassword.
        /// The value that indicates a version of "non-propagation" of password.</param>
        public ModifyManager(Manager manager, bool updatePassword) : base(manager, true , Resources.OperationModifyManager, false)
        {
            // Passed on to CmdbUtility.UpdateManager to choose whether the stored password is also
            // updated.
            UpdatePassword = updatePassword;
        }

        /// <summary>
        /// The operation tracing start.
        /// </summary>
        protected override void LoggingStart()
        {
            Logger.StartLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, OperationName, ModelStringBuilder.GetManager(base.Manager)));
            base.LoggingStart();
        }

        /// <summary>
        /// The operation tracing end.
        /// </summary>
        protected override void LoggingEnd()
        {
            base.LoggingEnd();
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, OperationName) , this.Stopwatch.Elapsed);
        }

        /// <summary>
        /// Validates the operation parameters.
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // Name, address and port are filled in before the duplicate check, because that check
            // compares all three.
            SupplementParameter();

            CheckSameData();
        }

        /// <summary>
        /// The main operation of ModifyManager
        /// </summary>
        /// <remarks>
        /// Get the vCenter data from vCenter.And get the version data from vCenter.
        /// If vCenter is not supported,processing is not performed,and raise exception.
        /// </remarks>
        protected override void MainOperation()
        {
            // VC接続用情報の正当性チェック
            this.ProductVersion = GetVersion();
            // Unlike AddManager, the vCenter itself is not fetched again here; only the version is
            // checked.
            if (string.IsNullOrEmpty(this.ProductVersion))
            {
                ThrowNotSupportedException(ProviderUtility.GetMethodName(), Resources.ErrorNotSupportVCNS);
            }
            SetProgressPercentage(ProviderUtility.GetMethodName(), 50);
            UpdateManager();

            SetProgressPercentage(ProviderUtility.GetMethodName(), 75);
        }

        /// <summary>
        /// パラメータを補填する
        /// </summary>
        private void SupplementParameter()
        {
            // Name Resolution
            SupplementNameAndIp();
            // PortNumber
            SupplementPortNumber();

            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, ModelStringBuilder.GetManager(base.Manager));
        }

        /// <summary>
        /// IP/DNSを補填する
        /// </summary>
        private void SupplementNameAndIp()
        {
            // HostName(DNS)が未設定、IPAddressをそのまま設定（HostNameがforward/reverselookにてFQDNに常に変換）
            if (string.IsNullOrEmpty(base.Manager.HostName))
            {
                // With no host name, the IP address string becomes the host name, so the duplicate
                // check can match it.
                base.Manager.HostName = base.Manager.IpAddress.ToString();
                return;
            }

            // DNS設定時のIP補填（補填したIPアドレスを返す。取得できない場合はNull。masterのみでnameResolutionユーティリティ使用）
            base.Manager.IpAddress = ProviderUtility.GetHostIPAddress(base.Manager.HostName);
            if (base.Manager.IpAddress == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorNameResolution));
            }
        }

        /// <summary>
        /// ポート番号補填
        /// </summary>
        private void SupplementPortNumber()
        {
            if (base.Manager.PortNo != 0)
            {
                return;
            }
            // 未設定の場合はデフォルト値
            base.Manager.PortNo = 443;
        }

        /// <summary>
        /// 重複チェック
        /// </summary>
        private void CheckSameData()
        {
            // Cmdb管理情報を重複チェック用に取得
            List<Manager> managerList = new List<Manager>();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                managerList = CmdbUtility.EnumerateManager(session);
                // 対象のVCに関する情報は外しておく。（重複チェック用で対象DBはhost名変更やIP・PortNo変更も出来てしまう為）
                managerList.RemoveAll(manager => manager.Identifier.Equals(base.Manager.Identifier));
            }

            // A duplicate is another manager with the same port and either the same host name,
            // ignoring case, or the same IP address.
            if (managerList.Exists(manager => (manager.HostName.Equals(base.Manager.HostName, StringComparison.CurrentCultureIgnoreCase) || manager.IpAddress.Equals(base.Manager.IpAddress)) && manager.PortNo.Equals(base.Manager.PortNo)))
            {
                ThrowOperationException(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorDoubleData, ModelStringBuilder.GetManager(base.Manager)));
            }
        }

        /// <summary>
        /// Vcenter情報をCMDBに登録
        /// </summary>
        private void UpdateManager()
        {
            base.Manager.ProductName = ProductName;
            base.Manager.Version = this.ProductVersion;
            base.Manager.RefreshAllTarget = true;
            base.Manager.ConnectionStatus = ConnectionStatus.Success;

            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                // UpdatePassword decides whether the stored password is rewritten along with the
                // other fields.
                CmdbUtility.UpdateManager(session, base.Manager, this.UpdatePassword);
                session.Commit();
            }
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(Resources.TraceDataUpdateDB, ModelStringBuilder.GetManager(base.Manager)));

        }
    }
}
