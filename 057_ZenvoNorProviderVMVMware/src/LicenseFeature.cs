/*
 * Internal list of license feature names; backup is 0 and each later member counts up by one, so
 * vsmp is 13.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    enum LicenseFeature
    {
        backup,
        das,
        drs,
        esxExpress,
        esxFull,
        esxHost,
        esxVmtn,
        gsxHost,
        iscsi,
        nas,
        san,
        vc,
        vmotion,
        vsmp,
    }
}
