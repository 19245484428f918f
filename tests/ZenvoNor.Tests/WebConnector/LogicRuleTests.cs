using Xunit;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using UpdateOrCreatePlacementRestriction = ZenvoNor.WebConnector.Models.Requests.v20151201.UpdateOrCreatePlacementRestriction;

namespace ZenvoNor.Tests.WebConnector
{
    // Rules of the web connector's network, placement restriction and software logics that need
    // neither the connector nor the CMDB.
    public class LogicRuleTests
    {
        // A logical network's VLANID: "100" is a VLAN, blank none; "100,200" (a private VLAN) needs a
        // distributed switch, and three ids are rejected. The VLAN reads back as it was written.
        [Fact]
        public void VlanIdIsReadByItsNumberOfIds()
        {
            var logic = new NetworkLogic();
            var vlan = new VlanDefinition();

            logic.SetVlanId(null, vlan, "100");
            Assert.Equal(VlanType.Vlan, vlan.Type);
            Assert.Equal("100", logic.GetVlanId(vlan));

            logic.SetVlanId(null, vlan, "");
            Assert.Equal(VlanType.None, vlan.Type);
            Assert.Null(logic.GetVlanId(vlan));

            Assert.Throws<HttpInvalidArgumentException>(() => logic.SetVlanId(null, vlan, "100,200"));
            Assert.Throws<HttpInvalidArgumentException>(() => logic.SetVlanId(null, vlan, "1,2,3"));
        }

        // Only a Pinned rule takes priority, Force and Weak: a missing priority resets to 1, the flags
        // follow each request, and the source/target group bits stay.
        [Fact]
        public void OnlyPinnedRestrictionTakesPriorityAndFlags()
        {
            var logic = new PlacementRestrictionLogic();
            var pinned = new PlacementRestriction { Type = RestrictionType.Pinned, Priority = 5, Flag = RestrictionFlag.Force | RestrictionFlag.TargetIsGroup };
            logic.SetPinnedRestrictionParams(pinned, new UpdateOrCreatePlacementRestriction { Weak = true });
            Assert.Equal(1, pinned.Priority);
            Assert.Equal(RestrictionFlag.Weak | RestrictionFlag.TargetIsGroup, pinned.Flag);

            var equal = new PlacementRestriction { Type = RestrictionType.Equal, Priority = 5 };
            logic.SetPinnedRestrictionParams(equal, new UpdateOrCreatePlacementRestriction { Priority = 3, Force = true });
            Assert.Equal(5, equal.Priority);
            Assert.Equal(RestrictionFlag.None, equal.Flag);
        }

        // A software named with its deployment manager matches the scenario name's host (in any case);
        // named alone it matches by name; a requested type must be one of the software's.
        [Fact]
        public void SoftwareIsFoundByNameAndDeploymentManager()
        {
            var logic = new SoftwareLogic();
            var software = new ZenvoNor.DataAccess.SoftwareDetail { Name = "Setup/dpm1<WinLinux>", Type = ScenarioType.DeploymentManager };
            Assert.True(logic.IsMatch(software, new SoftwareDesignator("Setup", "DPM1")));
            Assert.False(logic.IsMatch(software, new SoftwareDesignator("Setup", "dpm2")));
            Assert.True(logic.IsMatch(software, new SoftwareDesignator("Setup", null)));
            Assert.False(logic.IsMatch(software, new SoftwareDesignator("Setup", "dpm1", ScenarioType.Script)));
        }

        // A reconfigured disk without a device slot is a new disk (ProfileLogic adds the slot-less ones), so only
        // Add may leave the slot out; a Delete names the disk it deletes by its slot.
        [Fact]
        public void OnlyAnAddedDiskMayLeaveItsSlotOut()
        {
            System.Func<string, ZenvoNor.WebConnector.Models.Common.v20131013.DiskProfiles> disks = slot => new ZenvoNor.WebConnector.Models.Common.v20131013.DiskProfiles
            {
                new ZenvoNor.WebConnector.Models.Common.v20131013.DiskProfile { RequestType = "Delete", Type = "ExtendedDisk", DiskType = "Thin", DeviceSlot = slot }
            };
            ZenvoNor.WebConnector.Models.Validator.DiskProfilesValidator.ValidateReconfigureHostRequest(disks("scsi:0:1"));
            Assert.Throws<HttpInvalidDiskProfileException>(() => ZenvoNor.WebConnector.Models.Validator.DiskProfilesValidator.ValidateReconfigureHostRequest(disks("")));
        }
    }
}
