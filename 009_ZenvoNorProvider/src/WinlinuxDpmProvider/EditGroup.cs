/*
 * Renames a computer group in DPM and then refreshes the machine information held on the
 * provisioning side for that group. Worker first reloads the ServerGroup inside its own
 * transaction, which is closed before any DPM call. It then calls RenameComputerGroup with the
 * stored group path and the group's Name. A failed rename is notified and thrown as
 * OperationException. A failed refresh is only notified, so the operation still completes after a
 * successful rename.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Forms;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;
using ZenvoNor.Provider.DpmProvider;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// 構成情報を編集するクラス
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class EditGroup : OperationBase, IEditGroup
    {
        /// <summary>
        /// グループパスを取得する
        /// </summary>
        private string groupPath;
        /// <summary>グループパス取得</summary>
        public string GroupPath
        {
            get
            {
                return this.groupPath;
            }
        }

        /// <summary>
        /// サーバグループを取得する
        /// </summary>
        private ServerGroup serverGroup;
        /// <summary>サーバグループ取得</summary>
        public ServerGroup ServerGroup
        {
            get
            {
                return this.serverGroup;
            }
        }

        /// <summary>
        /// 引数付きのコンストラクタ
        /// </summary>
        /// <param name="manager">マネージャ構成情報オブジェクト</param>
        /// <param name="groupPath">グループパス</param>
        /// <param name="serverGroup">サーバグループ</param>
        public EditGroup(Manager manager, string groupPath, ServerGroup serverGroup)
            : base(manager, true)
        {
            // Both values are stored unchanged; Worker reloads the group before reading its Name.
            this.groupPath = groupPath;
            this.serverGroup = serverGroup;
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
                Cmdb cmdb = Cmdb.Default;
                // The transaction is disposed right after the reload, so no database transaction
                // is open during the DPM calls.
                using (Transaction transaction = cmdb.GetTransaction())
                {
                    Dao.ServerGroup daoServerGroup = transaction.GetDao<Dao.ServerGroup>();
                    // reload
                    daoServerGroup.Reload(this.serverGroup);
                }

                DpmProviderLog.Trace(methodName, "IN GroupPath: " + this.groupPath + ", GroupName: "
                                                    + this.serverGroup.Name);

                // 編集情報をDPMに反映する
                {
                    WinlinuxDpmApi dpm = new WinlinuxDpmApi();
                    {
                        // The call fills errorCode and errMesg by reference; only errMesg goes
                        // into the error message.
                        uint errorCode = 0;
                        {
                            string errMesg = "";
                            // The stored group path identifies the group in DPM, and the group's
                            // Name is passed as its new name.
                            if (!dpm.RenameComputerGroup(this.Manager.IpAddress.ToString(), Encoding.Decode(this.Manager.Password),
                                                     this.groupPath, this.serverGroup.Name, ref errorCode, ref errMesg))
                            {
                                // The same text is notified at the Off level and also thrown, so
                                // both the event and the exception carry DPM's message.
                                string errMsg = string.Format(Resources.PVM_DPM_EDIT_GROUP_ERR, this.groupPath, Utility.GetManagerName(this.Manager), errMesg);
                                this.NotifyMessage(EventHistoryLevel.Off, errMsg);
                                throw new OperationException(errMsg);
                            }

                            // 編集したグループのサーバ情報でProvisioning側の構成情報を更新する
                            try
                            {
                                // Refresh errors are only notified. The DPM rename has already
                                // happened at this point.
                                DpmProvider.TargetOperation.RefreshMachines(this.Manager, this.serverGroup);
                            }
                            catch (Exception e)
                            {
                                this.NotifyMessage(EventHistoryLevel.Off, e.Message);
                            }

                            // The end entry is logged only when the rename succeeded.
                            DpmProviderLog.End(methodName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Rename failures, reload failures and logging failures are all logged here and
                // rethrown.
                DpmProviderLog.Exception(methodName, e);
                throw;
            }
        }
    }
}
