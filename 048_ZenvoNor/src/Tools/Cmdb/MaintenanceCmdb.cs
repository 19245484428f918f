/*
 * Parses command-line switches into one maintenance mode and then runs that mode against the
 * default Cmdb, which is either a console report of database sizes or one change such as the
 * recovery model, table defragmentation or shrinking a data or log file. ParseParams must run
 * before Invoke, because it fills the fields that Invoke branches on. The mode is kept as an
 * integer in the option field: 1 shows information, 2 sets the recovery model, 3 defragments, 4
 * shrinks the data file and 5 shrinks the log file. The display flags are read only in mode 1, and
 * the value fields are read only by their own modes.
 */
using System;
using System.Globalization;
using System.ServiceModel;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;


namespace ZenvoNor.Tools.Cmdb
{
    /// <summary>
    /// Cmdbの情報表示およびメンテナンスを行うコマンドです。
    /// </summary>
    [CommandAttribute("maintenancecmdb", Alias = "maintenance cmdb")]
    [CommandAttribute("maintenance cmdb", Help = "COMMANDMaintenanceCmdb", Description = "TargetShowMaintenanceCmdb")]

    [UcConnectionAttribute(Inhibit = true)]

    public class MaintenanceCmdb : CommandBase
    {

        // フィールド

        private int average = 100;
        /// <summary>
        /// Holds the text given after -recoverymodel, exactly as typed. Invoke compares it in upper
        /// case, so "Full" and "FULL" both give RecoveryModelType.Full.
        /// </summary>
        private string recovery;
        /// <summary>
        /// Stays 0 while no mode switch has been read. ParseParams turns 0 into 1 at the end, so
        /// after a successful parse it is always between 1 and 5.
        /// </summary>
        private int option = 0;
        /// <summary>
        /// Set by -all. It switches the report to both databases with full detail and is needed
        /// before -tbl can take effect.
        /// </summary>
        private bool displayAll = false;
        /// <summary>
        /// Becomes true only when -tbl comes after -all. For example, "-tbl -all" leaves it false
        /// and prints no table list.
        /// </summary>
        private bool displayTbl = false;


        // プロパティ


        #region パラメータ指定数範囲チェック


        /// <summary>
        /// 入力パラメータを受け取る配列の最小数を返します。
        /// </summary>
        private int MinParameterLength
        {
            get { return 0; }
        }
        /// <summary>
        /// 入力パラメータを受け取る配列の最大数を返します。
        /// </summary>
        private int MaxParameterLength
        {
            get { return 0; }
        }
        #endregion
        /// <summary>
        /// パラメータを解析します。
        /// </summary>
        /// <param name="args">入力パラメータ列をstring型で表した配列。</param>
        /// <returns>
        ///  解析に成功した場合はtrue
        ///  失敗した場合はfalse。
        /// </returns>
        protected override bool ParseParams(string[] args)
        {

            // Reads the arguments from left to right. The value switches advance i themselves so
            // that their value is consumed.
            for (int i = 0; i < args.Length; i++)
            {
                // After any mode switch has set option, any further argument fails the parse. So
                // "-defrag 30 -all" returns false, while "-all -defrag 30" is accepted.
                if (this.option != 0)
                {
                    ParameterCheckErrorString = "";
                    return false;
                }

                // Lower-cases the switch with the current culture so that "-ALL" and "-all" match
                // the same case.
                string value = args[i].ToLower(CultureInfo.CurrentCulture);

                switch (value)
                {
                    case "-all":
                        displayAll = true;
                        break;
                    case "-tbl":
                        // Order matters here: -tbl is silently ignored unless -all has already
                        // been seen.
                        if (displayAll)
                        {
                            displayTbl = true;
                        }
                        break;
                    case "-recoverymodel":
                        i++;
                        // Reports an error when -recoverymodel is the last argument and has no
                        // value after it.
                        if (i >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                                         Resource.InvalidValueError,
                                                                         "recoverymodel",
                                                                         "<simple | full>");
                            return false;
                        }

                        this.recovery = args[i].ToString();
                        // Only simple or full are accepted, in any letter case. Any other word
                        // fails with the word itself shown in the message.
                        if (this.recovery.ToLower() != "simple"
                              && this.recovery.ToLower() != "full")
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                                         Resource.InvalidValueError,
                                                                         "recoverymodel",
                                                                         args[i].ToString());
                            return false;
                        }
                        this.option = 2;
                        break;
                    case "-defrag":
                        i++;
                        if (i >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                                         Resource.InvalidValueError,
                                                                         "average",
                                                                         "");
                            return false;
                        }

