/*
 * Describes extra counters read from rm_customesxcounter.xml. The factory hands SettingFile the
 * manager type, plus CustomEsxCounter as an extra type, and casts what Load returns. Each counter
 * carries the five identifying strings inherited from EsxCounterKey, plus a description and lists
 * of instances and supported targets.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// 独自カウンタを取得するためのクラス群を生成するためのクラス
	/// </summary>
	public class CustomEsxCounterDataManagerFactory
	{
		private Type[] ExtraType;
		private Type Type;

		public CustomEsxCounterDataManagerFactory()
		{
			this.ExtraType = new Type[1] { typeof(CustomEsxCounter) };
			this.Type = typeof(CustomEsxCounterDataManager);
		}

		/// <summary>
		/// 独自カウンタ情報ファイルから 独自カウンタを取得するためのクラス群を 読み込み生成する
		/// </summary>
		public CustomEsxCounterDataManager Load()
		{
			// Passes a bare file name rather than a StartupPath-based path. It neither catches
			// exceptions nor replaces a null result.
			SettingFile sfl = new SettingFile("rm_customesxcounter.xml", this.Type, this.ExtraType);
			return (CustomEsxCounterDataManager)sfl.Load();
		}
	}

	/// <summary>
	/// 独自カウンタの情報を束ねるためのクラス
	/// </summary>
	[System.Serializable]
	public class CustomEsxCounterDataManager
	{
		public CustomEsxCounter[] CustomEsxCounters
		{
			get
			{
				return this.customEsxCountersField;
			}
			set
			{
				this.customEsxCountersField = value;
			}
		}
		/// <summary>
		/// Starts as an empty array, so a manager built without file data has no counters rather
		/// than a null array.
		/// </summary>
		private CustomEsxCounter[] customEsxCountersField = new CustomEsxCounter[0];
	}
	/// <summary>
	/// 独自カウンタの情報から作成したキーのクラス
	/// </summary>
	[System.Serializable]
	public class EsxCounterKey
	{
		public string GroupInfo;
		public string NameInfo;
		public string UnitInfo;
		public string RollupType;
		public string StatsType;
	}
	/// <summary>
	/// xmlのデータをデシリアライズし、生成するクラス
	/// </summary>
	[System.Serializable]
	public class CustomEsxCounter : EsxCounterKey
	{
		public string Description;

		public List<string> Instances;
		public List<string> SupportTargets;
	}
}
