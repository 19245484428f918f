/*
 * Maps OS description strings to OS records loaded from rm_osinf.xml. Load compiles each record's
 * RegexPattern into a case-insensitive Regex stored in the Regex field. FindInfo relies on that
 * field having been set, as Load does. FindInfo returns the first record whose pattern matches,
 * while GetID and GetInfo look up records by name or ID and throw when none matches.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// OS情報取得ファクトリークラス
	/// </summary>
	public class OSInformationFactory
	{
		private Type[] ExtraType;	//特別なタイプの配列
		private Type Type;			//シリアライズ対象のタイプ

		/// <summary>
		/// インスタンス化
		/// </summary>
		public OSInformationFactory()
		{
			this.ExtraType = null;
			this.Type = typeof(OSInformationManager);
		}

		/// <summary>
		/// 保存
		/// </summary>
		/// <param name="data">インスタンス</param>
		public void Save(OSInformationManager data)
		{
			SettingFile sfl = new SettingFile("rm_osinf.xml", this.Type, this.ExtraType);	//SettingFileクラスに渡す
			sfl.Save(data);
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		public OSInformationManager Load()
		{
			SettingFile sfl = new SettingFile("rm_osinf.xml", this.Type, this.ExtraType);

			OSInformationManager data;				//OSInformationManager
			// There is no catch here: exceptions from SettingFile.Load propagate, and a null
			// result is passed on as null.
			data = (OSInformationManager)sfl.Load();	//指定したXMLファイルからOSInformationManagerをLoad

			if (data == null)
			{
				return null;
			}

			foreach (OSInformation info in data.OSInformations)
			{
				info.Regex = new Regex(info.RegexPattern, RegexOptions.IgnoreCase);
			}

			return data;
		}
	}

	/// <summary>
	/// OS情報管理クラス
	///	OSの情報を保持する
	/// OSのIDからOS情報を取得
	/// </summary>
	[Serializable]
	public class OSInformationManager
	{
		public OSInformation[] OSInformations;

		/// <summary>
		/// 指定した名称からIDを取得
		/// </summary>
		/// <param name="name">名称</param>
		/// <returns>ID</returns>
		public int GetID(string name)
		{
			foreach (OSInformation w in this.OSInformations)
			{
				// Exact, case-sensitive name match; the first hit wins.
				if (name == w.Name)
				{
					return w.ID;
				}
			}
			throw new Exception(RmSvif.ErrOSName);
		}

		/// <summary>
		/// 指定した文字列からOSの情報を取得
		/// </summary>
		/// <param name="osstring">文字列</param>
		public OSInformation FindInfo(string osstring)
		{
			string pattern = "";					//nullの場合は空文字で判定
			if (osstring != null)
			{
				pattern = osstring;
			}
			foreach (OSInformation w in this.OSInformations)
			{
				// Records with an empty pattern are skipped. Array order decides which record wins
				// when several patterns match.
				if (w.RegexPattern != "")
				{
					Match mtc = ((Regex)w.Regex).Match(pattern);

					if (mtc.Success)
					{
						return w;
					}
				}
			}
			// When nothing matches, the result is a fresh record with ID 50001, OSType.Other and
			// IsSupported true, with Name and RegexPattern left null. It is not added to
			// OSInformations.
			OSInformation info = new OSInformation();
			info.ID = 50001;
			info.Type = OSType.Other;
			info.IsSupported = true;

			return info;
		}

		/// <summary>
		/// 指定したIDからの情報を取得
		/// </summary>
		/// <param name="id">ID</param>
		public OSInformation GetInfo(int id)
		{
			foreach (OSInformation info in this.OSInformations)
			{
				if (id == info.ID)
				{
					return info;
				}
			}

			throw new Exception(RmSvif.ErrOSID);
		}
	}

	/// <summary>
	/// OS情報クラス
	/// </summary>
	[Serializable]
	public class OSInformation
	{
		public int ID;
		public string Name;				//OS名称
		public string RegexPattern;		//OS判定用の正規表現
		/// <summary>
		/// Filled by Load from RegexPattern; FindInfo casts it back to Regex before matching.
		/// </summary>
		[NonSerialized]
		public object Regex;			//XMLファイルの読み書きとは別の、正規表現情報
		public OSType Type;				//OSの種類
		public bool IsSupported;
	}
}
