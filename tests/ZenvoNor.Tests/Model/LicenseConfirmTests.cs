using System;
using Xunit;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Tests.Model
{
    // Before an optional feature runs, the product confirms the license (051 Model.License.Confirm):
    // every requested option must be licensed and the license must not have expired.
    public class LicenseConfirmTests
    {
        [Fact]
        public void AnOptionTheLicenseLacksIsRefusedAndOneItHoldsPasses()
        {
            var license = new License { Option = OptionLicenses.VirtualMachine, Limit = DateTime.Now.AddDays(30) };

            license.Confirm(OptionLicenses.VirtualMachine);
            var refused = Assert.Throws<LicenseException>(() => license.Confirm(OptionLicenses.VirtualMachine | OptionLicenses.Ucs));
            Assert.Contains("Option", refused.Message);
        }

        [Fact]
        public void AnExpiredLicenseIsRefusedEvenForAnOptionItHolds()
        {
            var license = new License { Option = OptionLicenses.VirtualMachine, Limit = DateTime.Now.AddDays(-1) };

            var refused = Assert.Throws<LicenseException>(() => license.Confirm(OptionLicenses.VirtualMachine));
            Assert.Contains("Expired", refused.Message);
        }
    }
}
