/*
 * Handles DiskControllerRelation rows, the links between disk controllers and target parts, on top
 * of the generic Relation base and the session's relation table adapter. DeleteRelated removes
 * every link in which a given id appears on either side.
 */
namespace ZenvoNor.ConfigurationManagement.Dao
{
    using System;

    using Model = ZenvoNor.Model;

    using ConfigurationManagement.Adapter.DiskControllerRelationTableAdapters;

    /// <summary>
    /// DiskControllerRelationのデータ操作オブジェクトです。
    /// </summary>
    public class DiskControllerRelation : Relation<Model.DiskControllerRelation>
    {
        /// <summary>
        /// Initializes a new instance of the DiskControllerRelation class.
        /// </summary>
        /// <param name="session">
        /// Dao operator.
        /// </param>
        internal DiskControllerRelation(Transaction session)
            : base(session)
        {
            // The adapter is stored in the base's TableAdapter and cast back where typed methods
            // are needed.
            this.TableAdapter = session.GetAdapter<TBL_DiskControllerRelationTableAdapter>();
        }

        /// <summary>
        /// 指定したIDのロケーションを持つモデルを全て削除します。
        /// </summary>
        /// <param name="elementId">要素のID。</param>
        public void DeleteRelated(Guid elementId)
        {

            this.ModifyModel(new ModifyCommand(() =>
                {
                    var commond = this.TableAdapter as TBL_DiskControllerRelationTableAdapter;
                    // Removes rows where the id is the controller side.
                    commond.DeleteByDiskControllerId(elementId);
                    // Also removes rows where the same id is the target side. An id that appears
                    // in neither column leaves the table unchanged.
                    commond.DeleteByTargetId(elementId);
                }));
        }

    }
}
