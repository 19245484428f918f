/*
 * Captures a type's identity and ancestry for interceptors. The constructor copies the type, its
 * namespace, simple name and full name, and walks BaseType to record each ancestor. The values are
 * fixed at construction, and the properties only read them back.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition.Aspect
{
    /// <summary>
    /// クラスメソッド呼び出し前後処理を追加する対象を指定する
    /// </summary>
    /// <remarks>
    /// なぜあえてOOFによって実装していない処理の挿入ポイントの選定を行うのかを解説する
    /// ・保守性
    ///  大量の条件クラスの取得メソッドすべてに挿入するのは不経済である
    /// ・見通し・管理性
    ///  ある挿入処理のために万単位のクラスメソッドを修正するのは困難かつ現実的ではない。
    /// また、同じメソッドに当然のうように修正を諦めると重複が増える
    /// 今回の条件クラスの場合、取得メソッドだけで見るとかなりの割合で重複ソースに見える案件がある
    /// </remarks>
    public class TargetClassTypeInfo
    {
        private Type _classType;
        private string _namespace;
        private string _name;
        private string _fullName;
        /// <summary>
        /// Ancestors ordered from the nearest base outward, without the type itself.
        /// </summary>
        private List<Type> _reverseInheritClassTypeList;

        /// <summary>
        /// 型情報
        /// </summary>
        public Type ClassType
        {
            get { return _classType; }
        }
        /// <summary>
        /// 名前空間名
        /// </summary>
        public string Namespace
        {
            get { return _namespace; }
        }
        /// <summary>
        /// クラス名
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
        /// <summary>
        /// 名前空間と合せたクラス名
        /// </summary>
        public string FullName
        {
            get { return _fullName; }
        }
        /// <summary>
        /// 継承したクラスの情報
        /// </summary>
        public List<Type> ReverseInheritClassTypeList
        {
            get { return _reverseInheritClassTypeList; }
        }

        /// <summary>
        /// クラスメソッド呼び出し前後処理を追加する対象を指定するクラス型情報からクラス情報を生成する
        /// </summary>
        /// <param name="target">対象となる型情報</param>
        public TargetClassTypeInfo(Type target)
        {
            _classType = target;
            _namespace = target.Namespace;
            _name = target.Name;
            _fullName = target.FullName;
            _reverseInheritClassTypeList = new List<Type>();
            // For AcceptDate this gives EventHistory, ParamCondition, BaseCondition, then
            // BaseCondition's own bases. It ends with System.Object, whose null BaseType stops the
            // loop.
            for (Type baseType = target.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                _reverseInheritClassTypeList.Add(baseType);
            }
        }

    }
}
