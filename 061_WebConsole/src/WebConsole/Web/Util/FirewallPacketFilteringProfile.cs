/*
 * Plain data holder that pairs a packet filtering profile with a profile name, a Guid identifier
 * and a rule number. Each property reads and writes its own backing field with no checks, so unset
 * fields keep their type defaults.
 */
using System;
using System.Web;

namespace WebConsole.Web.Util
{
    using ZenvoNor.Model;

    public class FirewallPacketFilteringProfile
    {
        private string ProfileNameField;
        private Guid FireProfileIdField;
        private int RuleNumberField;
        private PacketFilteringProfile PacketFilteringProfileField;

        public string ProfileName
        {
            get { return ProfileNameField; }
            set { ProfileNameField = value; }
        }

        public Guid FireProfileId
        {
            get { return FireProfileIdField; }
            set { FireProfileIdField = value; }
        }

        public PacketFilteringProfile PacketFilteringProfile
        {
            get { return PacketFilteringProfileField; }
            set { PacketFilteringProfileField = value; }
        }

        public int RuleNumber
        {
            get { return RuleNumberField; }
            set { RuleNumberField = value; }
        }
    }
}
