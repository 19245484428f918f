/*
 * Handles disk partitions reported from VM data under a DiskPartition upper, using the storage and
 * field-by-field update logic of DiskPartitionBuilderBase but with partial updates only.
 * Structures read here are marked FromVM and marked faulty when they have no disk volume. Only
 * FromVM structures stay as create targets, and datastores are given default capacity values when
 * they are scanned for creation. RDM partitions count as already registered and, when they cannot
 * be deleted, get their LUN status set. Matching for create and for update both go through
 * IsSamePhysical.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.VM
{
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    internal sealed class DatastoreBuilder : DiskPartitionBuilderBase<DiskPartition>
    {
        /// <summary>
        /// 部分更新かどうか
        /// </summary>
        protected sealed override bool UpdateOnlyPartial
        {
            // Returning true makes the base UpdateEntity skip the ISO and VM directory
            // availability fields.
            get { return true; }
        }

        /// <summary>
        /// データベースを検索して構成情報を生成します
        /// </summary>
        /// <param name="model">ディスクパーティション情報</param>
        public sealed override DiskPartitionStructure ReadStructure(DiskPartition model)
        {
            if (model == null) return null;

            // Every structure read here is marked FromVM, the flag FilterCreateTargetToSearch
            // keeps; IsFaulty is true when the partition has no disk volume id.
            return new DiskPartitionStructure(model)
            {
                IsFaulty = IsFaulty(model),
                FromVM = true
            };
        }

        /// <summary>
        /// 上位の構成情報を設定します
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="upper">上位の構成情報</param>
        protected sealed override void ConnectToUpper(DiskPartitionStructure target, DiskPartition upper)
        {
            Cmdb.Dao.Connect(target.Model, upper);
        }

        /// <summary>
        /// 配下の構成情報を切り離します
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="upper">上位の構成情報</param>
        protected sealed override void DisconnectFromUpper(DiskPartitionStructure target, DiskPartition upper)
        {
            Cmdb.Dao.Disconnect(target.Model, upper);
        }

        /// <summary>
        /// 構成情報全体に対する編集値を指定します。生成時
        /// </summary>
        /// <param name="create">生成対象</param>
        protected sealed override void ScanCreateLowerStructures(DiskPartitionStructure create)
        {
            // データストアの情報を補完する
            if (IsDatastore(create)) ComplementDatastore(create);
        }

        /// <summary>
        /// 登録済みか判定する
        /// </summary>
        /// <param name="create">生成情報</param>
        /// <returns>
        /// true : 登録済み
        /// false: 未登録
        /// </returns>
        protected sealed override bool UpdateAlreadyCreated(DiskPartitionStructure create)
        {
            // 
            // RDMならば、作った後の状態は下記のため、登録できないだけで、OKとして扱う
            // 　・ディスクパーティション：存在する
            // 　・ディスク容量：存在しない
            // 　・ディスクパーティション装着情報：存在しない
            //
            return IsRdm(create);
        }

        /// <summary>
        /// 削除できない構成情報に関する処理
        /// </summary>
        /// <param name="target">対象の構成情報</param>
        public sealed override void CleanupNotDeletable(DiskPartitionStructure target)
        {
            // Only RDM partitions are handled; a partition already set to NotDeletable is left as
            // is, which avoids a second identical database write.
            if (!IsRdm(target)) return;

            // すでに次状態ならば、すでに対応しているので処理しない
            if (target.Model.LunStatus == LunStatus.NotDeletable) return;

            // LUNの状態を「削除不可」にする
            target.Model.LunStatus = LunStatus.NotDeletable;
            // The new LUN status is written to the database at once, on the model held by the
            // structure.
            Cmdb.Dao.DiskPartition.Update(target.Model);
        }

        /// <summary>
        /// 削除できるかどうか判定する
        /// </summary>
        /// <param name="target">対象の構成情報</param>
        /// <returns>削除できるならTrue</returns>
        protected  sealed override bool IsDeletable(DiskPartition target)
        {
            // A partition is deletable only when it has no disk volume id and the DAO lists no
            // partitions beneath it.
            return (IsFaulty(target) && !HasElements<DiskPartition>(Cmdb.Dao.DiskPartition.Enumerate(target)));
        }

        /// <summary>
        /// 登録対象を絞り込む（VMから構築した不正情報のみ登録対象とする）
        /// </summary>
        /// <param name="createList">編集後の構成情報</param>
        protected sealed override void FilterCreateTargetToSearch(List<DiskPartitionStructure> createList)
        {
            // An empty list is returned unchanged.
            if (createList.Count <= 0) return;

            // 不正情報以外の情報を除外する
            foreach (DiskPartitionStructure createInfo in createList.ToArray())
            {
                // The loop runs over a ToArray copy because items are removed from the list while
                // it iterates; every structure not marked FromVM is dropped.
                if (!createInfo.FromVM) createList.Remove(createInfo);
            }
        }
        /// <summary>
        /// 存在する情報を列挙する
        /// </summary>
        /// <returns>検索された情報の列挙子</returns>
        protected sealed override IEnumerable<DiskPartition> EnumerateExisting()
        {
            // Lists every stored disk partition, not only those under one upper.
            return Cmdb.Dao.DiskPartition.Enumerate();
        }
        /// <summary>
        /// 二つの構成情報が生成上同じと見なせるかどうか。
        /// </summary>
        /// <param name="m">読み取り可能な情報</param>
        /// <param name="s">構成情報</param>
        /// <returns>二つの情報が同等ならTrue</returns>
        public sealed override bool IsSameForCreate(DiskPartition m, DiskPartitionStructure s)
        {
            if (m == null) throw new ArgumentNullException("m");
            if (s == null) throw new ArgumentNullException("s");
            // The model is first turned into a structure through ReadStructure, so it carries the
            // same FromVM and faulty flags a read would give before it is compared.
            return IsSamePhysical(ReadStructure(m), s);
        }

        /// <summary>
        /// 二つの構成情報が生成上同じと見なせるかどうか
        /// </summary>
        /// <param name="s1">第一の構成情報</param>
        /// <param name="s2">第二の構成情報</param>
        /// <returns>二つの情報が同等ならTrue</returns>
        public sealed override bool IsSameForCreate(DiskPartitionStructure s1, DiskPartitionStructure s2)
        {
            if (s1 == null) throw new ArgumentNullException("s1");
            if (s2 == null) throw new ArgumentNullException("s2");
            return IsSamePhysical(s1, s2);
        }

        /// <summary>
        /// 更新上の同一性を判定する情報かどうか
        /// </summary>
        /// <param name="s1">第一の構成情報</param>
        /// <param name="s2">第二の構成情報</param>
        public sealed override bool IsSameForUpdate(DiskPartitionStructure s1, DiskPartitionStructure s2)
        {
            if (s1 == null) throw new ArgumentNullException("s1");
            if (s2 == null) throw new ArgumentNullException("s2");
            return IsSamePhysical(s1, s2);
        }

        /// <summary>
        /// 二つの構成情報が同じと見なせるかどうか。物理情報に限る
        /// </summary>
        /// <param name="s1">第一の構成情報</param>
        /// <param name="s2">第二の構成情報</param>
        private bool IsSamePhysical(DiskPartitionStructure s1, DiskPartitionStructure s2)
        {
            // A partition that is not physical never matches, not even an identical one. Unique
            // ids are checked before IsSame, and a missing id on either side counts as no
            // conflict.
            if (!IsPhysical(s1) || !IsPhysical(s2)) return false;
            if (!CompareUniqueId(s1, s2)) return false;
            return IsSame(s1, s2);
        }
    }
}
