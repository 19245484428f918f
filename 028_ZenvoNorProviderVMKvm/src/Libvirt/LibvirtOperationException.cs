/*
 * Declares an internal exception type derived from LibvirtException, with the three conventional
 * constructors passing their arguments to the base.
 */
using System;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt {
	internal class LibvirtOperationException:LibvirtException {
		internal LibvirtOperationException() { }
		internal LibvirtOperationException(string message):base(message) { }
		/// <summary>
		/// Passing inner to the base keeps the underlying failure available as InnerException.
		/// </summary>
		internal LibvirtOperationException(string message,Exception inner):base(message, inner) { }
	}
}
