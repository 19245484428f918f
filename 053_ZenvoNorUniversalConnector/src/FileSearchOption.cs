/*
 * Serializable search options: a range of Start and Count, a sort of Key and Order strings, a list
 * of file types, and a size threshold with an IsAbove flag. Each part is a separate reference, so
 * any of them can be left null.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class FileSearchOptionRange
    {
        [DataMember]
        public int Start { get; set; }

        [DataMember]
        public int Count { get; set; }
    }

    [DataContract]
    public class FileSearchOptionSort
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Order { get; set; }
    }

    [DataContract]
    public class FileSearchOptionSize
    {
        [DataMember]
        public long Size { get; set; }

        [DataMember]
        public bool IsAbove { get; set; }
    }

    [DataContract]
    public class FileSearchOption
    {
        [DataMember]
        public FileSearchOptionRange Range { get; set; }

        [DataMember]
        public FileSearchOptionSort Sort { get; set; }

        [DataMember]
        public DatastoreFileType[] Types { get; set; }

        [DataMember]
        public FileSearchOptionSize Size { get; set; }
    }
}
