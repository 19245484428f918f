/*
 * Resolves XenAPI storage repositories and picks them by content type and sharing. Candidate SRs
 * come from a host's PBDs or from a VM's VBD to VDI to SR chain; each is fetched once, and ISO SRs
 * are dropped. Predicate overloads then keep only shared or only non-shared ones.
 * GetApiMaxEmpty(Host, VM reference) combines these: it sizes the VM's disks through Factory.VDI,
 * prefers shared SRs the template uses and the host can reach, then the other fallbacks, and
 * finally the host SR with most free space that fits. Free space is physical size minus
 * utilisation, floored at zero.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Provider.VM.Xen;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// ストレージrepositoryFactory
	/// </summary>
	class SRFactory : FactoryBase
	{
		// Constructor
		internal SRFactory(Session session, XenApiFactory factory) : base(session, factory) { }
		internal SRFactory(ApiCache cache, XenApiFactory factory) : base(cache, factory) { }


		// Method
		internal virtual SR GetApi(XenRef<SR> reference)
		{
			return this.GetApi(SR.get_record, reference);
		}

		internal SR GetApi(string uuid)
		{
			return GetApi(GetReference(uuid));
		}

		internal virtual XenRef<SR> GetReference(string uuid)
		{
			return this.GetReference(SR.get_by_uuid, uuid);
		}

		internal XenRef<SR> GetReference(SR api)
		{
			if (api != null)
			{
				return GetReference(api.uuid);
			}
			return null;
		}

		#region 複雑な抽出条件が必要な取得処理

		/// <summary>
		/// ハイパーバイザーからディスクのストレージを取得する
		/// </summary>
		/// <returns></returns>
		internal List<SR> GetApiListOnlyDisk()
		{
			return GetApiList(delegate(SR api)
			{
				// Runs over every SR record, not one host's; an SR whose PBDs list is null or
				// empty is excluded along with ISO SRs.
				return ((!IsIso(api)) &&
					(api.PBDs != null) && (api.PBDs.Count > 0));
			});
		}


		/// <summary>
		/// ハイパーバイザーからディスクのストレージを取得する(共有ストレージのみ)
		/// </summary>
		/// <param name="host">ハイパーバイザー</param>
		/// <returns>ストレージ</returns>
		internal List<SR> GetApiListOnlyDiskForShared(Host host)
		{			
			return GetApiList(host, delegate(SR api)
			{		
				// Keeps the shared SRs among those the host's PBDs point to.
				return ((!IsIso(api)) && (api.shared));
			});
		}

		/// <summary>
		/// VMからディスクのストレージを取得する(共有ストレージのみ)
		/// </summary>
		/// <param name="vmRef">VM</param>
		/// <returns>ストレージ</returns>
		private List<SR> GetApiListOnlyDiskForShared(XenRef<XenAPI.VM> vmRef)
		{
			return GetApiList(vmRef, delegate(SR api)
			{
				// Keeps the shared SRs among those the VM's disks sit on; used for the template
				// check in GetApiMaxEmpty.
				return ((!IsIso(api)) && (api.shared));
			});
		}


		/// <summary>
		/// VMからディスクのストレージを取得する(非共有ストレージのみ)
		/// </summary>
		/// <param name="vmRef">VM</param>
		/// <returns>ストレージ</returns>
		private List<SR> GetApiListOnlyDiskForNotShared(XenRef<XenAPI.VM> vmRef)
		{
			return GetApiList(vmRef, delegate(SR api)
			{
				// Keeps the VM disk SRs whose shared flag is false.
				return ((!IsIso(api)) && (false == api.shared));
			});
		}



		/// <summary>
		/// ハイパーバイザーからディスクのストレージを取得する(非共有ストレージのみ)
		/// </summary>
		/// <param name="host">ハイパーバイザー</param>
		/// <returns>ストレージ</returns>
		internal List<SR> GetApiListOnlyDiskForNotShared(Host host)
		{
			return GetApiList(host, delegate(SR api)
			{
				return ((!IsIso(api)) && (false == api.shared));
			});
		}

		/// <summary>
		/// ストレージ情報のリストをフィルタリングして返却
		/// </summary>
		/// <param name="condition"></param>
		/// <returns></returns>
		private List<SR> GetApiList(GetCondition condition)
		{
			List<SR> srs = new List<SR>();
			foreach (SR sr in this.GetAllApi<SR>(SR.get_all_records))
			{
				// condition sees each full SR record, and the result keeps the order of
				// SR.get_all_records.
				if (condition(sr))
				{
					srs.Add(sr);
				}
			}

			return srs;
		}

		/// <summary>
		/// ハイパーバイザーから取得したストレージ情報をフィルタリングして返却
		/// </summary>
		/// <param name="host"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		private List<SR> GetApiList(Host host, GetCondition condition)
		{
			List<SR> srs = new List<SR>();
			// The host-side candidates already have ISO SRs and repeats removed by
			// GetApiListOnlyDisk(Host), so condition only narrows them further.
			foreach (SR sr in GetApiListOnlyDisk(host))
			{
				if (condition(sr))
				{
                    Logger.TraceAll.Log(string.Format("SR found = {0}", sr.name_label));
					srs.Add(sr);
				}
			}

			return srs;
		}

		/// <summary>
		/// VMから取得したストレージ情報をフィルタリングして返却
		/// </summary>
		/// <param name="vmRef"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		private List<SR> GetApiList(XenRef<XenAPI.VM> vmRef, GetCondition condition)
		{
			List<SR> srs = new List<SR>();
			// The VM record is fetched first by the reference overload of GetApiListOnlyDisk.
			foreach (SR sr in GetApiListOnlyDisk(vmRef))
			{
				if (condition(sr))
				{
                    Logger.TraceAll.Log(string.Format("SR found = {0}", sr.name_label));
					srs.Add(sr);
				}
			}

			return srs;
		}
		#endregion


		#region Check Storage

		/// <summary>
		/// 指定したストレージがISOストレージかどうかの判定を行う
		/// </summary>
		/// <param name="sr"></param>
		/// <returns></returns>
		private bool IsIso(SR sr)
		{
			// Either field equal to "iso" marks the SR as ISO; the comparison is case-sensitive.
			if (sr.type == "iso" || sr.content_type == "iso")
			{
				// ISO形式の場合は、ストレージ情報を返却しない
				return true;
			}
			return false;
		}


		/// <summary>
		/// 指定したストレージがCDVD(リムーバブルストレージ)かどうかの判定を行う
		/// </summary>
		/// <param name="sr"></param>
		/// <returns></returns>
		internal bool IsRemovableStorage(SR sr)
		{
			// bug9835対策(名称の大小文字対応)
			return XenApiUtility.IsRemovableStorage(sr);
		}

		internal bool IsNFS(SR sr)
		{
			if (sr == null)
			{
				return false;
			}
			// Case-insensitive compare, so "NFS" and "nfs" both match; a null SR is reported as
			// not NFS.
			return (0 == String.Compare(sr.type,  "nfs", true));
		}

		internal bool IsNFS(XenRef<SR> srRef)
		{
			return IsNFS(GetApi(srRef));
		}

        internal bool IsNotSharedStorage(SR sr)
        {
            // Counterpart of IsSharedStorage; both read sr.shared directly, so sr must be
            // non-null.
            return (!IsIso(sr)) && (false == sr.shared);
        }

		/// <summary>
		/// 指定したストレージが共有したものかどうかの判定を行う
		/// </summary>
		/// <param name="sr"></param>
		/// <returns></returns>
		internal bool IsSharedStorage(SR sr)
		{
			return (!IsIso(sr) && sr.shared);
		}
		#endregion


		#region GetApiListOnlyDisk

		internal List<SR> GetApiListOnlyDisk(Host api)
		{
			List<XenRef<SR>> list = new List<XenRef<SR>>();
			// One SR reference per PBD; repeats are removed later by the private list overload.
			foreach (XenRef<PBD> reference in api.PBDs)
			{
				PBD pbd = Factory.PBD.GetApi(reference);
				list.Add(pbd.SR);
			}
			return GetApiListOnlyDisk(list);
		}

		internal List<SR> GetApiListOnlyDisk(XenAPI.VM api)
		{
			List<XenRef<SR>> list = new List<XenRef<SR>>();
			foreach (XenRef<VBD> reference in api.VBDs)
			{
				VBD vbd = Factory.VBD.GetApi(reference);
				// Each link of the VBD, VDI and SR chain is checked, and a VBD with a missing
				// record or no VDI reference is skipped without logging.
				if (vbd == null)
				{
					continue;
				}
				if (vbd.VDI == null)
				{
					continue;
				}

				VDI vdi = Factory.VDI.GetApi(vbd.VDI);
				if (vdi == null)
				{
					continue;
				}
				if (vdi.SR != null)
				{
					list.Add(vdi.SR);
				}
			}
			return GetApiListOnlyDisk(list);
		}

		internal List<SR> GetApiListOnlyDisk(XenRef<XenAPI.VM> reference)
		{
			return GetApiListOnlyDisk(Factory.VM.GetApi(reference));
		}

		private List<SR> GetApiListOnlyDisk(List<XenRef<SR>> list)
		{
			List<SR> storages = new List<SR>();
			foreach (XenRef<SR> reference in list)
			{
				// An SR record that cannot be fetched is logged and skipped.
				SR sr = GetApi(reference);
				if (sr == null)
				{
					Logger.TraceAll.Log("SR not found.");
					continue;
				}

				// ISO SRs and SRs already in the list both go to the debug skip log; List.Contains
				// decides what counts as already present.
				if (!IsIso(sr) && !storages.Contains(sr))
				{
					storages.Add(sr);
					
				}
				else
				{
					Logger.Debug.Log(string.Format(" Skip SR (Name=[{0}], " +
												"content_type=[{1}], type=[{2}], uuid=[{3}])",
										sr.name_label, sr.content_type, sr.type,sr.uuid));
				}
			}
			return storages;
		}

		
		#endregion


		/// <summary>
		/// ハイパーバイザーから指定したストレージ情報を取得
		/// </summary>
		/// <param name="host"></param>
		/// <param name="diskname"></param>
		/// <returns></returns>
		internal SR GetApiByName(Host host, string diskname)
		{
			List<SR> apis = GetApiListOnlyDisk(host);
			foreach (SR api in apis)
			{
				// Exact, case-sensitive match on name_label; when names repeat, the first SR in
				// host order wins.
				if (api.name_label == diskname)
				{
					return api;
				}
			}
			return null;
		}


		/// <summary>
		/// 指定したハイパーバイザーがVMに対して空き領域が多いストレージを返却
		/// </summary>
		/// <param name="host"></param>
		/// <param name="reference"></param>
		/// <returns></returns>
		internal SR GetApiMaxEmpty(Host host, XenRef<XenAPI.VM> reference)
		{
			// 選択したホストが利用可能な全ストレージを取得
			List<SR> hostList = Factory.SR.GetApiListOnlyDisk(host);


			// テンプレートで使用可能なストレージを取得
			List<SR> templateList = Factory.SR.GetApiListOnlyDiskForShared(reference);


			// requestSize comes from Factory.VDI.GetSize for the VM reference and is the least
			// free space any chosen SR must have.
			long requestSize = Factory.VDI.GetSize(reference);
			// First branch: the template's disks sit on shared SRs. These are narrowed to the ones
			// the host also sees, and if none has room, any shared SR of the host that fits is
			// tried.
			if (templateList != null && templateList.Count > 0)
			{
                templateList = ChoiceHostAccessibleSrs(hostList, templateList);

                // 共有SR上に空きがあるか確認
                SR resultSr = GetApiMaxEmpty(requestSize, templateList);
                if (resultSr != null)
                    return resultSr;

                // 配置先のハイパーバイザーにアサインされており共有SRかつテンプレートに配置できる
                resultSr = GetApiMaxEmptyFromShared(host, requestSize);
                if (resultSr != null)
                    return resultSr;
				
			}
			else
			{
				// 選択したホストは共有ストレージを持っているか確認
                bool hasShared = false;
                // Second branch: the template has no shared disk SR, so the host's own mix of
                // shared and non-shared SRs picks the next step.
                foreach (SR tmp in hostList)
                {
                    if (Factory.SR.IsSharedStorage(tmp))
                    {
                        hasShared = true;
                        break;
                    }
                }
				if (hasShared)
				{
					Logger.TraceAll.Log("Host has Shared Storage");
					// Any shared SR of the host that fits is taken; the template's non-shared SRs
					// are not tried on this path.
					SR resultSr = GetApiMaxEmptyFromShared(host, requestSize);
					if (resultSr != null)
						return resultSr;
			
				}
				else
				{
					Logger.TraceAll.Log("Host has not Shared Storage");
					// テンプレートに配置された非共有ストレージを取得
					List<SR> shareList = Factory.SR.GetApiListOnlyDiskForNotShared(reference);
					// Without shared storage on the host, the template's non-shared SRs that the
					// host can also reach are tried.
					if (shareList != null && shareList.Count > 0)
					{
                        // 配置先のハイパーバイザーにアサインされており非共有SRかつテンプレートに配置できる
                        shareList = ChoiceHostAccessibleSrs(hostList, shareList);
						SR resultSr = GetApiMaxEmpty(requestSize, shareList);
						if (resultSr != null)
							return resultSr;
			
					}

				}
			}
            
			// 該当なしの場合は適当なSRを戻す
			return GetApiMaxEmpty(requestSize, hostList);
		}

		private SR GetApiMaxEmpty(Host host, long requestSize)
		{
			// Shared SRs of the host come first; non-shared ones are tried only when no shared SR
			// has room.
			SR max = GetApiMaxEmptyFromShared(host, requestSize);
			if (null == max)
			{
				max = GetApiMaxEmptyFromNoShared(host, requestSize);
			}
			return max;
		}

        /// <summary>
        /// テンプレート側で配置可能なSRが、対象ホストから配置可能であることを確認。
        /// テンプレートは共有SRであるためプールに属しておりプール配下にあるホストからは参照可能であることが条件であるため、
        /// 一致するUUIDのチェックをすることにより、対象ホストから配置可能なSRのみを返却する。
        /// </summary>
        /// <param name="allHostSrs"></param>
        /// <param name="vmSrs"></param>
        /// <returns></returns>
        private List<SR> ChoiceHostAccessibleSrs(List<SR> allHostSrs, List<SR> vmSrs)
        {
            // ホストから利用可能なSRだけを集める
            List<SR> choicedList = new List<SR>();
            // Keeps the order and entries of vmSrs, and an SR stays only when some host SR has the
            // same non-null uuid, compared ordinally with Equals.
            foreach (SR fromVmSr in vmSrs)
            {
                if (null != fromVmSr.uuid)
                {
                    foreach (SR forHostSr in allHostSrs)
                    {
                        if (null != forHostSr.uuid)
                        {
                            if (forHostSr.uuid.Equals(fromVmSr.uuid))
                            {
                                choicedList.Add(fromVmSr);
                                break;
                            }
                        }
                    }
                }
            }
            return choicedList;
        }

		private SR GetApiMaxEmptyFromShared(Host host, long requestSize)
		{
			return GetApiMaxEmpty(requestSize, Factory.SR.GetApiListOnlyDiskForShared(host));
		}

		private SR GetApiMaxEmptyFromNoShared(Host host, long requestSize)
		{
			return GetApiMaxEmpty(requestSize, Factory.SR.GetApiListOnlyDiskForNotShared(host));
		}

		private SR GetApiMaxEmpty(long requestSize, List<SR> apis)
		{
			SR max = null;
			// maxEmptySize starts at 0, so an SR with no free space is never picked, even when
			// requestSize is 0.
			long maxEmptySize = 0;
            long emptySize = 0;

            Logger.TraceAll.Log(string.Format("RequestSize = {0}", requestSize));

			foreach (SR api in apis)
			{
                emptySize = GetEmptySize(api);

                //通常ディスクサイズと同じ容量でもストレージが足りる場合はOK
				if (requestSize <= emptySize && emptySize > maxEmptySize)
				{
					max = api;
					maxEmptySize = emptySize;
				}
			}
			return max;
		}


        private long GetEmptySize(SR sr)
        {
            //ストレージサイズからストレージ利用量を差し引いて算出
            long emptySize = (sr.physical_size - sr.physical_utilisation);

            Logger.TraceAll.Log(string.Format("emptySize = {0} SR = [{1}]", emptySize, sr.name_label));

            // Floored at zero: physical size 100 with utilisation 120 gives 0 rather than -20.
            if (emptySize >= 0)
            {
                return emptySize;
            }
            else
            {
                //減算値がマイナスの場合は、0を利用する
                return 0;
            }

        }

        internal bool IsFastCloneSupport(XenRef<SR> srRef, Version productVersion)
        {
            SR sr = GetApi(srRef);
            // An SR record that cannot be fetched answers false before the version is considered.
            if (null == sr)
            {
                return false;
            }

            Version fastCloneSupportVersion = new Version("5.5.0");
            // A product version at or above 5.5.0 answers true for any SR type; a null version
            // falls through to the type list.
            if ((null != productVersion) && (productVersion >= fastCloneSupportVersion))
            {
                return true;
            }

            string[] supportSrType =
            {
                "nfs",
                "ext",
                "netapp",
                "equal",
            };
            // The SR type must equal one listed entry as a whole string, compared
            // case-insensitively.
            foreach (string type in supportSrType)
            {
                if (0 == String.Compare(sr.type, type, true))
                {
                    return true;
                }
            }

            return false;
        }

        internal XenRef<SR> GetSrReferenceByVmSystemDisk(XenAPI.VM vm)
        {
            if (null == vm)
            {
                return null;
            }
            // Factory.VDI.GetApiOnlySystemDisk picks the VM's system-disk VDI, and its SR
            // reference is returned as it stands.
            VDI vdi = Factory.VDI.GetApiOnlySystemDisk(vm);
            if (null == vdi)
            {
                return null;
            }
            return vdi.SR;
        }

		#region APIクラス

		/// <summary>
		/// Predicate handed to the private GetApiList overloads to keep or drop each SR.
		/// </summary>
		private delegate bool GetCondition(SR api);

		#endregion

	}
}
