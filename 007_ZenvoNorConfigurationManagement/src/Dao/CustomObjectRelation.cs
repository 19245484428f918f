/*
 * Provides data access for relations between two elements, each keyed by an object id and a target
 * id, through a typed table adapter taken from the transaction that creates this instance. Update,
 * DeleteRelated, Read and the two single-direction enumerations wrap their adapter calls in
 * command delegates handed to base-class helpers. Both Enumerate overloads, EnumerateBySend,
 * Connect and Disconnect call the adapter directly. Every call casts the inherited TableAdapter to
 * the relation adapter type, so it relies on the constructor having stored that adapter.
 */
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using datatable = ZenvoNor.ConfigurationManagement.Adapter.CustomObjectRelationTableAdapters;
namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class CustomObjectRelation : Relation<ZenvoNor.Model.CustomObjectRelation>
    {
        /// <summary>
        /// Internal, so instances are created from within this assembly; the adapter comes from the
        /// given transaction, so each call below uses that session's adapter.
        /// </summary>
        internal CustomObjectRelation(Transaction session)
            : base(session) {
            TableAdapter = session.GetAdapter<datatable.TBL_CustomObjectRelationTableAdapter>();
        }
        public override void Update(ZenvoNor.Model.CustomObjectRelation relation) {
            // The null check and the update sit inside the delegate, so they run when the command
            // delegate runs rather than directly in Update.
            ModifyModel(new ModifyCommand(delegate() {
                Utility.ThrowNullException(Utility.GetMethodName(), relation, "relation");
                ((datatable.TBL_CustomObjectRelationTableAdapter)TableAdapter).Update(relation);
            }));
        }
        /// <summary>
        /// Removes relations on both sides of the element: first by object id, then by target id,
        /// both inside one command.
        /// </summary>
        public void DeleteRelated(Guid elementId) {
            ModifyModel(new ModifyCommand(delegate() {
                ((datatable.TBL_CustomObjectRelationTableAdapter)TableAdapter).DeleteByObjectId(elementId);
                ((datatable.TBL_CustomObjectRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
            }));
        }
        /// <summary>
        /// Looks up one relation by its object/target pair; the two ids are passed to the adapter
        /// in the order given.
        /// </summary>
        public override ZenvoNor.Model.CustomObjectRelation Read(Guid objectId, Guid targetId) {
            return ReadModel<ZenvoNor.Model.CustomObjectRelation>(new ReadCommand<ZenvoNor.Model.CustomObjectRelation>(delegate() {
                return (((datatable.TBL_CustomObjectRelationTableAdapter)TableAdapter).Read(objectId, targetId));
            }));
        }
        /// <summary>
        /// Follows the same command pattern as Read, but the delegate returns a sequence from the
        /// object-id query for EnumerateModel.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.CustomObjectRelation> EnumerateByObjectId(Guid objectId) {
            return EnumerateModel<ZenvoNor.Model.CustomObjectRelation>(new EnumerateCommand<ZenvoNor.Model.CustomObjectRelation>(delegate() {
                Utility.ThrowNullException(Utility.GetMethodName(), objectId, "objectId");
                return (((datatable.TBL_CustomObjectRelationTableAdapter)TableAdapter).EnumerateObjectId(objectId));
            }));
        }
        public IEnumerable<ZenvoNor.Model.CustomObjectRelation> EnumerateByTargetId(Guid targetid) {
            return EnumerateModel<ZenvoNor.Model.CustomObjectRelation>(new EnumerateCommand<ZenvoNor.Model.CustomObjectRelation>(delegate() {
                Utility.ThrowNullException(Utility.GetMethodName(), targetid, "targetid");
                return (((datatable.TBL_CustomObjectRelationTableAdapter)TableAdapter).EnumerateTargetId(targetid));
            }));
        }
        /// <summary>
        /// Merges both directions into one list: rows from the object-id query come first, then
        /// rows from the target-id query, with no deduplication.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.CustomObjectRelation> Enumerate(Guid elementid) {
            Utility.ThrowNullException(Utility.GetMethodName(), elementid, "elementid");
            List<ZenvoNor.Model.CustomObjectRelation> result = new List<ZenvoNor.Model.CustomObjectRelation>();
            foreach (ZenvoNor.Model.CustomObjectRelation item in ((datatable.TBL_CustomObjectRelationTableAdapter)TableAdapter).EnumerateObjectId(elementid)) {
                result.Add(item);
            }
            foreach (ZenvoNor.Model.CustomObjectRelation item in ((datatable.TBL_CustomObjectRelationTableAdapter)TableAdapter).EnumerateTargetId(elementid)) {
                result.Add(item);
            }
            return result;
        }
        /// <summary>
        /// The direction enum is passed as its underlying integer, so the query matches on that
        /// stored number.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.CustomObjectRelation> Enumerate(Guid elementid, ObjectDirection bound) {
            Utility.ThrowNullException(Utility.GetMethodName(), elementid, "elementid");
            return ((datatable.TBL_CustomObjectRelationTableAdapter)TableAdapter).EnumerateObjectIdAndBound(elementid, (int)bound);
        }
        /// <summary>
        /// 自身が送信要素となる要素リストを取得する
        /// </summary>
        /// <param name="objectid">送信要素のGuid</param>
        /// <returns>送信要素を列挙しDictionary形式で返却する raluedからTypeを取得可能</returns>
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public Dictionary<Guid, ElementType> EnumerateBySend(Guid objectid) {
            Utility.ThrowNullException(Utility.GetMethodName(), objectid, "objectid");
            Dictionary<Guid, ElementType> result = new Dictionary<Guid, ElementType>();
            // Each key is the id at the other end of the row: for objectid A, a row (A, B) gives
            // key B and a row (C, A) gives key C. The value is the row's TargetType in both
            // branches. Dictionary.Add throws ArgumentException if two rows give the same key.
            foreach (ZenvoNor.Model.CustomObjectRelation row in ((datatable.TBL_CustomObjectRelationTableAdapter)TableAdapter).EnumerateObjectIdAndSend(objectid)) {
                if (objectid == row.ObjectId) {
                    result.Add(row.TargetId, row.TargetType);
                } else {
                    result.Add(row.ObjectId, row.TargetType);
                }
            }
            return result;
        }
        /// <summary>
        /// 関係線の登録
        /// 要素間の関係線を登録する
        /// </summary>
        /// <param name="objectId">線の引かれたエレメントの要素</param>
        /// <param name="targetid">線の先のエレメントの要素</param>
        /// <param name="bound">線の双方向性</param>
        /// <param name="type">線の先の要素の種類</param>
        public void Connect(Guid objectId, Guid targetid, ObjectDirection bound, ElementType type) {
            Utility.ThrowNullException(Utility.GetMethodName(), objectId, "objectId");
            Utility.ThrowNullException(Utility.GetMethodName(), targetid, "targetid");
            // The relation is built from the id pair and given its direction and target type
            // before Create stores it.
            ZenvoNor.Model.CustomObjectRelation relation = new ZenvoNor.Model.CustomObjectRelation(objectId, targetid);
            relation.Bound = bound;
            relation.TargetType = type;
            ((datatable.TBL_CustomObjectRelationTableAdapter)(TableAdapter)).Create(relation);
        }
        /// <summary>
        /// 関係線の削除
        /// 要素間の関係線を切る
        /// </summary>
        /// <param name="objectId">線の引かれたエレメントのID</param>
        /// <param name="targetid">線の先のエレメントのID</param>
        public void Disconnect(Guid objectId, Guid targetid) {
            // Unlike DeleteRelated, this removes by the pair of ids rather than by one element.
            Utility.ThrowNullException(Utility.GetMethodName(), objectId, "objectId");
            Utility.ThrowNullException(Utility.GetMethodName(), targetid, "targetid");
            ((datatable.TBL_CustomObjectRelationTableAdapter)(TableAdapter)).DeleteByBoth(objectId, targetid);
        }
    }
}
