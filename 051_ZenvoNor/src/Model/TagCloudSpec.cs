/*
 * Holds the number of levels used to rank tag clouds, falling back to DEF_SPEC_LEVEL.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// タグクラウドの算出条件クラス
    /// </summary>
    [global::System.Runtime.Serialization.DataContract]
    public class TagCloudSpec
    {
        /// <summary>
        /// デフォルトのレベル数
        /// </summary>
        public static int DEF_SPEC_LEVEL = 7;

        /// <summary>
        /// レベル数を取得します。(省略できます。)
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public int Levels { get; set; }
		
		public TagCloudSpec() : this(DEF_SPEC_LEVEL) {}
		
        /// <summary>
        /// タグクラウドの算出条件を設定する。
        /// </summary>
        /// <param name="levels">タグクラウドの検索レベルの設定</param>
		public TagCloudSpec(int? levels)
		{
			// A null or non-positive count takes the default: 0 becomes 7 and 12 stays 12.
			// DEF_SPEC_LEVEL is a writable static, read at construction.
			Levels = (levels.HasValue && levels.Value > 0)? levels.Value : DEF_SPEC_LEVEL;
		}
	}
}
