/*
 * Resolves XenAPI VBD records and works with a VM's disk-type VBDs. It lists them, finds the one
 * at Converter.SYSTEM_DISK_DEVICE_POSITION, and matches a VBD to a given VDI by UUID. It also
 * builds local VBD objects that link a VDI to a VM. The list-based methods walk api.VBDs and fetch
 * each record through GetApi(XenRef<VBD>).
 */
using System;
using System.Collections.Generic;

using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// VBDFactory
	/// </summary>
	class VBDFactory : FactoryBase
	{
		// Constructor
		internal VBDFactory(Session session, XenApiFactory factory) : base(session, factory) { }
		internal VBDFactory(ApiCache cache, XenApiFactory factory) : base(cache, factory) { }


		// Method
		internal virtual VBD GetApi(XenRef<VBD> reference)
		{
			return this.GetApi(VBD.get_record, reference);
		}


		internal VBD GetApi(string uuid)
		{
			return GetApi(GetReference(uuid));
		}


		internal virtual XenRef<VBD> GetReference(string uuid)
		{
			return this.GetReference(VBD.get_by_uuid, uuid);
		}

		internal XenRef<VBD> GetReference(VBD api)
		{
			if ( api != null )
			{
				return GetReference(api.uuid);
			}
			return null;
		}


		/// <summary>
		/// 指定したVMからVBDのAPIを返却
		/// </summary>
		/// <param name="api"></param>
		/// <returns></returns>
		internal List<VBD> GetApiListOnlyDisk(XenAPI.VM api)
		{
			List<VBD> disks = new List<VBD>();
			foreach (XenRef<VBD> reference in api.VBDs)
			{
				VBD disk = GetApi(reference);
				// A VBD record that cannot be fetched is logged with
				// Resources.XEN_LOG_API_NOT_FOUND and skipped.
				if (disk == null)
				{
					Logger.TraceAll.Log(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "VBD"));
					continue;
				}

				// Only vbd_type.Disk entries are kept, so CD and other device types are left out.
				if (disk.type == vbd_type.Disk)
				{
					disks.Add(GetApi(reference));
				}

			}
			return disks;
		}


		/// <summary>
		/// マスター仮想サーバのストレージを取得する
		/// </summary>
		/// <param name="api"></param>
		/// <returns></returns>
		internal VBD GetApiOnlySystemDisk( XenAPI.VM api)
		{
			// 一つのものしか取れない
			List<VBD> disks = GetApiListOnlyDisk(api);
			foreach (VBD disk in disks)
			{
				// userdevice is compared as a string, and the first disk VBD at the system-disk
				// position is returned; none there gives null.
				if (disk.userdevice == Converter.SYSTEM_DISK_DEVICE_POSITION)
				{
					return disk;
				}
			}
			return null;
		}


		/// <summary>
		/// ディスク用のVBDオブジェクトを作成する(まだSendしない)
		/// </summary>
		/// <param name="vmReference"></param>
		/// <param name="vdiReference"></param>
		/// <param name="device"></param>
		/// <returns></returns>
		internal VBD CreateVBD(XenRef<XenAPI.VM> vmReference, XenRef<VDI> vdiReference, string device)
		{
			VBD newDisk = new VBD();

			// Only a VBD at the system-disk position is bootable; every other device position gets
			// false.
			newDisk.bootable = (device == Converter.SYSTEM_DISK_DEVICE_POSITION) ? true : false;
			newDisk.mode = vbd_mode.RW;
			newDisk.type = vbd_type.Disk;
			newDisk.userdevice = device;
			newDisk.VDI = vdiReference;
			newDisk.VM = vmReference;
			newDisk.unpluggable = true;

			return newDisk;
		}

        /// <summary>
        /// 指定のVMが持つVBDを取得する
        /// </summary>
        /// <param name="vm">VM</param>
        /// <param name="disk">検索対象のVDI</param>
        /// <returns>発見したVBD(見つからない時はNULL)</returns>
        internal VBD GetApi(XenAPI.VM vm, VDI disk)
        {
            if (null == vm || null == disk)
            {
                return null;
            }

            // Each disk VBD's VDI is fetched, and the first whose uuid equals disk.uuid
            // case-insensitively is returned.
            foreach (VBD vbd in Factory.VBD.GetApiListOnlyDisk(vm))
            {
                if (null != vbd)
                {
                    VDI vdi = Factory.VDI.GetApi(vbd);
                    if (null != vdi && 0 == String.Compare(vdi.uuid, disk.uuid, true))
                    {
                        return vbd;
                    }
                }
            }
            return null;
        }
	}
}
