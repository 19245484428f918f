/*
 * Reads the first-logon command models linked to an OS custom setting, using the session's
 * first-logon command table adapter for the query and the base Element operations for everything
 * else.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.FirstLogonCommandTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// 初回起動時コマンド設定DBアクセスクラス
	/// </summary>
	public class FirstLogonCommand:Element<ZenvoNor.Model.FirstLogonCommand>
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">assignはAssign.cs</param>
		internal FirstLogonCommand(Transaction session)
			: base(session)
		{
			this.TableAdapter = session.GetAdapter<TBL_FirstLogonCommandTableAdapter>();
		}
		
		/// <summary>
		/// 指定したOSカスタム設定に関連する初回起動時コマンド設定を取得する
		/// </summary>
		/// <param name="model">OSカスタム設定</param>
		/// <returns>初回起動時コマンド設定モデルの列挙</returns>
		public IEnumerable<ZenvoNor.Model.FirstLogonCommand> Enumerate(ZenvoNor.Model.OsCustomSetting model)
		{
			return this.EnumerateModel<ZenvoNor.Model.FirstLogonCommand>(delegate
					{
						// The null check runs inside the EnumerateModel delegate, so it is wrapped
						// together with the query rather than made before it.
						Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

						return ((TBL_FirstLogonCommandTableAdapter)this.TableAdapter).Enumerate(model);
					});
		}
	}
}
