using System;
using System.Collections.Generic;
using System.Data.Common;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// アクセス制御の実行状況 クラス
    ///   アクセス制御API実行時のストレージから返却された設定済みLDおよびLDSet名を保持するクラス
    /// </summary>
    internal class AccessControlResult
    {
        /// <summary>
        /// ディスクアレイ
        /// </summary>
        public DiskArray DA;

        /// <summary>
        /// コントローラ
        /// </summary>
        public DiskController DC;

        /// <summary>
        /// LDSetに結び付けたすべてのLDの結びつきが確認済みかのフラグ
        /// </summary>
        protected bool IsDiskConfirmed;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="da">ディスクアレイ</param>
        /// <param name="dc">コントローラ</param>
        public AccessControlResult(DiskArray da, DiskController dc)
        {
            // IsDiskConfirmed starts false, so the first IsAllDiskConfirmed call always walks the
            // volume list.
            this.DA = da;
            this.DC = dc;
        }

        /// <summary>
        /// LDSetに結び付けた LD の結びつきが確認済みかを記録するクラス
        /// </summary>
        public class ConnectedDiskVolume
        {
            /// <summary>
            /// 結びつきが確認済みかのフラグ
            /// </summary>
            public bool IsConfirmed;
            /// <summary>
            /// ディスク（論理ディスク）
            /// </summary>
            public DiskVolume Volume;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="vol">ディスク（論理ディスク）</param>
            public ConnectedDiskVolume(DiskVolume vol)
            {
                this.Volume = vol;
                // Every added volume starts unconfirmed; the caller sets IsConfirmed when the
                // array reports the link.
                this.IsConfirmed = false;
            }
        }
    }


    /// <summary>
    /// アサイン制御の実行状況 クラス
    ///   アサインAPI実行時のストレージから返却された設定済みLDおよびLDSet名を保持するクラス
    /// </summary>
    internal class AssignControlResult : AccessControlResult
    {
        /// <summary>
        /// このクラスで設定するためのLDSet名
        /// </summary>
        public String NewLDSetName;

        /// <summary>
        /// 確認済みのLDSet名であるか
        /// </summary>
        public bool IsLDSetNameConfirmed;

        /// <summary>
        /// LDSetに結び付けたLDの一覧（key:LU番号）
        /// </summary>
        public Dictionary<int, ConnectedDiskVolume> LUList = new Dictionary<int, ConnectedDiskVolume>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="da">ディスクアレイ</param>
        /// <param name="dc">コントローラ</param>
        public AssignControlResult(DiskArray da, DiskController dc)
            : base(da, dc)
        {
        }

        /// <summary>
        /// LDSetに結び付けたディスクLDを追加する
        /// </summary>
        /// <param name="lun">LU番号</param>
        /// <param name="volume">ディスク（論理ディスク）</param>
        public void AddDisk(int lun, DiskVolume volume)
        {
            // Dictionary.Add throws on a duplicate LU number, so each LUN can be bound to only one
            // volume per result.
            this.LUList.Add(lun, new ConnectedDiskVolume(volume));
        }

        /// <summary>
        /// LDSetに結び付けたすべてのディスクLDの結びつきが確認済みかチェックする
        /// </summary>
        /// <returns>LDSetに結び付けたすべてのディスクLDの結びつきが確認済みならtrue、それ以外はfalseを返却</returns>
        public bool IsAllDiskConfirmed()
        {
            //未確認でなければ確認済み
            if (this.IsDiskConfirmed == true)
            {
                // Once every volume has been seen confirmed, the result is cached and later calls
                // skip the loop, even if volumes are added afterwards.
                return true;
            }

            //LDSetに結び付けた LD の結びつきが確認済みかの
            //フラグを立てる。
            this.IsDiskConfirmed = true;

            // The flag is set true first and ANDed with each entry, so an empty list counts as all
            // confirmed; for entries true, false, true the result is false and the next call scans
            // again.
            foreach (ConnectedDiskVolume cl in this.LUList.Values)
            {
                //全LDが確認済みならtrue、一つでも未確認ならfalse
                this.IsDiskConfirmed &= cl.IsConfirmed;
            }

            return this.IsDiskConfirmed;
        }
    }

    /// <summary>
    /// 解放制御の実行状況 クラス
    ///   解放API実行時のストレージから返却された設定済みLDおよびLDSet名を保持するクラス
    /// </summary>
    internal class RemoveControlResult : AccessControlResult
    {
        /// <summary>
        /// LDSetに解除対象として結び付けているすべての
        /// ディスク（論理ディスク）のリスト
        /// </summary>
        public List<ConnectedDiskVolume> LUList = new List<ConnectedDiskVolume>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="da">ディスクアレイ</param>
        /// <param name="dc">コントローラ</param>
        public RemoveControlResult(DiskArray da, DiskController dc)
            : base(da, dc)
        {
        }

        /// <summary>
        /// LDSetの結び付け解除対象となるディスクLDを追加する
        /// </summary>
        /// <param name="volume">ディスク（論理ディスク）</param>
        public void AddDisk(DiskVolume volume)
        {
            // A list rather than a dictionary, so the same volume may be added more than once and
            // each entry must be confirmed separately.
            this.LUList.Add(new ConnectedDiskVolume(volume));
        }

        /// <summary>
        /// LDSetに結び付けを解除対象として結び付けているすべてのディスクLDの
        /// 結び付けが確認済みかチェックする。
        /// </summary>
        /// <returns>LDSetに解除対象として結び付けているすべてのディスクLDの
        /// 結び付けが確認済みならtrue、それ以外はfalseを返却</returns>
        public bool IsAllDiskConfirmed()
        {
            //未確認でなければ確認済み
            if (this.IsDiskConfirmed == true)
            {
                return true;
            }

            //LDSetに対するディスクLDの結び付けが確認済みかの
            //フラグを立てる。
            this.IsDiskConfirmed = true;

            // Same rule as the assign case: an empty list yields true, and one unconfirmed entry
            // yields false until a later call finds all confirmed.
            foreach (ConnectedDiskVolume cl in this.LUList)
            {
                //全LDが確認済みならtrue、一つでも未確認ならfalse
                this.IsDiskConfirmed &= cl.IsConfirmed;
            }
            return this.IsDiskConfirmed;
        }
    }
}
