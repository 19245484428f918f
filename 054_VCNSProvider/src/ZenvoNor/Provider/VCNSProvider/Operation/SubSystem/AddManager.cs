/*
 * Registers a new vCenter manager in the CMDB. ValidateParameter first fills in the host name or
 * IP address and the port. It then rejects the manager if the CMDB already holds one at the same
 * host or address and port; the check compares the filled-in values, so this order matters.
 * MainOperation then requires a product version, resolves the vCenter from the connection info,
 * and has RegisterManager create the record linked to it in a single committed transaction.
 */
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
    /// Implements AddMAnager operation
    /// </summary>
    public class AddManager : VCNSOperationBase, IAddManager
    {
        /// <summary>
        /// Creates a new instance of the AddManager class that takes the parameter.
        /// </summary>
        /// <param name="manager">The manager object which is operation subject.</param>
        public AddManager(Manager manager) : base(manager, true, Resources.OperationAddManager, false) { }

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
            // Unlike the start entry, the end entry names only the operation, not the manager.
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, OperationName ), this.Stopwatch.Elapsed);
        }

        /// <summary>
        /// Validates the operation parameters.
        /// </summary>
        protected override void ValidateParameter()
        {
            // Base validation runs first; the values are then completed before the duplicate check
            // reads them.
            base.ValidateParameter();

            SupplementParameter();

            CheckSameData();
        }

        /// <summary>
        /// The main operation of AddManager
        /// </summary>
        /// <remarks>
        /// Get the vCenter data from vCenter.And get the version data from vCenter.
        /// If vCenter is not supported,processing is not performed,and raise exception.
        /// </remarks>
        protected override void MainOperation()
        {
            // VC接続用情報の変更（接続に必要な情報で不正な場合例外発生させる）
            this.ProductVersion = GetVersion();
            // A null or empty version stops the operation as unsupported before the vCenter lookup
            // or any CMDB write.
            if ( string.IsNullOrEmpty( this.ProductVersion ) )
            {
                ThrowNotSupportedException(ProviderUtility.GetMethodName(), Resources.ErrorNotSupportVCNS);
            }
            base.Manager.Version = this.ProductVersion;
            SetProgressPercentage(ProviderUtility.GetMethodName(), 25);

            // Only the text before the first colon is used, so "host:443" gives "host". Empty
            // info, or info starting with a colon, leaves an empty address and fails the check
            // below.
            string ipAddress = GetVirtualCenterConnectInfo().Split(':')[0];
            if ( string.IsNullOrEmpty( ipAddress ) )
            {
                ThrowOperationException(ProviderUtility.GetMethodName(), Resources.ErrorNotConnectVCenter);
            }

            // vCenterから念のためvCenter情報を再度取得
            Manager vCenter = GetVirtualCenterServer(ipAddress);
            if (vCenter == null)
            {
                ThrowOperationException(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotFoundVCenter, ipAddress));
            }

            // The CMDB record is created only after the vCenter has been found, so a failed lookup
            // writes nothing.
            RegisterManager(vCenter);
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
                // Without a host name, the IP address text becomes the host name and no lookup is
                // made. A host name given by the caller is resolved instead, replacing any IP
                // address passed in.
                base.Manager.HostName = base.Manager.IpAddress.ToString();
                return;
            }

            // DNS設定時のIP補填（補填したIPアドレスを返す。取得できない場合はNull。masterのみでnameResolutionユーティリティ使用）
            base.Manager.IpAddress = ProviderUtility.GetHostIPAddress(base.Manager.HostName);
            if (base.Manager.IpAddress == null)
            {
                // A host name that does not resolve fails validation with ArgumentException rather
                // than with the operation exception used elsewhere.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorNameResolution));
            }
        }

        /// <summary>
        /// インベントリ・ポート番号補填
        /// </summary>
        private void SupplementPortNumber()
        {
            // Zero means no port was given, and it becomes 443, the standard HTTPS port; any other
            // value is kept.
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
            }

            // すでにVCが登録されているかをチェック
            if (managerList.Exists(manager => (manager.HostName.Equals(base.Manager.HostName, StringComparison.CurrentCultureIgnoreCase) || manager.IpAddress.Equals(base.Manager.IpAddress)) && manager.PortNo.Equals(base.Manager.PortNo)))
            {
                // A manager counts as a duplicate when its host name matches ignoring case, or its
                // IP address matches, and its port is also equal. For example, an existing "vc01"
                // on 443 blocks "VC01" on 443 but not "VC01" on 8443.
                ThrowOperationException(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorDoubleData, ModelStringBuilder.GetManager(base.Manager)));
            }
        }

        /// <summary>
        /// vCenterの情報を変更し、CMDBに登録する。
        /// </summary>
        private void RegisterManager(Manager vCenter)
        {
            // The manager is marked as successfully connected and as a RefreshAll target before
            // being created, so RefreshAll will collect it.
            base.Manager.ProductName = ProductName;
            base.Manager.Version = ProductVersion;
            base.Manager.RefreshAllTarget = true;
            base.Manager.ConnectionStatus = ConnectionStatus.Success;

            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                // CreateManager receives both the manager and the vCenter fetched in
                // MainOperation, and one commit stores them together.
                CmdbUtility.CreateManager(session, base.Manager, vCenter);
                session.Commit();
            }
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(Resources.TraceDataRegisterDB, ModelStringBuilder.GetManager(base.Manager)));
        }
    }
}
