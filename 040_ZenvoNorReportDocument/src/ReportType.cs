using System;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// Each kind is one bit, so kinds can be combined, e.g. VM | PM is 0x60.
    /// </summary>
    [Flags]
    internal enum ReportType : int
    {
        /// <summary>
        /// Zero means no kind, so a HasFlag test on Unknown is always true.
        /// </summary>
        Unknown        = 0x00000000,  // Unknown
        VMServerGroup  = 0x00000001,  // VM Server Group
        VMGroup        = 0x00000002,  // VM Group
        PMGroup        = 0x00000004,  // PM Group
        Category       = 0x00000008,  // Category
        VMServer       = 0x00000010,  // VM Server
        VM             = 0x00000020,  // VM
        PM             = 0x00000040,  // PM
    }
}
