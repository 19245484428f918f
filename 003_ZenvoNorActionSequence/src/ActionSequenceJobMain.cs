using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Xsd;
using ZenvoNor.Core;


namespace ZenvoNor.ActionSequence
{
	/// <summary>
	/// アクションシーケンス処理。
	/// </summary>
	[ModuleAttribute("aswm", RequiredLicenses =  OptionLicenses.ExtendedCaltetixProfessionalJobScenarioEditor)]
	public class ActionSequenceJobMain : IModule, IEventListener
	{
		/// <summary>
		/// singletonオブジェクトの実体
		/// </summary>
		private static ActionSequenceJobMain actionSequenceJobMain = null;

		/// <summary>
		/// ActionSequenceのデシリアライザです。
		/// </summary>
		private System.Xml.Serialization.XmlSerializer serializer;
		/// <summary>
		/// ActionSequenceのデシリアライザ
		/// </summary>
		public System.Xml.Serialization.XmlSerializer Serializer
		{
			get
			{
				return serializer;
			}
		}

		/// <summary>
		/// 外部からのインスタンス生成を防止するコンストラクタ
		/// </summary>
		private ActionSequenceJobMain()
		{
		}

		/// <summary>
		/// モジュールの実体。
		/// </summary>
		public static ActionSequenceJobMain Instance
		{
			get
			{
				// The null check is not locked, so two threads reaching it first can each build an
				// instance; the later assignment wins.
				if (actionSequenceJobMain == null)
				{
					actionSequenceJobMain = new ActionSequenceJobMain();
				}
				return actionSequenceJobMain;
			}
		}

		static PartsMother Parts;

		/// <summary>
		/// main
		/// </summary>
		private void Main()
		{
			// The serializer is built once per load and reused through Serializer, so it is null
			// until Load has run.
			serializer = new System.Xml.Serialization.XmlSerializer(typeof(ActionSequence.Xsd.ActionSequence));
			// アクションシーケンスに必要な機能を読み込み
			Parts = PartsMother.GetInstance();
			// Parts are looked up in the directory holding this assembly, so the part files must
			// be deployed beside it.
			FileInfo me = new FileInfo(Assembly.GetExecutingAssembly().Location);
			Parts.RegistParts(me.Directory.FullName);
			// Set last, so if registering parts throws, live stays false and the next Load retries
			// Main.
			live = true;
		}

		/// <summary>
		/// モジュール名称を取得します。
		/// </summary>
		public string Name
		{
			get
			{
				return "aswm";
			}
		}

		/// <summary>
		/// モジュールの Version 情報を取得します。
		/// </summary>
		public Version Version
		{
			get
			{
				return this.GetType().Assembly.GetName().Version;
			}
		}

		/// <summary>
		/// モジュールをインストールします。
		/// </summary>
		public bool Install()
		{
			// 特にやることはないです。
			return true;
		}

		/// <summary>
		/// モジュールをアンインストールします。
		/// </summary>
		public bool Uninstall()
		{
			// 特にやることはないです。
			return true;
		}

		/// <summary>
		/// ロード中かどうか
		/// </summary>
		private static bool live = false;

		/// <summary>
		/// ロードされたフラグを返却します。
		/// </summary>
		/// <returns></returns>
		public bool Load()
		{
			// live is static and only set here or in Main, so after the first successful Load
			// every later call returns without reloading; Unload never clears it.
			if (live)
			{    // 起動中だったら、
				return true;		// そのまま返却
			}
			else
			{
				Main();				// 起動中でなければ、Mainを起動
				return true;
			}
		}

		/// <summary>
		/// アンロードします。
		/// </summary>
		public bool Unload()
		{
			return true;
		}

		/// <summary>
		/// リスナーインターフェースのタイプを取得します。
		/// このモジュールはリスナーではありませんので、返却なし
		/// </summary>
		public System.Type[] GetListenerInterface()
		{
			return new System.Type[0];
		}

		/// <summary>
		/// 必要なベースとなるモジュール名
		/// このモジュールはベースとなるモジュールはありませんので、返却なし
		/// </summary>
		public string[] GetBaseModuleName()
		{
			return new string[0];
		}
	}
}
