/*
 * Models one performance setting, with a title, type, description and UTC date, that owns a list
 * of measurement entities. Add, Remove, the Entities snapshot and Set guard the list with
 * lock(this). Copy and Set make deep copies through each entity's virtual Copy, so Builtin and
 * Linux subtypes are kept. Check is the strict comparison, covering IDs, title and description.
 * IsSamePfmInf compares only the type and the entities' measurement content, and ignores IDs. The
 * base entity returns true from both comparisons, so each subclass overrides them to compare its
 * resource id, index id and measurement object.
 */
using System;
using System.Collections;

namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// 性能情報クラスです。管理サーバ１台に対応します。
	/// </summary>
	[Serializable]
	public class PerformanceInformation

	{
		// For Serialize
		private string					_Title;
		/// <summary>
		/// Always reached under lock(this). Set swaps in a new list instead of clearing this one.
		/// </summary>
		private ArrayList					_Entities;
		/// <summary>
		/// Starts at 0. Copy and Set carry it over and Check compares it, but IsSamePfmInf ignores
		/// it.
		/// </summary>
		public	int					ID;
		public	bool					IsError;
		private string					_Description;
		public	PerformanceInformationSettingType
										Type;
		/// <summary>
		/// Holds only the UTC date with the time set to midnight, so two updates on the same UTC
		/// day store the same value.
		/// </summary>
		public	DateTime				DateTime;

		/// <summary>
		/// シリアライズ用のコンストラクタです。
		/// </summary>
		public PerformanceInformation()
		{
			ID = 0;
			// This constructor leaves _Title null and Type at its default value.
			DateTime = DateTime.UtcNow.Date;
			_Entities = new ArrayList();
			_Description = "";
		}

		/// <summary>
		/// 性能情報データ管理クラスのインスタンスを作成します。
		/// </summary>
		/// <param name="title">性能情報設定のフォルダに表示される名称</param>
		/// <param name="type">性能情報種類</param>
		public PerformanceInformation(string title, PerformanceInformationSettingType type)
		{
			// 性能情報設定のフォルダに表示される名称はRmTermsの<Title>の<Max>で
			// 指定されている文字数以下でなければならない。
			// ユーザが性能情報設定のフォルダに任意の名前を付けた結果、この文字数を
			// 超える事もあるので、サイレントな形でチェックを行うようにしている
			// 
			RmString.Check(title , RmSvif.Title , 256 , true);

			// 保持リストを作成
			_Entities = new ArrayList();
			ID = 0;

			// プロパティを設定
			_Title = title;
			Type = type;
			DateTime = DateTime.UtcNow.Date;
			_Description = "";
		}

		/// <summary>
		/// 保持している性能データを取得します。
		/// </summary>
		public PerformanceInformationEntity[] Entities
		{
			// Copies the references into a new array under the lock, so callers can enumerate
			// while other threads Add or Remove. The entities themselves are shared, not copied.
			get
			{
				PerformanceInformationEntity[] ret;
				lock(this)
				{
					ret = new PerformanceInformationEntity[_Entities.Count];
					int i=0;
					foreach (PerformanceInformationEntity entity in _Entities)
					{
						ret[i++] = entity;
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// リストやグラフに表示される、性能情報のアイコンの下に表示される文字列を取得します。これを情報表示名と呼びます。
		/// </summary>
		public string Title
		{
			get {return this._Title;}
			// Runs the same check as the constructor with limit 256 and true, while Description
			// uses 1024 and false.
			set {RmString.Check(value, RmSvif.Title, 256, true); this._Title = value;}
		}

		/// <summary>
		/// ユーザーが任意に登録できる、性能情報の説明を取得・設定します。
		/// </summary>
		public string Description
		{
			get {return this._Description;}
			set {
				RmString.Check(value, RmSvif.Description, 1024, false);
				this._Description = value;
			}
		}

		/// <summary>
		/// 性能データを追加します。
		/// </summary>
		/// <param name="piEntity">性能データ</param>
		public void Add(PerformanceInformationEntity piEntity)
		{
			// Does not check for duplicates, so the same entity can be added twice.
			lock(this)
			{
				_Entities.Add(piEntity);
			}
		}

		/// <summary>
		/// 性能データを削除します。
		/// </summary>
		/// <param name="piEntity">性能データ</param>
		public void Remove(PerformanceInformationEntity piEntity)
		{
			lock(this)
			{
				// The entity classes do not override Equals, so ArrayList.Remove matches by
				// reference and removes only the first occurrence. Removing an entity that is not
				// in the list does nothing.
				_Entities.Remove(piEntity);
			}
		}

		/// <summary>
		/// 性能情報の登録（変更）時間を更新します。
		/// </summary>
		public void UpdateTime()
		{
			// Resets DateTime to today's UTC date. It is the only member here, besides direct
			// assignment, Copy and Set, that moves the date.
			this.DateTime = DateTime.UtcNow.Date;
		}

		/// <summary>
		/// Title is copied straight into the field, but Description goes through its setter, so the
		/// copy runs the description check again. Entities are copied through the virtual Copy, so
		/// each keeps its subclass.
		/// </summary>
		public PerformanceInformation Copy()
		{
			PerformanceInformation ret = new PerformanceInformation();

			ret.ID = this.ID;
			ret.IsError = this.IsError;
			ret._Title = this._Title;
			ret.Type = this.Type;
			ret.DateTime = this.DateTime;
			ret.Description = this._Description;

			foreach(PerformanceInformationEntity entity in this.Entities)
			{
				ret.Add(entity.Copy());
			}

			return ret;
		}

		/// <summary>
		/// 引数で渡されたPerformanceInformationの情報をコピーして格納します。
		/// </summary>
		/// <param name="inf">性能情報</param>
		public void Set(PerformanceInformation inf)
		{
			// Scalars are assigned directly, skipping the property checks. The entity list is
			// replaced by a new empty one and then refilled with copies through Add. inf must not
			// be null.
			this.ID = inf.ID;
			this.IsError = inf.IsError;
			this._Title = inf._Title;
			this.Type = inf.Type;
			this.DateTime = inf.DateTime;
			this._Description = inf._Description;
			lock(this)
			{
				this._Entities = new ArrayList();
			}
			foreach(PerformanceInformationEntity entity in inf.Entities)
			{
				this.Add(entity.Copy());
			}
		}

		/// <summary>
		/// 引数で渡されたPerformanceInformationの情報と比較して異なるところがあるかをチェックします。
		/// </summary>
		/// <param name="inf">性能情報</param>
		/// <returns>true:同じ、false:異なる</returns>
		public bool Check(PerformanceInformation inf)
		{
			// DateTime and IsError are left out of the comparison.
			if (this.ID != inf.ID || this._Title != inf._Title || this.Type != inf.Type ||
				this._Description != inf._Description)
			{
				return false;
			}
			// These two lists start as every entity on each side. Matched entities are removed, so
			// whatever is left had no partner.
			ArrayList list  = new ArrayList();
			ArrayList list2 = new ArrayList();
			foreach(PerformanceInformationEntity entity in this.Entities)
			{
				list.Add(entity);
			}
			foreach(PerformanceInformationEntity entity in inf.Entities)
			{
				list2.Add(entity);
			}
			// Entities are paired by ID. The first pair with the same ID either passes the
			// entity's Check and stops the inner search, or fails it and makes the whole result
			// false. Two entries here with the same ID can both pair with one entry in inf.
			foreach(PerformanceInformationEntity entity in this.Entities)
			{
				foreach(PerformanceInformationEntity entity2 in inf.Entities)
				{
					if (entity.ID == entity2.ID)
					{
						list.Remove(entity);
						list2.Remove(entity2);
						if (true == entity.Check(entity2))
						{
							break;
						}
						else
						{
							return false;
						}
					}
				}
			}
			// Leftovers mean an ID exists on only one side. If this has IDs {1,2} and inf has
			// {1,3}, ID 1 pairs, 2 and 3 remain, and the result is false.
			if (0 < list.Count || 0 < list2.Count)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 引数で渡されたPerformanceInformationの情報と比較して、性能情報及び
		/// 性能データが同一であるかをチェックします。管理サーバのIP等が異なる
		/// 場合もtrueが返る。
		/// </summary>
		/// <param name="inf">性能情報</param>
		/// <returns>true:同じ、false:異なる</returns>
		public bool IsSamePfmInf(PerformanceInformation inf)
		{
			// Only Type is compared at this level. ID, title and description do not matter.
			if (this.Type != inf.Type)
			{
				return false;
			}
			ArrayList list = new ArrayList();
			ArrayList list2 = new ArrayList();
			PerformanceInformationEntity[] thisEntities = this.Entities;
			PerformanceInformationEntity[] infEntities = inf.Entities;
			foreach(PerformanceInformationEntity entity in thisEntities)
			{
				list.Add(entity);
			}
			foreach(PerformanceInformationEntity entity in infEntities)
			{
				list2.Add(entity);
			}

			// Entities are paired by content through IsSamePfmInf rather than by ID. Each one
			// stops at its first match, and any unmatched entity on either side makes the result
			// false.
			foreach(PerformanceInformationEntity thisEntity in thisEntities)
			{
				foreach(PerformanceInformationEntity infEntity in infEntities)
				{
					if (thisEntity.IsSamePfmInf(infEntity))
					{
						list.Remove(thisEntity);
						list2.Remove(infEntity);
						break;
					}
				}
			}
			if (0 < list.Count || 0 < list2.Count)
			{
				return false;
			}
			return true;
		}

		public string DebugString()
		{
			// The header line is tab-indented, and each entity's line follows after a newline.
			string str = string.Format("\t{0},{1},{2},{3}", this.ID, this.Title, this.Type, this.DateTime);
			foreach(PerformanceInformationEntity entity in this.Entities)
			{
				str += "\n" + entity.DebugString();
			}
			return str;
		}
	}

	////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// システム性能項目を管理するクラスです。
	/// 管理項目には埋め込み、スレッド刈取り等用途により、
	/// 必要な項目を定義したここから派生するクラスを定義します。
	/// </summary>
	[Serializable]
	public class PerformanceInformationEntity
	{
		/// <summary>
		/// Starts at 0 and is compared only by Check, not by IsSamePfmInf.
		/// </summary>
		public int ID;
		public PerformanceInformationEntityType Type;

		/// <summary>
		/// シリアライズ用のコンストラクタです。
		/// </summary>
		public PerformanceInformationEntity()
		{
            this.ID = 0;
		}

		// 派生クラスでオーバーライドさせる
		public virtual PerformanceInformationEntity Copy()
		{
			// Builds a base entity holding only ID and Type. Subclasses override this so their own
			// fields are copied too.
			PerformanceInformationEntity ret = new PerformanceInformationEntity();

			ret.ID = this.ID;
			ret.Type = this.Type;

			return ret;
		}

		// 派生クラスでオーバーライドさせる
		public virtual bool Check(PerformanceInformationEntity inf)
		{
			// The base version returns true for any argument, so two base entities always count as
			// matching.
			return true;
		}

		// 派生クラスでオーバーライドさせる
		public virtual bool IsSamePfmInf(PerformanceInformationEntity inf)
		{
			return true;
		}

		// 派生クラスでオーバーライドさせる
		public virtual string DebugString()
		{
			return "";
		}
	}

	/// <summary>
	/// ＰＣで測定が可能な性能項目を管理するクラスです。
	/// SWの管理項目には埋め込み、スレッド刈取り等用途により、
	/// 必要な項目を定義したここから派生するクラスを定義し格納します。
	/// </summary>
	[Serializable]
	public class BuiltinPerformanceInformation : PerformanceInformationEntity
	{
		/// <summary>
		/// These three fields are what Check and IsSamePfmInf compare. Check also compares ID.
		/// </summary>
		private int _ResourceID;
		private int _PerformanceIndexID;
		private string _MeasurementObject;

		// For Serialize
		private BuiltinPerformanceInformation(){}

		/// <summary>
		/// 標準測定が可能な性能項目を管理するためのインスタンスを作成します。
		/// </summary>
		/// <param name="resourceID">資源ID</param>
		/// <param name="performanceindexID">性能指標ID</param>
		/// <param name="measurementobject">測定対象</param>
		public BuiltinPerformanceInformation(int resourceID, int performanceindexID, string measurementobject)
		{
			// OSバージョンによって重複する可能性があり、
			// 測定対象に改良の余地有りの為サイレントな形で
			// チェックを行う
			//
			RmString.Check(measurementobject , RmSvif.MeasurObj , 128 , false);

			_ResourceID = resourceID;
			_PerformanceIndexID = performanceindexID;
			_MeasurementObject = measurementobject;

			// Marks the entity as Builtin, which the comparison methods test before casting. The
			// private serialization constructor leaves Type at its default.
			Type = PerformanceInformationEntityType.Builtin;
		}

		/// <summary>
		/// 資源IDを設定・取得します。
		/// </summary>
		public int ResourceID
		{
			get {return this._ResourceID;}
			// Unlike MeasurementObject, ResourceID and PerformanceIndexID take any value without a
			// check.
			set {this._ResourceID = value;}
		}

		/// <summary>
		/// 性能指標IDを設定・取得します。
		/// </summary>
		public int PerformanceIndexID
		{
			get {return this._PerformanceIndexID;}
			set {this._PerformanceIndexID = value;}
		}

		/// <summary>
		/// 測定対象を設定・取得します。
		/// </summary>
		public string MeasurementObject
		{
			get {return _MeasurementObject;}
			set {
				RmString.Check(value , RmSvif.MeasurObj , 128 , false);
				_MeasurementObject = value;
			}
		}

		/// <summary>
		/// BuiltinPerformanceInformationの複製を作成します。
		/// </summary>
		public override PerformanceInformationEntity Copy()
		{
			// Uses the private constructor and writes the fields directly, so the
			// measurement-object check does not run again on the copy.
			BuiltinPerformanceInformation ret = new BuiltinPerformanceInformation();

			ret.ID = this.ID;
			ret.Type = this.Type;
			ret._ResourceID = this._ResourceID;
			ret._PerformanceIndexID = this._PerformanceIndexID;
			ret._MeasurementObject = this._MeasurementObject;

			return ret;
		}

		/// <summary>
		/// BuiltinPerformanceInformationの情報が引数で渡されたBuiltinPerformanceInformationと
		/// 異なるところがあるかを判別します。
		/// </summary>
		/// <param name="infarg">標準測定情報</param>
		/// <returns>true:同じ、false:異なる</returns>
		public override bool Check(PerformanceInformationEntity infarg)
		{
			// A differing Type returns false before the cast, so a Linux entity compared with this
			// one never reaches the cast.
			if (this.Type != infarg.Type)
			{
				return false;
			}
			BuiltinPerformanceInformation inf = (BuiltinPerformanceInformation)infarg;
			if (this.ID != inf.ID ||
				this._ResourceID != inf._ResourceID ||
				this._PerformanceIndexID != inf._PerformanceIndexID ||
				this._MeasurementObject != inf._MeasurementObject)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 引数で渡されたBuiltinPerformanceInformationの情報と比較して、性能情報が同一であるかをチェックします。
		/// IDに依る差異は無視する。管理サーバのIP等が異なる場合もtrueが返る。
		/// </summary>
		/// <param name="infarg">標準測定情報</param>
		/// <returns>true:同一である、false:異なるものを含む</returns>
		public override bool IsSamePfmInf(PerformanceInformationEntity infarg)
		{
			if (this.Type != infarg.Type)
			{
				return false;
			}
			BuiltinPerformanceInformation inf = (BuiltinPerformanceInformation)infarg;
			// Same as Check except that ID is left out, so the same measurement under different
			// IDs still matches.
			if (this._ResourceID != inf._ResourceID ||
				this._PerformanceIndexID != inf._PerformanceIndexID ||
				this._MeasurementObject != inf._MeasurementObject)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// デバッグ文字列を返します
		/// </summary>
		public override string DebugString()
		{
			// Tab-indented one level deeper than the owning PerformanceInformation line.
			return string.Format("\t\t{0},{1},{2},{3},{4}", this.ID, this.Type, this.ResourceID, this.PerformanceIndexID, this.MeasurementObject);
		}
	}

	/// <summary>
	/// LinuxＯＳ上で測定が可能な性能項目を管理するクラスです。
	/// LinuxＯＳの管理項目には埋め込み、スレッド刈取り等用途により、
	/// 必要な項目を定義したここから派生するクラスを定義し格納します。
	/// </summary>
	[Serializable]
	public class LinuxPerformanceInformation : PerformanceInformationEntity
	{
		/// <summary>
		/// These three fields are what Check and IsSamePfmInf compare. Check also compares ID.
		/// </summary>
		private int _ResourceID;
		private int _PerformanceIndexID;
		private string _MeasurementObject;

		// For Serialize
		private LinuxPerformanceInformation(){}

		/// <summary>
		/// Ｌｉｎｕｘ標準測定が可能な性能項目を管理するためのインスタンスを作成します。
		/// </summary>
		/// <param name="resourceID">資源ID</param>
		/// <param name="performanceindexID">性能指標ID</param>
		/// <param name="measurementobject">測定対象</param>
		public LinuxPerformanceInformation(int resourceID, int performanceindexID, string measurementobject)
		{
			// OSバージョンによって重複する可能性があり、
			// 測定対象に改良の余地有りの為サイレントな形で
			// チェックを行う
			//
			RmString.Check(measurementobject , RmSvif.MeasurObj , 128 , false);

			_ResourceID = resourceID;
			_PerformanceIndexID = performanceindexID;
			_MeasurementObject = measurementobject;

			// Marks the entity as Linux, which the comparison methods test before casting to this
			// class.
			Type = PerformanceInformationEntityType.Linux;
		}

		/// <summary>
		/// 資源IDを設定・取得します。
		/// </summary>
		public int ResourceID
		{
			get {return this._ResourceID;}
			set {this._ResourceID = value;}
		}

		/// <summary>
		/// 性能指標IDを設定・取得します。
		/// </summary>
		public int PerformanceIndexID
		{
			get {return this._PerformanceIndexID;}
			set {this._PerformanceIndexID = value;}
		}

		/// <summary>
		/// 測定対象を設定・取得します。
		/// </summary>
		public string MeasurementObject
		{
			get {return _MeasurementObject;}
			set {
				RmString.Check(value , RmSvif.MeasurObj , 128 , false);
				_MeasurementObject = value;
			}
		}

		/// <summary>
		/// LinuxPerformanceInformationの複製を作成します。
		/// </summary>
		public override PerformanceInformationEntity Copy()
		{
			// Writes the fields directly, so the measurement-object check does not run again on
			// the copy.
			LinuxPerformanceInformation ret = new LinuxPerformanceInformation();

			ret.ID = this.ID;
			ret.Type = this.Type;
			ret._ResourceID = this._ResourceID;
			ret._PerformanceIndexID = this._PerformanceIndexID;
			ret._MeasurementObject = this._MeasurementObject;

			return ret;
		}

		/// <summary>
		/// LinuxPerformanceInformationの情報が引数で渡されたLinuxPerformanceInformationと
		/// 異なるところがあるかを判別します。
		/// </summary>
		/// <param name="infarg">Ｌｉｎｕｘ標準測定情報</param>
		/// <returns>true:同じ、false:異なる</returns>
		public override bool Check(PerformanceInformationEntity infarg)
		{
			// A differing Type returns false before the cast, so a Builtin entity never reaches
			// it.
			if (this.Type != infarg.Type)
			{
				return false;
			}
			LinuxPerformanceInformation inf = (LinuxPerformanceInformation)infarg;
			if (this.ID != inf.ID ||
				this._ResourceID != inf._ResourceID ||
				this._PerformanceIndexID != inf._PerformanceIndexID ||
				this._MeasurementObject != inf._MeasurementObject)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 引数で渡されたLinuxPerformanceInformationの情報と比較して、性能情報が同一であるかをチェックします。
		/// IDに依る差異は無視する。管理サーバのIP等が異なる場合もtrueが返る。
		/// </summary>
		/// <param name="infarg">Ｌｉｎｕｘ標準測定情報</param>
		/// <returns>true:同一である、false:異なるものを含む</returns>
		public override bool IsSamePfmInf(PerformanceInformationEntity infarg)
		{
			// ID is left out, so the same Linux measurement under different IDs still matches.
			if (this.Type != infarg.Type)
			{
				return false;
			}
			LinuxPerformanceInformation inf = (LinuxPerformanceInformation)infarg;
			if (this._ResourceID != inf._ResourceID ||
				this._PerformanceIndexID != inf._PerformanceIndexID ||
				this._MeasurementObject != inf._MeasurementObject)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// デバッグ文字列を返します
		/// </summary>
		public override string DebugString()
		{
			return string.Format("\t\t{0},{1},{2},{3},{4}", this.ID, this.Type, this.ResourceID, this.PerformanceIndexID, this.MeasurementObject);
		}
	}
}
