/*
 * Pairs a base directory path with file paths relative to it in one serializable contract; both
 * properties start out null.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ディレクトリコンテンツエンティティ
    /// </summary>
    [DataContractAttribute(Namespace = ModelBase.NameSpace)]
    public class
         DirectoryContents
    {

        [DataMember]
        public string BaseFullPath { get; set; }

        [DataMember]
        public string[] RelativeFilePathList { get; set; }

    }
}
