using System;
using System.Reflection;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// 管理対象（ストレージ管理サーバ）取り込み処理クラス
    /// </summary>
    internal class AddManager : SeldaTorProviderBase, IAddManager
    {
        public AddManager(Manager manager)
            : base(manager, false)
        {
        }

        /// <summary>
        /// 管理対象取り込み処理: 同じ種別の管理サーバは一つだけ登録できます。
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceAddManager, Resources.Start));
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
                    foreach (Manager registered in managerDao.Enumerate(Manager.Type))
                    {
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorManagerAlreadyExist, Manager.Type));
                        throw new OperationException(string.Format(Resources.ErrorManagerAlreadyExist, Manager.Type));
                    }
                    Manager.HostName = "";
                    Manager.IpAddress = null;
                    Manager.ProductName = Resources.beldeRen;
                    Manager.PortNo = 0;
                    Manager.ConnectionStatus = ConnectionStatus.Unknown;
                    managerDao.Create(Manager);
                    transaction.Commit();
                }
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceAddManager, Resources.End));
            }
            catch (Exception e)
            {
                throw ParseException(Name, e);
            }
        }
    }
}
