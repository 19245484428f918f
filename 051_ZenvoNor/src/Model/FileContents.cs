/*
 * Pairs a file's full path with its text contents for transfer as a data contract.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class FileContents
    {
        [DataMember]
        public string FullPath { get; set; }
        [DataMember]
        public string Contents { get; set; }
    }
}
