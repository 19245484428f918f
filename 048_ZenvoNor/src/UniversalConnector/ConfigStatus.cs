namespace ZenvoNor.UniversalConnector
 {
     using System.Runtime.Serialization;
 
     /// <summary>
     /// config status.
     /// </summary>
     [DataContract]
     public enum ConfigStatus
     {
         /// <summary>
         /// config status unknown.
         /// </summary>
         [EnumMember]
         Unknown = 0,
 
         /// <summary>
         /// config status not established because of a required entry.
         /// </summary>
         [EnumMember]
         Indispensable = 1,
 
         /// <summary>
         /// config status not established.
         /// </summary>
         [EnumMember]
         Unestablished = 2,
 
         /// <summary>
         /// config status established.
         /// </summary>
         [EnumMember]
         Established = 3
     }
 }
