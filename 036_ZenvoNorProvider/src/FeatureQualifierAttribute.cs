/*
 * Marks a class with one or more support feature values. The attribute can be repeated on the same
 * class and is inherited by subclasses. A single TALTANORSupportFeatures value holds both parts,
 * and FeatureValue and ComponentValue split it by masking with FunctionMask and ComponentMask. The
 * constructor that takes an operation interface type also marks the attribute as targeting a
 * class.
 */
using System;

namespace ZenvoNor.Provider
{
    /* SSC特徴量Attribute
    * 
    * Support情報を保持している特徴量、コンポーネントを定義
    */
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true, Inherited=true)]
    public class FeatureQualifierAttribute : Attribute
    {
        // コンストラクタ：SSC特徴量
        public FeatureQualifierAttribute(TALTANORSupportFeatures val)
        {
            // SSC特徴量の値
            this.Value = val;

            // 未使用につきnull
            this.OperationInterface = null;

            // Class
            this.IsTargetClass = false;
        }

        // コンストラクタ：SSC特徴量、Class
        public FeatureQualifierAttribute(TALTANORSupportFeatures val, bool targetClass)
        {
            // SSC特徴量の値
            this.Value = val;

            // 未使用につきnull
            this.OperationInterface = null;

            // Class
            this.IsTargetClass = targetClass;
        }

        // コンストラクタ：SSCコンポーネント＋OperationInterface
        public FeatureQualifierAttribute(TALTANORSupportFeatures val, Type op)
        {
            // SSCコンポーネントの値
            this.Value = val;

            // 基本Operation
            this.OperationInterface = op;

            // Class
            this.IsTargetClass = true;
        }

        // SSC特徴量
        public TALTANORSupportFeatures FeatureValue
        {
            // SSC特徴量(001FFFFFhまで)の値を返す
            get { return this.Value & TALTANORSupportFeatures.FunctionMask; }
        }

        // SSCコンポーネント
        public TALTANORSupportFeatures ComponentValue
        {
            // SSCコンポーネント(0FE00000h)の値を返す
            get { return this.Value & TALTANORSupportFeatures.ComponentMask; }
        }

        // 値
        public TALTANORSupportFeatures Value
        {
            // 読込可能
            get;
            // 書込可能
            set;
        }

        // 基本Operation
        public Type OperationInterface
        {
            // 読込可能
            get;
            // 書込可能
            set;
        }

        // to be Class
        public bool IsTargetClass
        {
            // The one-argument constructor sets this to false, the bool overload takes the
            // caller's choice, and the Type overload sets it to true. Because the setter is
            // public, it can also be set as a named argument where the attribute is applied.
            get;
            set;
        }
    }
}
