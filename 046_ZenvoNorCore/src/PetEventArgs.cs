using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Class for PET event data derived from TrapEventArgs(for abstraction).
    /// </summary>
    public class PetEventArgs : TrapEventArgs
    {
        /// <summary>
        /// Object Identifier of VariableBindings.
        /// </summary>
        const string PET_OID = "1.3.6.1.4.1.3183.1.1.1";

        /// <summary>
        /// VariableBindings of SNMPTrap.
        /// </summary>
        private byte[] varBindBytes;


        /// <summary>
        /// Data of VariableBindings stored in Dictionary.
        /// </summary>
        override public Dictionary<string, List<object>> SnmpVarBindList
        {
            set
            {
                this.snmpVarBindList = value;
                // Only the first value bound to the PET OID is kept as the raw PET block; a
                // missing key throws KeyNotFoundException, and a value that is not a byte array
                // throws InvalidCastException.
                this.varBindBytes = (byte[])value[PET_OID][0];
            }
        }

        /// <summary>
        /// VariableBindings.
        /// </summary>
        public byte[] VarBindBytes
        {
            get
            {
                return this.varBindBytes;
            }
        }

        /// <summary>
        /// Dump of VariableBindings data.
        /// </summary>
        public string VarBindString
        {
            get
            {
                // BitConverter gives "0A-1B-..."; swapping dashes for spaces yields "0A 1B ...".
                return BitConverter.ToString(this.varBindBytes).Replace("-", " ");
            }
        }

        /// <summary>
        /// Unique 128-bit number assigned to the server that uses SNMP PET.
        /// </summary>
        public Guid UUID
        {
            get
            {
                byte[] guid = new byte[16];
                // The first 16 bytes are copied without reordering, so Guid applies its own
                // mixed-endian layout to them; a block shorter than 16 bytes throws.
                Array.Copy(this.varBindBytes, guid, 16);
                return new Guid(guid);
            }
        }

        /// <summary>
        /// Sequence Number field.
        /// </summary>
        public int SequenceNumber
        {
            get
            {
                // Bytes 16 and 17 are read as a big-endian Int16, then widened, so values of
                // 0x8000 and above come out negative.
                return BitConverter.ToInt16(getReverseCopyBytes(this.varBindBytes, 16, 2), 0);
            }
        }

        /// <summary>
        /// Local Timestamp field.
        /// </summary>
        public int LocalTimestamp
        {
            get
            {
                // Bytes 18 to 21 are read as a big-endian Int32.
                return BitConverter.ToInt32(getReverseCopyBytes(this.varBindBytes, 18, 4), 0);
            }
        }

        /// <summary>
        /// UTCOffset field.
        /// </summary>
        public short UTCOffset
        {
            get
            {
                // Bytes 22 and 23 are read as a big-endian Int16.
                return BitConverter.ToInt16(getReverseCopyBytes(this.varBindBytes, 22, 2), 0);
            }
        }

        /// <summary>
        /// Event Severity field.
        /// </summary>
        public PETAlertLevel EventSeverity
        {
            get
            {
                // Byte 26 is cast directly; values with no enum member still pass through
                // unchanged.
                return (PETAlertLevel)varBindBytes[26];
            }
        }

        /// <summary>
        /// Sensor Number field.
        /// </summary>
        public byte SensorNumber
        {
            get
            {
                return varBindBytes[28];
            }
        }

        /// <summary>
        /// Manufacture Identifier field.
        /// </summary>
        public ManufacturerId ManufacturerId
        {
            get
            {
                // Bytes 40 to 43 are read as a big-endian Int32 and cast to the enum without range
                // checking.
                return (ManufacturerId)BitConverter.ToInt32(getReverseCopyBytes(this.varBindBytes, 40, 4), 0);
            }
        }

        /// <summary>
        /// Get reversed copy bytes.(for little endian)
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="offs"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        private static byte[] getReverseCopyBytes(byte[] bytes, int offs, int len)
        {
            byte[] tmpBytes = new byte[len];
            // Bytes are copied, so the shared varBindBytes buffer is never reordered in place.
            for (int i = 0; i < len; i++)
            {
                tmpBytes[i] = bytes[offs + i];
            }
            // Reversing turns network order into the little-endian order BitConverter expects on
            // this platform; for example, bytes 00 01 give the Int16 value 1.
            Array.Reverse(tmpBytes);
            return tmpBytes;
        }

    }
}
