/*
 * Looks up XenAPI Host records for a Session or ApiCache. It resolves them from XenRef handles,
 * UUID strings, Host objects, or a Machine model whose ExtendedParameters hold the host UUID under
 * Converter.EXTENDED_HOST_UUID. Most overloads turn their input into a UUID, then go through
 * GetReference(string) and GetApi(XenRef<Host>), which hand Host.get_by_uuid and Host.get_record
 * to the FactoryBase helpers. Master checks take the pool from Factory.Pool.GetApi() and compare
 * its master's UUID, and version checks read the host's product version through Mapper.
 * Machine-based helpers answer false or null when the model has no host UUID entry.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Xen;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// サーバ(ハイパーバイザー)Factory
	/// </summary>
	class HostFactory : FactoryBase
	{
		// Constructor
		internal HostFactory(Session session, XenApiFactory factory) : base(session, factory) { }
		/// <summary>
		/// Either a live Session or an ApiCache can back the lookups; both go straight to
		/// FactoryBase together with the owning XenApiFactory.
		/// </summary>
		internal HostFactory(ApiCache cache, XenApiFactory factory) : base(cache, factory) { }


		// Method
		internal virtual Host GetApi(XenRef<Host> reference)
		{
			// Hands Host.get_record to the base helper, which fetches the full record for this
			// reference.
			return this.GetApi(Host.get_record, reference);
		}

		internal Host GetApi(string uuid)
		{
			return GetApi(GetReference(uuid));
		}

		internal virtual XenRef<Host> GetReference(string uuid)
		{
			return this.GetReference(Host.get_by_uuid, uuid);
		}

		internal XenRef<Host> GetReference(Host api)
		{
			if (api != null)
			{
				// The reference is looked up again from the object's uuid rather than taken from
				// the record; a null Host gives null.
				return GetReference(api.uuid);
			}
			return null;
		}

		internal XenRef<Host> GetReference(Machine machine)
		{
			// A machine without the host UUID entry gives null instead of reaching the indexer
			// below, which would throw KeyNotFoundException.
			if (!machine.ExtendedParameters.ContainsKey(Converter.EXTENDED_HOST_UUID))
			{
				return null;
			}
			return GetReference(machine.ExtendedParameters[Converter.EXTENDED_HOST_UUID]);
		}

		/// <summary>
		/// ホートマシンモデルからハイパーバイザーを取得する。
		/// </summary>
		/// <param name="machine"></param>
		/// <returns></returns>
		internal Host GetApi(Machine machine)
		{
			if (!machine.ExtendedParameters.ContainsKey(Converter.EXTENDED_HOST_UUID))
			{
				return null;
			}
			// GetReference(Machine) repeats the same key check, so this path always has a UUID to
			// resolve.
			return GetApi(GetReference(machine));
		}


		internal virtual List<Host> GetApiList()
		{
			return this.GetAllApi<Host>(Host.get_all_records);
		}


		/// <summary>
		/// プールからマスターのハイパーバイザーを取得する
		/// </summary>
		/// <param name="api"></param>
		/// <returns></returns>
		[System.Obsolete("GetMaster()を使用して下さい。このメソッドは廃止予定です。")]
		internal Host GetApi(Pool api)
		{
			return GetApi(api.master);
		}


		/// <summary>
		/// マスターのハイパーバイザーを取得する
		/// </summary>
		/// <returns></returns>
		internal Host GetMaster()
		{
			// Reads the master reference from the pool returned by Factory.Pool.GetApi() and
			// resolves it into a full Host record.
			return GetApi(Factory.Pool.GetApi().master);
		}


		/// <summary>
		/// APIのハイパーバイザーがマスターかを判定する
		/// </summary>
		/// <param name="host">マスター確認をしたい物理サーバのAPI</param>
		/// <returns></returns>
		internal bool IsMaster(Host host)
		{
			return IsMaster(host.uuid);
		}


		/// <summary>
		/// マシンモデルのハイパーバイザーがマスターかを判定する
		/// </summary>
		/// <param name="model">マスター確認のモデル</param>
		/// <returns></returns>
		internal bool IsMaster(Machine model)
		{
			if ((model == null) || (!model.ExtendedParameters.ContainsKey(Converter.EXTENDED_HOST_UUID)))
			{
				return false;
			}
			return IsMaster(model.ExtendedParameters[Converter.EXTENDED_HOST_UUID]);
		}


		private bool IsMaster(string uuid)
		{
			// Plain string equality, so the match is ordinal and case-sensitive; each call fetches
			// the pool and its master again.
			return (GetMaster().uuid == uuid);
		}


		internal bool HasHost(Machine model)
		{
			if ((model == null) || (!model.ExtendedParameters.ContainsKey(Converter.EXTENDED_HOST_UUID)))
			{
				return false;
			}
			else if (this.HasHost(model.ExtendedParameters[Converter.EXTENDED_HOST_UUID]))
			{
				return true;
			}
			return false;
		}


		internal bool HasHost(string uuid)
		{
			// A null or empty UUID answers false without any server lookup.
			if ((uuid == null) || ("" == uuid))
			{
				return false;
			}
			return HasHost(GetReference(uuid));
		}


		internal bool HasHost(XenRef<Host> reference)
		{
			// The handle is cast to string so that an empty reference also counts as no host,
			// before any record fetch.
			if ((reference == null) || ((string)reference == ""))
			{
				return false;
			}

			// Presence is decided only by whether the record fetch yields a non-null Host.
			if (GetApi(reference) != null)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// ストレージがデタッチ状態だとNULLを返す
		/// </summary>
		/// <param name="sr"></param>
		/// <returns></returns>
		internal XenRef<Host> GetReference(SR sr)
		{
			// The loop returns on its first PBD, so the result is that PBD's host and any further
			// PBDs are not looked at.
			foreach (var item in sr.PBDs)
			{
				var pbd = Factory.PBD.GetApi(item);
				var n = pbd.host;
				return n;
			}

			return null;
		}


		#region GetCount

		internal int GetHostCount()
		{
			// Counts the references from Host.get_all without fetching any full records.
			return GetAllReference<Host>(Host.get_all).Count;
		}


        // for SC
		internal Version GetXenServerVersion(XenRef<Host> hostRef)
		{
			// 指定のホストオブジェクトを取得
			Host api = GetApi(hostRef);
			if (api == null)
			{
				return null;
			}

			// Mapper.GetManagerProductVersion derives the Version from the Host record; a host
			// that cannot be fetched gives null.
			return Mapper.GetManagerProductVersion(api);
		}


        // for SC
		/// <summary>
		/// マシンモデルからXenServerバージョンを取得
		/// </summary>
		/// <param name="VMSMachine"></param>
		/// <returns></returns>
		internal Version GetXenServerVersion(Machine VMSMachine)
		{
			if (VMSMachine == null)
			{
				return null;
			}

			Host api = GetApi(VMSMachine);
			if (api == null)
			{
				return null;
			}

			return Mapper.GetManagerProductVersion(api);
		}

		/// <summary>
		/// 物理サーバのバージョンが指定したバージョンかどうか
		/// </summary>
		/// <param name="host"></param>
		/// <returns></returns>
		internal bool IsAboveHostVersion(Host host, Version compareVer)
		{
			if (host == null)
			{
				return false;
			}

			Version ver = Mapper.GetManagerProductVersion(host);
			// A null version fails every threshold, and equal versions pass: with a host at 6.2.0
			// and compareVer 6.2.0 the result is true.
			if ((ver != null) && (ver >= compareVer))
			{
				return true;
			}

			return false;
		}

		internal bool IsAboveHostVersion(Machine hostMachine, Version compareVer)
		{
			// A machine without a host UUID gives a null Host, which the overload above turns into
			// false.
			return IsAboveHostVersion(GetApi(hostMachine), compareVer);
		}

		#endregion

	}
}
