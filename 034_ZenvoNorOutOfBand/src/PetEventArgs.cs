/*
 * Carries one received PET trap to its handlers. The constructor rejects a null enterprise string,
 * agent address or binding array, stores only the agent address and the specific trap number, and
 * parses the binding bytes at once into a VariableBindingsInfo. StdSensorCmds.PetAcknowledge later
 * turns that object into the acknowledge request.
 */
using System;
using System.Net;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// Pet Eventイベントで伝わる引数
    /// </summary>
    public class PetEventArgs
    {
        /// <summary>
        /// BMCのIPアドレス
        /// </summary>
        public IPAddress AgentAddress { get; internal set; }

        /// <summary>
        /// OemPetEventかの判定用
        /// </summary>
        public Int32 SpecificTrap { get; internal set; }

        /// <summary>
        /// Variable Bindingsの情報
        /// </summary>
        public VariableBindingsInfo VariableBindingsInfo { get; internal set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="enterpriseStr"></param>
        /// <param name="agentAddr"></param>
        /// <param name="genericTrap"></param>
        /// <param name="specificTrap"></param>
        /// <param name="timeStamp"></param>
        /// <param name="varBindAry"></param>
        public PetEventArgs(String enterpriseStr, IPAddress agentAddr, Int32 genericTrap, Int32 specificTrap, UInt64 timeStamp, Byte[] varBindAry)
        {
            // enterpriseStr, genericTrap and timeStamp are not stored. The only use of
            // enterpriseStr is this null check.
            if (enterpriseStr == null)
            {
                throw new PimIpmiArgumentException("enterpriseStr is null");
            }

            if (agentAddr == null)
            {
                throw new PimIpmiArgumentException("agentAddr is null");
            }

            if (varBindAry == null)
            {
                throw new PimIpmiArgumentException("varBindAry is null");
            }

            AgentAddress = agentAddr;
            SpecificTrap = specificTrap;

            // Parsing happens here, so a binding array outside 47 to 110 bytes, or one that fails
            // to unpack, throws from this constructor and no event args object is created.
            this.VariableBindingsInfo = new VariableBindingsInfo(varBindAry);

            Logging.Write(Loglevel.Verbose, "AgentAddress =" + AgentAddress.ToString() + " SpecificTrap=" + SpecificTrap + " ");
        }
    }
}
