/*
 * Models one computeBlade XML element: XmlSerializer copies its attributes into string properties,
 * leaving absent ones null, and two lists hold the adaptor and management-controller records
 * attached to the blade. ToString reduces the blade to a single comma-separated row of identity,
 * association, state and UUID values. CompareTo orders blades by chassis and then slot, so a List
 * of them can be sorted. Sorting requires ChassisId and SlotId to hold integer text on both sides
 * of every comparison.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    [XmlRoot("computeBlade")]
    public class ComputeBladeInfo : System.IComparable<ComputeBladeInfo>
    {
        [XmlAttribute("adminPower")]
        public string AdminPower { get; set; }
        [XmlAttribute("adminState")]
        public string AdminState { get; set; }
        [XmlAttribute("assignedToDn")]
        public string AssignedToDn { get; set; }
        [XmlAttribute("association")]
        public string Association { get; set; }
        [XmlAttribute("availability")]
        public string Availability { get; set; }
        [XmlAttribute("availableMemory")]
        public string AvailableMemory { get; set; }
        /// <summary>
        /// ChassisId and SlotId are stored as text. CompareTo parses them with int.Parse, so a null
        /// value throws ArgumentNullException and non-numeric text throws FormatException partway
        /// through a sort.
        /// </summary>
        [XmlAttribute("chassisId")]
        public string ChassisId { get; set; }
        [XmlAttribute("checkPoint")]
        public string CheckPoint { get; set; }
        [XmlAttribute("connPath")]
        public string ConnPath { get; set; }
        [XmlAttribute("connStatus")]
        public string ConnStatus { get; set; }
        [XmlAttribute("descr")]
        public string Descr { get; set; }
        [XmlAttribute("discovery")]
        public string Discovery { get; set; }
        [XmlAttribute("dn")]
        public string Dn { get; set; }
        [XmlAttribute("fltAggr")]
        public string FltAggr { get; set; }
        [XmlAttribute("fsmDescr")]
        public string FsmDescr { get; set; }
        [XmlAttribute("fsmPrev")]
        public string FsmPrev { get; set; }
        [XmlAttribute("fsmProgr")]
        public string FsmProgr { get; set; }
        [XmlAttribute("fsmRmtInvErrCode")]
        public string FsmRmtInvErrCode { get; set; }
        [XmlAttribute("fsmRmtInvErrDescr")]
        public string FsmRmtInvErrDescr { get; set; }
        [XmlAttribute("fsmRmtInvRslt")]
        public string FsmRmtInvRslt { get; set; }
        [XmlAttribute("fsmStageDescr")]
        public string FsmStageDescr { get; set; }
        [XmlAttribute("fsmStamp")]
        public string FsmStamp { get; set; }
        [XmlAttribute("fsmStatus")]
        public string FsmStatus { get; set; }
        [XmlAttribute("fsmTry")]
        public string fsmTry { get; set; }
        [XmlAttribute("intId")]
        public string IntId { get; set; }
        [XmlAttribute("lc")]
        public string Lc { get; set; }
        [XmlAttribute("lcTs")]
        public string LcTs { get; set; }
        [XmlAttribute("managingInst")]
        public string ManagingInst { get; set; }
        [XmlAttribute("model")]
        public string Model { get; set; }
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("numOfAdaptors")]
        public string NumOfAdaptors { get; set; }
        [XmlAttribute("numOfCores")]
        public string NumOfCores { get; set; }
        [XmlAttribute("numOfCoresEnabled")]
        public string NumOfCoresEnabled { get; set; }
        [XmlAttribute("numOfCpus")]
        public string NumOfCpus { get; set; }
        [XmlAttribute("numOfEthHostIfs")]
        public string NumOfEthHostIfs { get; set; }
        [XmlAttribute("numOfFcHostIfs")]
        public string NumOfFcHostIfs { get; set; }
        [XmlAttribute("numOfThreads")]
        public string NumOfThreads { get; set; }
        [XmlAttribute("operPower")]
        public string OperPower { get; set; }
        [XmlAttribute("operQualifier")]
        public string OperQualifier { get; set; }
        [XmlAttribute("operState")]
        public string OperState { get; set; }
        [XmlAttribute("operability")]
        public string Operability { get; set; }
        [XmlAttribute("originalUuid")]
        public string OriginalUuid { get; set; }
        [XmlAttribute("presence")]
        public string Presence { get; set; }
        [XmlAttribute("revision")]
        public string Revision { get; set; }
        [XmlAttribute("serial")]
        public string Serial { get; set; }
        [XmlAttribute("slotId")]
        public string SlotId { get; set; }
        [XmlAttribute("totalMemory")]
        public string TotalMemory { get; set; }
        [XmlAttribute("uuid")]
        public string Uuid { get; set; }
        [XmlAttribute("vendor")]
        public string Vendor { get; set; }

        /// <summary>
        /// Both lists start empty, and nothing in this class fills or prints them. ToString covers
        /// only the blade's own attributes, not its adaptors or controllers.
        /// </summary>
        public List<AdaptorUnitInfo> AdaptorList = new List<AdaptorUnitInfo>();
        public List<ControllerInfo> ControllerList = new List<ControllerInfo>();

        /// <summary>
        /// displays information about:
        /// computeBlade|INIT_SYSTEM|dn, computeBlade|INIT_SYSTEM|assignedToDn + isServerUnassociated|association, computeBlade|INIT_SYSTEM|operState, computeBlade|INIT_SYSTEM|originalUuid-computeBlade|INIT_SYSTEM|uuid(2)
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The second column takes AssignedToDn unchanged; the local variable only names it,
            // and no lookup or mapping is done.
            string serverType = AssignedToDn;
            // The columns are Dn, AssignedToDn, Association, OperState, OriginalUuid and Uuid.
            // Null attributes become empty columns, so a blade with no assignedToDn shows two
            // adjacent commas after its dn. The row ends with Environment.NewLine.
            string line = string.Format("{0},{1},{2},{3},{4},{5}", Dn, serverType, Association, OperState, OriginalUuid, Uuid);
            sb.AppendLine(line);

            return sb.ToString();
        }

        /// <summary>
        /// Returns the difference between two keys, each built as chassis times 10 plus slot.
        /// Chassis 1 slot 3 gives 13 and chassis 2 slot 1 gives 21; 13 minus 21 is -8, so the first
        /// blade sorts earlier. The key keeps chassis-then-slot order only while slot numbers stay
        /// within 0 to 9, and other must not be null.
        /// </summary>
        public int CompareTo(ComputeBladeInfo other)
        {
            return int.Parse(ChassisId) * 10 + int.Parse(SlotId) - (int.Parse(other.ChassisId) * 10 + int.Parse(other.SlotId));
        }
    }
}
