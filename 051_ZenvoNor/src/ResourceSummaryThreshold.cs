/*
 * Holds three serializable integer thresholds for a resource summary; built with no arguments,
 * they are 60, 80 and 100.
 */
using System.Runtime.Serialization;

namespace ZenvoNor
{
    [DataContract]
    public class ResourceSummaryThreshold
    {
        #region PROPERTY

        [DataMember]
        public int Info { get; set; }
        [DataMember]
        public int Warning { get; set; }
        [DataMember]
        public int Critical { get; set; }

        #endregion

        #region INITIALIZER

        public ResourceSummaryThreshold()
            : this(60, 80, 100)
        {
        }

        /// <summary>
        /// The values are stored as given; their relative order is not checked.
        /// </summary>
        public ResourceSummaryThreshold(int info, int warning, int critical)
        {
            this.Info = info;
            this.Warning = warning;
            this.Critical = critical;
        }

        #endregion
    }
}
