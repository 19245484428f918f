/*
 * Holds one keyword with its target type, count and frequency, plus the two levels that TagCloud
 * computes. Identity is Keyword plus Target only, which lets TagCloud merge duplicates. Ordering
 * uses Keyword alone.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// タグクラウドのドロップレットです。
    /// </summary>
    [global::System.Runtime.Serialization.DataContract]
    public class TagCloudDroplet : IComparable
    {
        public const long DEF_FREQUENCY = 1;

        /// <summary>
        /// キーワードを取得します。
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public string Keyword { get; set; }
        /// <summary>
        /// キーワードの種別を取得します。
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public ConditionTargetType Target { get; set; }
        /// <summary>
        /// キーワードの合計を取得します。
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public int Count { get; set; }
        /// <summary>
        /// キーワードが使われた日数を取得します。
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public long Frequency { get; set; }

        /// <summary>
        /// キーワードの合計を識別するためのレベルを取得します。
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public long Popularity { get; set; }
        /// <summary>
        /// キーワードが使われた日数を識別するためのレベルを取得します。
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public long Freshness { get; set; }


        /// <summary>
        /// キーワードとキーワード合計、キーワードの期間、キーワードの条件を指定して
        /// タグクラウドのドロップレットクラスを構築します。
        /// </summary>
        /// <param name="keyword">キーワード</param>
        /// <param name="target">キーワードの条件</param>
        /// <param name="count">キーワードの回数</param>
        /// <param name="frequency">キーワードが使われた経過日数</param>
        public TagCloudDroplet(string keyword, ConditionTargetType target, int count, long frequency)
        {
            // A null keyword becomes empty and whitespace is trimmed, so " db " equals "db". A
            // keyword of only whitespace becomes empty, and TagCloud drops it.
            Keyword = (keyword ?? "").Trim();
            Target = target;
            Count = count;
            Frequency = frequency;
        }

        /// <summary>
        /// 指定したオブジェクトと現在のオブジェクトを比較し、比較結果の値を返します。
        /// </summary>
        /// <param name="obj">比較の対象となるオブジェクト</param>
        /// <returns>比較結果の値</returns>
        public int CompareTo(object obj)
        {
            var item = (TagCloudDroplet)obj;
            // This is a culture-sensitive string comparison. An obj that is not a TagCloudDroplet
            // throws InvalidCastException, and a null obj throws NullReferenceException.
            return Keyword.CompareTo(item.Keyword);
        }


        /// <summary>
        /// 指定したオブジェクトと現在のオブジェクトが等しいかどうかを判断します。
        /// </summary>
        /// <param name="obj">指定オブジェクト</param>
        /// <returns>比較結果</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) { return false; }
            var tag = (TagCloudDroplet)obj;
            // Count, Frequency, Popularity and Freshness are ignored. Keyword is compared
            // ordinally and case-sensitively.
            return Keyword == tag.Keyword && Target == tag.Target;
        }

        /// <summary>
        /// 現在のオブジェクトのハッシュ関数を取得します。
        /// </summary>
        /// <returns>ハッシュ関数の値</returns>
        public override int GetHashCode()
        {
            // The hash uses the same two fields as Equals, so the two stay consistent. Changing
            // Keyword or Target while a droplet is a key in TagCloud's dictionary breaks lookup. A
            // Keyword set to null throws here.
            int h = 17;
            h = h * 37 + Keyword.GetHashCode();
            h = h * 37 + (int)Target;
            return h;
        }
    }
}
