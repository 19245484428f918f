/*
 * Internal product line identifiers; gsx is 0, esx 1, vpx 2, embeddedEsx 3.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    enum ProductLineID
    {
        gsx,
        esx,
        vpx,
        embeddedEsx,
    }
}
