/*
 * Pairs a name with an integer, both marked as data members so a data contract serializer writes
 * and reads them.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace ZenvoNor.Model
{
    [DataContract]
    public class EstimatedAllocation
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int Value { get; set; }

        /// <summary>
        /// Only constructor, so callers must supply both values.
        /// </summary>
        public EstimatedAllocation(string name, int value)
        {
            Name = name;
            Value = value;
        }
    }
}
