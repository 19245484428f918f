/*
 * Holds one tag cloud search condition: the target kind, how it is compared, and the value it is
 * compared with.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// タグクラウドの条件を特定します。
    /// </summary>
    [global::System.Runtime.Serialization.DataContract]
    public class TagCloudHistory
    {
        /// <summary>
        /// タグクラウドの検索条件種別を取得します。
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public ConditionTargetType Target { get; set; }
        /// <summary>
        /// タグクラウドの検索条件種別の比較方法を取得します。
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public ConditionFormulaType Formula { get; set; }
        /// <summary>
        /// タグクラウドの検索方法の比較に使用する値を取得します。
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public string Value { get; set; }

        /// <summary>
        /// タグクラウドの検索条件種別、比較方法種別、キーワードでタグクラウド要約条件クラスを構築する
        /// </summary>
        /// <param name="target">タグクラウドの検索条件種別</param>
        /// <param name="formula">タグクラウドの検索条件種別の比較方法種別</param>
        /// <param name="value">タグクラウドの検索方法の比較に使用する値</param>
        public TagCloudHistory(ConditionTargetType target, ConditionFormulaType formula, string value)
        {
            // Stores all three values as given, with no checks, so Value may be null or empty.
            // Every property also has a public setter, so the condition can be changed after it is
            // built.
            Target = target;
            Formula = formula;
            Value = value;
        }
    }
}
