/*
 * Lists the hardware parts status models recorded for one machine, through the session's hardware
 * parts status table adapter; creation, update and deletion come from the base Element class.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.HardwarePartsStatusTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// ハードウェア部品状態DBアクセスクラス
    /// </summary>
    public class HardwarePartsStatus : Element<ZenvoNor.Model.HardwarePartsStatus>
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">assignはAssign.cs</param>
        internal HardwarePartsStatus(Transaction session)
			: base(session)
		{
			this.TableAdapter = session.GetAdapter<TBL_HardwarePartsStatusTableAdapter>();
		}

		/// <summary>
        /// 指定した装置に関連するハードウェア部品状態を列挙する
		/// </summary>
		/// <param name="model">装置</param>
        /// <returns>ハードウェア部品状態</returns>
        public IEnumerable<ZenvoNor.Model.HardwarePartsStatus> Enumerate(ZenvoNor.Model.Machine model)
		{
            return this.EnumerateModel<ZenvoNor.Model.HardwarePartsStatus>(delegate
					{
						// The null check runs inside the EnumerateModel delegate, so a null
						// machine fails within the same wrapper as the query.
						Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                        return ((TBL_HardwarePartsStatusTableAdapter)this.TableAdapter).Enumerate(model);
					});
		}
    }
}
