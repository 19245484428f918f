/*
 * Produces asset report files for one group or one machine and returns the generated file names.
 * InvokeImpl resolves the constructor's target id with GetTarget. GetTarget tries a server group,
 * then a machine, then a server definition mapped to its machine, all in one read transaction. The
 * matching CreateReportFile overload hands the stored definition file, output path, start time,
 * period and interval unchanged to ReportManager. It then writes an information log naming the
 * target and converts the returned list to an array.
 */
using System;
using System.Collections.Generic;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ReportDocument;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// アセットレポートを生成するクラス
    /// </summary>
    internal class CreateReport : OperationContract<string[]>
    {
        #region 変数

        //表示対象グループ(ルートグループ or グループ)
        private Guid targetId;
        //定義ファイルパス(RDLファイル)
        private string definitionFile;
        //出力ファイルパス(PDFファイル)
        private string outputFile;
        //期間開始日時
        private DateTime startTime;
        //期間
        private TimeSpan period;

        //「現在の時刻」を終点としたときの「期間」[時間単位]
        private TimeSpan interval;
        #endregion

        #region プロパティ

        /// <summary>
        /// 操作を行うために必要な権限を取得
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// イベントを処理するかどうかを取得する
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        #endregion プロパティ

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetId">対象のID</param>
        /// <param name="definitionFile">モデリングファイルのパス</param>
        /// <param name="outputFile">出力ファイルのパス</param>
        /// <param name="startTime">開始時刻</param>
        /// <param name="period">期間</param>
        public CreateReport(Guid targetId, string definitionFile, string outputFile, DateTime startTime, TimeSpan period, TimeSpan interval)
        {
            this.targetId = targetId;
            this.definitionFile = definitionFile;
            this.outputFile = outputFile;
            this.startTime = startTime;
            this.period = period;
            this.interval = interval;
        }
        #endregion Constructor

        #region InvokeImpl
        /// <summary>
        /// レポート作成
        /// </summary>
        /// <remarks>
        /// 不正な引数の場合はArgumentExcpetionを発行する。
        /// 作成に失敗した場合はExceptionを発行する。
        /// </remarks>
        protected override string[] InvokeImpl()
        {
            //アセットレポート作成の対象のグループまたは機器を取得する。
            Model.ServerGroup group;
            Model.Machine machine;
            // GetTarget sets at most one of the two outputs, so only one branch below applies; a
            // group wins because it is looked up first.
            GetTarget(targetId, out group, out machine);

            if (group != null)
            {
                return CreateReportFile(group);
            }
            else if (machine != null)
            {
                return CreateReportFile(machine);
            }
            // Reached when the id matches no group, no machine and no server definition, or when a
            // definition's machine could not be read.
            throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageSpecifyNotFound, Resource.TargetMachine));
        }
        #endregion
        #region private method

        /// <summary>
        /// アセットレポート(システム詳細情報)作成(グループ用)
        /// </summary>
        /// <param name="group">対象グループ</param>
        /// <returns>アセットレポートファイル名</returns>
        private string[] CreateReportFile(Model.ServerGroup group)
        {
            ReportManager rManager = new ReportManager();
            //アセットレポート作成の中心的なメソッド
            List<string> outputFileNames = rManager.CreateReportFile(group, definitionFile, outputFile, startTime, period, interval);

            //アセットレポートをつくったことをJOURNALに記録するため
            InformationLog(EventHistoryLevel.Information, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetReportFile, group.Name, Resource.ActionCreate));
            // The log entry is written before this check, so a report run is logged even when
            // ReportManager returns null and the caller gets an empty array.
            if (outputFileNames != null)
            {
                return outputFileNames.ToArray();
            }
            // An empty array, not null, is returned when no file names come back.
            return new string[0];
        }

        /// <summary>
        /// アセットレポート(システム詳細情報)作成(サーバ用)
        /// </summary>
        /// <param name="machine">対象マシン</param>
        /// <returns>アセットレポートファイル名</returns>
        private string[] CreateReportFile(Model.Machine machine)
        {
            ReportManager rManager = new ReportManager();
            //アセットレポート作成の中心的なメソッド
            List<string> outputFileNames = rManager.CreateReportFile(machine, definitionFile, outputFile, startTime, period, interval);

            //アセットレポートをつくったことをJOURNALに記録するため 
            InformationLog(EventHistoryLevel.Information, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetReportFile, machine.Name, Resource.ActionCreate));
            // Same handling as the group overload: a null list from ReportManager becomes an empty
            // array after the log entry.
            if (outputFileNames != null)
            {
                return outputFileNames.ToArray();
            }
            return new string[0];
        }

        /// <summary>
        /// レポートの作成対象の機器またはグループを取得し返す。
        /// </summary>
        /// <param name="id">対象のID</param>
        /// <param name="group">対象のグループ</param>
        /// <param name="machine">対象の機器</param>
        private void GetTarget(Guid id, out Model.ServerGroup group, out Model.Machine machine)
        {
            // Both outputs start as null so that every early return leaves the unmatched one null,
            // which InvokeImpl relies on to pick a branch.
            group = null;
            machine = null;

            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup gDao = t.GetDao<Dao.ServerGroup>();
                group = gDao.Read(id);
                if (group != null)
                {
                    // A group id takes precedence; machines and server definitions are not queried
                    // once a group matches.
                    return;
                }
                
                Dao.Machine mDao = t.GetDao<Dao.Machine>();
                machine = mDao.Read(id);
                if (machine != null)
                {
                    return;
                }

                Dao.ServerDefinition definition = t.GetDao<Dao.ServerDefinition>();
                Model.ServerDefinition md_definition = definition.Read(id);
                if (md_definition != null)
                {
                    // When the id belongs to a server definition, the machine is read through that
                    // definition; if this read yields null, both outputs stay null and InvokeImpl
                    // throws.
                    machine = mDao.Read(md_definition);
                    return;
                }
                
            }

            return; //targetがない場合はnull
        }
        #endregion
    }
}
