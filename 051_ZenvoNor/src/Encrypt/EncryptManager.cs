/*
 * Prefixes encoded text with its encoding kind as "*N*" and reads that prefix back to pick the
 * decoder. Text without the prefix falls back to the static Encoding.Decode.
 */
using System;
using System.Text.RegularExpressions;

namespace ZenvoNor.Encrypt
{
    public class EncryptManager
    {
        private static readonly string ResultFormat = "*{0}*{1}";

        public static string Encode(EncodingType encType, string source)
        {
            IEncoding encoder = CreateInstance(encType);
            return string.Format(ResultFormat, (int)encType, encoder.Encode(source));
        }

        public static string Decode(string source)
        {
            // The prefix is digits between two leading asterisks, for example "*0*abc"; the
            // anchored pattern removes only that prefix.
            Regex match = new Regex(@"^\*(\d)+\*");
            var matchResult = match.Match(source);
            if(!matchResult.Success)
                return Encoding.Decode(source);

            string dec = match.Replace(source, "");
            EncodingType encType = (EncodingType)Convert.ToInt32(matchResult.Value.Trim('*'));
            var decoder = CreateInstance(encType);
            return decoder.Decode(dec);
        }

        private static IEncoding CreateInstance(EncodingType encType)
        {
            if (!Enum.IsDefined(typeof(EncodingType), encType))
            {
                // Invalid parameter
                throw new ArgumentException(Resource.InvalidInputParameter);
            }

            // The class is found by the enum member's name in this namespace, so each member must
            // name a class here that implements IEncoding and has a public parameterless
            // constructor.
            Type type = Type.GetType("ZenvoNor.Encrypt." + encType.ToString());
            IEncoding encoding = (IEncoding)Activator.CreateInstance(type);
            return encoding;
        }
    }
}
