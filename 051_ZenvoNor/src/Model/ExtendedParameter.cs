/*
 * Holds one named string value tied to a target by Guid, as a data-contract model. Each tracked
 * setter stores its value and, unless IgnoreDiffFlag is set, passes three things to AddDiff: the
 * property name, a type-name string and the new value. ElementId reads and writes TargetId, so the
 * two names share one field and one diff key.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// 拡張パラメータ
	/// </summary>
	[DataContract]
	public class ExtendedParameter : ModelBase {
		private Guid m_TargetId;
		/// <summary>
		/// Starts as an empty string rather than null, so a parameterless instance reports "" until
		/// PropertyName is set, while m_PropertyValue has no initializer and stays null.
		/// </summary>
		private String m_PropertyName = String.Empty;
		private String m_PropertyValue;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementId"></param>
        /// <param name="propertyName"></param>
        public ExtendedParameter(Guid elementId, String propertyName) {
            // Runs through the TargetId setter, so with IgnoreDiffFlag false, ElementId = g
            // records AddDiff("TargetId", "System.Guid", g) and never a key named ElementId.
            this.ElementId = elementId;
            this.PropertyName = propertyName;
        }

		#region メンバ定義
		/// <summary>
		/// 要素ID
		/// </summary>
		[DataMember]
		public override Guid ElementId {
			get { return this.TargetId; }
			set { this.TargetId = value; }
		}
		/// <summary>
		/// 対象ID
		/// </summary>
		[DataMember]
		public Guid TargetId {
			get { return this.m_TargetId; }
			set {
				this.m_TargetId = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("TargetId", "System.Guid", this.m_TargetId);
                }
			}
		}
        /// <summary>
		/// プロパティ名
		/// </summary>
        [DataMember]
        public String PropertyName
        {
			get { return this.m_PropertyName; }
            set { 
				this.m_PropertyName = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("PropertyName", "System.String", this.m_PropertyName);
				}
			}
        }

        /// <summary>
		/// 値
		/// </summary>
        [DataMember]
        public String PropertyValue
        {
			get { return this.m_PropertyValue; }
            set { 
				this.m_PropertyValue = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("PropertyValue", "System.String", this.m_PropertyValue);
				}
			}
        }
		#endregion

        
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ExtendedParameter()
			: base() {
		}
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
		public ExtendedParameter(Guid targetId, String name, String value)
			: base() {
			// Each of these assignments records its own diff if IgnoreDiffFlag is false at this
			// point, so this constructor can produce three entries while the parameterless one
			// produces none.
			this.TargetId = targetId;
			this.PropertyName = name;
			this.PropertyValue = value;
		}
	}

}
