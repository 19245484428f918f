/*
 * Adapts the static Encoding methods to IEncoding, so that EncryptManager can create this class
 * from the name of its EncodingType member.
 */
namespace ZenvoNor.Encrypt
 {
     public class DefaultEncoder: IEncoding
     {
         public EncodingType Type
         {
             get
             {
                 return EncodingType.DefaultEncoder;
             }
         }
 
         public string Encode(string src)
         {
             return Encoding.Encode(src);
         }
 
         public string Decode(string src)
         {
             try
             {
                 return Encoding.Decode(src);
             }
             catch
             {
                 // Every decoding failure, whatever its type, surfaces as an ArgumentException
                 // with the resource message.
                 throw new System.ArgumentException(Resource.InvalidInputParameter);
             }
         }
     }
 }
