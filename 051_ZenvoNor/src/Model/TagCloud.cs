/*
 * Collects keyword droplets, merging any with the same keyword and target by adding up their
 * counts, and then ranks each one by Count and by Frequency into levels. AddDroplets passes each
 * item to addDroplet, which filters and merges it into the dictionary. Calculate picks the level
 * count from Levels and TagType or from the default table, finds the smallest and largest Count
 * and Frequency over all droplets, and builds one Rescaler for each. Rescaler maps a value through
 * a weighting function (log by default) onto levels counted from 0. Calculate returns new droplets
 * that carry the levels, so the stored droplets keep no Popularity or Freshness.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.Model
{
    /// <summary>
    /// タグクラウド要約データクラスです。
    /// </summary>
    public class TagCloud
    {
        /// <summary>
        /// 要約タグ種別
        /// </summary>
        public enum SummaryType
        {
            /// <summary>フリーワード</summary>
            FreeTag = 0,
            /// <summary>その他</summary>
            Etc = 1,
            KeywordFrequency = 2,
            NodeFrequency = 3
        }

        /// <summary>
        /// フォントサイズなどを算出するレシーラのクラスです。
        /// </summary>
        public class Rescaler
        {
            /// <summary>
            /// 重み付け関数を取得します。
            /// </summary>
            public Func<double, double> Weighter { get { return weighter; } }
            /// <summary>
            /// 基準レベルを取得します。
            /// </summary>
            public long Levels { get { return levels; } }
            /// <summary>
            /// 重み付け後の最小値を取得します。
            /// </summary>
            public double RescaledMin { get { return rescaledMin; } }
            /// <summary>
            /// 重み付け後の最大値を取得します。
            /// </summary>
            public double RescaledMax { get { return rescaledMax; } }
            /// <summary>
            /// 重み付け後の係数を取得します。
            /// </summary>
            public double Factor { get { return factor; } }

            private Func<double, double> weighter;
            /// <summary>
            /// Keeps the level count as passed in. The constructor's decrement changes only its
            /// parameter, so GetLevel compares against this undecremented number.
            /// </summary>
            private long levels;
            private long min;
            private long max;
            private double rescaledMin;
            private double rescaledMax;
            private double factor;

            /// <summary>
            /// Non-positive values weigh 0, and so does 1 because log 1 is 0.
            /// </summary>
            static readonly Func<double, double> DEFAULT_WEIGHTER = v => (v <= 0d) ? 0d : Math.Log(v);

            /// <summary>
            /// レシーラをレベルと重み付け関数を指定して構築します。
            /// </summary>
            /// <param name="min">元となる値の最小値</param>
            /// <param name="max">元となる値の最大値</param>
            /// <param name="levels">要約する区分数。タグの場合は全体の件数/区分となる。</param>
            public Rescaler(long min, long max, long levels) : this(min, max, levels, DEFAULT_WEIGHTER) { }

            /// <summary>
            /// レシーラをレベルと重み付け関数を指定して構築します。
            /// </summary>
            /// <param name="min">元となる値の最小値</param>
            /// <param name="max">元となる値の最大値</param>
            /// <param name="levels">要約する区分数。タグの場合は全体の件数/区分となる。</param>
            /// <param name="weighter">重み付け関数</param>
            public Rescaler(long min, long max, long levels, Func<double, double> weighter)
            {
                this.levels = levels;
                this.min = min;
                this.max = max;
                this.weighter = weighter;

                rescaledMin = weighter(min);
                rescaledMax = weighter(max);
                // The top level index is one less than the level count. Example: min 1, max 100,
                // levels 7 gives rescaledMin 0, rescaledMax about 4.605, and factor 6 / 4.605,
                // about 1.303.
                levels--;
                // Equal extremes would divide by zero. Instead, rescaledMin is set so that max
                // lands on levels - 1 with factor 1. When levels is positive, GetLevel's
                // small-range branch handles this case before the factor is used.
                if (min == max)
                {
                    rescaledMin = rescaledMax - levels;
                    factor = 1;
                }
                else
                {
                    factor = levels / (rescaledMax - rescaledMin);
                }
            }

            /// <summary>
            /// 値に対応するレベルを返します。
            /// </summary>
            /// <param name="value">対象の値</param>
            /// <returns>対象値から算出されたレベル</returns>
            public long GetLevel(long value)
            {
                // A value of zero or less is ranked as if it were the minimum.
                if (value <= 0)
                {
                    value = min;
                }
                // When the range is narrower than the level count, values map one to one onto the
                // top levels, with max at levels - 1. Example: min 3, max 5, levels 7 gives 5 → 6,
                // 4 → 5, 3 → 4.
                if (max - min < levels)
                {
                    return value + (levels - max - 1);
                }
                // Example with min 1, max 100, levels 7: value 1 gives 0, and value 100 gives
                // about 6.0. The long cast truncates, so floating rounding can give 5.
                return (long)((weighter(value) - rescaledMin) * factor);
            }
        }

        /// <summary>
        /// Each key is also its own value: the first droplet seen for a Keyword and Target pair,
        /// later found again by equality so counts can be merged into it.
        /// </summary>
        Dictionary<TagCloudDroplet, TagCloudDroplet> tags;

        /// <summary>
        /// 分析レベル数を取得します(最大20)
        /// </summary>
        public int Levels { get; set; }
        /// <summary>
        /// 要約タグ種別を取得・設定します。
        /// </summary>
        public SummaryType TagType { get; set; }

        /// <summary>
        /// 分析レベル数と種別を指定してタグクラウドクラスを構築します。
        /// </summary>
        /// <param name="levels">分析レベル数(最大20)</param>
        /// <param name="sumType">要約タグ種別</param>
        public TagCloud(int levels, SummaryType sumType)
        {
            // Levels is not checked here. A value of zero or less makes Calculate use the default
            // table.
            Levels = levels;
            TagType = sumType;
            tags = new Dictionary<TagCloudDroplet, TagCloudDroplet>();
        }

        /// <summary>
        /// フォントサイズなど表示に必要な値を算出します。<br />
        /// または同条件のタグクラウドで最大回数と最小回数を同期したい場合は必須です。<br />
        /// (同条件でない場合はこのメソッドを呼ぶ事ができない、または呼んではいけません)
        /// </summary>
        /// <returns>フォントサイズなど表示に必要な値を含むオブジェクトのコレクション</returns>
        public IEnumerable<TagCloudDroplet> Calculate()
        {
            // The key snapshot fixes which droplets are ranked. Returning early on empty input
            // keeps the sentinel extremes below from reaching a Rescaler.
            var droplets = tags.Keys.ToList();
            if (droplets.Count == 0)
            {
                return Enumerable.Empty<TagCloudDroplet>();
            }
            // The level count is worked out for this call alone, so Levels keeps what was asked
            // for and every call ranks the same way.
            int levels = Levels;
            if (Levels > 0)
            {
                // 分析レベルが明示指定されている場合はそのまま
                if (this.TagType == SummaryType.FreeTag)
                {
                    // A FreeTag cloud ranks over one level fewer.
                    levels--;
                }
            }
            else
            {
                // 分析レベルの指定がない場合はデフォルトを使用
                levels = complementedValueList[TagType];
            }

            // These start at opposite limits, so the first droplet replaces all four.
            int maxCount = int.MinValue, minCount = int.MaxValue;
            long maxFrequency = long.MinValue, minFrequency = long.MaxValue;
            foreach (TagCloudDroplet tag in droplets)
            {
                if (maxCount < tag.Count)
                {
                    maxCount = tag.Count;
                }
                if (minCount > tag.Count)
                {
                    minCount = tag.Count;
                }
                if (maxFrequency < tag.Frequency)
                {
                    maxFrequency = tag.Frequency;
                }
                if (minFrequency > tag.Frequency)
                {
                    minFrequency = tag.Frequency;
                }
            }

            // Count and Frequency are ranked separately against their own extremes, with the same
            // level count.
            var countRescaler = new Rescaler(minCount, maxCount, levels);
            var frequencyRescaler = new Rescaler(minFrequency, maxFrequency, levels);

            // The query is deferred. The droplet list and both rescalers are fixed here, but Count
            // is read each time the result is enumerated.
            return droplets.Select(tag => new TagCloudDroplet(tag.Keyword, tag.Target, tag.Count, tag.Frequency)
            {
                Popularity = countRescaler.GetLevel(tag.Count),
                Freshness = frequencyRescaler.GetLevel(tag.Frequency)
            });
        }

        /// <summary>
        /// With DEF_SPEC_LEVEL at 7, FreeTag gets 6 and Etc gets 7, matching the one-fewer rule for
        /// explicit levels. The value is read once, when TagCloud's static fields initialize. Only
        /// these two types have entries, so other types with Levels of zero or less make the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<SummaryType, int> complementedValueList = new Dictionary<SummaryType, int>(){
            { SummaryType.FreeTag, TagCloudSpec.DEF_SPEC_LEVEL - 1 }, { SummaryType.Etc, TagCloudSpec.DEF_SPEC_LEVEL }
};

        /// <summary>
        /// フォントサイズ算出用のタグクラウドのドロップレットを追加します。
        /// </summary>
        /// <param name="droplets">ドロップレットのコレクション</param>
        /// <returns>メソッドを実行したTagCloudオブジェクト</returns>
        public TagCloud AddDroplets(IEnumerable<TagCloudDroplet> droplets)
        {
            // Returns this so calls can be chained. A null collection throws when the loop starts.
            foreach (var d in droplets) { addDroplet(d); }
            return this;
        }

        TagCloud addDroplet(TagCloudDroplet droplet)
        {
            // Null droplets, empty keywords and non-positive counts are dropped without error.
            if (droplet == null || string.IsNullOrEmpty(droplet.Keyword) || droplet.Count <= 0)
            {
                return this;
            }
            // Only Count is merged; the incoming Frequency is discarded. The stored droplet, which
            // is the caller's first instance, is changed in place. Example: ("db", X, 3) then
            // ("db", X, 2) leaves the stored Count at 5.
            if (tags.ContainsKey(droplet))
            {
                tags[droplet].Count += droplet.Count;
            }
            else
            {
                tags[droplet] = droplet;
            }
            return this;
        }
    }
}
