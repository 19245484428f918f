/*
 * Resource kind codes that are sparse and not in numeric order; zero is Unknown.
 */
using System;

namespace ZenvoNor.WebConnector.Base
{
    public enum WebResourceType
    {
        Unknown = 0x00,

        CPU = 3,
        vCPU = 37,

        Memory = 4,

        Storage = 31,

        VM = 2,
        LUN = 32
    }
}
