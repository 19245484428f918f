/*
 * Parses a SCSI Device Identification VPD page (page code 0x83) into an EUI-64 identifier and an
 * NAA identifier. Malformed input stops the parse and keeps whatever was read before it.
 * Identifier and Type prefer the EUI-64, fall back to the NAA, and otherwise report null and an
 * empty string.
 */
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading;

using SCI = System.Collections.IEnumerator;
using SR = System.Runtime;
using SSP = ZenvoNor;
using TM = System.Threading.Mutex;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal struct DiskIdentifier
    {
        private byte[] EUI64;
        private byte[] NAA;
        internal DiskIdentifier(byte[] BinData)
        {
            EUI64 = null;
            NAA = null;
            if (BinData == null) return;
            if (BinData.Length < 4) return;
            // Byte 1 holds the page code, and the descriptors start after the 4-byte page header.
            if (BinData[1] != 0x83) return;
            for (int NaaStart = 4; NaaStart < BinData.Length;)
            {
                // Each descriptor has a 4-byte header whose byte 3 is the identifier length. For
                // example, a descriptor at 4 with length 8 covers bytes 8..15, and the next one
                // starts at 16.
                if (NaaStart + 4 >= BinData.Length) return;
                byte DataLength = BinData[NaaStart + 3];
                if (NaaStart + 4 + DataLength > BinData.Length) return;
                // The low nibble of header byte 1 is the identifier type: 2 is EUI-64 and 3 is
                // NAA. A later descriptor of the same type replaces an earlier one.
                int CodeSet = BinData[NaaStart + 1] & 15;
                byte[] DataBin = new byte[DataLength];
                Array.Copy(BinData, NaaStart + 4, DataBin, 0, DataLength);
                switch (CodeSet)
                {
                    case 2:
                        EUI64 = DataBin;
                        break;
                    case 3:
                        if (IsValidNaa(DataBin)) NAA = DataBin;
                        break;
                }
                NaaStart = NaaStart + 4 + DataLength;
            }
        }
        /// <summary>
        /// Rejects an NAA only when its leading bytes match all of HostRaidId. Data that is shorter
        /// than that prefix, or that differs anywhere in it, is accepted.
        /// </summary>
        private bool IsValidNaa(byte[] NaaData)
        {
            for (int i = 0; i < HostRaidId.Length; i++)
            {
                if (i == NaaData.Length) return true;
                if (NaaData[i] != HostRaidId[i]) return true;
            }
            Logger.Debug.Log(string.Format("Invalid NAA: {0}", Convert(NaaData)));
            return false;
        }
        internal string Identifier { get { return (EUI64 != null) ? Convert(EUI64) : (NAA != null) ? Convert(NAA) : null; } }
        internal string Type() { return (EUI64 != null) ? "eui" : (NAA != null) ? "naa" : ""; }
        private string Convert(byte[] Data)
        {
            string result = "";
            // Writes two lowercase hex digits per byte, so { 0x0A, 0xFF } gives "0aff" and an
            // empty array gives "".
            Array.ForEach(Data, x => result += string.Format("{0:x02}", x));
            return result;
        }
        private static byte[] HostRaidId = new byte[] { 0x60, 0x00, 0x80, 0x5E, 0x00, 0x00, 0x00, 0x00 };
    }
}
