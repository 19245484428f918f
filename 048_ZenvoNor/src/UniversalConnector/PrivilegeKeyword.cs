namespace ZenvoNor.UniversalConnector
 {
     using System.Runtime.Serialization;
 
     /// <summary>
     /// user account privilege keyword.
     /// </summary>
     [DataContract]
     public enum PrivilegeKeyword
     {
         /// <summary>
         /// none.
         /// </summary>
         [EnumMember]
         None = 0,
 
         /// <summary>
         /// dependency operation.
         /// </summary>
         [EnumMember]
         DependencyOperation = 1,
 
         /// <summary>
         /// LDAP synchrony operation.
         /// </summary>
         [EnumMember]
         LDAPSynchronyOperation = 2
     }
 }
