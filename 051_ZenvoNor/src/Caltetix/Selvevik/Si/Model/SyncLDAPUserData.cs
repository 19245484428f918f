using System;


#if NoApi
namespace Caltetix.Selvevik.Si.Model
#else
namespace ZenvoNor.Model
#endif
{

    /// <summary>
    /// LDAP同期用データ
    /// </summary>
    public class SyncLDAPUserData
    {

        /// <summary>
        /// CNデータ名
        /// </summary>
        public String GroupName { get; set; }  // get/set

        /// <summary>
        /// メンバーユーザ名
        /// </summary>
        public String[] MemberUsersName { get; set; }  // get/set
 
        /// <summary>
        /// データセットします。
        /// </summary>
        /// <param name="groupname">取得したい対象</param>
        public SyncLDAPUserData(String groupname, String[] memberusersname)
        {
            this.GroupName = groupname;
            this.MemberUsersName = memberusersname;
        }

        public UInt32 CountObj()
        {
            return (UInt32)(1 + this.MemberUsersName.Length);
        }
        public void DebugDisp()
        {
            LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), "グループ名");
            LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), this.GroupName.ToString());
            LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), "メンバーユーザ名");
            foreach (String item in this.MemberUsersName)
            {
                LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), item.ToString());
            }
        }


    }
}
