/*
 * Pairs a host definition record with the physical machine record assigned to it, and either
 * record may be missing. Each accessor checks the matching assigned flag first and returns
 * Guid.Empty or null rather than reading a missing record. Equality, hashing and the text form are
 * all built from those same accessors.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Models {
   /// <summary>
   /// 物理ホスト情報モデル
   /// </summary>
   public class HostModels {
      /// <summary>
      /// 物理ホスト情報モデル
      /// </summary>
      public ServerDefinition ServerDefinition { get; set; }

      /// <summary>
      /// 物理マシン情報モデル
      /// </summary>
      public Machine Machine { get; set; }

      /// <summary>
      /// 割当済みか否か
      /// </summary>
      public bool IsMachineAssigned {
         get {
            // A machine object whose Identifier fails IsNotEmpty is treated the same as no machine
            // at all.
            return Machine != null && Machine.Identifier.IsNotEmpty();
         }
      }

      /// <summary>
      /// ホストテーブルに登録済みか否か
      /// </summary>
      public bool IsHostAssigned {
         // Same rule for the host definition: it must exist and its Identifier must pass
         // IsNotEmpty.
         get {
            return ServerDefinition != null && ServerDefinition.Identifier.IsNotEmpty();
         }
      }

      /// <summary>
      /// 物理ホストの識別子
      /// </summary>
      public Guid MachineId {
         get {
            if (!IsMachineAssigned) {
               // Equals and GetHashCode use this value, so every unassigned machine contributes
               // the same id.
               return Guid.Empty;
            }
            return Machine.Identifier;
         }
      }

      /// <summary>
      /// 物理ホストの UUID
      /// </summary>
      public Guid MachineUuid {
         get {
            if (!IsMachineAssigned) {
               return Guid.Empty;
            }
            return Machine.Uuid;
         }
      }

      /// <summary>
      /// 物理マシンの名前
      /// </summary>
      public String MachineName {
         get {
            if (!IsMachineAssigned) {
               return null;
            }
            return Machine.Name;
         }
      }

      /// <summary>
      /// 物理ホストの所属 ID
      /// </summary>
      public Guid OwnerGroupId {
         get {
            // Group ids come from the host definition, not the machine, so they depend on
            // IsHostAssigned.
            if (!IsHostAssigned) {
               return Guid.Empty;
            }
            return ServerDefinition.OwnerGroupId;
         }
      }

      /// <summary>
      /// 物理ホストの稼動グループ ID
      /// </summary>
      public Guid RunningGroupId {
         get {
            if (!IsHostAssigned) {
               return Guid.Empty;
            }
            return ServerDefinition.RunningGroupId;
         }
      }

      /// <summary>
      /// 物理ホストの ID
      /// </summary>
      public Guid HostId {
         get {
            if (!IsHostAssigned) {
               return Guid.Empty;
            }
            return ServerDefinition.Identifier;
         }
      }

      /// <summary>
      /// 物理ホストの名前
      /// </summary>
      public String HostName {
         get {
            if (!IsHostAssigned) {
               return null;
            }
            return ServerDefinition.HostName;
         }
      }

      /// <summary>
      /// 仮想構成を作成中か否か
      /// </summary>
      public bool IsCreatingVM {
         get {
            // True only for an assigned host definition whose request type is Create and whose
            // RequestStatus has the Processing flag set.
            return IsHostAssigned &&
                   ServerDefinition.RequestType == RequestType.Create &&
                   ServerDefinition.RequestStatus.IsSet(RequestStatus.Processing);
         }
      }

      /// <summary>
      /// インスタンス生成
      /// </summary>
      /// <param name="host">物理ホスト情報</param>
      /// <param name="machine">物理マシン情報</param>
      public HostModels(ServerDefinition host, Machine machine) {
         ServerDefinition = host;
         Machine = machine;
      }

      /// <summary>
      /// インスタンス生成
      /// </summary>
      /// <param name="detail">物理ホストの詳細</param>
      public HostModels(KeyValuePair<ServerDefinition, MachineDetail> detail) {
         ServerDefinition = detail.Key;
         // A detail with no value leaves Machine null, so the machine counts as unassigned.
         if (detail.Value != null) {
            Machine = detail.Value.Machine;
         }
      }

      /// <inheritdoc/>
      public override bool Equals(Object obj) {
         if (obj == null || obj.GetType() != GetType()) {
            return false;
         }
         var hm = (HostModels)obj;
         // Compares only the two ids through the accessors, so two models with neither record
         // assigned are equal, as are models whose records differ only outside their identifiers.
         return this.MachineId == hm.MachineId && this.HostId == hm.HostId;
      }

      /// <inheritdoc/>
      public override int GetHashCode() {
         // XOR of the same two ids that Equals compares, so equal models hash alike.
         return this.MachineId.GetHashCode() ^ this.HostId.GetHashCode();
      }

      /// <inheritdoc/>
      public override String ToString() {
         var sb = new StringBuilder();
         sb.Append("<HostModels");
         // Unassigned parts print as N/A instead of empty ids.
         if (IsHostAssigned) {
            sb.AppendFormat(" HostName=[{0}] HostId=[{1}]", HostName, HostId);
         } else {
            sb.Append(" Host=N/A");
         }
         if (IsMachineAssigned) {
            sb.AppendFormat(" Machine=[{0}] MachineId=[{1}] UUID=[{2}]", MachineName, MachineId, MachineUuid);
         } else {
            sb.Append(" Machine=N/A");
         }
         sb.Append(">");
         return sb.ToString();
      }
   }
}
