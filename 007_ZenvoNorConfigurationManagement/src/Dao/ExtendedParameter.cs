/*
 * Stores an element's extended parameters as key/value rows and loads them back into a model. The
 * constructor fetches the session's extended parameter table adapter once. Each method wraps its
 * work in the base class's ModifyModel and hands the row work to that adapter. Create inserts rows
 * from a dictionary, Enumerate replaces a model's ExtendedParameters with the stored rows,
 * UpdateDictionary rewrites them from a dictionary, and DeleteAll removes every row of one
 * element.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.ExtendedParameterTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// 拡張パラメータDBアクセスクラス
	/// </summary>
	public class ExtendedParameter : Relation<ZenvoNor.Model.ExtendedParameter>
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">assignはAssign.cs</param>
		internal ExtendedParameter(Transaction session)
			: base(session)
		{
			this.TableAdapter = session.GetAdapter<TBL_ExtendedParameterTableAdapter>();
		}

		/// <summary>
		/// データセットを作成
		/// </summary>
		/// <param name="elementId">拡張パラメータが所属するエレメントID</param>
		/// <param name="dicExtPara">拡張パラメータキー(id)とそのパラメータ値で構成されるディクショナリ</param>
		internal void Create(Guid elementId, Dictionary<string, string> dicExtPara)
		{
			this.ModifyModel(delegate
			{
				Utility.ThrowNullException(Utility.GetMethodName(), dicExtPara, "dicExtPara");

				//更新対象のテーブルを取得する
				foreach (KeyValuePair<string, string> param in dicExtPara)
				{
					// One row is built for each dictionary entry, all tied to the same elementId,
					// so an empty dictionary inserts nothing.
					ZenvoNor.Model.ExtendedParameter element = new ZenvoNor.Model.ExtendedParameter(elementId, param.Key, param.Value);

					//新規
					this.TableAdapter.Create(element);
				}
			});
		}

		/// <summary>
		/// エレメントに所属する拡張パラメータを全て列挙
		/// </summary>
		/// <param name="modelBase">対象モデル</param>
		/// <returns>modelのExtedendedParametersに列挙結果を格納して返します。</returns>
		internal void Enumerate(ZenvoNor.Model.ModelBase modelBase)
		{
			this.ModifyModel(delegate
			{
				Utility.ThrowNullException(Utility.GetMethodName(), modelBase.ElementId, "ElementId");
				Utility.ThrowNullException(Utility.GetMethodName(), modelBase, "modelBase");

				IEnumerable<ZenvoNor.Model.ExtendedParameter> list = ((TBL_ExtendedParameterTableAdapter)this.TableAdapter).Enumerate(modelBase.ElementId);

				// The collection is cleared first, so the model ends up holding the stored rows
				// only, not old entries plus new ones.
				modelBase.ExtendedParameters.Clear();
				foreach (ZenvoNor.Model.ExtendedParameter tmpExtParam in list)
				{
					modelBase.ExtendedParameters.Add(tmpExtParam.PropertyName, tmpExtParam.PropertyValue);
				}
			});
		}

		/// <summary>
		/// 拡張パラメータ情報のレコードを辞書型配列の通り（Keyはプロパティ名、Valueはプロパティ値）に書き換える。
		/// </summary>
		/// <param name="ElementId">更新対象のエレメントID</param>
		/// <param name="dicExtPara">該当レコードを修正するKey:プロパティ名とValue:プロパティ値の辞書型配列</param>
		internal void UpdateDictionary(Guid ElementId, Dictionary<string, string> dicExtPara)
		{
			this.ModifyModel(delegate
			{
				Utility.ThrowNullException(Utility.GetMethodName(), dicExtPara, "dicExtPara");
				((TBL_ExtendedParameterTableAdapter)this.TableAdapter).UpdateDictionary(ElementId, dicExtPara);            
			});
		}

		/// <summary>
		/// 拡張パラメータを全行削除する
		/// </summary>
		/// <param name="ElementId">削除対象のエレメントID</param>
		internal void DeleteAll(Guid ElementId)
		{
			// Every row of the element goes in one adapter call, with nothing read first, so it
			// also works when the element has no rows.
			this.ModifyModel(delegate
			{
				((TBL_ExtendedParameterTableAdapter)this.TableAdapter).DeleteAllParam(ElementId);
			});
		}
	}
}
