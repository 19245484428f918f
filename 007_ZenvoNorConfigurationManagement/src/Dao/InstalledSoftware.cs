/*
 * Lists the installed software models whose install target includes a given machine, through the
 * session's installed software table adapter. Other operations come from the base Element class,
 * and the class is marked with IgnoreNoDeleteData(true).
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.InstalledSoftwareTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// インストールソフトウェアDBアクセスクラス
    /// </summary>
    [IgnoreNoDeleteData(true)]
    public class InstalledSoftware : Element<ZenvoNor.Model.InstalledSoftware>
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">assignは<see cref="ConfigurationManagementDaoFactory"/>の<see cref="ZenvoNor.ConfigurationManagement.Dao.Assign"/></param>
        internal InstalledSoftware(Transaction session)
			: base(session)
		{
			this.TableAdapter = session.GetAdapter<TBL_InstalledSoftwareTableAdapter>();
		}

		/// <summary>
        /// 指定した機器をインストール先に含むインストールソフトウェアを列挙する
		/// </summary>
		/// <param name="model">指定した機器</param>
        /// <returns>インストールソフトウェアの列挙</returns>
        public IEnumerable<ZenvoNor.Model.InstalledSoftware> Enumerate(ZenvoNor.Model.Machine model)
		{
            return this.EnumerateModel<ZenvoNor.Model.InstalledSoftware>(delegate
					{
						Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                        // The adapter is queried by target id, so software is found through the
                        // machine it is installed on rather than by its own id.
                        return ((TBL_InstalledSoftwareTableAdapter)this.TableAdapter).EnumerateByTargetId(model);
					});
		}

    }
}
