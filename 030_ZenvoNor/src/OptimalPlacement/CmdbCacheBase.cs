/*
 * Abstract base for caches filled from a provider. It gives subclasses the shared trace loggers
 * and GetValue, which returns the stored value for a Guid or calls retrieve once and stores the
 * result.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement
{
	//==========================================
	/// <summary>
	/// CMDBForPlacementプロバイダから情報を取得し、
	/// アクティビティ等の各オブジェクトに提供するクラスをまとめています。
	/// </summary>
	//==========================================
	public abstract class CmdbCacheBase
	{
		protected static readonly EngineLogger Trace1 = EngineLogger.Trace1;
		protected static readonly EngineLogger Trace5 = EngineLogger.Trace5;


		protected delegate T RetrieveValue<T>();

		/// <summary>
		/// Any result of retrieve, including null or default, is stored, so later calls with the
		/// same key return it without calling retrieve again.
		/// </summary>
		protected T GetValue<T>(Dictionary<Guid, T> map, Guid key, RetrieveValue<T> retrieve)
		{
			T value;
			if (map.TryGetValue(key, out value))
			{
				return value;
			}
			value = retrieve();
			map[key] = value;
			return value;
		}
	}
}
