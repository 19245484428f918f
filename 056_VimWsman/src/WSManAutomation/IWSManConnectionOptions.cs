/*
 * COM interface for connection credentials. Both values are passed as BSTR strings by dispatch id,
 * and the password can only be set.
 */
namespace WSManAutomation
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("F704E861-9E52-464F-B786-DA5EB2320FDD"), TypeIdentifier]
    public interface IWSManConnectionOptions
    {
        [DispId(1)]
        string UserName { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(1)] set; }

        [DispId(2)]
        string Password { [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(2)] set; }
    }
}
