/*
 * Updates the stored record of a Clarix storage management device. Worker opens a configuration
 * database transaction and overwrites the manager's host name, IP address, product name and port
 * with fixed values. It then writes the record through the Manager DAO without updating the
 * password and commits. Any exception is converted by ParseException and thrown.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using System.Reflection;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.Clarix
{
    internal class ModifyManager : ClarixProviderBase, IModifyManager
    {
        /// <summary>
        /// Clarixでは常にfalseを返す
        /// </summary>
        public bool UpdatePassword
        {
            // Always false, so the DAO Update call in Worker is told not to update the password.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">ストレージ管理装置情報</param>
        public ModifyManager(Manager manager)
            : base(manager, false)
        {
        }

        /// <summary>
        /// ストレージ管理装置更新処理
        /// </summary>
        protected override void Worker()
        {
            try
            {
                //------------------------------------------
                // 処理開始ログ出力
                //------------------------------------------
                ClarixProviderLog.DebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, 
                    DLevel.INFO,
                    String.Format(Resources.TraceModifyManager, Resources.Start));

                // If Update or Commit throws, Commit is not reached and the using block disposes
                // the transaction without committing it before the converted exception is thrown.
                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var daoManager = transaction.GetDao<ConfigurationManagement.Dao.Manager>();
                    // Before the record is written, the host name becomes empty, the IP address
                    // null and the port 0, whatever the caller supplied. The product name is set
                    // to the Clarix resource string.
                    Manager.HostName = "";
                    Manager.IpAddress = null;
                    Manager.ProductName = Resources.Clarix;
                    Manager.PortNo = 0;


                    // ----------------------------------------
                    //  ストレージ管理装置を更新
                    // ----------------------------------------
                    daoManager.Update(Manager, UpdatePassword);

                    // コミット
                    transaction.Commit();
                
                }
                //------------------------------------------
                // 処理終了ログ出力
                //------------------------------------------
                ClarixProviderLog.DebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.INFO,
                    String.Format(Resources.TraceModifyManager, Resources.End));

            }
            catch (Exception e)
            {
                throw ParseException(Name, e);
            }
        }

    }
}
