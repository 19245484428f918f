/*
 * Collects the display fields of one network setting for the server configuration table. NIC
 * numbers are kept as a duplicate-free list of strings and shown as one comma-separated value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebConsole.Web.Util
{
    public class SettingInfo
    {
        /// <summary>
        /// For NICs 1 and 3 it builds "1,3," and strips the last comma to return "1,3". With no NIC
        /// numbers, Substring gets length -1 and throws ArgumentOutOfRangeException, so
        /// SetNicNumber must run first.
        /// </summary>
        public string GetNicNumber()
        {
            string nicNumber ="";
                   
            foreach (string nicNum in NicNumberField)
            {
                nicNumber += string.Format("{0},", nicNum);
            }

            return nicNumber.Substring(0, nicNumber.Length - 1);
        }

        /// <summary>
        /// Repeated numbers are ignored, and the order of first addition is kept.
        /// </summary>
        public void SetNicNumber(int nicNumber)
        {
            if (!NicNumberField.Contains(nicNumber.ToString()))
            {
                NicNumberField.Add(nicNumber.ToString());
            }
        }
        private List<string> NicNumberField = new List<string>();

        private string NetworkIdField;
        private string NameField;
        private string SwitchNameField;
        private string VlanNameField;
        private string NetworkLinkField;
        private bool TagField;

        public string NetworkId
        {
            get { return NetworkIdField; }
            set { NetworkIdField = value; }
        }

        public string Name
        {
            get { return NameField; }
            set { NameField = value; }
        }

        public string SwitchName
        {
            get { return SwitchNameField; }
            set { SwitchNameField = value; }
        }

        public string VlanName
        {
            get { return VlanNameField; }
            set { VlanNameField = value; }
        }

        public string NetworkLink
        {
            get { return NetworkLinkField; }
            set { NetworkLinkField = value; }
        }

        public bool Tag
        {
            get { return TagField; }
            set { TagField = value; }
        }
    }
}
