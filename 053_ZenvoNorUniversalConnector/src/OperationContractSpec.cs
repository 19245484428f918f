/*
 * Declares the data contracts that carry operation input and output across the service boundary.
 * They cover updating and deleting machine accounts, exporting and importing templates, and
 * creating, deleting, fetching and XML-updating configuration objects, plus the tree returned when
 * a configuration object is fetched. Every class derives from OperationContractSpec and marks its
 * exchanged properties with DataMember, so only those properties travel. The fetch result is
 * recursive: CustomObjectDetail holds top-level CustomObjectNodeDetail entries, each node holds
 * its own children, and both levels carry RelationSetting entries linking them to related
 * resources.
 */
using System;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// サーバアカウント詳細検査／操作の基底情報
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public abstract class OperationContractSpec
    {
        /// <summary>
        /// Protected and empty, so the base can only be created through a derived class; it adds no
        /// members and serves in this code only as the shared base type of every spec.
        /// </summary>
        protected OperationContractSpec()
        {
        }

    }

    #region MachineAccount

    /// <summary>
    /// 機器アカウント詳細検査／操作情報(機器Id)
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public abstract class MachineAccountSpec : OperationContractSpec
    {
        /// <summary>
        /// 機器Identifer
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid MachineId { get; set; }
    }

    /// <summary>
    /// サーバ情報設定の仕様情報
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class UpdateMachineAccountSpec : MachineAccountSpec
    {
        /// <summary>
        /// 機器アカウントIdentifer
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid MachineAccountId { get; set; }

        /// <summary>
        /// サーバアカウントの情報
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Model.MachineAccount Account { get; set; }

        /// <summary>
        /// 条件設定の結果情報
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public TargetRange TargetRange { get; set; }

        /// <summary>
        /// アカウント情報への、Protocolデータリスト。KeyValueのkey=Protocolタイプ、Value= 有効値フラグ
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.KeyValuePair<Model.Protocol, bool>[] ProtocolList { get; set; }

        /// <summary>
        /// 強制情報設定フラグ
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IsForce { get; set; }
    }

    /// <summary>
    /// サーバアカウント削除の仕様情報
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class DeleteMachineAccountSpec : MachineAccountSpec
    {
        /// <summary>
        /// 機器アカウントIdentiferリスト
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid[] MachineAccountIds { get; set; }
    }

    #endregion

    #region テンプレート

    /// <summary>
    /// テンプレートのエクスポート仕様情報
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ExportTemplateSpec : OperationContractSpec
    {
        /// <summary>
        /// エクスポートテンプレートファイルのID
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid TemplateId { get; set; }

        /// <summary>
        /// エクスポートテンプレートの親イメージファイルのId
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid ImageId { get; set; }

        /// <summary>
        /// エクスポート先の場所
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string FolderFullPath { get; set; }
    }

    /// <summary>
    /// テンプレートのインポート仕様情報
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ImportTemplateSpec : OperationContractSpec
    {
        /// <summary>
        /// テンプレートファイル情報
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Model.DirectoryContents Contents { get; set; }

        /// <summary>
        /// テンプレートの実行環境情報
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Model.Scenario Scenario { get; set; }

        /// <summary>
        /// テンプレートのシナリオイメージ情報
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Model.ScenarioImage ScenarioImage { get; set; }

        /// <summary>
        /// テンプレートのおおもとイメージファイルの仮想サーバマネージャID
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid VmServerManagerId { get; set; }

        /// <summary>
        /// テンプレートのイメージファイル適応環境ディスクの、DiskPartitionId
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid DiskPartitionId { get; set; }

        /// <summary>
        /// インポートテンプレートの基づくマシンプロファイル。NULL可能
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Model.MachineProfile MachineProfile { get; set; }

        /// <summary>
        /// デフォルトイメージフラグ
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IsUseDefaultImage { get; set; }

        /// <summary>
        /// 強制登録フラグ
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool Force { get; set; }
    }
    #endregion

    #region CustomObject

    /// <summary>
    /// コンフィギュレーションファイルを登録
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CreateCustomObjectSpec : OperationContractSpec
    {
        /// <summary>
        /// コンフィギュレーション一括登録情報ファイル（フルパス）
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string FilePath {get;set;}

        /// <summary>
        /// コンフィギュレーション名
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Name {get;set;}

        /// <summary>
        /// コンフィギュレーションの一意ID
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string UniqueId { get; set; }
    }

    /// <summary>
    /// コンフィギュレーションファイルを削除
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class DeleteCustomObjectSpec : OperationContractSpec
    {
        /// <summary>
        /// コンフィギュレーション名
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }
    }

    /// <summary>
    /// コンフィギュレーションファイルを取得
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class FetchCustomObjectSpec : OperationContractSpec
    {
        /// <summary>
        /// コンフィギュレーション名
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string[] Names { get; set; }
    }

    /// <summary>
    /// コンフィギュレーションファイル取得結果
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CustomObjectDetail : OperationContractSpec
    {
        /// <summary>
        /// Takes the model object as given and starts both lists empty, so code building the tree
        /// can call Add without null checks. DataContractSerializer does not run constructors when
        /// it deserializes, so on the receiving side the lists hold only what the message carried.
        /// </summary>
        public CustomObjectDetail(ZenvoNor.Model.CustomObject cutomObject)
        {
            // Stored without a null check; a null argument gives a detail whose CustomObject is
            // null.
            CustomObject = cutomObject;
            // Top-level nodes of the object; each entry carries its own ChildNodeList, so the
            // whole subtree hangs from this one list.
            NodeDetailList = new System.Collections.Generic.List<CustomObjectNodeDetail>();
            // Relations of the object itself, kept apart from the relations held by each node.
            RelationSetting = new System.Collections.Generic.List<RelationSetting>();
        }

        /// <summary>
        /// カスタムノードサブツリー取得情報
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ZenvoNor.Model.CustomObject CustomObject { get; set; }

        /// <summary>
        /// カスタムノードサブツリー取得情報の下位階層のカスタムノードサブツリーノード取得情報リスト
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<CustomObjectNodeDetail> NodeDetailList { get; set; }
        
        /// <summary>
        /// カスタムノードサブツリー取得情報とコンフィギュレーションファイルの関連情報。
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<RelationSetting> RelationSetting { get; set; }
    }

    /// <summary>
    /// コンフィギュレーションファイルノード詳細取得情報
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CustomObjectNodeDetail : OperationContractSpec
    {
        /// <summary>
        /// Same pattern as CustomObjectDetail one level down: the node model is kept as given and
        /// both lists start empty.
        /// </summary>
        public CustomObjectNodeDetail(ZenvoNor.Model.CustomObjectNode node)
        {
            CustomObjectNode = node;
            // Children are CustomObjectNodeDetail instances as well, so a tree of any depth is
            // built by adding nodes to a parent's ChildNodeList.
            ChildNodeList = new System.Collections.Generic.List<CustomObjectNodeDetail>();
            // Relations for this node alone; each RelationSetting names the related resource by
            // Identifier and ParentId, with Bound giving the direction and RelationType the kind
            // of link.
            RelationSetting = new System.Collections.Generic.List<RelationSetting>();
        }

        /// <summary>
        /// コンフィギュレーションファイルノード取得情報
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ZenvoNor.Model.CustomObjectNode CustomObjectNode { get; set; }

        /// <summary>
        /// コンフィギュレーションファイルノード取得情報の下位階層のカスタムノードサブツリーノード取得情報リスト
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<CustomObjectNodeDetail> ChildNodeList { get; set; }

        /// <summary>
        /// コンフィギュレーションファイルノード取得情報とコンフィギュレーションファイルの関連情報。
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<RelationSetting> RelationSetting { get; set; }
    }

    /// <summary>
    /// リレーション設定情報
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class RelationSetting : OperationContractSpec
    {
        /// <summary>
        /// 関連を付けたリソースのID
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid Identifier { get; set; }

        /// <summary>
        /// 関連を付けたリソースの親リソースのID
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid ParentId { get; set; }

        /// <summary>
        /// オブジェクト間の方向
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ObjectDirection Bound { get; set; }

        /// <summary>
        /// 関連の名前
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string RelationName { get; set; }

        /// <summary>
        /// 関連の種類
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public IntegratedTopologyNodeType RelationType { get; set; }
    }

    /// <summary>
    /// コンフィギュレーションを任意の値に指定した状態へ更新
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class UpdateObjectByXmlSpec : OperationContractSpec
    {
        /// <summary>
        /// コンフィギュレーション一括登録情報ファイル（フルパス）
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string FilePath { get; set; }

        /// <summary>
        /// コンフィギュレーション名
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 強制実行フラグ
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool Force { get; set; }
    }

    #endregion
}