                        // Accepts only integers from 0 to 99. For example, "-defrag 100" and
                        // "-defrag abc" both fail. A failed TryParse also leaves average at 0
                        // before the method returns false.
                        if (!Int32.TryParse(args[i].ToString(), out this.average) || this.average < 0 || this.average > 99)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                                         Resource.InvalidValueError,
                                                                         "average",
                                                                         args[i].ToString());
                            return false;
                        }

                        this.option = 3;
                        break;
                    // The shrink switches take no value and only choose the mode.
                    case "-shrinkdata":
                        this.option = 4;
                        break;
                    case "-shrinklog":
                        this.option = 5;
                        break;
                    // Any argument that is not a known switch, including a stray value, ends the
                    // parse with failure.
                    default:
                        ParameterCheckErrorString = "";
                        return false;
                }


            }
            // With no mode switch, or with only -all and -tbl, the command falls back to the show
            // mode.
            if (this.option == 0)
            {
                // 何も指定されなかったのでShowさせる
                this.option = 1;
            }
            return true;
        }

        /// <summary>
        ///  RemoteCommand メソッド内から呼び出される個別のServerモジュール処理を、 start メソッドからの委譲を受けて実行します。
        /// </summary>
        /// <returns>
        /// 実施結果を文字列で返します。
        /// </returns>
        protected override string Invoke()
        {
            // Only one branch runs per call, chosen by the mode that ParseParams stored. Every
            // branch returns null, so any output goes straight to the console.
            if (this.option == 1)
            {
                DatabaseSize currentDataBaseSize = ConfigurationManagement.Cmdb.Default.GetDatabaseSize();
                // Gets the sizes of the tempdb database as well, but these are printed only when
                // -all was given.
                DatabaseSize tempDataBaseSize = ConfigurationManagement.Cmdb.Default.GetDatabaseSize(DatabaseName.Tempdb);
                // Reads the recovery model through the RecoveryModel property, which goes to the
                // default Cmdb.
                ShowCmdbProperty(currentDataBaseSize, tempDataBaseSize, RecoveryModel, displayAll);

                // すべて表示
                if (displayTbl)
                {
                    // テーブル別インデックス使用状況取得
                    IEnumerable<CmdbIndexStatus> cmdbTblStatus = ConfigurationManagement.Cmdb.Default.EnumerateIndexStatus(0);
                    // Prints one row per table in the order the enumeration yields them.
                    ShowCmdbTblStatus(cmdbTblStatus);
                }
            }
            else if (this.option == 2)
            {
                // Sets the new recovery model through the property, which writes it to the default
                // Cmdb. The check in ParseParams means one of the two comparisons matches.
                if (this.recovery.ToUpper() == "FULL") this.RecoveryModel = RecoveryModelType.Full;
                else if (this.recovery.ToUpper() == "SIMPLE") this.RecoveryModel = RecoveryModelType.Simple;
            }
            else if (this.option == 3)
            {
                // Repeats the 0 to 99 range from ParseParams before passing the value on to
                // DefragTable.
                if ((0 <= this.average) && (this.average <= 99))
                {
                    ConfigurationManagement.Cmdb.Default.DefragTable(this.average);
                }
            }
            else if (this.option == 4)
            {
                ConfigurationManagement.Cmdb.Default.ShrinkDataFile();
            }
            else if (this.option == 5)
            {
                ConfigurationManagement.Cmdb.Default.ShrinkLogFile();
            }
            return null;
        }


        /// <summary>
        /// Prints sizes in megabytes and ratios in percent, each with two decimals, so 12.5 prints
        /// as "12.50". The summary view shows only the first database's file names and allocated
        /// sizes. The full view repeats a detailed block for both databases.
        /// </summary>
        private static void ShowCmdbProperty(DatabaseSize dataBaseSize,  DatabaseSize tempDataBaseSize, RecoveryModelType rModelType, bool displayAll)
        {

            // Fixes the order of the full view: the current database first, then tempdb.
            List<DatabaseSize> databaseList = new List<DatabaseSize>();
            databaseList.Add(dataBaseSize);
            databaseList.Add(tempDataBaseSize);

            Console.WriteLine();
            Console.WriteLine("[Cmdb Information]");

            //省略
            if (!displayAll)
            {
                Console.WriteLine("  Datafile  Name              : " + dataBaseSize.DataName);
                Console.WriteLine("            Allocate Size     : " + dataBaseSize.DataAllocatedSize.ToString("f2") + " MB");
                Console.WriteLine();
                // Prints the secondary data file block only when its allocated size is nonzero.
                if (dataBaseSize.SecondaryDataAllocatedSize != 0)
                {
                    Console.WriteLine("  Secondary Name              : " + dataBaseSize.SecondaryDataName);
                    Console.WriteLine("            Allocate Size     : " + dataBaseSize.SecondaryDataAllocatedSize.ToString("f2") + " MB");
                    Console.WriteLine();
                }

                Console.WriteLine("  Logfile   Name              : " + dataBaseSize.LogName);
                Console.WriteLine("            Allocate Size     : " + dataBaseSize.LogAllocatedSize.ToString("f2") + " MB");

            }else{ // すべて表示
                // Each database block starts with a "#----" separator and adds location,
                // unallocated size and unallocated ratio to every file.
                foreach (DatabaseSize databaseSize in databaseList)
                {
                    Console.WriteLine("  #----");
                    Console.WriteLine("  Database  Name              : " + databaseSize.DatabaseName);
                    Console.WriteLine();
                    Console.WriteLine("  Datafile  Name              : " + databaseSize.DataName);
                    Console.WriteLine("            Location          : " + databaseSize.DataLocation);
                    Console.WriteLine("            Allocate Size     : " + databaseSize.DataAllocatedSize.ToString("f2") + " MB");
                    Console.WriteLine("            Unallocated Size  : " + databaseSize.DataUnallocatedSize.ToString("f2") + " MB");
                    Console.WriteLine("            Unallocated Ratio : " + databaseSize.DataUnallocatedRatio.ToString("f2") + " %");
                    Console.WriteLine();

                    if (databaseSize.SecondaryDataAllocatedSize != 0)
                    {
                        Console.WriteLine("  Secondary Name              : " + databaseSize.SecondaryDataName);
                        Console.WriteLine("            Location          : " + databaseSize.SecondaryDataLocation);
                        Console.WriteLine("            Allocate Size     : " + databaseSize.SecondaryDataAllocatedSize.ToString("f2") + " MB");
                        Console.WriteLine("            Unallocated Size  : " + databaseSize.SecondaryDataUnallocatedSize.ToString("f2") + " MB");
                        Console.WriteLine("            Unallocated Ratio : " + databaseSize.SecondaryDataUnallocatedRatio.ToString("f2") + " %");
                        Console.WriteLine();
                    }

                    Console.WriteLine("  Logfile   Name              : " + databaseSize.LogName);
                    Console.WriteLine("            Location          : " + databaseSize.LogLocation);
                    Console.WriteLine("            Allocate Size     : " + databaseSize.LogAllocatedSize.ToString("f2") + " MB");
                    Console.WriteLine("            Unallocated Size  : " + databaseSize.LogUnallocatedSize.ToString("f2") + " MB");
                    Console.WriteLine("            Unallocated Ratio : " + databaseSize.LogUnallocatedRatio.ToString("f2") + " %");
                    Console.WriteLine();
                }
            }

            Console.WriteLine();
            // Prints the recovery model in both views, after the file blocks.
            Console.WriteLine("  RecoveryModeType            : " + rModelType);
            Console.WriteLine();

        }


        /// <summary>
        /// Prints each table name left-aligned after a two-space indent, followed by its
        /// fragmentation average to two decimals.
        /// </summary>
        private static void ShowCmdbTblStatus(IEnumerable<CmdbIndexStatus> cmdbTblStatus)
        {
            Console.WriteLine("[Cmdb Table Fragmentation Average]");
            Console.WriteLine();
            // The {0,2} slot pads an empty two-character indent so the header lines up with the
            // rows.
            Console.WriteLine(string.Format("{0,2} {1, -30} {2}", "  ", "Table Name", "Fragmentation Average"));
            Console.WriteLine("---------------------------------------------------------");
            foreach (CmdbIndexStatus cmdbIndexStatus in cmdbTblStatus)
            {
                Console.WriteLine(string.Format("{0,2} {1, -45} {2}", "  ", cmdbIndexStatus.TableName, cmdbIndexStatus.FragmentationAverage.ToString("f2")));
            }
            Console.WriteLine();
        }


        /// <summary>
        /// Cmdbの回復モデルの値を取得/設定します。
        /// </summary>
        public RecoveryModelType RecoveryModel
        {
            // Reads the value straight from the default Cmdb on every access. Nothing is cached in
            // this command.
            get
            {
                return ConfigurationManagement.Cmdb.Default.RecoveryModel;
            }
            set
            {
                // Writes the value straight to the default Cmdb, so the change happens as soon as
                // the property is assigned.
                ConfigurationManagement.Cmdb.Default.RecoveryModel = value;
            }
        }

    }
}
