/*
 * Holds one diagnosed target's results as a mutable record. The public constructor fixes whether
 * the worker finished normally and the target's name. Callers then fill in the master flag, an
 * error message and the OS, disk and sensor statuses through setters. Every status starts as
 * Unknown and the master flag as false, so a reader can't tell an unset status from a measured
 * Unknown.
 */
using System;

namespace ZenvoNor
{
    /// <summary>
    /// 一台分の診断情報を格納するクラス
    /// </summary>
    public class InvestigateResult
    {
        #region Private members

        /// <summary>
        /// Only the constructor writes this, and the property has no setter, so the value can't
        /// change after construction.
        /// </summary>
        bool isManagerAvailable = false;
        string name = null;
        bool master = false;
        string errorMessage = null;
        /// <summary>
        /// Each of the three statuses stays at Unknown until a caller assigns a result.
        /// </summary>
        ConnectionStatus osStatusResult = ConnectionStatus.Unknown;
        DiskAccessStatus diskResult = DiskAccessStatus.Unknown;
        SensorStatus sensorResult = SensorStatus.Unknown;

        /// <summary>
        /// 未指定で作成できないように、privateで指定する。
        /// </summary>
        private InvestigateResult()
        {
        }
        #endregion

        #region Constructors

        /// <summary>
        /// 初期化用コンストラクタ
        /// </summary>
        /// <param name="isManagerAvailable">スレッドが正常終了したか</param>
        /// <param name="name">診断対象の名称</param>
        public InvestigateResult(bool isManagerAvailable, string name)
        {
            this.isManagerAvailable = isManagerAvailable;
            this.name = name;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// スレッドが正常終了したかを取得する。
        /// </summary>
        public bool IsManagerAvailable
        {
            get { return this.isManagerAvailable; }
        }

        /// <summary>
        /// 診断対象の名称
        /// </summary>
        public String Name
        {
            // Unlike IsManagerAvailable, the name can be replaced after construction, and it is
            // null if the caller passed null.
            set { this.name = value; }
            get { return this.name; }
        }

        /// <summary>
        /// Failover Clusterサービスのリソースグループが存在し、かつオンラインならtrueを設定する。
        /// </summary>
        public Boolean Master
        {
            set { this.master = value; }
            get { return this.master; }
        }

        /// <summary>
        /// スレッド内で発生したエラーメッセージを設定する。
        /// </summary>
        public String ErrorMessage
        {
            set { this.errorMessage = value; }
            get { return this.errorMessage; }
        }

        /// <summary>
        /// OS状態値を設定する。
        /// </summary>
        public ConnectionStatus OSStatusResult
        {
            set { this.osStatusResult = value; }
            get { return this.osStatusResult; }
        }

        /// <summary>
        /// ディスク状態値を設定する。
        /// </summary>
        public DiskAccessStatus DiskResult
        {
            set { this.diskResult = value; }
            get { return this.diskResult; }
        }

        /// <summary>
        /// センサー状態値を設定する。
        /// </summary>
        public SensorStatus SensorResult
        {
            set { this.sensorResult = value; }
            get { return this.sensorResult; }
        }

        #endregion

    }
}
