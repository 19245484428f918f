
/*
 * Exception type for connection errors in the libvirt layer; it adds nothing to LibvirtException
 * beyond its two constructors.
 */
namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
    /// <summary>
    /// Libvirt内のコネクションエラー
    /// </summary>
    internal class LibvirtConnectionException : LibvirtException
    {
        internal LibvirtConnectionException()
            : base()
        { }

        internal LibvirtConnectionException(string message)
            : base(message)
        { }
    }
}
