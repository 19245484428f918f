/*
 * Represents one node in a custom object's tree: its ids, name, path, hardware status, child
 * nodes, parameters, and optional device-port and disk-volume source objects. Nodes nest through
 * Nodes, and Copy and SumChildSummary both recurse down that list, so a node's copy or rating
 * covers its whole subtree. The two search helpers look only at direct children and at this node's
 * own parameters. Setters of ParentId, Name, path and HardwareStatus record a diff through AddDiff
 * unless IgnoreDiffFlag is set; the other properties only write their fields.
 */
using ZenvoNor;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// カスタムオブジェクト情報クラスノードです
    /// </summary>
    [DataContract]
    public class CustomObjectNode : ModelBase
    {
        #region フィールド

        /// <summary>デバイスID</summary>
        private Guid m_DeviceId;

        /// <summary>MepNode</summary>
        private IList<CustomObjectNode> m_Nodes;

        /// <summary>CustomObjectParam</summary>
        private IList<CustomObjectParam> m_Params;

        /// <summary>DevicePort</summary>
        private DevicePort m_SrcDevicePort;

        /// <summary>DiskVolume</summary>
        private DiskVolume m_SrcDiskVolume;

        /// <summary>カスタムオブジェクトノードID</summary>
        private Guid m_Identifier;

        /// <summary>親カスタムオブジェクトノードID</summary>
        private Guid m_ParentId;

        /// <summary>カスタムオブジェクトノード名(物理部品名)</summary>
        private String m_Name;

        /// <summary>カスタムオブジェクトノードパス</summary>
        private String m_path;

        /// <summary>ハードウェア状態</summary>
        private HardwareStatus m_HardwareStatus;
        #endregion

        #region　プロパティ

        /// <summary>
        /// DeviceIdを取得または設定します。
        /// </summary>
        /// <value>
        /// DeviceIdを取得または設定します。
        /// </value>
        [DataMember()]
        public Guid DeviceId
        {
            // Stored without a diff record; an empty id is one of the two conditions for
            // IsXMLCreate.
            get { return this.m_DeviceId; }
            set { this.m_DeviceId = value; }
        }

        /// <summary>
        /// MepNodeを取得または設定します。
        /// </summary>
        /// <value>
        /// MepNodeを取得または設定します。
        /// </value>
        [DataMember()]
        public IList<CustomObjectNode> Nodes
        {
            get
            {
                // Never returns null: a missing list is replaced by an empty one on read, so the
                // recursion in Copy and SumChildSummary can iterate it directly.
                if (m_Nodes == null)
                {
                    m_Nodes = new List<CustomObjectNode>();
                }
                return m_Nodes;
            }
            set
            {
                m_Nodes = value;
            }
        }

        /// <summary>
        /// CustomObjectParamを取得または設定します。
        /// </summary>
        /// <value>
        /// CustomObjectParamを取得または設定します。
        /// </value>
        [DataMember()]
        public IList<CustomObjectParam> Params
        {
            get
            {
                // Same lazy creation as Nodes, so SearchParamName and Copy always get a list.
                if (m_Params == null)
                {
                    m_Params = new List<CustomObjectParam>();
                }
                return m_Params;
            }
            set
            {
                m_Params = value;
            }
        }

        /// <summary>
        /// DevicePortを取得または設定します。
        /// </summary>
        /// <value>
        /// DevicePortを取得または設定します。
        /// </value>
        [DataMember()]
        public DevicePort SrcDevicePort
        {
            get { return this.m_SrcDevicePort; }
            set { this.m_SrcDevicePort = value; }
        }

        /// <summary>
        /// DiskVolumeを取得または設定します。
        /// </summary>
        /// <value>
        /// DiskVolumeを取得または設定します。
        /// </value>
        [DataMember()]
        public DiskVolume SrcDiskVolume
        {
            get { return this.m_SrcDiskVolume; }
            set { this.m_SrcDiskVolume = value; }
        }

        /// <summary>
        /// 作成の判断をします。
        /// </summary>
        /// <value>
        /// true :作成 
        /// false:更新  
        /// </value>
        public bool IsXMLCreate
        {
            get
            {
                // 親IDが空以外、かつ、デバイスIDが空の場合登録を行う。
                if (this.ParentId != Guid.Empty && this.DeviceId == Guid.Empty)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        ///子ノードリストから指定した「名前」のノードのリストを取得します。
        /// </summary>
        /// <param name="nodename">名前</param>
        /// <returns>configのListオブジェクトデータ</returns>
        public IEnumerable<CustomObjectNode> SearchNodeName(string nodename)
        {
            // Only direct children are compared, not deeper levels, and the comparison is exact
            // and case-sensitive; with no match an empty list is returned, not null, unlike
            // SearchParamName.
            List<CustomObjectNode> node = new List<CustomObjectNode>();
            //ConfigurationパラメータName確認
            foreach (var nodes in this.Nodes)
            {
                // String equality here also treats null as a value, so a null nodename matches
                // children whose Name is null.
                if (nodes.Name == nodename)
                {
                    node.Add(nodes);
                }
            }
            return node;
        }

        /// <summary>
        /// パラメータリストから指定した「パラメータ名」のパラメータのリストを取得します。該当がない場合はnullを返します。
        /// </summary>
        /// <param name="paramkey">パラメータ名</param>
        /// <returns>CustomObjectParamのListオブジェクトデータ</returns>
        public IEnumerable<CustomObjectParam> SearchParamName(string paramkey)
        {
            // Matches are collected in list order, and every parameter with the key is returned,
            // not just the first.
            List<CustomObjectParam> param = new List<CustomObjectParam>();
            //ConfigurationParamCSVのキー確認
            foreach (var Params in this.Params)
            {
                if (Params.ParameterKey == paramkey)
                {
                    param.Add(Params);
                }
            }
            if (param.Count == 0)
            {
                // An empty result becomes null, so callers must check for null before enumerating.
                return null;
            }
            return param;
        }

        #endregion

        /// <summary>
        /// 自身を他テーブル情報を含め、コピーします。
        /// </summary>
        /// <param name="source">オブジェクト</param>
        public void Copy(CustomObjectNode source)
        {
            // Scalars are copied through the fields rather than the properties, so no AddDiff call
            // is made for them.
            this.m_DeviceId = source.m_DeviceId;
            this.m_Identifier = source.m_Identifier;
            this.m_ParentId = source.m_ParentId;
            this.m_Name = source.m_Name;
            this.m_path = source.m_path;
            this.m_HardwareStatus = source.m_HardwareStatus;
            {
                CustomObjectNode mem;

                if (source.Nodes.Count > 0)
                {
                    foreach (var elem in source.Nodes)
                    {
                        mem = new CustomObjectNode();
                        // Each child is rebuilt by a recursive Copy, giving new instances for the
                        // whole subtree; they are appended after any children this node already
                        // holds.
                        mem.Copy(elem);
                        this.Nodes.Add(mem);
                    }
                }
            }
            {
                CustomObjectParam mem;

                if (source.Params.Count > 0)
                {
                    foreach (var elem in source.Params)
                    {
                        mem = new CustomObjectParam();
                        // Parameters get new instances filled by CustomObjectParam.Copy rather
                        // than sharing the source's objects.
                        mem.Copy(elem);
                        this.Params.Add(mem);
                    }
                }
            }
            // Source objects are replaced only when the source has one; a null in the source
            // leaves this node's own value in place.
            if (source.SrcDevicePort != null)
            {
                this.m_SrcDevicePort = new DevicePort();
                this.m_SrcDevicePort.Copy(source.SrcDevicePort);
            }
            if (source.SrcDiskVolume != null)
            {
                this.m_SrcDiskVolume = new DiskVolume();
                this.m_SrcDiskVolume.Copy(source.SrcDiskVolume);
            }

        }
        /// <summary>
        /// カスタムオブジェクトのサマリ状態
        /// </summary>
        /// <returns>カスタムオブジェクトのサマリ状態</returns>
        internal SummaryStatus GetSummaryStatus()
        {
            // A node can only rate Error, Warning or Normal: Faulted maps to Error, Degraded to
            // Warning, and every other hardware status, including Ready, to Normal. There is no
            // Discovered, Maintenance or Pool case as in CustomObject.
            if (this.HardwareStatus == HardwareStatus.Faulted)
            {
                return SummaryStatus.Error;
            }
            if (this.HardwareStatus == HardwareStatus.Degraded)
            {
                return SummaryStatus.Warning;
            }
            return SummaryStatus.Normal;
        }

        /// <summary>
        /// 総合サマリー状態通知メソッド
        /// </summary>
        /// <returns>
        ///  ノードが持つ総合サマリー状態
        /// </returns>
        public SummaryStatus SumChildSummary()
        {
            // The own rating is Error, Warning or Normal, and children return the same three, so
            // the combined result is always one of these.
            SummaryStatus returnValue = this.GetSummaryStatus();
            SummaryStatus rec = SummaryStatus.None;

            //エラー検知時
            if (returnValue == SummaryStatus.Error)
            {
                // An own Error ends the method without visiting the children.
                return SummaryStatus.Error;
            }

            //子カスタムオブジェクトの状態を親のサマリ状態に反映
            foreach (var samobj in this.Nodes)
            {
                // Recursion goes as deep as the tree; each call returns the combined rating of
                // that child's subtree.
                rec = samobj.SumChildSummary();

                if (rec == SummaryStatus.Error)
                {
                    // The first Error anywhere below is returned at once, skipping later siblings.
                    // Example: node Normal, child A Degraded, child B with a Faulted grandchild
                    // gives Error; without that grandchild it gives Warning.
                    return SummaryStatus.Error;
                }
                else
                {
                    //答えが警告の場合
                    if (rec == SummaryStatus.Warning || returnValue == SummaryStatus.Warning)
                    {
                        returnValue = SummaryStatus.Warning;
                    }
                }
            }


            //カスタムオブジェクトのサマリ状態
            return returnValue;
        }


        #region プロパティ(ハードウェア情報)

        /// <summary>
        ///       ElementIdを取得または設定します。 {@link #getIdentifier()}と等しい値（代理キー）
        /// </summary>
        /// <value>
        ///       ElementIdを取得または設定します。 {@link #getIdentifier()}と等しい値（代理キー）
        /// </value>
        [DataMember()]
        public override Guid ElementId
        {
            get
            {
                // Mirrors Identifier, so both serialized members carry the same Guid and neither
                // records a diff.
                return Identifier;
            }
            set
            {
                Identifier = value;
            }
        }

        /// <summary>
        ///       Identifierを取得または設定します。
        /// </summary>
        /// <value>
        ///       Identifierを取得または設定します。
        /// </value>
        [DataMember()]
        public Guid Identifier
        {
            get
            {
                return this.m_Identifier;
            }
            set
            {
                this.m_Identifier = value;
            }
        }

        /// <summary>
        ///       ParentIdを取得または設定します。
        /// </summary>
        /// <value>
        ///       ParentIdを取得または設定します。
        /// </value>
        [DataMember()]
        public Guid ParentId
        {
            get
            {
                return this.m_ParentId;
            }
            set
            {
                this.m_ParentId = value;
                if (this.IgnoreDiffFlag == false)
                {
                    // Changing ParentId also changes IsXMLCreate; an empty Guid here makes it
                    // false.
                    this.AddDiff("ParentId", typeof(System.Guid).FullName, this.m_ParentId);
                }
            }
        }

        /// <summary>
        ///       Nameを取得または設定します。
        /// </summary>
        /// <value>
        ///       Nameを取得または設定します。
        /// </value>
        [DataMember()]
        public String Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                this.m_Name = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("Name", typeof(System.String).FullName, this.m_Name);
                }
            }
        }

        /// <summary>
        ///       pathを取得または設定します。
        /// </summary>
        /// <value>
        ///       pathを取得または設定します。
        /// </value>
        [DataMember()]
        public String path
        {
            get
            {
                return this.m_path;
            }
            set
            {
                this.m_path = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("path", typeof(System.String).FullName, this.m_path);
                }
            }
        }

        /// <summary>
        ///       HardwareStatusを取得または設定します。
        /// </summary>
        /// <value>
        ///       HardwareStatusを取得または設定します。
        /// </value>
        [DataMember()]
        public HardwareStatus HardwareStatus
        {
            get
            {
                return this.m_HardwareStatus;
            }
            set
            {
                // This is the only input to GetSummaryStatus for a node.
                this.m_HardwareStatus = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("HardwareStatus", "HardwareStatus", this.m_HardwareStatus);
                }
            }
        }

        #endregion

    }
}
