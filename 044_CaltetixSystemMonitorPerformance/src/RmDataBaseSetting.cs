/*
 * Holds the management database's connection details and persists them through SettingFile in
 * rm_database.xml. The password inside ConnectOptionString is passed through the PVMEncoding
 * Encoding class. Save encodes and Load decodes the password only when the connection string does
 * not use integrated security. The default connection string is a trusted connection, so defaults
 * carry no password.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using Caltetix.SystemMonitor.Performance.PVMEncoding;

namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// RM設定ファイル内in管理情報DB接続情報クラスを生成する
	/// 	管理情報DB接続情報クラスの情報を変更して生成出きる
	/// </summary>
	public class DataBaseSettingFactory
	{
		private Type[] ExtraType;
		private Type Type;

		public DataBaseSettingFactory()
		{
			this.ExtraType = null;
			this.Type = typeof(DataBaseSetting);
		}

		/// <summary>
		/// rm_database.xml に設定を保存する。
		/// パスワードの部分は暗号化する。
		/// </summary>
		public void Save(DataBaseSetting data, string settingfilepath)
		{
			if (settingfilepath == null)
			{
				settingfilepath = Application.StartupPath + @"\" + "rm_database.xml";
			}
			SettingFile sfl = new SettingFile(settingfilepath, this.Type, this.ExtraType);
			// Save rewrites ConnectOptionString on the caller's own object, so after saving that
			// instance holds the encoded password. The builder also rewrites the string in its own
			// normalized key form.
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(data.ConnectOptionString);
			if (builder.IntegratedSecurity == false)
			{
				builder.Password = Encoding.Encode(builder.Password);
				data.ConnectOptionString = builder.ToString();
			}
			sfl.Save(data);
		}
		/// <summary>
		/// rm_database.xml に保存されている設定を取得する。
		/// 暗号化された部分は復号化する。
		/// </summary>
		public DataBaseSetting Load(string settingfilepath)
		{
			if (settingfilepath == null)
			{
				settingfilepath = Application.StartupPath + @"\" + "rm_database.xml";
			}
			SettingFile sfl = new SettingFile(settingfilepath, this.Type, this.ExtraType);
			DataBaseSetting setting = (DataBaseSetting)sfl.Load();
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(setting.ConnectOptionString);
			if (builder.IntegratedSecurity == false)
			{
				// A failed decode is discarded, leaving ConnectOptionString exactly as loaded.
				try
				{
					builder.Password = Encoding.Decode(builder.Password);
					setting.ConnectOptionString = builder.ToString();
				}
				catch
				{
				}
			}
			return setting;
		}
	}
	/// <summary>
	/// 管理情報db接続情報
	/// </summary>
	[Serializable]
	public class DataBaseSetting
	{
		/// <summary>
		/// サーバ名。(local)の場合、ローカル機の意味となる。
		/// </summary>
		public string ServerName;
		/// <summary>
		/// インスタンス名
		/// </summary>
		public string InstanceName;
		/// <summary>
		/// データベース名
		/// </summary>
		public string DataBaseName;
		/// <summary>
		/// サイスモデータベースへの接続時、データベースに接続出来なかった場合、
		/// データベースの作成を行うかどうかを表す値。
		/// </summary>
		public bool MakeDataBase;
		/// <summary>
		/// 接続オプションの文字列
		/// </summary>
		public string ConnectOptionString;

		/// <summary>
		/// Sql文実行時にエラーが発生した際にサービスを停止する重大度を表す
		/// http://technet.microsoft.com/ja-jp/library/ms164086(v=sql.105).aspx
		/// </summary>
		public int ServiceStopSqlSeverityLevel;

		public DataBaseSetting()
		{
			this.ServerName = "(local)";
			this.InstanceName = "SSCCMDB";
			this.DataBaseName = "RM_PerformanceDataBase2";
			this.MakeDataBase = true;
			this.ConnectOptionString = "Trusted_Connection = yes";
			this.ServiceStopSqlSeverityLevel = 22;
		}
	}
}
