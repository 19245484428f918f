/*
 * Parses and compares identifiers for a physical host given either as a UUID or as a path. The
 * string constructor tries a UUID first and, on failure, reads a schema prefix. "virtual:" paths
 * split into manager, datacenter, server and an optional host name, while "operations:",
 * "operation:" or no schema are read as a normalized path whose last segment is the host name.
 * TryParse and IsValid wrap that constructor and turn any exception into false. The Create methods
 * build de-duplicated arrays, and equality and hashing use only the normalized Designator, not the
 * raw input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Utils;
using ZenvoNor.WebConnector.Base;

namespace ZenvoNor.WebConnector.Models {
   /// <summary>
   /// 物理ホストを表現する識別子
   /// 物理ホストは、以下の属性を持つ。
   /// - ホスト識別子 (MachineUuid または FullPath) のいずれか一方を持つ。
   /// - グループパス (FullPath から計算される)
   /// - ホスト名 (FullPath から計算される)
   /// </summary>
   public class HostDesignator {
      /// <summary>
      /// 物理ホストの UUID のリストから、物理ホスト識別子リストを作成します。
      /// </summary>
      /// <param name="machineUuids">物理ホストの UUID</param>
      /// <returns>物理ホスト識別子リスト</returns>
      [SuppressMessage("Microsoft.Design", "CA1062:引数を null チェックしてください")]
      public static IEnumerable<HostDesignator> Create(IEnumerable<Guid> machineUuids) {
         // ToArray runs the mapping once, so the returned sequence is not re-evaluated on each
         // enumeration.
         return machineUuids.Distinct().Select(e => new HostDesignator(e)).Distinct().ToArray();
      }

      /// <summary>
      /// 物理ホスト識別子のリストから、物理ホスト識別子リストを作成します。
      /// </summary>
      /// <param name="hosts">物理ホスト識別子</param>
      /// <returns>物理ホスト識別子リスト</returns>
      [SuppressMessage("Microsoft.Design", "CA1062:引数を null チェックしてください")]
      public static IEnumerable<HostDesignator> Create(IEnumerable<String> hosts) {
         // The first Distinct compares raw strings; the second compares normalized Designators, so
         // an upper-case and a lower-case form of the same UUID collapse to one entry. Any invalid
         // string makes the constructor throw and the whole call fails.
         return hosts.Distinct().Select(e => new HostDesignator(e)).Distinct().ToArray();
      }

      /// <summary>
      /// 物理ホスト識別子として妥当かどうかを検査します。
      /// </summary>
      /// <param name="designator">物理ホスト識別子</param>
      /// <returns>妥当な物理ホスト識別子なら真。妥当でないなら偽</returns>
      public static bool IsValid(String designator) {
         HostDesignator d;
         // The parsed instance is discarded; only success matters.
         return TryParse(designator, out d);
      }

      /// <summary>
      /// 物理ホスト識別子を解析するメソッドです。
      /// 解析に成功すると、<paramref name="result"/> に <see cref="HostDesignator"/>インスタンスを設定し、
      /// 失敗すると<c>null</c>を設定します。
      /// </summary>
      /// <param name="designator">物理ホスト識別子</param>
      /// <param name="result">解析結果</param>
      /// <param name="expected">取りうるのはこの種類のみ</param>
      /// <returns>解析に成功なら真、失敗なら偽</returns>
      [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types")]
      public static bool TryParse(String designator, out HostDesignator result, HostDesignatorType? expected = null) {
         // result stays null on every failure path: any exception from the constructor, including
         // its HTTP argument exceptions, or a type that differs from expected.
         result = null;
         try {
            HostDesignator desg = new HostDesignator(designator);
            if (expected != null && desg.Type != expected) {
               return false;
            }
            result = desg;
            return true;
         } catch (Exception) {
            return false;
         }
      }

      /// <summary>
      /// 物理ホスト識別子の種類
      /// </summary>
      public HostDesignatorType Type { get; private set; }

      /// <summary>
      /// コンストラクタに指定した値(生の値)
      /// </summary>
      public String RawDesignator { get; private set; }

      /// <summary>
      /// 正規化した物理ホスト識別子
      /// </summary>
      public String Designator {
         // Guid.ToString gives lower-case hyphenated text, so upper- and lower-case UUID inputs
         // yield the same designator; path designators return FullPath.
         get {
            if (Type == HostDesignatorType.MachineUuid) {
               return MachineUuid.ToString();
            }
            return FullPath;
         }
      }

      /// <summary>
      /// 物理ホストまでのフルパス
      /// </summary>
      public String FullPath { get; private set; }

      /// <summary>
      /// 物理ホストの識別子
      /// </summary>
      public Guid MachineUuid { get; private set; }

      /// <summary>
      /// 物理ホストが含まれるグルーピングのパス
      /// </summary>
      public String GroupPath { get; private set; }

      /// <summary>
      /// 物理ホストのホスト名
      /// </summary>
      public String HostName { get; private set; }
      /// <summary>
      /// 仮想マネージャ名
      /// </summary>
      public String VirtualManagerName { get; private set; }

      /// <summary>
      /// データセンタ名
      /// </summary>
      public String DatacenterName { get; private set; }

      /// <summary>
      /// VM サーバ名
      /// </summary>
      public String VMServerName { get; private set; }

      /// <summary>
      /// UUID からオブジェクトを生成します。
      /// </summary>
      /// <param name="machineUuid">UUID</param>
      public HostDesignator(Guid machineUuid) {
         // Only the UUID fields are set here; FullPath, GroupPath, HostName and the virtual view
         // names stay null.
         RawDesignator = machineUuid.ToString();
         MachineUuid = machineUuid;
         Type = HostDesignatorType.MachineUuid;
      }

      /// <summary>
      /// 物理ホスト識別子からオブジェクトを生成します。
      /// </summary>
      /// <param name="designator">物理ホスト識別子</param>
      [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types")]
      [SuppressMessage("Microsoft.Design", "CA1062:引数を null チェックしてください")]
      public HostDesignator(String designator) {
         // Blank input is rejected before the UUID attempt.
         if (designator.IsBlank()) {
            throw new HttpArgumentNullException("Host", designator);
         }
         RawDesignator = designator;
         try {

            // UUID として物理ホスト識別子をパース
            MachineUuid = new Guid(designator);
            // Reached only when the Guid constructor accepted the string; any exception it throws
            // sends parsing to the path branch in the catch block.
            Type = HostDesignatorType.MachineUuid;
         } catch {
            // UUID ではないので、フルパスとして物理ホスト識別子をパース

            string schema;
            // Schemas are compared with their trailing colon, and an empty schema is accepted as a
            // plain path like the two operation spellings.
            string remaining = PathUtils.ExtractSchema(designator, out schema);
            if (schema == "virtual:") {

               // 非同期コンソールから指定された識別子
               string[] items = PathUtils.Split(remaining, 4 /* Virtual Manager + Datacenter + VMSever + Host */);
               // Three or four segments are accepted; with three, HostName stays null.
               if (items.Length != 3 && items.Length != 4) {
                  throw new HttpInvalidArgumentException($"Invalid virtual view path: {designator}");
               }
               Type = HostDesignatorType.VirtualViewPath;
               VirtualManagerName = items[0];
               DatacenterName = items[1];
               VMServerName = items[2];
               if (items.Length == 4) {
                  HostName = items[3];
               }
               // FullPath keeps the raw string with its schema, unlike the other path branch,
               // which stores the normalized path; virtual paths are therefore compared exactly as
               // given.
               FullPath = designator;
            } else if (schema == "operations:" || schema == "operation:" || schema == "") {

               // 同期コンソールから指定された識別子
               remaining = PathUtils.Normalize(remaining);
               string parent = PathUtils.GetParentPath(remaining);
               // A path whose parent is blank or the root "/" is rejected, so a host directly
               // under the root is not a valid designator.
               if (parent.IsBlank() || parent == "/") {
                  throw new HttpInvalidArgumentException($"Invalid host path: {designator}");
               }
               Type = HostDesignatorType.FullPath;
               HostName = PathUtils.GetBaseName(remaining);
               FullPath = remaining;
            } else {
               // Exceptions thrown here leave the catch block and reach the caller, or become
               // false in TryParse.
               throw new HttpInvalidArgumentException($"Unsupported path schema: {schema}");
            }

            // 共通の設定を行う
            GroupPath = PathUtils.GetParentPath(FullPath);
         }
      }

      /// <inheritdoc/>
      public override bool Equals(Object obj) {
         // Requires the exact same runtime type, so a derived instance never equals a base one.
         if (obj == null || obj.GetType() != GetType()) {
            return false;
         }
         // String.Equals is ordinal and case-sensitive, so two path designators that differ only
         // in letter case are different hosts.
         return Designator.Equals(((HostDesignator)obj).Designator);
      }

      /// <inheritdoc/>
      public override int GetHashCode() {
         // Hashes the same string that Equals compares, keeping both consistent for the Distinct
         // calls in Create.
         return Designator.GetHashCode();
      }

      /// <inheritdoc/>
      public override String ToString() {
         return $"<HostDesignator {Type}={Designator}>";
      }
   }
}
