/*
 * Base class that remembers, per virtual machine identifier, the host each machine was reserved
 * on. Subclasses call AddReserved after a successful reservation. Unreserve and UnreserveAll hand
 * each cached pair to the subclass's Unreserve and then drop it. Every cache access holds the lock
 * on the cache.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    // 配置戦略で参照する空きリソースの予約を管理するために利用する
    internal abstract class ReservationManager
    {
        // 子クラスによる予約解除
        protected abstract void Unreserve(Model.Manager host, Model.Machine vm);

        protected void AddReserved(Model.Manager host, Model.Machine vm)
        {
            lock (cache)
            {
                // Reserving the same machine again overwrites its entry, so only the latest host
                // is released.
                cache[vm.Identifier] = new HostAndVM(host, vm);
            }
        }

        // 配置戦略で予約された仮想マシンの予約を解除する
        public void Unreserve(Model.Machine vm)
        {
            lock (cache)
            {
                HostAndVM pair;
                // A machine that was never cached is ignored.
                if (!cache.TryGetValue(vm.Identifier, out pair)) return;

                // The subclass release runs while the lock is held; the entry is removed only if
                // it returns normally.
                Unreserve(pair.Host, pair.VM);
                cache.Remove(vm.Identifier);
            }
        }

        public void UnreserveAll()
        {
            lock (cache)
            {
                foreach (var pair in cache.Values)
                    Unreserve(pair.Host, pair.VM);
                cache.Clear();
            }
        }

        private Dictionary<Guid, HostAndVM> cache = new Dictionary<Guid, HostAndVM>();

        protected ReservationManager() { }

        class HostAndVM
        {
            public Manager Host { get { return host; } }
            public Machine VM { get { return vm; } }

            public HostAndVM(Manager host, Machine vm)
            {
				this.host = host;
				this.vm = vm;
			}

			Manager host;
			Machine vm;
        }
    }
}
