/*
 * COM enumerator over results. Callers check AtEndOfStream before each ReadItem, which returns one
 * item's XML text.
 */
namespace WSManAutomation
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("F3457CA9-ABB9-4FA5-B850-90E8CA300E7F"), TypeIdentifier]
    public interface IWSManEnumerator
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(1)]
        string ReadItem();

        bool AtEndOfStream { [DispId(2)] get; }
    }
}
