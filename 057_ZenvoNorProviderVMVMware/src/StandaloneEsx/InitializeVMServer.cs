/*
 * Initializes a standalone ESX host. After an optional delay it connects through the VM server
 * manager, finds and refreshes the host, and assigns the license key from the custom profile when
 * one is present. A failed license assignment is only reported as a warning; failures before that
 * step propagate.
 */
using System;
using System.Threading;
using ZenvoNor.Provider.VM.VMware;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// VMwareサーバの初期化を行う。
    /// </summary>
    public class InitializeVMServer : EntityOperation, IInitializeVMServer
    {
        /// <summary>
        /// タイムアウト時間（秒単位）
        /// </summary>
        private const int TIMEOUT = 300;
        
        /// <summary>
        /// VMサーバの管理情報を取得する。
        /// </summary>
        /// <value>VMサーバの管理情報。</value>
        public Manager VMServerManager { get; private set; }
        /// <summary>
        /// VMサーバの物理情報を取得する。
        /// </summary>
        /// <value>VMサーバの物理情報。</value>
        public Machine VMServerMachine { get; private set; }
        /// <summary>
        /// サーバ定義情報を取得する。
        /// </summary>
        /// <value>サーバ定義情報。</value>
        public ServerDefinition ServerDefinition { get; private set; }
        /// <summary>
        /// ユーザ定義情報を取得する。
        /// </summary>
        /// <value>ユーザ定義情報。</value>
        public CustomProfile CustomProfile { get; private set; }

        /// <summary>
        /// 初期化処理を生成する。
        /// </summary>
        /// <param name="manager">管理モジュールの管理情報</param>
        /// <param name="vmServerManager">VMサーバの管理情報</param>
        /// <param name="vmServerMachine">VMサーバの物理情報</param>
        /// <param name="serverDefinition">サーバ定義情報</param>
        /// <param name="customProfile">ユーザ定義情報エンティティ</param>
        public InitializeVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, ServerDefinition serverDefinition, CustomProfile customProfile)
            : base(manager, TIMEOUT)
        {
            this.VMServerManager = vmServerManager;
            this.VMServerMachine = vmServerMachine;
            this.ServerDefinition = serverDefinition;
            this.CustomProfile = customProfile;
        }

        /// <summary>
        /// プロダクトIDを取得する。
        /// </summary>
        /// <value>プロダクトID</value>
        private string licenseKey
        {
            get
            {
                if (CustomProfile == null || CustomProfile.OrganizedDefinition == null)
                    return null;
                return CustomProfile.OrganizedDefinition.ProductId;
            }
        }

        /// <summary>
        /// 初期化処理の実装部。
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called");
            // WaitBeforeInit is in seconds, and the default 0 means no wait; a value of 10 sleeps
            // 10000 ms before connecting.
            int wait = RegistryUtility.TryGetDword("WaitBeforeInit", 0);
            if (wait > 0)
            {
                System.Threading.Thread.Sleep(wait * 1000);
            }
            Connection conn = GetConnection(VMServerManager);
            // Progress moves to 5 once connected and to 100 at the end.
            base.ProgressPercentage = 5;

            HostSystem hostSystem = FindHostSystem(conn, this.VMServerMachine);
            // The host is found through the VM server machine, and its config is refreshed before
            // the license is applied.
            hostSystem.RefreshConfig();

            LicenseManager licenseManager = conn.LicenseManager;
            // A missing or empty key leaves the host license unchanged.
            if (!String.IsNullOrEmpty(licenseKey))
            {
                try
                {
                    hostSystem.UpdateAssignedLicense(licenseManager, licenseKey);
                }
                catch (Exception ex)
                {
                    // License errors become a warning event and a trace entry, and progress still
                    // reaches 100.
                    string message = String.Format(Resource.ConfigureEsxLicenseFailed, ex.Message);
                    base.NotifyMessage(EventHistoryLevel.Warning, message);
                    VMwareOperation.Trace.Log(message);
                }
            }
            base.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok");
        }
    }
}
