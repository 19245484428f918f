/*
 * Wraps a model so it can be passed between layers together with per-run flags: whether it is new,
 * its creation order, whether it came from outside the initial placement, whether it represents a
 * group of duplicates, and a cached in-use result. ElementId is read from and written to the model
 * itself, not kept in the wrapper. ElementIdCollection gathers the non-empty ElementIds of the
 * structures from EnumerateAll. By default that yields only this structure, and derived types can
 * override it to include their children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// モデル集約を本ソリューションのレイヤーをまたがって伝搬する型を表現します。
    /// </summary>
    /// <typeparam name="TModel">モデルクラス。</typeparam>
    public abstract class StructureBase<TModel> : IStructure where TModel : ModelBase, new()
    {
        /// <summary>
        /// デフォルトコンストラクタのニ動作を定義します。
        /// </summary>
        public StructureBase() : this(null) { }

        private TModel model;
        private bool isOuter;
        private bool createFlag = false;
        /// <summary>
        /// New structures start at creation priority 1 unless a caller sets it.
        /// </summary>
        private int createPriority = 1;
        private bool representative = false;
        private System.Collections.Generic.HashSet<Guid> appearedPlaces
            = new HashSet<Guid>();

        private bool checkedInUse;
        private bool isInUse;

        /// <summary>
        /// StructureBase のインスタンスを初期化します。
        /// </summary>
        /// <param name="model">構造を構成する一番上の要素の参照</param>
        public StructureBase(TModel model)
        {
            // A null model is replaced by a new instance, so Model is never null after
            // construction.
            this.model = model == null ?
                Activator.CreateInstance<TModel>() : model;
        }

        /// <summary>
        /// モデル集約の一番上の要素を取得します。
        /// </summary>
        public TModel Model { get { return this.model; } }

        /// <summary>
        /// このオブジェクトの一意性を表現する Id を取得、設定します。
        /// </summary>
        public Guid ElementId
        {
            get { return this.model.ElementId; }
            set { this.model.ElementId = value; }
        }

        /// <summary>
        /// 初期化処理時に配置した構造なら false、配置をしていない、もしくはスキャンで出現した構成なら、
        /// true。
        /// </summary>
        internal virtual bool IsOuter
        {
            get { return this.isOuter; }
            set { this.isOuter = value; }
        }

        /// <summary>
        /// このオブジェクトが新規で作成されたとき、true、アップロード情報に基づくとき、false。
        /// </summary>
        internal bool CreateFlag
        {
            get { return this.createFlag; }
            set { this.createFlag = value; }
        }

        /// <summary>
        /// 新規登録された Structure が、登録された順序を表現する値を取得、設定します。 
        /// 設定の必要がない Structure は無視してよい。
        /// </summary>
        internal int CreatePriority
        {
            get { return this.createPriority; }
            set { this.createPriority = value; }
        }

        /// <summary>
        /// 同一の要素が複数ある中から、オブジェクト化する１件を示すフラグを取得、設定します
        /// ハードウェア同士の接続状況のリプレースで使用する。
        /// </summary>
        internal bool Representative
        {
            get { return this.representative; }
            set { this.representative = value; }
        }

        internal System.Collections.Generic.HashSet<Guid> AppearedPlaces
        { get { return this.appearedPlaces; } }

        /// <summary>
        /// 現在の利用状態（利用中か否か）を確認する前処理が完了しているかを表現する値を取得します。
        /// </summary>
        internal bool CheckedInUse { get { return this.checkedInUse; } }

        /// <summary>
        /// 利用中であるかを取得、設定します。
        /// </summary>
        internal bool IsInUse 
        {
            get { return this.isInUse; }
            set
            {
                this.isInUse = value;
                // Setting IsInUse also marks the check as done. CheckedInUse stays false until the
                // first assignment and cannot be reset afterwards.
                this.checkedInUse = true;
            }
        }

        /// <summary>
        /// Cmdb と紐づけている ID 一覧を取得します。
        /// </summary>
        public System.Collections.Generic.ICollection<Guid> ElementIdCollection
        {
            get
            {
                // A new set is built on each call, so changes by the caller do not affect the
                // structure. Guid.Empty and duplicate IDs are left out.
                System.Collections.Generic.HashSet<Guid> ids
                    = new System.Collections.Generic.HashSet<Guid>();
                
                foreach (IStructure s in this.EnumerateAll())
                {
                    if (s.ElementId != Guid.Empty)
                        ids.Add(s.ElementId);
                }
                return ids;
            }
        }

        /// <summary>
        /// このオブジェクトとそれに紐づく全ての IStructure を列挙します。
        /// </summary>
        public virtual IEnumerable<IStructure> EnumerateAll()
        {
            // The base yields only this structure. Derived structures with children override this
            // to list them as well.
            yield return this;
        }
    }
}
