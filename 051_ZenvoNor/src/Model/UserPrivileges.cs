/*
 * Holds a user's two privilege lists, one for system settings and one for resources. The getters
 * never return null: a null field, whether set on purpose or left by construction, is replaced
 * with a new empty list, so callers can Add without a check.
 */
using System.Collections.Generic;



namespace ZenvoNor.Model
{
    /// <summary>
    /// ユーザに設定されている権限情報を保持するクラスです
    /// </summary>
    [global::System.Runtime.Serialization.DataContract()]
    public class UserPrivileges
    {
        /// <summary>
        /// システム設定に係る権限情報のリストを取得・設定します。
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public IList<Privilege> System
        {
            get
            {
                // Example: after System is set to null, System.Count is 0, and the new list is
                // kept for later calls.
                if (m_System == null) { m_System = new List<Privilege>(); }
                return m_System;
            }
            set { m_System = value; }
        }

        /// <summary>
        /// システムリソースに係る設定権限情報のリストを取得・設定します。
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public IList<Privilege> Resource
        {
            get
            {
                if (m_Resource == null) { m_Resource = new List<Privilege>(); }
                return m_Resource;
            }
            set { m_Resource = value; }
        }

        private IList<Privilege> m_System = new List<Privilege>();
        private IList<Privilege> m_Resource = new List<Privilege>();

    }
}
