// Stand-in for the rest of the WSMan Automation COM library's embedded interop types (wsmauto.dll,
// Windows only; no registry serves it): the base interfaces of 056's IWSManEx3 and the WSMan
// class interface that WinrmSession casts the automation object to. Compiled into the library
// beside 056's own WSManAutomation declarations. Where the COM class is not registered (as on
// this machine), creating it fails, as it does on such a Windows host.
namespace WSManAutomation
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("190D8637-5CD3-496D-AD24-69636BB5A3B5"), TypeIdentifier]
    public interface IWSMan
    {
    }

    [ComImport, Guid("2D53BDAA-798E-49E6-A1AA-74D01256F411"), TypeIdentifier]
    public interface IWSManEx : IWSMan
    {
    }

    [ComImport, Guid("1D1B5AE0-42D9-4021-8261-3987619512E9"), TypeIdentifier]
    public interface IWSManEx2 : IWSManEx, IWSMan
    {
    }

    /// <summary>The class interface of the WSMan automation object.</summary>
    [ComImport, Guid("6400E966-011D-4EAC-8474-049E0848AFAD"), TypeIdentifier]
    public interface WSMan : IWSManEx3
    {
    }
}
