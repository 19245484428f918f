/*
 * Adds a serializable HostName to the partial ComputerSystemProfile; its setter only stores the
 * value and records no diff.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    public partial class ComputerSystemProfile
    {
        #region Column of Relation
        private string m_HostName;
        [DataMemberAttribute()]
        public string HostName
        {
            get { return m_HostName; }
            set { m_HostName = value; }
        }
        #endregion
    }
}
