/*
 * Keeps one process-wide table of reservations: for each resource pool, keyed by its Identifier, a
 * ReservedResourcePool records what each VM definition reserved and a running total. Reserve
 * creates the pool entry on demand and adds to both the VM's share and the total. Unreserve
 * subtracts a VM's whole share and drops pool entries left with no VMs, and GetReserved hands back
 * copies. Public methods lock the outer table first and only then a pool's VM dictionary, so the
 * two levels change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;

namespace ZenvoNor.Provider {
  /// <summary>
  /// リソースプールの予約情報の管理．
  /// </summary>
  public class ResourcePoolReservation {
    // ---------------------------------------------------------
    /// <summary>
    /// シングルトン．
    /// </summary>
    private static ResourcePoolReservation instance = new ResourcePoolReservation();

    /// <summary>
    /// テーブル
    /// キー：リソースプールのID
    /// 値：(キー：VM定義のID，値：確保した資源)の辞書
    /// </summary>
    private Dictionary<Guid, ReservedResourcePool> reservedRPs =
        new Dictionary<Guid, ReservedResourcePool>();

    // ---------------------------------------------------------
    /// <summary>
    /// コンストラクタ．
    /// Instanceプロパティを介して取得して使うこと．
    /// </summary>
    private ResourcePoolReservation() {}
    /// <summary>
    /// このクラスの唯一のインスタンスを参照する．
    /// </summary>
    public static ResourcePoolReservation Instance { get { return instance; } }

    // ---------------------------------------------------------
    /// <summary>
    /// リソースプールに対して指定した資源が確保されていることを登録する．
    /// </summary>
    /// <param name="rp">資源が確保されたリソースプール．</param>
    /// <param name="vmDefinition">資源を確保した仮想マシン．</param>
    /// <param name="resource">確保された資源</param>
    public void Reserve(ResourcePoolCompound rp, ServerDefinition vmDefinition, ResourceSet resource) {
      // The lookup, creation and reservation run under one table lock, so two callers reserving on
      // the same new pool cannot each create an entry and lose one reservation.
      lock (reservedRPs) {
        ReservedResourcePool reservedRP;
        if (!reservedRPs.TryGetValue(rp.Identifier, out reservedRP)) {
          reservedRP = new ReservedResourcePool(rp);
          reservedRPs[rp.Identifier] = reservedRP;
        }

        // Repeated calls for the same pool and VM definition add to that VM's existing share
        // instead of replacing it.
        reservedRP.Reserve(vmDefinition, resource);
        Logger.Trace(Resource.ReservationTableCount, reservedRPs.Count);
      }
    }

    /// <summary>
    /// リソースプールに対して指定した仮想マシンが確保した資源情報を削除する．
    /// </summary>
    /// <param name="rp">資源が確保したリソースプール．</param>
    /// <param name="vmDefinition">資源を確保していた仮想マシン．</param>
    public void Unreserve(ResourcePoolCompound rp, ServerDefinition vmDefinition) {
      lock (reservedRPs) {
        ReservedResourcePool reservedRP;
        // A pool with no entry has nothing to release, so the call does nothing.
        if (!reservedRPs.TryGetValue(rp.Identifier, out reservedRP)) return;

        reservedRP.Unreserve(vmDefinition);
        // Dropping pools whose last VM left keeps empty entries out of the table; a later Reserve
        // recreates the entry from the pool passed in.
        if (reservedRP.IsEmpty) reservedRPs.Remove(rp.Identifier);
        Logger.Trace(Resource.ReservationTableCount, reservedRPs.Count);
      }
    }

    /// <summary>
    /// リソースプールに対して予約されている資源の情報を取得する．
    /// </summary>
    /// <param name="rp">予約情報を取得するリソースプール</param>
    /// <param name="vmDefinitionIds">このリソースプールで予約を行っているVM定義のID（取得用）．</param>
    public ResourceSet GetReserved(ResourcePoolCompound rp, out HashSet<Guid> vmDefinitionIds) {
      lock (reservedRPs) {
        ReservedResourcePool reservedRP;
        // An unknown pool gets a temporary empty entry that is not stored, so the caller receives
        // an empty ResourceSet and an empty ID set, and reads never grow the table.
        if (!reservedRPs.TryGetValue(rp.Identifier, out reservedRP)) {
          reservedRP = new ReservedResourcePool(rp);
        }

        // The resource set comes back as a new ResourceSet and the IDs as a new set, so later
        // changes to the table do not alter what the caller holds.
        return reservedRP.GetReserved(out vmDefinitionIds);
      }
    }

    // ---------------------------------------------------------
    /// <summary>
    /// 資源を予約確保している仮想マシン定義の情報を保持するクラス．
    /// </summary>
    private class ReservedVMDefinition {
      /// <summary>
      /// 予約確保を行っている仮想マシン定義
      /// </summary>
      private ServerDefinition vmDefinition;
      public ServerDefinition VMDefinition { get { return vmDefinition; } }

      /// <summary>
      /// 予約確保しているリソースプールの資源情報
      /// </summary>
      private ResourceSet resource = new ResourceSet();
      public ResourceSet Resource { get { return resource; } }

      /// <summary>
      /// コンストラクタ．
      /// </summary>
      public ReservedVMDefinition(ServerDefinition vmDefinition) {
        this.vmDefinition = vmDefinition;
      }
    }

    /// <summary>
    /// 予約資源を保持するリソースプールクラス．
    /// </summary>
    private class ReservedResourcePool {
      /// <summary>
      /// 予約情報を保持するリソースプール．
      /// </summary>
      private ResourcePoolCompound resourcePool;
      public ResourcePoolCompound ResourcePool { get { return resourcePool; } }

      /// <summary>
      /// 予約情報を保持する仮想マシンの辞書（キー：VM定義ID，値：VM定義情報）
      /// </summary>
      private Dictionary<Guid, ReservedVMDefinition> reservedVMs = new Dictionary<Guid, ReservedVMDefinition>();

      /// <summary>
      /// 予約情報を表現するリソースセット．
      /// </summary>
      private ResourceSet reservedResource = new ResourceSet();
      /// <summary>
      /// 予約情報を表現するリソースセット．
      /// </summary>
      public ResourceSet ReservedResource { get { return reservedResource; } }

      /// <summary>
      /// 予約情報が空かどうか．
      /// </summary>
      public bool IsEmpty {
        get {
          // The outer Unreserve reads this right after a removal to decide whether to drop the
          // pool from the table.
          lock (reservedVMs) return reservedVMs.Count <= 0;
        }
      }

      /// <summary>
      /// コンストラクタ．
      /// </summary>
      /// <param name="resourcePool">この予約情報が対象とするリソースプール</param>
      public ReservedResourcePool(ResourcePoolCompound resourcePool) {
        this.resourcePool = resourcePool;
      }

      /// <summary>
      /// 指定した仮想マシン定義に対してリソースを予約確保する．
      /// </summary>
      /// <param name="vmDefinition">予約を行う仮想マシン定義．</param>
      /// <param name="resource">予約する資源</param>
      public void Reserve(ServerDefinition vmDefinition, ResourceSet resource) {
        lock (reservedVMs) {
          ReservedVMDefinition reservedVMDefinition;
          // A VM definition's first reservation on this pool creates its record; later ones reuse
          // it.
          if (!reservedVMs.TryGetValue(vmDefinition.Identifier, out reservedVMDefinition)) {
            reservedVMDefinition = new ReservedVMDefinition(vmDefinition);
            reservedVMs[vmDefinition.Identifier] = reservedVMDefinition;
          }

          reservedVMDefinition.Resource.Add(resource);
          // The pool total gets the same set as the VM's share, which is what Unreserve expects
          // when it later subtracts that share from the total.
          reservedResource.Add(resource);
          Logger.Trace(Resource.ResourcePoolReservation_Reserved,
            vmDefinition.HostName, resource, resourcePool.Name, reservedResource);
        }
      }

      /// <summary>
      /// 指定した仮想マシン定義が行っている予約情報を削除する．
      /// </summary>
      /// <param name="vmDefinition">予約情報を削除する仮想マシン定義．</param>
      public void Unreserve(ServerDefinition vmDefinition) {
        lock (reservedVMs) {
          ReservedVMDefinition reservedVMDefinition;
          // Unreserving a VM definition that holds nothing here only logs a trace.
          if (!reservedVMs.TryGetValue(vmDefinition.Identifier, out reservedVMDefinition)) {
            Logger.Trace(Resource.ResourcePoolReservation_NotFound, vmDefinition.HostName, resourcePool.Name);
            return;
          }

          // The whole accumulated share is subtracted at once, so one Unreserve undoes every
          // earlier Reserve for that definition; after Reserve with X and then with Y, both are
          // removed together.
          reservedResource.Subtract(reservedVMDefinition.Resource);
          reservedVMs.Remove(vmDefinition.Identifier);
          Logger.Trace(Resource.ResourcePoolReservation_Unreserved,
            vmDefinition.HostName, resourcePool.Name, reservedResource);
        }
      }

      /// <summary>
      /// リソースプールに対して予約されている資源の情報を取得する．
      /// </summary>
      /// <param name="vmDefinitionIds">この予約情報に対して予約を行っている仮想マシン．（取得用）</param>
      public ResourceSet GetReserved(out HashSet<Guid> vmDefinitionIds) {
        // The IDs and the total are read under the same lock, so they describe the same moment.
        lock (reservedVMs) {
          // 予約を行っている仮想マシンのリストの情報
          vmDefinitionIds = new HashSet<Guid>(reservedVMs.Keys);

          // 予約している資源の情報
          return new ResourceSet(reservedResource);
        }
      }
    }
  }
}
