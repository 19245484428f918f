/*
 * Describes one column that a condition compares against: the SQL text naming it, its .NET type,
 * whether bit comparison applies, and an initial value. Assigning Type always resets InitialValue
 * to a default looked up in one static table, so an explicit initial value has to be set after
 * Type or it is lost. The constructors follow that order.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// 比較の対象項目情報保持クラス
    /// </summary>
    public class TargetColumn
    {
        /// <summary>
        /// 型に対する初期値の設定リスト
        /// </summary>
        private static readonly Dictionary<Type, object> _initialValueOfTypeList = new Dictionary<Type, object>()
        {
            { typeof(bool), false},
            { typeof(int), 0 },
            { typeof(Enum), 0 },
            { typeof(string), string.Empty },
            { typeof(Guid), Guid.Empty },
            { typeof(DateTime), DateTime.MinValue },
            { typeof(double), 0D }
        };

        /// <summary>
        /// 対象の型に応じて初期値を取得する
        /// </summary>
        public Dictionary<Type, object> InitialValueOfTypeList
        {
            // Every instance returns the same static dictionary, so a change made through it
            // affects all columns.
            get { return _initialValueOfTypeList; }
        }

        /// <summary>
        /// 比較対象項目の名称(テーブルの物理名.フィールドの物理名)を保持
        /// </summary>
        private string _name;

        /// <summary>
        /// 比較対象項目の名称(テーブルの物理名.フィールドの物理名)を取得または設定する
        /// </summary>
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// 比較対象項目の型情報を保持
        /// </summary>
        private Type _type;

        /// <summary>
        /// 比較対象項目の型情報を取得または設定する
        /// </summary>
        public Type Type
        {
            get { return this._type; }
            set
            {
                this._type = value;
                // Each assignment, including the one in every constructor, overwrites InitialValue
                // with the default for the new type.
                this.setInitialValueOfType();
            }
        }

        /// <summary>
        /// ビット比較の可否を保持
        /// </summary>
        private bool _isBitComparison;

        /// <summary>
        /// ビット比較の可否を取得または設定する
        /// </summary>
        public bool IsBitComparison
        {
            get { return this._isBitComparison; }
            set { this._isBitComparison = value; }
        }

        /// <summary>
        /// 対象項目の初期値を保持
        /// </summary>
        private object _initialValue;

        /// <summary>
        /// 対象項目の初期値を取得または設定する
        /// </summary>
        public object InitialValue
        {
            get { return this._initialValue; }
            set { this._initialValue = value; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="name">対象項目の物理名</param>
        /// <param name="type">対象項目の型</param>
        /// <param name="isBitComparison">ビット比較の利用可否</param>
        /// <param name="initialValue">対象項目の初期値</param>
        public TargetColumn(string name, Type type, bool isBitComparison, object initialValue)
        {
            this.Name = name;
            this.Type = type;
            this.IsBitComparison = isBitComparison;
            // Runs after Type was set, so a non-null argument replaces the type default; a null
            // argument keeps that default.
            if(initialValue != null)
            {
                this.InitialValue = initialValue;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="name">対象項目の物理名</param>
        /// <param name="type">対象項目の型</param>
        /// <param name="isBitComparison">ビット比較の利用可否</param>
        public TargetColumn(string name, Type type, bool isBitComparison)
        {
            this.Name = name;
            this.Type = type;
            this.IsBitComparison = isBitComparison;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="name">対象項目の物理名</param>
        /// <param name="type">対象項目の型</param>
        public TargetColumn(string name, Type type)
        {
            this.Name = name;
            this.Type = type;
            this.IsBitComparison = false;
        }
        
        /// <summary>
        /// 各比較項目の型情報から初期値を設定する
        /// </summary>
        private void setInitialValueOfType()
        {
            // Cleared first, so a null type or a type with no table entry leaves InitialValue
            // null.
            this._initialValue = null;
            if(this._type == null)
            {
                return;
            }
            // All enum types share the typeof(Enum) key. For example, an enum column gets the
            // boxed int 0, a DateTime column gets DateTime.MinValue, and a long column, which has
            // no entry, keeps null.
            Type convertType = (!this.Type.IsEnum) ? this.Type : typeof(Enum);
            if(!this.InitialValueOfTypeList.ContainsKey(convertType))
            {
                return;
            }
            this.InitialValue = this.InitialValueOfTypeList[convertType];
        }
    }
}
