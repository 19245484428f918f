using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// 条件初期化データ（ConditionInitializeData.xml）のうち、条件クラス一つ分の設定
    /// </summary>
    public class ConditionXmlData
    {
        /// <summary>条件クラス名</summary>
        public string ClassName { get; internal set; }

        /// <summary>使用できる比較演算子</summary>
        public List<ConditionFormulaType> Formulas { get; internal set; }

        /// <summary>条件を使用できるビュー</summary>
        public ConditionUtility.TargetView Views { get; internal set; }

        /// <summary>ビット比較する項目か</summary>
        public bool BitComparison { get; internal set; }

        /// <summary>比較値の下限（なければnull）</summary>
        public double? Lower { get; internal set; }

        /// <summary>比較値の上限（なければnull）</summary>
        public double? Upper { get; internal set; }

        /// <summary>文字列の比較値の最大長（なければnull）</summary>
        public int? MaxLength { get; internal set; }
    }
}
