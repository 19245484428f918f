using System;
using System.Runtime.Serialization;

#if NoApi
namespace Caltetix.Selvevik.Si.Model
#else
namespace ZenvoNor.Model
#endif
{
    /// <summary>
    /// 仮想ネットワークのリンク情報管理クラス
    /// </summary>
    [DataContract()]
    public class VirtualLink
    {
        private String m_Name = string.Empty;
        private String m_Node1 = string.Empty;
        private String m_Interface1 = string.Empty;
        private String m_Node2 = string.Empty;
        private String m_Interface2 = string.Empty;
        
        /// <summary>
        /// リンク名を取得、設定する
        /// </summary>
        [DataMember]
        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// 仮想ネットワークのノード１を取得、設定する
        /// </summary>
        [DataMember]
        public String Node1
        {
            get { return m_Node1; }
            set { m_Node1 = value; }
        }

        /// <summary>
        /// 仮想ネットワークのインターフェースを取得、設定する
        /// </summary>
        [DataMember]
        public String Interface1
        {
            get { return m_Interface1; }
            set { m_Interface1 = value;}
        }

        /// <summary>
        /// 仮想ネットワークのノード２を取得、設定する
        /// </summary>
        [DataMember]
        public String Node2
        {
            get { return m_Node2; }
            set { m_Node2 = value; }
        }

        /// <summary>
        /// 仮想ネットワークのインターフェース２を取得、設定する
        /// </summary>
        [DataMember]
        public String Interface2
        {
            get { return m_Interface2; }
            set { m_Interface2 = value; }
        }
    
    }
}
