/*
 * ScenarioImage subclass that adds a command option string, an enabled flag and a scenario point.
 * A second class holds a list of such images together with an IsReflectResult flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class SoftwareImageDetail : ZenvoNor.Model.ScenarioImage
    {
        [DataMember]
        public string CommandOption { get; set; }

        [DataMember]
        public bool EnabledCommandOption { get; set; }

        [DataMember]
        public ScenarioPoint ScenarioPoint { get; set; }
    }

    [DataContract]
    public class SoftwareCommandOptionDetail
    {
        private List<SoftwareImageDetail> softwareImageDetailList;

        [DataMember]
        public List<SoftwareImageDetail> SoftwareImageDetailList
        {
            // Creates the list on demand, so reading it never yields null, even after null is set
            // or when the data omitted it.
            get
            {
                if (softwareImageDetailList == null)
                {
                    softwareImageDetailList = new List<SoftwareImageDetail>();
                }
                return softwareImageDetailList;
            }
            set { softwareImageDetailList = value; }
        }

        [DataMember]
        public bool IsReflectResult { get; set; }
    }
}
