/*
 * Reads and deletes alive monitoring definitions by the identifier of the monitored target through
 * TBL_AliveMonitoringDefinitionTableAdapter. Reading goes through the inherited ReadModel and
 * deleting through ModifyModel. In both, targetId is validated by Utility.ThrowArgumentException
 * inside the delegate before the adapter is called.
 */
using ZenvoNor.ConfigurationManagement.Adapter.AliveMonitoringDefinitionTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// 生存監視定義（ファームウェア通知用） のデータアクセスを行うクラスです
    /// </summary>
    public class AliveMonitoringDefinition : Element<ZenvoNor.Model.AliveMonitoringDefinition>
    {
        #region Constructor & Initialize
        internal AliveMonitoringDefinition(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_AliveMonitoringDefinitionTableAdapter>();
        }
        #endregion

        #region Method
        /// <summary>
        /// 監視対象と関連付けられた生存監視定義を設定ファイルソースから読み込み、
        /// 新しい ZenvoNor.Model.AliveMonitoringDefinition オブジェクトを返します。
        /// </summary>
        /// <param name="targetId">システム定義対象を一意に識別するためのサロゲートキー。</param>
        /// <returns>システム定義対象を表す ZenvoNor.Model.AliveMonitoringDefinition オブジェクト。</returns>
        public ZenvoNor.Model.AliveMonitoringDefinition ReadByTargetId(System.Guid targetId)
        {
            // The lookup key is the target's id, unlike the inherited Element.Read, which takes
            // the definition's own ElementId; the adapter's result is returned through ReadModel.
            return ReadModel(delegate()
            {
                Utility.ThrowArgumentException(Utility.GetMethodName(), targetId, "targetId");
                return ((TBL_AliveMonitoringDefinitionTableAdapter)TableAdapter).ReadByTargetId(targetId);
            });
        }

        /// <summary>
        /// 監視対象に関連するオブジェクトを設定ファイルソースから削除します
        /// </summary>
        /// <param name="targetId">監視対象に関連する ZenvoNor.Model.AliveMonitoringDefinition
        ///  オブジェクトを持つシステム定義対象を一意に識別するサロゲートキー</param>
        public void DeleteByTargetId(System.Guid targetId)
        {
            ModifyModel(delegate()
            {
                // Unlike the inherited Delete, this only calls the adapter, so extended
                // parameters, custom properties, tags, role references and UpdateDate are left
                // untouched.
                Utility.ThrowArgumentException(Utility.GetMethodName(), targetId, "targetId");
                ((TBL_AliveMonitoringDefinitionTableAdapter)TableAdapter).DeleteByTargetId(targetId);
            });
        }
        #endregion
    }
}
