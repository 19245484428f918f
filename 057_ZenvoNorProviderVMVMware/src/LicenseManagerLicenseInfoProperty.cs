/*
 * Internal list of license info property names; casing differs between members such as
 * inUseFeatures and ProductName.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    enum LicenseManagerLicenseInfoProperty
    {
        inUseFeatures,
        ProductName,
        ProductVersion,
        Evaluation,
        feature,
        expirationHours,
        expirationMinutes,
        expirationDate,
    }
}
