/*
 * Registers a disk array in the configuration database only after the array answers a CLI query.
 * Worker first runs a check against existing records in its own short transaction, then chooses
 * between naviseccli with user, password and scope arguments or navicli with none. It runs "getall
 * -array" against the array's IP address and marks the Manager connected. AnalyzeArrayData then
 * reads the output into the same DiskArray object, which a second transaction creates and links to
 * the Manager. CLI failures update the connection status, are logged and notified, then rethrown,
 * and every exception leaves through ParseException.
 */
using System;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// ディスクアレイの追加操作(Clariion用)。
    /// </summary>
    internal class AddDiskArray : ClarixProviderBase, IAddDiskArray, IOperation
    {
        #region Var



        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AddDiskArray"/> class.
        /// </summary>
        /// <param name="manager">Managerオブジェクト</param>
        /// <param name="diskArray">ディスクアレイ情報。</param>
        public AddDiskArray(Model.Manager manager, Model.DiskArray diskArray)
            : base(manager, false)
        {
            // The same object is returned by DiskArray and changed by Worker (Type, statuses and
            // whatever AnalyzeArrayData sets), so callers see those values after the operation
            // runs.
            this.diskArray = diskArray;
        }


        #endregion

        #region Destructor
        #endregion

        #region IAddDiskArray メンバ
        /// <summary>
        /// ディスクアレイ情報を取得する。
        /// </summary>
        /// <value>ディスクアレイ情報。</value>
        public Model.DiskArray DiskArray
        {
            get
            {
                return diskArray;
            }
        }
        Model.DiskArray diskArray;
        #endregion

        #region Private
        /// <summary>
        /// ワーカ
        /// </summary>
        protected override void Worker()
        {
            try
            {
                ClarixProviderLog.DebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG, string.Format(Resources.TraceAddDiskArray, Resources.Start));
                //判定オブジェクトconfigファイルのUseNaviSecCLIの判定する
                IsNaviseccli(diskArray);

                //CMDBDBの存在チェック
                using (ConfigurationManagement.Transaction checkTransaction =
                       ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    // The check runs in its own transaction, which is disposed before the CLI
                    // call, so registration later opens a fresh transaction.
                    ClarixProviderBase.DuplicateDiskArray(Manager, diskArray, checkTransaction);
                }

                string result = null;
                string naviOption = null;
                string exeNaviCli = null;
                string exeOption = null;
                if (IsNaviseccli(diskArray))
                {
                    exeNaviCli = "naviseccli.exe";
                    // naviOption carries the password after Encoding.Decode, while exeOption below
                    // carries the stored value unchanged; ExecuteCmd receives both strings.
                    naviOption = "-User " + QuoteArgument(Convert.ToString(diskArray.UserId)) + " -Password " + QuoteArgument(Convert.ToString(Encoding.Decode(diskArray.Password))) + " -Scope " + QuoteArgument(Convert.ToString(diskArray.Scope));
                    exeOption = "-User " + QuoteArgument(Convert.ToString(diskArray.UserId)) + " -Password " + QuoteArgument(Convert.ToString(diskArray.Password)) + " -Scope " + QuoteArgument(Convert.ToString(diskArray.Scope));
                }
                else
                {
                    // navicli gets no credential options, so both argument strings reduce to " -h
                    // <ip> getall -array".
                    exeNaviCli = "navicli.exe";
                    naviOption = "";
                    exeOption = "";
                }
                try
                {
                    //ユーザ情報取得
                    //Clariionの場合は、User idとpasswordとScopeを追加
                    result = ExecuteCmd(exeNaviCli, naviOption + " -h " +
                                                                   QuoteArgument(Convert.ToString(diskArray.IpAddress)) + " getall -array",
                                                                exeOption + " -h " +
                                                                   QuoteArgument(Convert.ToString(diskArray.IpAddress)) + " getall -array"
                                                                   );
                    //Agentステータス更新
                    ManagerStateUpdate(Manager, ConnectionStatus.CONNECTED);
                    //取得データ判定
                    AnalyzeArrayData(result, diskArray);

                }
                catch (CliErrorException e)
                {
                    string msg;
                    // Error ID 0 uses the exception's own message; any other ID is reported as
                    // formatted text built from the ID alone.
                    switch (e.ErrId)
                    {
                        //CLI occur timeout
                        case 0:
                            {
                                //Agentステータス更新
                                ManagerStateUpdate(Manager, ConnectionStatus.NOCONNECTION);
                                msg = e.Message;
                                break;
                            }

                        default:
                            {
                                //Agentステータス更新
                                if (e.Output != null)
                                {
                                    // The status becomes NOCONNECTION only when output exists and
                                    // shows the agent not running; otherwise the Manager status is
                                    // left unchanged for this error.
                                    if (ClarixProviderBase.CheckAgentNotRunnning(e.Output))
                                    {
                                        ManagerStateUpdate(Manager, ConnectionStatus.NOCONNECTION);
                                    }

                                }
                                msg = string.Format(Resources.ErrorID, e.ErrId);
                                break;
                            }
                    }
                    ClarixProviderLog.DebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, msg));
                    NotifyMessage(Resources.ErrorNavicliOperationFailed, msg);
                    // This OperationException is caught by the outer catch and passed through
                    // ParseException like any other failure.
                    throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, msg));

                }

                using (ConfigurationManagement.Transaction t =
                       ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    //ディスクアレイ情報をライブラリに登録
                    ConfigurationManagement.Dao.DiskArray diskArrayDaoRef = t.GetDao<ConfigurationManagement.Dao.DiskArray>();
                    // Hardware and operational status both start as DEGARED at creation, whatever
                    // the CLI output contained.
                    diskArray.Type = Resources.Clarix;
                    //ハードとオペステは初期値設定
                    diskArray.HardwareStatus = HardwareStatus.DEGARED;
                    diskArray.OperationalStatus = HardwareStatus.DEGARED;
                    diskArrayDaoRef.Create(diskArray);

                    // Connect takes a collection, so the single array is wrapped in a one-element
                    // collection.
                    Model.DiskArrayCollection res = new Model.DiskArrayCollection();
                    res.Add(diskArray);
                    //Managerに関連付け
                    diskArrayDaoRef.Connect(Manager, res);

                    // Create and Connect are committed together; if either throws, Commit is
                    // skipped.
                    t.Commit();
                }
                ClarixProviderLog.DebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG, string.Format(Resources.TraceAddDiskArray, Resources.End));
            }
            catch (Exception e)
            {
                // Every failure, including the checks and database errors, is converted with the
                // operation's Name before it leaves Worker.
                throw ParseException(this.Name, e);
            }

        }

        #endregion




    }
}
