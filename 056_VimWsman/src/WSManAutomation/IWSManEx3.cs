/*
 * COM interface for the WSMan automation object, which builds sessions and connection options and
 * reports session flag bits.
 */
namespace WSManAutomation
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("6400E966-011D-4EAC-8474-049E0848AFAD"), TypeIdentifier]
    public interface IWSManEx3 : IWSManEx2, IWSManEx, IWSMan
    {
        /// <summary>
        /// Returns an IDispatch object that callers cast to IWSManSession. The optional defaults
        /// let a caller omit the connection string and flags.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1)]
        object CreateSession([In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string connection, [In, Optional, DefaultParameterValue(0)] int flags, [In, MarshalAs(UnmanagedType.IDispatch), Optional] object connectionOptions);
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(2)]
        object CreateConnectionOptions();
        [DispId(7)]
        int SessionFlagCredUsernamePassword();
        [DispId(8)]
        int SessionFlagSkipCACheck();
        [DispId(9)]
        int SessionFlagSkipCNCheck();
        [DispId(12)]
        int SessionFlagUseBasic();
        [DispId(30)]
        int SessionFlagSkipRevocationCheck();
    }
}
