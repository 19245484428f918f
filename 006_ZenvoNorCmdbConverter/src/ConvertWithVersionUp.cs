/*
 * Upgrades the management database by running SQL scripts through a batch file, driven by the
 * entries of UpdateConverterList. Execute handles steps up to schema version 32, adding extra
 * scripts before or after certain steps, then always runs the version 32 construct, view and
 * parameter scripts. ExecuteStepupConvert handles steps above 32 with per-version script names and
 * returns the version the database reports. ConvertSummaryStatus and EnableStartupCollect run
 * fixed UPDATE statements directly on the given connection.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// Convert by executing sql file
    /// </summary>
    class ConvertWithVersionUp
    {
        /// <summary>
        /// Schema version numbers compared against the database's version; Version_TALTANOR35 (32)
        /// divides the two upgrade paths.
        /// </summary>
        private const int Version_TALTANOR21u1 = 2;
        private const int Version_TALTANOR0201_0006_PVM = 3;
        private const int Version_TALTANOR21u3 = 8;
        private const int Version_TALTANOR0201_0015_PVM = 9;
        private const int Version_TALTANOR30 = 13;
        private const int Version_TALTANOR30u1 = 15;
        private const int Version_TALTANOR0300_0006_PVM = 16;
        private const int Version_TALTANOR31 = 18;
        private const int Version_TALTANOR31u1 = 19;
        private const int Version_TALTANOR0301_0003_PVM = 21;
        private const int Version_TALTANOR32 = 23;
        private const int Version_TALTANOR33 = 24;
        private const int Version_TALTANOR33u1 = 27;
        private const int Version_TALTANOR34 = 29;
        private const int Version_TALTANOR35 = 32;
        /// <summary>
        /// SqlExcute ConvertWithVersionUp
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="args"></param>
        internal static void Execute(int dbVersion, SqlConnection sqlConnection, string[] args)
        {
            LogWriter.Start(Converter.GetMethodName(), string.Format("ConvertWithVersionUp.Execute start : DBVersion = {0}", dbVersion.ToString()), LogLevel.Trace);

            // Relative to the working directory, like the other script paths in this class.
            string batFile = System.IO.Path.Combine(@".\dat\Update", "ExecuteSQLScript.bat");

            UpdateConverter theUpdateConverter = new UpdateConverter();
            foreach (UpdateConverter converter in theUpdateConverter.UpdateConverterList)
            {
                // Once the version reaches 32, no further entry is applied here. A database
                // already at 32 or above skips straight to the final three scripts.
                if (dbVersion >= Version_TALTANOR35)
                {
                    break;
                }

                // Only entries whose DBVersion is above the current version run, and the current
                // version is re-read after each one. Later entries are compared against what the
                // database reports.
                if (dbVersion < converter.DBVersion)
                {
                    // This check uses the version before the step. A database at 9 gets
                    // ConstructCmdb_32.sql before the next step's own script.
                    if (dbVersion == 9)
                    {
                        Utility.ExecuteSQLScript(batFile, "ConstructCmdb_32.sql", args);
                        LogWriter.Information(Converter.GetMethodName(), string.Format("Executed ConstructCmdb_32.sql from DBVersion9 at Update of DBVersion10 and succeeded.", converter.DBVersion));
                    }

                    // Steps targeting versions 22, 27, 28 and 31 get ConstructCmdb_32.sql run
                    // ahead of their own script.
                    if (converter.DBVersion == 22 ||
                        converter.DBVersion == Version_TALTANOR33u1 ||
                        converter.DBVersion == 28 ||
                        converter.DBVersion == 31)
                    {
                        Utility.ExecuteSQLScript(batFile, "ConstructCmdb_32.sql", args);
                        LogWriter.Information(Converter.GetMethodName(), string.Format("Executed ConstructCmdb_32.sql at DBVersion{0} succeeded.", converter.DBVersion));
                    }

                    if (converter.DBVersion == 12)
                    {
                        Utility.ExecuteSQLScript(batFile, "EntryOsCustomSettingTable.sql", args);
                        LogWriter.Information(Converter.GetMethodName(), string.Format("Executed EntryOsCustomSettingTable.sql at DBVersion{0} succeeded.", converter.DBVersion));
                    }

                    Utility.ExecuteSQLScript(batFile, converter.SqlFileName, args);

                    // Checks below use the version the database reports after the script, not the
                    // entry's DBVersion.
                    dbVersion = ManagementDBVersion.GetDBVersion(sqlConnection);
                    if (dbVersion == Version_TALTANOR30)
                    {
                        Utility.ExecuteSQLScript(batFile, "EntryPolicies.sql", args);
                        Utility.ExecuteSQLScript(batFile, "EntryRoles.sql", args);
                        Utility.ExecuteSQLScript(batFile, "EntryMonitoringProfiles.sql", args);
                        Utility.ExecuteSQLScript(batFile, "EntryMachineProfiles.sql", args);
                    }

                    if (dbVersion == Version_TALTANOR30u1)
                    {
                        Utility.ExecuteSQLScript(batFile, "EntrySmartGroups30u1.sql", args);
                        Utility.ExecuteSQLScript(batFile, "EntryEnvironmentValues.sql", args);

                        //Delete Connector.ProductVersionProperty.Build
                        if (ManagementDBVersion.GetDBVersion(sqlConnection) > Version_TALTANOR30u1)
                        {
                            ManagementDBVersion.UpdateDBVersion(sqlConnection, Version_TALTANOR0300_0006_PVM);
                        }
                    }

                    if (dbVersion == 17)
                    {
                        Utility.ExecuteSQLScript(batFile, "ConstructCmdb_32.sql", args);
                        Utility.ExecuteSQLScript(batFile, "CreateViews_32.sql", args);
                    }

                    if (dbVersion == Version_TALTANOR33)
                    {
                        Utility.ExecuteSQLScript(batFile, "EntrySmartGroups33.sql", args);
                    }

                    if (dbVersion == Version_TALTANOR33u1)
                    {
                        Utility.ExecuteSQLScript(batFile, "EntryMonitoringProfiles33u1.sql", args);
                        Utility.ExecuteSQLScript(batFile, "EntrySmartGroups33u1.sql", args);
                    }

                    if (dbVersion == Version_TALTANOR35)
                    {
                        Utility.ExecuteSQLScript(batFile, "EntryMonitoringProfiles35.sql", args);
                    }

                    LogWriter.Information(Converter.GetMethodName(), string.Format("Succeed Update DBVersion To {0}", dbVersion.ToString()));
                }
            }

            // These three scripts run after every call, including when the loop applied nothing.
            Utility.ExecuteSQLScript(batFile, "ConstructCmdb_32.sql", args);
            Utility.ExecuteSQLScript(batFile, "CreateViews_32.sql", args);
            Utility.ExecuteSQLScript(batFile, "EntryGeneralParameters_32.sql", args);

            LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
        }

        /// <summary>
        /// Stepup Convert
        /// </summary>
        /// <param name="dbVersion"></param>
        /// <param name="sqlConnection"></param>
        /// <param name="args"></param>
        internal static int ExecuteStepupConvert(int dbVersion, SqlConnection sqlConnection, string[] args)
        {
            LogWriter.Start(Converter.GetMethodName(), string.Format("ConvertWithVersionUp.ExecuteStepupConvert start : DBVersion = {0}", dbVersion.ToString()), LogLevel.Trace);

            string batFile = System.IO.Path.Combine(@".\dat\Update", "ExecuteSQLScript.bat");

            UpdateConverter theUpdateConverter = new UpdateConverter();
            foreach (UpdateConverter converter in theUpdateConverter.UpdateConverterList)
            {
                // Both conditions must hold. With the database at 33 and entries for 33 and 34,
                // only 34 runs, using ConstructCmdb_34.sql, its own script, CreateViews_34.sql and
                // EntryGeneralParameters_34.sql.
                if ((converter.DBVersion > Version_TALTANOR35) && (converter.DBVersion > dbVersion))
                {
                    Utility.ExecuteSQLScript(batFile, string.Format("ConstructCmdb_{0}.sql", converter.DBVersion), args);
                    Utility.ExecuteSQLScript(batFile, converter.SqlFileName, args);
                    Utility.ExecuteSQLScript(batFile, string.Format("CreateViews_{0}.sql", converter.DBVersion), args);
                    Utility.ExecuteSQLScript(batFile, string.Format("EntryGeneralParameters_{0}.sql", converter.DBVersion), args);

                    dbVersion = ManagementDBVersion.GetDBVersion(sqlConnection);

                    LogWriter.Information(Converter.GetMethodName(), string.Format("Succeed Update DBVersion To {0}", dbVersion.ToString()));
                }
            }

            LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);

            // If no entry qualified, the version passed in is returned unchanged.
            return dbVersion;
        }

        /// <summary>
        /// SqlExcute ConvertSummaryStatus
        /// </summary>
        /// <param name="conn"></param>
        internal static void ConvertSummaryStatus(SqlConnection conn)
        {
            LogWriter.Start(Converter.GetMethodName(), "ConvertSummaryStatus start", LogLevel.Trace);

            // One command is reused for all three statements, with its CommandText replaced before
            // each execution.
            SqlCommand command = new SqlCommand();
            command.Connection = conn;

            List<string> commandTextList = new List<string>();
            // The literal arguments are formatted into the SQL text; the first two statements set
            // SummaryStatus to the value of Version_TALTANOR35, which is 32.
            commandTextList.Add(string.Format("Update TBL_Machine set SummaryStatus = {0} where SummaryStatus = {1} and (RunningStatus <> {2} or HardwareStatus <> {3}) ", Version_TALTANOR35, 0, 2, 1));
            commandTextList.Add(string.Format("Update TBL_Machine set SummaryStatus = {0} where SummaryStatus = {1} and ExecuteStatus = {2} and RunningStatus in ({3},{4}) and HardwareStatus = {5} ", Version_TALTANOR35, 1, 1, 0, 1, 1));
            // Rows become 1 only if they hold 0 with ExecuteStatus 0, RunningStatus 2 and
            // HardwareStatus 1. The first statement excluded exactly those rows, so they are
            // untouched by it.
            commandTextList.Add(string.Format("Update TBL_Machine set SummaryStatus = {0} where SummaryStatus = {1} and ExecuteStatus = {2} and RunningStatus = {3} and HardwareStatus = {4} ", 1, 0, 0, 2, 1));

            foreach(string commandText in commandTextList)
            {
                command.CommandText = commandText;
                LogWriter.Information(Converter.GetMethodName(), string.Format("ExecuteNonQuery : CommandText = {0} ", command.CommandText));
                // Statements run in list order, and the first one that throws stops the rest.
                command.ExecuteNonQuery();
            }
            LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
        }

        /// <summary>
        /// SqlExcute EnableStartupCollect
        /// </summary>
        /// <param name="conn"></param>
        internal static void EnableStartupCollect(SqlConnection conn)
        {
            LogWriter.Start(Converter.GetMethodName(), "ClearStartupCollectMode start", LogLevel.Trace);

            SqlCommand command = new SqlCommand();
            command.Connection = conn;

            // Only an existing Startup_Collect_Mode row is changed. If the row is missing, zero
            // rows are affected and nothing is inserted.
            command.CommandText = "Update TBL_GeneralParameter Set Value = 'CollectAll' Where ParameterKey = 'Startup_Collect_Mode'";

            LogWriter.Information(Converter.GetMethodName(), string.Format("ExecuteNonQuery : CommandText = {0} ", command.CommandText));
            command.ExecuteNonQuery();

            LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
        }
    }
}
