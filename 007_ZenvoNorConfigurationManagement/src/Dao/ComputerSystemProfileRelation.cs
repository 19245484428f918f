/*
 * Manages the relation rows that link a computer system profile to its related elements, through
 * the relation table adapter taken from the session.
 */
namespace ZenvoNor.ConfigurationManagement.Dao {
    using System;
    using ZenvoNor.ConfigurationManagement.Adapter;
    using ZenvoNor.ConfigurationManagement.Adapter.ComputerSystemProfileRelationTableAdapters;
    using ZenvoNor.Model;

    /// <summary>
    /// コンピュータシステムプロファイルの下層に位置するエレメントクラスの
    /// 関連を管理するクラスです。
    /// </summary>
    public class ComputerSystemProfileRelation : Relation<ZenvoNor.Model.ComputerSystemProfileRelation> {

        /// <summary>
        /// インスタンスを初期化します。
        /// 同一トランザクションのDaoはGetDao拡張メソッドで取得してください。
        /// </summary>
        /// <param name="session">トランザクションです。</param>
        internal ComputerSystemProfileRelation(Transaction session)
            : base(session) {
            // The adapter comes from the session and is cast back in DeleteRelated to reach its
            // two delete-by-id queries.
            TableAdapter = session.GetAdapter<TBL_ComputerSystemProfileRelationTableAdapter>();
        }

        /// <summary>
        /// 上層のエレメントを指定して、関連情報を削除します。
        /// </summary>
        /// <param name="elementId">上層のエレメントのIDです。</param>
        /// <exception cref="T:System.Data.DBConcurrencyException">楽観的排他エラーが発生しました。</exception>
        /// <exception cref="T:System.Data.StrongTypingException">DBの列がDBNullでした。</exception>
        public void DeleteRelated(Guid elementId) {
            // The id is removed from both columns, once as the profile side and once as the target
            // side, so a profile being deleted leaves no link in either direction. Both deletes
            // are passed to ModifyModel in a single delegate.
            this.ModifyModel(() => {
                ((TBL_ComputerSystemProfileRelationTableAdapter)TableAdapter).DeleteByComputerSystemProfileId(elementId);
                ((TBL_ComputerSystemProfileRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
            });
        }
    }
}
