/*
 * Base tree-node director whose four GetChidren overloads all return null, so a subclass overrides
 * only the overloads its tree needs; ObjectFilter is a plain settable property.
 */
using System.Collections.Generic;
using ZenvoNor.UniversalConnector;
using System.Collections;
using log4net;
using ZenvoNor.DataAccess;

namespace WebConsole.Plugins
{
	/// <summary>
	/// ML管理ツリーのデフォルト実装クラス
	/// </summary>
	public class DefaultTreeNodeDirector : ITreeNodeDirector
	{
		/// <summary>
		/// オブジェクトフィルタ
		/// </summary>
		private IObjectFilter objectFilter;

		/// <summary>
		/// オブジェクトフィルタ
		/// </summary>
		public IObjectFilter ObjectFilter
		{
			get { return objectFilter; }
			set { objectFilter = value; }
		}

		/// <summary>
		/// Returning null rather than an empty list means callers get null from any overload a
		/// subclass leaves unoverridden.
		/// </summary>
		public virtual IList GetChidren(object parent)
		{
			return null;
		}

		public virtual IList GetChidren(object treeIdentifier, object parent)
		{
			return null;
		}

		public virtual IList GetChidren(TALTANORNode parent)
		{
			return null;
		}

		public virtual IList GetChidren(ViewType viewType, TALTANORNode parent)
		{
			return null;
		}
	}
}
