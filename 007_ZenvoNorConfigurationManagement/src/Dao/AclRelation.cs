/*
 * Removes Acl-to-target link rows through TBL_AclRelationTableAdapter, while reading, creating and
 * deleting single links come from Relation<T>.
 */
using ZenvoNor.ConfigurationManagement.Adapter.AclRelationTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Aclのリレーション のデータアクセスを行うクラスです。
    /// </summary>
    public class AclRelation : Relation<ZenvoNor.Model.AclRelation>
    {
        #region Constructor & Initialize
        internal AclRelation(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_AclRelationTableAdapter>();
        }
        #endregion

        #region Method
        /// <summary>
        /// 指定したオブジェクトに関連するすべてのリレーション情報を削除します
        /// </summary>
        /// <param name="elementId">オブジェクトに関連するリレーション情報を持つ規定のプロパティ ID 属性値。</param>
        public void DeleteRelated(System.Guid elementId)
        {
            // Both deletes run in one delegate with the same id, so an element loses its links
            // whether it appears as the Acl or as the target; for an Acl's id, the first call
            // removes its links and the second finds nothing unless the id also appears as a
            // target.
            ModifyModel(delegate()
            {
                ((TBL_AclRelationTableAdapter)TableAdapter).DeleteByAclId(elementId);
                ((TBL_AclRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
            });
        }
        #endregion
    }
}
