/*
 * Removes one machine's management information from DPM. Worker builds a single-entry DpmTgtData
 * array holding the machine's MAC address and UUID. It clears DPM's error status for the machine,
 * then calls DeleteTgtSpecInfo with the manager's address and decoded password. On success the
 * manager's connection status is set to OK. On failure it is set to ManagerNotResponse only for
 * connection errors, and every failure is raised as OperationException, which Worker logs and
 * rethrows.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Schema;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// マシン情報削除のためのオブジェクトを操るクラス
    /// </summary>    
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class DeleteInformation : OperationBase, IDeleteInformation
    {
        /// <summary>
        /// ターゲットマシンを取得する
        /// </summary>
        private Machine machine;
        /// <summary>ターゲットマシンを取得</summary>
        public Machine Machine
        {
            get
            {
                return this.machine;
            }
        }

        /// <summary>
        /// 引数付きのコンストラクタ
        /// Delete時使用：以下のみ
        /// ipaddress、password、mac、uuid
        /// </summary>
        /// <param name="manager">マネージャ構成情報オブジェクト</param>
        /// <param name="machine">ターゲットマシンオブジェクト</param>
        public DeleteInformation(Manager manager, Machine machine)
            : base(manager, true)
        {
            // The machine is not checked here. Worker reads its Uuid and MAC address.
            this.machine = machine;
        }

        /// <summary>
        /// 操作の実装
        /// </summary>
        protected override void Worker()
        {
            string methodName = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(methodName);
                DpmProviderLog.Manager(methodName, this.Manager);
  
                string macaddress = Utility.GetMacAddress(machine);
                // The DPM call takes an array. After a failed call, ErrCode and ErrMes are read
                // back from this single element.
                DpmTgtData[] targets = new DpmTgtData[1];
                targets[0] = new DpmTgtData();
                targets[0].MacAddress = DpmProviderLog.ParameterCheck(macaddress, methodName, "MacAddress");
                targets[0].Uuid = this.machine.Uuid.ToString();

                // DPMのエラー状態をクリアする
                Utility.ErrorStatusClear(this.Manager, this.machine);

                // DPMに管理情報の削除を指示する
                WinlinuxDpmApi dpm = new WinlinuxDpmApi();
                // The stored password is decoded only for this call.
                if (!dpm.DeleteTgtSpecInfo(this.Manager.IpAddress.ToString(), Encoding.Decode(this.Manager.Password), targets))
                {
                    // 削除失敗
                    DpmProviderLog.Error(methodName, string.Format("ERROR DeleteTgtSpecInfo. Machine({0}), ErrMsg({1})"
                                            , targets[0].MacAddress, targets[0].ErrMes));
                    // Only connection-type error codes change the stored connection status. Other
                    // failures leave it as it was.
                    if (Utility.IsConnectedError(targets[0].ErrCode))
                    {
                        Utility.UpdateConnectionStatus(this.Manager, ConnectionStatus.ManagerNotResponse);
                    }
                    // The message combines the server name with DPM's own error text.
                    throw new OperationException(string.Format(Resources.PVM_DPM_MACHINE_SPEC_INFO_DEL_ERR,
                                                        Utility.GetServerName(machine.Name), targets[0].ErrMes));
                }
                // 削除に成功したので、マネージャへの接続状態を正常とする
                Utility.UpdateConnectionStatus(this.Manager, ConnectionStatus.OK);
                DpmProviderLog.End(methodName);
            }
            catch (System.Exception e)
            {
                // Failures from the error-status clearing and from status updates also arrive
                // here, are logged and rethrown.
                DpmProviderLog.Exception(methodName, e);
                throw;
            }
        }
    }
}
