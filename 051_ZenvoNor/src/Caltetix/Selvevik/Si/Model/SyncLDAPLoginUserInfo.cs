using System;
using System.Runtime.Serialization;

#if NoApi
namespace Caltetix.Selvevik.Si.Model
#else
namespace ZenvoNor.Model
#endif
{

    /// <summary>
    /// LDAP認証用Userデータ
    /// </summary>
    public class SyncLDAPLoginUserInfo
    {
        /// <summary>メンバーユーザ名</summary>
        private String m_LoginUserName;

        /// <summary>メンバーユーザパスワード</summary>
        private String m_LoginPassword;

        /// <summary>メンバーユーザ名</summary>
        [DataMember]
        public String LoginUserName
        {
            get { return m_LoginUserName; }
            set { m_LoginUserName = value; }
        }

        /// <summary>メンバーユーザパスワード</summary>
        [DataMember]
        public String LoginPassword
        {
            get { return m_LoginPassword; }
            set { m_LoginPassword = value; }
        }
      
        public SyncLDAPLoginUserInfo(String userName,String password)
        {
            this.m_LoginUserName = userName;
            this.m_LoginPassword = password;
        }

    }
}
