/*
 * Builds the web connector's logic objects and, the first time each is created, hands it the
 * shared logger, client factory, CMDB cache and the factory itself, so logics can fetch one
 * another through LogicFactory.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logger;
using ZenvoNor.WebConnector.Cache;

namespace ZenvoNor.WebConnector.Logics
{
	/// <summary>
	/// Webコネクタでのビジネスロジックオブジェクトを生成するためのファクトリクラス
	/// </summary>
	public class LogicFactory : ObjectFactory, ILogicFactory
	{
		/// <summary>
		/// 初期化コンストラクタ
		/// </summary>
		/// <param name="logger">パフォーマンスログを記録するためのロガー</param>
		/// <param name="clientFactory">Webコネクタの配下であやつるコネクタの生成子</param>
		/// <param name="cmdbCache">CMDBの情報をキャッシュするためのクラス</param>
		public LogicFactory(ILogger logger, UcClientFactory clientFactory, CmdbCacheFactory cmdbCache)
		{
			this.Logger = logger;
			this.ClientFactory = clientFactory;
			this.CmdbCache = cmdbCache;
		}

		/// <summary>
		/// Webコネクタの配下であやつるコネクタの生成子のインスタンスを保持する
		/// </summary>
		internal UcClientFactory ClientFactory
		{
			get;
			set;
		}
		
		/// <summary>
		/// パフォーマンスログを記録するためのロガーのインスタンスを保持する
		/// </summary>
		internal ILogger Logger
		{
			get;
			set;
		}

		/// <summary>
		/// CMDBの情報をキャッシュするためのクラスのインスタンスを保持する
		/// </summary>
		internal CmdbCacheFactory CmdbCache
		{
			get;
			set;
		}

		/// <summary>
		/// Webコネクタビジネスロジックオブジェクトを生成する
		/// </summary>
		/// <typeparam name="T">作成を要求するビジネスロジックのインターフェースを指定</typeparam>
		/// <returns>作成に成功した場合に作成したビジネスロジックのインターフェースを返す</returns>
		public new T Get<T>()
			where T : ILogic
		{
			var isFirstUse = false;
			// Create reports through isFirstUse whether the object is new; only then are the
			// shared properties set, and reused objects keep those set earlier.
			var newInstance = this.Create<T>(out isFirstUse);
			// 初回しか呼ばれない
			if (isFirstUse)
			{
				// 共通的にプロパティのセットを行う
				var logic = (LogicBase)newInstance;
				// The cast requires every logic this factory makes to derive from LogicBase,
				// otherwise it throws InvalidCastException.
				logic.CmdbCache = this.CmdbCache;
				logic.ClientFactory = this.ClientFactory;
				logic.Logger = this.Logger;
				logic.LogicFactory = this;
			}
			return (T)newInstance;
		}
	}
}
