/*
 * Holds the scheduling data for one virtual machine service operation as a serializable data
 * contract: its identifier, the parent machine's ID, start and end times, owner, actor, requesting
 * user and request time. Every setter except those for Identifier and ElementId first stores the
 * value in its backing field. Then, unless the inherited IgnoreDiffFlag is set, it passes the
 * property name, a type-name string and the stored value to the inherited AddDiff. The same file
 * also declares collection contracts for these profiles and for MachineAccessHistory items.
 */
using System;
using System.Numerics;
using System.Xml.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// 仮想マシンサービスオペレーションのスケジューリング情報を表すクラス
    /// このクラスはサービスオペレーションのスケジューリング機能を実現するために使用するが
    /// 認可、同一性排他処理の対象としては扱わない
    /// 排他処理が必要な場合は親要素となる仮想マシンに対して行う
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ServiceProfile : ModelBase
    {
        #region private members
        /// <summary>
        /// サービスオペレーション識別子
        /// </summary>
        private Guid m_Identifier;

        /// <summary>
        /// 親要素仮想マシンID
        /// </summary>
        private Guid m_ParentId;

        /// <summary>
        /// サービス開始日時
        /// </summary>
        private DateTime? m_ServiceStartDate;

        /// <summary>
        /// サービス終了日時
        /// </summary>
        private DateTime? m_ServiceEndDate;

        /// <summary>
        /// サービス作成者
        /// </summary>
        private string m_Owner;

        /// <summary>
        /// The principal actually interacting with the system.
        /// </summary>
        private string m_Actor;

        /// <summary>
        /// サービスを作成したユーザID
        /// </summary>
        private Guid m_DemandUserId;

        /// <summary>
        /// 作成日時
        /// </summary>
        private DateTime? m_DemandDate;
        #endregion

        #region プロパティ
        /// <summary>
        /// このプロパティは親クラスIModelElementインターフェイスを実装するためのものなので、
        /// 意味を持たない。
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public override Guid ElementId
        {
            // ElementId has no storage of its own; reading it returns Identifier, so the two
            // always hold the same Guid.
            get { return this.Identifier; }
            // Writing ElementId goes through the Identifier setter, which records no diff, so
            // changing the ID this way is not tracked either.
            set { this.Identifier = value; }
        }
        
        /// <summary>
        /// サービスオペレーション識別子
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid Identifier
        {
            // Unlike the other setters, the identifier is stored without any AddDiff call,
            // whatever IgnoreDiffFlag holds.
            set { this.m_Identifier = value; }
            get { return this.m_Identifier; }
        }

        /// <summary>
        /// 親要素仮想マシンID
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid ParentId
        {
            set 
            { 
                // The field is written before the flag check, so the value is kept even when diff
                // recording is suppressed, and AddDiff then receives the field, that is, the value
                // just set.
                this.m_ParentId = value;

                if (!this.IgnoreDiffFlag)
                {
                    // The first argument is the property name as a fixed literal, so renaming the
                    // property does not change what is recorded unless this string is edited too.
                    this.AddDiff("ParentId", "System.Guid", this.m_ParentId);
                }
            }

            get { return this.m_ParentId; }
        }

        /// <summary>
        /// サービス開始日時
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime? ServiceStartDate
        {
            set
            {
                // Null is accepted and stored as is; with diffs enabled, clearing the start date
                // records a diff that carries null.
                this.m_ServiceStartDate = value;

                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("ServiceStartDate", "System.DateTime?", this.m_ServiceStartDate);
                }
            }

            get { return this.m_ServiceStartDate; }
        }

        /// <summary>
        /// サービス終了日時
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime? ServiceEndDate
        {
            set
            {
                // No check ties the end date to the start date, so an end earlier than the start,
                // or an end with no start, is stored and recorded unchanged.
                this.m_ServiceEndDate = value;

                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("ServiceEndDate", "System.DateTime?", this.m_ServiceEndDate);
                }
            }

            get { return this.m_ServiceEndDate; }
        }

        /// <summary>
        /// サービス作成者
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Owner
        {
            set
            {
                // Null or empty owner strings are stored without validation.
                this.m_Owner = value;

                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("Owner", "System.String", this.m_Owner);
                }
            }

            get { return this.m_Owner; }
        }

        /// <summary>
        /// Actor is the principal actually interacting
        /// with the system. The actor is usually the,
        /// but not always the same as, the owner.
        /// For instance the actor can be a system
        /// operator acting explicitly on owner's behalf.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Actor
        {
            set
            {
                // Actor is kept apart from Owner; setting one never changes or records the other.
                this.m_Actor = value;

                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("Actor", "System.String", this.m_Actor);
                }
            }

            get { return this.m_Actor; }
        }
        
        /// <summary>
        /// サービスを作成したユーザID
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid DemandUserId
        {
            set
            {
                this.m_DemandUserId = value;

                // The new value is never compared with the old one, so assigning the same Guid
                // again still records another diff.
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("DemandUserId", "System.Guid", this.m_DemandUserId);
                }
            }

            get { return this.m_DemandUserId; }
        }

        /// <summary>
        /// 作成日時
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime? DemandDate
        {
            set
            {
                // The request time is stored exactly as given; no clock is read here, so the
                // caller must supply it.
                this.m_DemandDate = value;

                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("DemandDate", "System.DateTime?", this.m_DemandDate);
                }
            }

            get { return this.m_DemandDate; }
        }
        #endregion
    }

    /// <summary>
    /// サービスオペレーションリストを表すコレクションクラス
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContract]
    public class ServiceProfileCollection : ModelCollection<ServiceProfile> { }

    /// <summary>
    /// 操作履歴オブジェクトのリストを表すコレクションクラス
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContract]
    public class MachineAccessHistoryCollection : ModelCollection<MachineAccessHistory> { }
}
