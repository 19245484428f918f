/*
 * Stores key/value general parameters and reads them by key with typed fallbacks. Create refuses a
 * key that Read already finds, then defers to base.Create. The GetParameter overloads read by key
 * and parse the stored string. They return the caller's default when the row, its value or a valid
 * parse is missing.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.GeneralParameterTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// グローバルパラメータDBアクセスクラス
	/// </summary>
	public class GeneralParameter : Element<ZenvoNor.Model.GeneralParameter>
	{
		

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">assignはAssign.cs</param>
		internal GeneralParameter(Transaction session)
			: base(session)
		{
			this.TableAdapter = session.GetAdapter<TBL_GeneralParameterTableAdapter>();
			ExtendedParameterFlag = true;
		}
		
		/// <summary>
		/// キーを指定してグローバルパラメータ築情報を作成
		/// </summary>
		/// <param name="model">グローバルパラメータ情報</param>
		public override void Create(ZenvoNor.Model.GeneralParameter model)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
			
			this.ModifyModel(delegate
			{
				// A second parameter with the same key raises DataAccessException carrying the
				// key, instead of being inserted.
				if (this.Read(model.ParameterKey) != null)
				{
					throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_DUPLICATE_DATA, model.ParameterKey);
				}
			});

			base.Create(model);
		}

		/// <summary>
		/// パラメータキーを指定してグローバルパラメータを取得
		/// </summary>
		/// <param name="parameterKey">パラメータ名</param>
		/// <returns>指定したKeyのパラメータ情報</returns>
		public ZenvoNor.Model.GeneralParameter Read(string parameterKey)
		{
			return this.ReadModel<ZenvoNor.Model.GeneralParameter>(delegate
			{
				Utility.ThrowNullException(Utility.GetMethodName(), parameterKey, "parameterKey");

				IEnumerable<ZenvoNor.Model.GeneralParameter> list;
				list = ((TBL_GeneralParameterTableAdapter)this.TableAdapter).Read(parameterKey);
				return list;
			});
		}
		/// <summary>
		/// 指定したキーのグローバルパラメータ値を取得する
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="initValue">キーが存在しない場合に代入する値</param>
		/// <returns>指定したキーのグローバルパラメータ値</returns>
		public int GetParameter(string key, int initValue)
		{
			return this.GetType(delegate
			{
				ZenvoNor.Model.GeneralParameter gp = Read(key);

				if (gp == null || gp.Value == null)
				{
					return initValue;
				}

				int value;
				// For example, "30" gives 30, while "abc", "" or a number beyond the int range all
				// give initValue.
				if (int.TryParse(gp.Value, out value) == false)
				{
					return initValue;
				}

				return value;
			});
		}

		/// <summary>
		/// 指定したキーのグローバルパラメータ値を取得する
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="initValue">キーが存在しない場合に代入する値</param>
		/// <returns>指定したキーのグローバルパラメータ値</returns>
		public bool GetParameter(string key, bool initValue)
		{
			return this.GetType(delegate
			{
				ZenvoNor.Model.GeneralParameter gp = Read(key);

				if (gp == null || gp.Value == null)
				{
					// Unlike the int overload, a missing row or value is logged before the default
					// is returned.
					LogWriter.IsNull(Utility.GetMethodName(), "gp or gp.Value");
					return initValue;
				}

				bool value;
				// bool.TryParse accepts "true" or "False" in any letter case, but "1" or "yes"
				// fail and give initValue.
				if (bool.TryParse(gp.Value, out value) == false)
				{
					return initValue;
				}

				return value;
			});
		}
	}
}
