/*
 * Brings a Xen host's stored NIC records in line with the host's interfaces. WorkerImpl opens a
 * session and a factory, then calls DeleteAllVirtualNic. That method reads the host's PIFs through
 * XenAPI and keeps only those with VLAN 0 or -1. While holding XenMutex.Machine, it deletes every
 * stored NIC part whose address matches none of the kept PIFs. NIC parts with no address, or with
 * Location "1", are always kept. The host Manager, server definition and custom profile are stored
 * and exposed through properties.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Xen;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// XenServerのの初期化を行うProviderです。
    /// VMWareのUnManaging後のInit処理を置き換えます。
    /// 
    /// XenServerの前提は、「共有サーバ＝管理サーバ＝稼働サーバ」です。管理サーバはMaster、稼働サーバはSlaveになります。
    /// （XenServerの仕様にもありますが、運用、保守切り替えなどで接続する管理サーバと稼働サーバが異なる場合は無効．）
    /// </summary>
    public class InitializeVMServer : XenMachineOperation, IInitializeVMServer
    {
        /// <summary>
        /// 初期化対象のVMServerのManagerです。
        /// </summary>
        private Manager vmServerManager;

        /// <summary>
        /// 初期化対象のVMServerです。
        /// </summary>
        private Machine vmServerMachine;

        /// <summary>
        /// 初期化対象のVMServerのServer定義情報です。
        /// </summary>
        private ServerDefinition serverDefinition;

        /// <summary>
        /// 初期化対象のVMServerのCustomProfileです。
        /// </summary>
        private CustomProfile customProfile;

        /// <summary>
        /// 初期化対象のVMServerのManagerを返します。
        /// </summary>
        /// <value>
        /// 初期化対象のVMServerのManager。
        /// </value>
        public Manager VMServerManager
        {
            get { return this.vmServerManager; }
        }

        /// <summary>
        /// 初期化対象のVMServerを返します。
        /// </summary>
        /// <value>
        /// 初期化対象のVMServer。
        /// </value>
        public Machine VMServerMachine
        {
            get { return this.vmServerMachine; }
        }

        /// <summary>
        /// 初期化対象のVMServerのServer定義情報です。
        /// </summary>
        public ServerDefinition ServerDefinition
        {
            get { return this.serverDefinition; }
        }
        /// <summary>
        /// 初期化対象のVMServerのCustomProfileです。
        /// </summary>
        public CustomProfile CustomProfile
        {
            get { return this.customProfile; }
        }

        /// <summary>
        /// XenInitializeVMServerのタイムアウトキー
        /// </summary>
		private static readonly string KEY_INITIALIZE_VMSERVER_TIMEOUT = "InitializeVMServerTimeout";

        /// <summary>
        /// 指定したVMServerを初期化するOperationインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">対象のリソース一覧が所属するManager。</param>
        /// <param name="vmServerManager">初期化対象のVMServerのManager。</param>
        /// <param name="vmServerMachine">初期化対象のVMServer。</param>
        /// <param name="serverDefinition">初期化対象のVMServerのServer定義情報。</param>
        /// <param name="customProfile">初期化対象のVMServerのCustomProfile。</param>
        public InitializeVMServer(
            Manager manager
            , Manager vmServerManager
            , Machine vmServerMachine
            , ServerDefinition serverDefinition
            , CustomProfile customProfile
            )
            : base(manager, vmServerMachine, XenOperation.GetTimeout(KEY_INITIALIZE_VMSERVER_TIMEOUT, 3600) * 1000)
        {
            this.vmServerMachine = vmServerMachine;
            this.vmServerManager = vmServerManager;
            this.serverDefinition = serverDefinition;
            this.customProfile = customProfile;
        }

        /// <summary>
        /// 初期化処理実体。
        /// </summary>
        /// <exception cref="OperationException">
        /// 処理に失敗した場合。
        /// </exception>
        protected override void WorkerImpl()
        {
            this.ProgressPercentage = 0;

            XenOperation.Debug.Log(string.Format(START_LOG, "InitializeVMServer", this.vmServerMachine.Name));
            //セッションを取得します。
            this.GetSession();
            //ファクトリを取得します。
            this.GetFactory();

            this.ProgressPercentage = 10;

            //不要な仮想NIC削除
            this.DeleteAllVirtualNic();

            this.ProgressPercentage = 100;
            XenOperation.Debug.Log(string.Format(END_LOG, "InitializeVMServer", this.vmServerMachine.Name));
        }

        /// <summary>
        /// 物理NICに対応しないVirtualNicをデータベースから削除します。
        /// </summary>
        private void DeleteAllVirtualNic()
        {
            //ホストを取得し、ホストに紐付くPIF情報を取得する。
            Host hostApi = this.Factory.Host.GetApi(this.vmServerMachine);
            // A host missing from XenAPI throws before any database work or locking.
            if (hostApi == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VMS, this.vmServerMachine.Name));
            }

            //物理NICのPIF取得
            List<PIF> pifList = Factory.PIF.GetApiList(hostApi);
            // Null entries and PIFs with any VLAN value other than 0 or -1 are removed. For
            // example, PIFs with VLAN -1, 0 and 100 leave only the first two for the MAC
            // comparison.
            pifList.RemoveAll(pif =>
            {
                if (pif == null)
                {
                    return true;
                }

                //VLANの設定が-1、0であれば残す
                if (pif.VLAN == 0 || pif.VLAN == -1)
                {
                    return false;
                }
                
                return true;
            });
            //(for debug)
            XenOperation.Debug.Log(string.Format(@"The physical nic list of VMServer:[{0}]. ", this.vmServerMachine.Name));
            foreach (PIF pif in pifList)
            {
                XenOperation.Debug.Log(string.Format(@"MAC:[{0}]", pif.MAC.ToUpper()));
            }

            XenOperation.Debug.Log("Lock InitialVMServer start.");
			// Monitor.Enter sets isLock only once the lock is actually taken, so the finally block
			// releases only a lock this thread holds. RevertVM locks the same XenMutex.Machine
			// object.
			bool isLock = false;
            try
            {
				System.Threading.Monitor.Enter(XenMutex.Machine, ref isLock);
                //データベースからVNICを取得
                List<Parts> nics = DaoUtility.GetNicParts(vmServerMachine);

                // A part is selected for deletion only if its Address is non-empty, its Location
                // is not "1", and no kept PIF has the same MAC. The comparison ignores case, so
                // aa:01 matches a PIF reporting AA:01 and that part is kept.
                List<Parts> deleteTargetNicList = nics.FindAll(
                    delegate(Parts nicParts)
                    {
                        //MACが指定されていない場合はskip
                        if (string.IsNullOrEmpty(nicParts.Address))
                        {
                            return false;
                        }

                        //物理NICは削除対象外とする。
                        if (!string.IsNullOrEmpty(nicParts.Location) && nicParts.Location == "1")
                        {
                            return false;
                        }

                        //PIFにVNICがあるチェック
                        foreach (PIF pif in pifList)
                        {
                            if (string.Compare(pif.MAC, nicParts.Address, true) == 0)
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                    );
                //(for debug)
                XenOperation.Debug.Log(string.Format(@"The delete virtual nic list of VMServer:[{0}]. ", this.vmServerMachine.Name));
                foreach (Parts parts in deleteTargetNicList)
                {
                    XenOperation.Debug.Log(string.Format(@"MAC:[{0}]", parts.Address));
                }

                // The read and the delete happen under one lock, so other holders of
                // XenMutex.Machine cannot change the parts list between the two steps.
                DaoUtility.DeleteParts(deleteTargetNicList);

                XenOperation.Debug.Log(string.Format(@"The deletion of the virtual NICs was completed. -> Target:[{0}]", this.vmServerMachine.Name));

            }
            finally
            {
				if (isLock)
				{
					System.Threading.Monitor.Exit(XenMutex.Machine);
				}
            }
            XenOperation.Debug.Log("Lock InitialVMServer end.");
        }
    }
}
