/*
 * Declares the data-contract model types for custom objects: collection classes, a parameter entry
 * and a relation entry. CustomObjectParam keeps its values in private fields, and most of its
 * setters also pass the property name, the property's type name and the new value to AddDiff,
 * unless IgnoreDiffFlag is set. CustomObjectRelation links an object ID to a target ID, target
 * element type and direction, and its setters only store values.
 */
namespace ZenvoNor.Model {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// カスタムオブジェクトのコレクション クラスです。
    /// </summary>
    [CollectionDataContract]
    public class CustomObjectCollection : ModelCollection<CustomObject> {
    }

    /// <summary>
    /// カスタムオブジェクトノードのコレクション クラスです。
    /// </summary>
    [CollectionDataContract]
    public class CustomObjectNodeCollection : ModelCollection<CustomObjectNode> {
    }

    /// <summary>
    /// カスタムオブジェクトパラメータクラスです。
    /// </summary>
    [DataContract]
    public class CustomObjectParam : ModelBase {

        #region クラスメンバ

        /// <summary>
        /// Backing fields. Only ParentId, ParameterKey, ParameterValue, ParameterStruct and path
        /// report changes through AddDiff; the identifier does not.
        /// </summary>
        private Guid m_Identifier;
        private Guid m_ParentId;
        private String m_ParameterKey;
        private String m_ParameterValue;
        private String m_ParameterStruct;
        private String m_path;

        #endregion

        #region プロパティ

        /// <summary>
        /// インスタンスIDを取得または設定します。
        /// </summary>
        [DataMember]
        public override Guid ElementId {
            // ElementId forwards to Identifier, so both names read and write m_Identifier, and
            // neither records a diff.
            get { return Identifier; }
            set { Identifier = value; }
        }

        /// <summary>
        /// インスタンスIDを取得または設定します。
        /// </summary>
        [DataMember]
        public Guid Identifier {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// 親のインスタンスIDを取得または設定します。
        /// </summary>
        [DataMember]
        public Guid ParentId {
            get { return m_ParentId; }
            set {
                // The field is assigned before AddDiff runs, so the diff always carries the new
                // value rather than the previous one.
                m_ParentId = value;
                // When IgnoreDiffFlag is true the value is still stored, but no diff entry is
                // added for this assignment.
                if (!IgnoreDiffFlag) {
                    // typeof(Guid).ToString() yields "System.Guid", which is passed as the type
                    // name together with the key "ParentId".
                    AddDiff("ParentId", typeof(Guid).ToString(), this.m_ParentId);
                }
            }
        }

        /// <summary>
        /// パラメータキーを取得または設定します。
        /// </summary>
        [DataMember]
        public String ParameterKey {
            get { return m_ParameterKey; }
            set {
                m_ParameterKey = value;
                if (!IgnoreDiffFlag) {
                    // The string properties pass "System.String" as the type name, and a null
                    // value is passed through to AddDiff as is.
                    AddDiff("ParameterKey", typeof(String).ToString(), this.m_ParameterKey);
                }
            }
        }

        /// <summary>
        /// パラメータ値を取得または設定します。
        /// </summary>
        [DataMember]
        public String ParameterValue {
            get { return m_ParameterValue; }
            set {
                m_ParameterValue = value;
                if (!IgnoreDiffFlag) {
                    AddDiff("ParameterValue", typeof(String).ToString(), this.m_ParameterValue);
                }
            }
        }

        /// <summary>
        /// 構造体パラメータを取得または設定します。
        /// </summary>
        [DataMember]
        public String ParameterStruct {
            get { return m_ParameterStruct; }
            set {
                m_ParameterStruct = value;
                if (!IgnoreDiffFlag) {
                    AddDiff("ParameterStruct", typeof(String).ToString(), this.m_ParameterStruct);
                }
            }
        }

        /// <summary>
        /// ディレクトリパスを取得または設定します。
        /// </summary>
        [DataMember]
        public String path {
            get { return m_path; }
            set {
                // The lower-case member name is also the diff key "path", so renaming the property
                // means changing this string too.
                m_path = value;
                if (!IgnoreDiffFlag) {
                    AddDiff("path", typeof(String).ToString(), this.m_path);
                }
            }
        }


        #endregion

    }

    /// <summary>
    /// カスタムオブジェクトパラメータのコレクション クラスです。
    /// </summary>
    [CollectionDataContract]
    public class CustomObjectParamCollection : ModelCollection<CustomObjectParam> {
    }

    /// <summary>
    /// カスタムオブジェクト関係クラスです。
    /// </summary>
    [DataContract]
    public class CustomObjectRelation : ModelBase {
        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public CustomObjectRelation() { }

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public CustomObjectRelation(
            Guid elementId,
            Guid targetId) {
            // ElementId's setter writes ObjectId, so this constructor fills m_ObjectId; TargetType
            // and Bound keep their default enum values until set separately.
            this.ElementId = elementId;
            this.TargetId = targetId;
        }

        #region クラスメンバ

        /// <summary>
        /// Unlike CustomObjectParam, this class records no diffs, so changes to these fields are
        /// not reported to AddDiff.
        /// </summary>
        private Guid m_ObjectId;
        private Guid m_TargetId;
        private ElementType m_TargetType;
        private ObjectDirection m_Bound;

        #endregion

        #region プロパティ

        /// <summary>
        /// インスタンスIDを取得または設定します。
        /// </summary>
        [DataMember]
        public override Guid ElementId {
            // ElementId is an alias for ObjectId, so both serialized members carry the same GUID.
            get { return ObjectId; }
            set { ObjectId = value; }
        }

        /// <summary>
        /// 要素IDを取得または設定します。
        /// </summary>
        [DataMember]
        public Guid ObjectId {
            get { return m_ObjectId; }
            set { m_ObjectId = value; }
        }

        /// <summary>
        /// 関連先のインスタンスID
        /// </summary>
        [DataMember]
        public Guid TargetId {
            get { return m_TargetId; }
            set { m_TargetId = value; }
        }

        /// <summary>
        /// 関連先の要素タイプ
        /// </summary>
        [DataMember]
        public ElementType TargetType {
            // Holds the element type of the target named by TargetId; it is assigned separately
            // from TargetId and nothing here checks that the two agree.
            get { return m_TargetType; }
            set { m_TargetType = value; }
        }

        /// <summary>
        /// カスタムオブジェクトとの方向
        /// </summary>
        [DataMember]
        public ObjectDirection Bound {
            get { return m_Bound; }
            set { m_Bound = value; }
        }

        #endregion
    }

    /// <summary>
    /// カスタムオブジェクト関係のコレクション クラスです。
    /// </summary>
    [CollectionDataContract]
    public class CustomObjectRelationCollection : ModelCollection<CustomObjectRelation> {
    }
}
