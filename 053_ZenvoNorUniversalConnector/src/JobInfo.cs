using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
   #region ジョブ情報取得結果クラス

    /// <summary>
    /// ジョブ情報取得結果クラスです。
    /// </summary>
    [DataContract]
    public class JobInfo
    {
        #region メンバ
        /// <summary>
        /// ジョブ識別子
        /// </summary>
        private string jobId;

        /// <summary>
        /// ジョブ名称
        /// </summary>
        private string name;

        /// <summary>
        /// ジョブのパラメータ
        /// </summary>
        private Dictionary<string, object> parameter;

        /// <summary>
        /// 集約ジョブフラグ（同期フラグ）
        /// </summary>
        private bool type;

        /// <summary>
        /// ジョブ開始日時
        /// </summary>
        private DateTime startTime;

        /// <summary>
        /// 現在のフェーズ
        /// </summary>
        private string phase;

        /// <summary>
        /// 処理の状態
        /// </summary> 
        private string summary;

        /// <summary>
        /// 進捗度
        /// </summary>
        private int progress;

        /// <summary>
        /// 発生した例外
        /// </summary>
        private string happenedException;

        /// <summary>
        /// 処理結果が存在するかどうかのフラグ
        /// </summary>
        private bool resulted;

        /// <summary>
        /// ジョブステータス
        /// </summary>
        private EventActionStatus status;
        #endregion
        #region プロパティ

        /// <summary>
        /// ジョブ識別子プロパティです。
        /// </summary>
        /// <value>ジョブ識別子</value>
        [DataMember]
        public string JobId
        {
            get
            {
                return this.jobId;
            }

            set
            {
                this.jobId = value;
            }
        }

        /// <summary>
        /// ジョブ名プロパティです。
        /// </summary>
        /// <value>ジョブ名</value>
        [DataMember]
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// パラメータプロパティです。
        /// </summary>
        /// <value>パラメータ</value>
        [DataMember]
        public Dictionary<string, object> Parameter
        {
            get
            {
                return this.parameter;
            }

            set
            {
                this.parameter = value;
            }
        }

        /// <summary>
        /// ジョブ種別プロパティです。
        /// </summary>
        /// <value>ジョブ種別</value>
        [DataMember]
        public bool Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// ジョブ開始日時プロパティです。
        /// </summary>
        /// <value>ジョブ開始日時</value>
        [DataMember]
        public DateTime StartTime
        {
            get
            {
                return this.startTime;
            }

            set
            {
                this.startTime = value;
            }
        }

        /// <summary>
        /// 処理の状態プロパティです。
        /// </summary>
        /// <value>処理の状態</value>
        [DataMember]
        public string Summary
        {
            get
            {
                return this.summary;
            }

            set
            {
                this.summary = value;
            }
        }        

        /// <summary>
        /// 現在フェーズプロパティです。
        /// </summary>
        /// <value>現在のフェーズ</value>
        [DataMember]
        public string Phase
        {
            get
            {
                return this.phase;
            }

            set
            {
                this.phase = value;
            }
        }

        /// <summary>
        /// 進捗度プロパティです。
        /// </summary>
        /// <value>進捗度</value>
        [DataMember]
        public int Progress
        {
            get
            {
                return this.progress;
            }

            set
            {
                this.progress = value;
            }
        }

        /// <summary>
        /// 発生した例外プロパティです。
        /// </summary>
        /// <value>発生した例外</value>
        [DataMember]
        public string HappenedException
        {
            get
            {
                return this.happenedException;
            }

            set
            {
                this.happenedException = value;
            }
        }

        /// <summary>
        /// 処理結果が存在するかどうかのフラグプロパティです。
        /// </summary>
        /// <value>処理結果が存在するかどうかのフラグ</value>
        [DataMember]
        public bool Resulted
        {
            get
            {
                return this.resulted;
            }

            set
            {
                this.resulted = value;
            }
        }

        /// <summary>
        /// アクション管理管理情報
        /// ジョブステータスプロパティです。
        /// </summary>
        /// <value>ジョブステータス</value>
        [DataMember]
        public EventActionStatus Status
        {
            get
            {
                //※標準で中断状態の取得が返されて無いため、エラーとして返す。
                if (this.status == EventActionStatus.Suspended)
                {
                    return EventActionStatus.Failure;
                }
                return this.status;
            }

            set
            {
                this.status = value;
            }
        }
        #endregion

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="parameter">パラメータリスト</param>
        public JobInfo(Dictionary<string, object> parameter)
        {
            this.parameter = parameter;
        }
    }

    #endregion
}
