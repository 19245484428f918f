/*
 * COM session interface. Enumerate takes the resource URI as a VARIANT and returns an IDispatch
 * object that callers cast to IWSManEnumerator.
 */
namespace WSManAutomation
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("FC84FC58-1286-40C4-9DA0-C8EF6EC241E0"), TypeIdentifier]
    public interface IWSManSession
    {
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(6)]
        object Enumerate([In, MarshalAs(UnmanagedType.Struct)] object resourceUri, [In, MarshalAs(UnmanagedType.BStr)] string filter = "", [In, MarshalAs(UnmanagedType.BStr)] string dialect = "", [In] int flags = 0);
    }
}
