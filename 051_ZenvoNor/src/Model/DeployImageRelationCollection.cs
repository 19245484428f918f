using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// デプロイイメージ情報のコレクションを保持するクラスです。
    /// </summary>
    [CollectionDataContract]
    public class DeployImageRelationCollection : ModelCollection<DeployImageRelation>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeployImageRelationCollection() { }
    }
}
