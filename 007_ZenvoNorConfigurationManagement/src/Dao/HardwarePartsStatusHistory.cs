/*
 * Lists the status history models of one hardware parts status through the session's history table
 * adapter, leaving the other operations to the base Element class. Together with the parts status
 * DAO it forms a chain from machine to parts status to history.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.HardwarePartsStatusHistoryTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// ハードウェア部品状態履歴DBアクセスクラス
    /// </summary>
    public class HardwarePartsStatusHistory : Element<ZenvoNor.Model.HardwarePartsStatusHistory>
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">assignは<see cref="ConfigurationManagementDaoFactory"/>の<see cref="ZenvoNor.ConfigurationManagement.Dao.Assign"/></param>
        internal HardwarePartsStatusHistory(Transaction session)
			: base(session)
		{
			this.TableAdapter = session.GetAdapter<TBL_HardwarePartsStatusHistoryTableAdapter>();
		}

		/// <summary>
        /// 指定したハードウェア部品に関連するハードウェア部品状態履歴を列挙する
		/// </summary>
        /// <param name="model">ハードウェア部品状況</param>
        /// <returns>列挙結果</returns>
        public IEnumerable<ZenvoNor.Model.HardwarePartsStatusHistory> Enumerate(ZenvoNor.Model.HardwarePartsStatus model)
		{
            return this.EnumerateModel<ZenvoNor.Model.HardwarePartsStatusHistory>(delegate
					{
						// The null check is made inside the EnumerateModel delegate, before the
						// adapter is queried for that status.
						Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                        return ((TBL_HardwarePartsStatusHistoryTableAdapter)this.TableAdapter).Enumerate(model);
					});
		}
    }
}
