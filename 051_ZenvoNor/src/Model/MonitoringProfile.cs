/*
 * Holds a monitoring profile as a data-contract model with scalar fields and a list of monitoring
 * settings. Most scalar setters store the value and, unless IgnoreDiffFlag is set, record the
 * change through AddDiff with the property name, a type name and the new value. Identifier,
 * ElementId and MonitoringSettings change state without recording a diff.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	// 監視設定テンプレートを表すクラスです。
	[DataContract]
	public class MonitoringProfile : ModelBase
	{
		// 監視テンプレート識別子
		private Guid m_Identifier;
		// 監視テンプレートの対象
		private Guid m_TargetId;
		// 監視テンプレート名
		private string m_Name;
		// 監視設定テンプレートの説明
		private string m_Description;
		// 監視テンプレートの有効/無効
		private bool m_Enabled;
		// 監視設定テンプレートの引き継ぎフラグ
		private bool m_TakeOverFlag;
		// リソース管理種別
		private ResourcePoolType m_ResourcePoolType;

		// 所有テナント識別子
		private string m_TenantId;

		// 監視アイテムの設定
		private List<MonitoringSetting> m_MonitoringSettings = new List<MonitoringSetting>();
		[DataMember]
		public IList<MonitoringSetting> MonitoringSettings {
			get {
				// DataContract deserialization does not run field initializers, so the list can be
				// null here; it is created on first read so callers never receive null.
				if( m_MonitoringSettings == null ) {
					m_MonitoringSettings = new List<MonitoringSetting>();
				}
				return m_MonitoringSettings;
			}
			set {
				// A fresh list is built and the items are copied in, so adding to or removing from
				// the passed collection later does not change this one; a null value leaves an
				// empty list.
				m_MonitoringSettings = new List<MonitoringSetting>();
				if( value != null ) {
					foreach( var item in value ) {
						m_MonitoringSettings.Add( item );
					}
				}
			}
		}

		[DataMember]
		public override Guid ElementId {
			get {
				// ElementId is an alias for Identifier: both read and write the same field.
				return Identifier;
			}
			set {
				Identifier = value;
			}
		}
	
		//-------------------------------------------------------------------
		// プロパティ定義
		//-------------------------------------------------------------------
		// 監視テンプレート識別子
		[DataMember]
		public Guid Identifier {
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}

		// 監視テンプレートの対象
		[DataMember]
		public Guid TargetId {
			get { return m_TargetId; }
			set { 
				m_TargetId = value; 
				// With IgnoreDiffFlag set, the field changes silently; the same pattern repeats in
				// the setters below.
				if( !IgnoreDiffFlag ) {
					AddDiff( "TargetId", "System.Guid", m_TargetId );
				}
			}
		}

		// 監視テンプレート名
		[DataMember]
		public string Name {
			get { return m_Name; }
			set { 
				m_Name = value; 
				if( !IgnoreDiffFlag ) {
					AddDiff( "Name", "System.String", m_Name );
				}
			}
		}

		// 監視設定テンプレートの説明
		[DataMember]
		public string Description {
			get { return m_Description; }
			set { 
				m_Description = value; 
				if( !IgnoreDiffFlag ) {
					AddDiff( "Description", "System.String", m_Description );
				}
			}
		}

        // 監視テンプレートの有効/無効
        [DataMember]
        public bool Enabled {
            get { return m_Enabled; }
            set { 
                m_Enabled = value;
                if( !IgnoreDiffFlag ) {
                    AddDiff( "Enabled", "System.Boolean", m_Enabled );
                }
            }
        }

		// 監視設定テンプレートの引き継ぎフラグ
		[DataMember]
		public bool TakeOverFlag {
			get { return m_TakeOverFlag; }
			set {
				m_TakeOverFlag = value;
				if( !IgnoreDiffFlag ) {
					AddDiff( "TakeOverFlag", "System.Boolean", m_TakeOverFlag );
				}
			}
		}
				
		// リソース管理種別
		[DataMember]
		public ResourcePoolType ResourcePoolType {
			get { return m_ResourcePoolType; }
			set {
				m_ResourcePoolType = value;
				if( !IgnoreDiffFlag ) {
					// The type name passed here is the bare enum name, unlike the qualified system
					// type names used by the other setters.
					AddDiff( "ResourcePoolType", "ResourcePoolType", m_ResourcePoolType );
				}
			}
		}
		
		// 所有テナント識別子
		[DataMember]
		public string TenantId {
			get { return m_TenantId; }
			set {
				m_TenantId = value;
				if( !IgnoreDiffFlag ) {
					AddDiff( "TenantId", "System.String", m_TenantId );
				}
			}
		}
	}
}
