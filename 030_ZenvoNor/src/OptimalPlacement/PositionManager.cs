using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// ポジション定義に基づいて移動制限を処理するクラスです。
    /// </summary>
    /// <remarks>
    /// ポジション定義は <see cref="HomePositionUtil"/> で管理しているものを使用します。
    /// 構成は単純なため、全てのポジションが制約内にあることが前提となります。
    /// </remarks>
    public class PositionManager : RestrictionManager
    {
        /// <summary>
        /// ポジション定義の情報を保持するHomePositionUtilです
        /// </summary>
        private HomePositionUtil util;

        /// <summary>
        /// ポジション定義に対するキーです
        /// </summary>
        private string key;

        /// <summary>
        /// 対象のサーバに対する移動先のサーバを対応づける連想配列です。
        /// </summary>
        /// <remarks>
        /// Initで実施した場合に構築します。
        /// この最適化が適用されない場合は空になります。
        /// </remarks>
        private Dictionary<Guid, Guid> pinnedMap;
        /// <summary>
        /// 制約が生じる対象（論理サーバ）を返します。
        /// </summary>
        /// <remarks>
        /// ここにない対象機は自由に配置可能の対象です。
        /// Initで実施した場合に構築します。
        /// この最適化が適用されない場合は空になります。
        /// </remarks>
        private HashSet<Guid> targetSet;

        /// <summary>
        /// 初期化済みプロパティです
        /// </summary>
        private bool init;

        /// <summary>
        /// ポジション定義を指定して、初期化します
        /// </summary>
        /// <param name="util">ポジション定義を格納しているHomePositionUtil</param>
        /// <param name="key">ポジション定義に対するキー</param>
        public PositionManager(HomePositionUtil util, string key)
            : base(null, null, false)
        {
            this.util = util;
            this.key = key;
        }


        /// <summary>
        /// 初期化します。
        /// </summary>
        public override void Init()
        {
            // Repeated calls do nothing, so PositionManagerEx may call Init without checking.
            // Every other member reads pinnedMap and targetSet, which are set only here, so Init
            // must run first.
            if (this.init)
            {
                return;
            }
            var pinned = new Dictionary<Guid, Guid>();
            var targets = new HashSet<Guid>();
            // Keys are source identifiers. A null value marks a source that may be placed freely.
            var defMap = this.util.GetPositions(this.key);
            using (var t = MyTransaction.Begin())
            {
                foreach (var source in defMap.Keys)
                {
                    // A source that does not resolve is dropped entirely. So is a source whose
                    // target does not resolve. Either one is later treated like an unlisted source
                    // and is not moved.
                    var sourceMachine = t.GetMachine(source);
                    // 移動先の定義がなかったら、それは可変
                    if (defMap[source] == null)
                    {
                        if (sourceMachine != null)
                        {
                            targets.Add(sourceMachine.Identifier);
                        }
                        continue;
                    }
                    var targetMachine = t.GetMachine(defMap[source]);
                    if (sourceMachine != null && targetMachine != null)
                    {
                        targets.Add(sourceMachine.Identifier);
                        pinned[sourceMachine.Identifier] = targetMachine.Identifier;
                    }
                }
            }
            // The maps and the flag are set only after the transaction completes, so a failure
            // leaves the instance uninitialised.
            this.pinnedMap = pinned;
            this.targetSet = targets;
            this.init = true;
        }

        /// <summary>
        /// <paramref name="source"/> に対して制約するかどいなかチェックする。
        /// </summary>
        /// <remarks>完全には因果律にならないが、
        /// 事前知識でそうなるだろうことを見越した上での処理です。
        /// </remarks>
        /// <param name="source">チェック対象</param>
        /// <returns>制約対象なら true、対象外なら false</returns>
        public override bool IsRestricted(Machine source)
        {
            // ポジション定義があるか、その対象外であれば制約あり
            // 各マネージャはキャッシュがあるので、判定制約の都合上２度呼ばれても大丈夫
            return this.pinnedMap.ContainsKey(source.Identifier) || !this.targetSet.Contains(source.Identifier);
        }

        /// <summary>
        /// 等価な <see cref="Machine"/> 集合を返します。
        /// </summary>
        /// <remarks>ポジションマネージャはnullを返します。</remarks>
        /// <param name="machine">判別の対象とする <see cref="Machine"/></param>
        /// <returns>同じグループの <see cref="Machine"/> の配列</returns>
        public override ICollection<Machine> GetEqSet(Machine machine)
        {
            return null;
        }

        /// <summary>
        /// <paramref name="source"/> に対して可能な対象の物理サーバ群を返します
        /// </summary>
        /// <param name="source">対象の物理サーバ</param>
        /// <param name="targets">対象の物理サーバ群</param>
        /// <returns>物理サーバの配列で移動可能な物理サーバ群を返します。</returns>
        public override HostMachinePerformance[] GetCandidates(Machine source, ICollection<HostMachinePerformance> targets)
        {
            var list = new List<HostMachinePerformance>();
            // Three cases. Unlisted sources get no candidates. Free sources get every target.
            // Pinned sources get only their host, or nothing if that host is not among the
            // targets.
            if (!this.pinnedMap.ContainsKey(source.Identifier))
            {
                if (!this.targetSet.Contains(source.Identifier))
                {
                    return new HostMachinePerformance[0]; // それ以外は動かさない
                }
                // ポジション定義がないものは移動先制約はない
                foreach (var target in targets)
                {
                    list.Add(target);
                }
                return list.ToArray();
            }
            var to = this.pinnedMap[source.Identifier];
            foreach (var target in targets)
            {
                if (target.Machine.Identifier == to)
                {
                    list.Add(target);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// <paramref name="source"/> から <paramref name="target"/> への該当論理サーバ定義から物理サーバ群への移動優先レベルを取得します。
        /// </summary>
        /// <param name="source">移動元</param>
        /// <param name="target">移動先</param>
        /// <returns>優先レベル</returns>
        public override int GetPriorityLevel(Machine source, Machine target)
        {
            // Free sources get 0 for any target. A pinned source gets 1 for its host and 63
            // elsewhere. Unlisted sources always get 63.
            if (!this.pinnedMap.ContainsKey(source.Identifier))
            {
                if (!this.targetSet.Contains(source.Identifier))
                {
                    return 63;
                }
                return 0;
            }
            var to = this.pinnedMap[source.Identifier];
            if (target.Identifier != to)
            {
                return 63;
            }
            return 1;
        }

        /// <summary>
        /// <paramref name="machine"/> に対する等価な他物理サーバの有無を返します
        /// </summary>
        /// <remarks>ポジション定義では等価な物理サーバはないため false を返します。</remarks>
        /// <param name="machine">対象の物理サーバ</param>
        /// <returns>等価な物理サーバが存在していたら true、存在しないなら false</returns>
        public override bool HasEq(Machine machine)
        {
            return false;
        }

        /// <summary>
        /// <paramref name="source"/> を <paramref name="target"/> に移動させることが移動制限上可能かチェックする。
        /// </summary>
        /// <param name="source">移動元候補</param>
        /// <param name="target">移動先候補</param>
        /// <returns>可能なら true、不可能なら false</returns>
        public override bool IsBest(Machine source, Machine target)
        {
            return this.CanMove(source, target);
        }

        /// <summary>
        /// <paramref name="source"/> を <paramref name="target"/> に移動させることが移動制限上可能かチェックする。
        /// </summary>
        /// <param name="source">移動元候補</param>
        /// <param name="target">移動先候補</param>
        /// <returns>可能なら true、不可能なら false</returns>
        public override bool CanMove(Machine source, Machine target)
        {
            // Unlisted sources never move. Free sources may go anywhere. Pinned sources may go
            // only to their assigned host.
            if (!this.pinnedMap.ContainsKey(source.Identifier))
            {
                if (!this.targetSet.Contains(source.Identifier))
                {
                    return false; // それ以外は動かさない
                }
                return true;
            }
            var to = this.pinnedMap[source.Identifier];
            return target.Identifier == to;
        }
    }
}
