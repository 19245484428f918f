using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// OperationFactory が操作の実行優先度を決めるための優先度テーブルです。
    /// プロバイダごとの値とマネージャ種別ごとの値を持ち、登録のない項目は 0 として扱います。
    /// </summary>
    public class PriorityTable
    {
        private readonly Dictionary<IProvider, int> providerPriorities = new Dictionary<IProvider, int>();
        private readonly Dictionary<ManagerType, int> managerTypePriorities = new Dictionary<ManagerType, int>();

        /// <summary>
        /// プロバイダの優先度を取得または設定します。
        /// </summary>
        public int this[IProvider provider]
        {
            get
            {
                int priority;
                return (provider != null && this.providerPriorities.TryGetValue(provider, out priority)) ? priority : 0;
            }
            set { this.providerPriorities[provider] = value; }
        }

        /// <summary>
        /// マネージャ種別の優先度を取得または設定します。
        /// </summary>
        public int this[ManagerType managerType]
        {
            get
            {
                int priority;
                return this.managerTypePriorities.TryGetValue(managerType, out priority) ? priority : 0;
            }
            set { this.managerTypePriorities[managerType] = value; }
        }

        /// <summary>
        /// プロバイダとその操作のマネージャから操作の優先度を求めます。
        /// プロバイダの値とマネージャ種別の値の和です（マネージャのない操作はプロバイダの値だけ）。
        /// </summary>
        public int this[IProvider provider, Manager manager]
        {
            get { return this[provider] + (manager == null ? 0 : this[manager.Type]); }
        }
    }
}
