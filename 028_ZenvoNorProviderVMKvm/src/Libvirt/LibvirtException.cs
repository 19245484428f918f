/*
 * An internal exception type for libvirt errors, built on ApplicationException with the standard
 * constructor forms.
 */
using System;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
    internal class LibvirtException : ApplicationException
    {
        internal LibvirtException() : base() { }
        internal LibvirtException(string message) : base(message) { }
        /// <summary>
        /// Keeps the causing exception as InnerException so its details stay available.
        /// </summary>
        internal LibvirtException(string message, Exception inner) : base(message, inner) { }
    }


}
