using System;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// 操作クラスに付ける SSC 特徴量 Attribute です。OperationFactory は操作を返す前に、
    /// この Attribute の値が未サポート機能に当たらないかを確かめます。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class ClassFeatureQualifierAttribute : FeatureQualifierAttribute
    {
        /// <summary>
        /// SSC 特徴量だけを指定します。操作クラスのすべての操作インターフェースに当てはまります。
        /// </summary>
        public ClassFeatureQualifierAttribute(TALTANORSupportFeatures val)
            : base(val, true)
        {
        }

        /// <summary>
        /// SSC コンポーネントと、それが当てはまる操作インターフェースを指定します。
        /// </summary>
        public ClassFeatureQualifierAttribute(TALTANORSupportFeatures val, Type op)
            : base(val, op)
        {
        }
    }
}
