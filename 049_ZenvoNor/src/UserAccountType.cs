/*
 * Five account kinds as a data contract enum with implicit values 0 to 4. Unknown is 0 and
 * therefore the default.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor
{
  [DataContract(Name = "UserAccountType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
  public enum UserAccountType
  {
    [EnumMember] Unknown,
    [EnumMember] Administrators,
    [EnumMember] Operators,
    [EnumMember] Users,
    [EnumMember] UserSetting,
  }
}
