/*
 * Writes diagnostic text for the connector through two lazily created DebugLog instances: a main
 * log that receives every message, and a defect log that also receives messages at the three
 * levels starting at DLevel.ERROR. All output goes through DebugLogging, which creates the logs on
 * first use, records the calling method's name from the stack and discards any exception thrown by
 * the write itself. The exception helpers write Source, Message, StackTrace and type-specific
 * properties one entry per line at ERROR, so that text lands in both logs. The model helpers dump
 * one object's properties one per entry under a dashed header, tagging each line INFORM, WARN or
 * DEBUG1. The collection helpers ignore a null collection and hand each element to the matching
 * single-object helper, and the size and level setters act only on the main log.
 */
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using StoragePool = ZenvoNor.Model.StoragePool;
using DevicePort = ZenvoNor.Model.DevicePort;
using DeviceVlan = ZenvoNor.Model.DeviceVlan;
using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;
using Parts = ZenvoNor.Model.Parts;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using VlanGroup = ZenvoNor.Model.VlanGroup;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Xml;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// デバッグログ出力クラス
    /// </summary>
    internal class Logger
    {
        // デバッグログ
        private static DebugLog logger = null;

        // 障害ログ
        private static DebugLog loggerDefect = null;

        /// <summary>
        /// デバッグログ初期化処理
        /// </summary>
        private static bool InitLog()
        {
            // Creates each log on first use and keeps it afterward, so later calls only cost two
            // null checks. The two checks are independent: if the main log was built but the
            // defect log constructor threw, the next call retries only the defect log. Any
            // exception makes this return false, and DebugLogging treats that as "drop this
            // message", so a log that cannot be opened never breaks the caller.
            try
            {
                if (logger == null)
                {
                    // The process ID and the file name pattern are handed to DebugLog unchanged,
                    // and DebugLog decides how the pattern is expanded. Every message that gets
                    // past InitLog reaches this main log.
                    logger = new DebugLog(null, ProcID.PROCID_PRVSNINTEGRATE, "UniversalConnector%d.log", null);
                }

                if (loggerDefect == null)
                {
                    // The defect log has its own file pattern and receives only the error-range
                    // messages that DebugLogging routes to it, in addition to the main log.
                    loggerDefect = new DebugLog(null, ProcID.PROCID_PRVSNINTEGRATE, "UniversalConnectorDefect%d.log", null);
                }
            }
            catch (Exception)
            {
                // A failed construction leaves the field that threw still null, so the next
                // InitLog call tries again instead of remembering the failure.
                return false;
            }

            // True means both fields are non-null, which DebugLogging relies on before it calls
            // PutDebugLog on either of them.
            return true;
        }

        /// <summary>
        /// デバッグログ出力処理
        /// </summary>
        internal static void DebugLogging(DLevel level, string logMessage)
        {
            // The lazy setup runs on every call. If either log cannot be created, the message is
            // dropped silently rather than thrown back to the caller.
            if (!InitLog())
            {
                return;
            }

            // Frame 1 is the method that called DebugLogging, not DebugLogging itself. For
            // messages written through the helpers below, that frame is the helper (for example
            // MachineLogging or StartLogging), not the code that called the helper. For that
            // reason StartLogging and CompleteLogging put the real method name into the message
            // text.
            StackFrame sf = new StackFrame(1);
            string methodName = sf.GetMethod().Name;

            // Any exception from PutDebugLog on either log is caught and discarded below, so a
            // write failure is invisible to the caller. Because the defect write comes first, an
            // exception there also skips the main-log write for that same message.
            try
            {
                // エラー系レベルは障害ログにも書き込む
                if (level >= DLevel.ERROR && level <= DLevel.ERROR + 2)
                {
                    // Enum arithmetic makes the range exactly three DLevel values: ERROR, ERROR+1
                    // and ERROR+2. A message at one of those levels is written here first and then
                    // again to the main log, so it appears in both files. Any other level goes
                    // only to the main log.
                    loggerDefect.PutDebugLog(methodName, level, true, logMessage);
                }

                //ログメッセージの書き込み
                logger.PutDebugLog(methodName, level, true, logMessage);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 処理開始のデバッグログ出力
        /// </summary>
        internal static void StartLogging(string methodName)
        {
            // 呼出し元メソッドロギング
            DebugLogging(DLevel.INFORM - 1, "---- Started   : " + methodName);            
        }

        /// <summary>
        /// 処理完了のデバッグログ出力
        /// </summary>
        internal static void CompleteLogging(string methodName)
        {
            // 呼出し元メソッドロギング
            DebugLogging(DLevel.INFORM - 1, "---- Completed : " + methodName);
        }

        /// <summary>
        /// デバッグログサイズ変更
        /// </summary>
        internal static void UpdateDebugLogSize(int maxLogSize)
        {
            // Only the main log is resized, and the defect log keeps whatever size DebugLog gave
            // it. logger is created only by InitLog, so this must run after at least one
            // DebugLogging call; otherwise logger is still null here.
            logger.MaxLogSize = maxLogSize;
        }

        /// <summary>
        /// デバッグログレベル変更
        /// </summary>
        internal static void UpdateDebugLogLevel(int logLevel)
        {
            // The int is cast straight to DLevel with no range check, so any integer is accepted.
            // As with the size setter, only the main log changes, and logger must already exist
            // from an earlier DebugLogging call.
            logger.DebugLogLevel = (DLevel)logLevel;
        }

        /// <summary>
        /// ArgumentExceptionのログ出力
        /// </summary>
        internal static void ArgumentExceptionLogging(ArgumentException argumentException)
        {
            // Each line is a separate DebugLogging call at ERROR, so every line goes to both the
            // defect and the main log. The caller name recorded for each entry is
            // ArgumentExceptionLogging itself, not the method that caught the exception.
            DebugLogging(DLevel.ERROR, "Caught : ArgumentException");
            DebugLogging(DLevel.ERROR, "Source         : " + argumentException.Source);
            DebugLogging(DLevel.ERROR, "Message        : " + argumentException.Message);
            // StackTrace is written as a single entry with its line breaks inside it.
            // ExceptionDetailLogging is the variant that splits the trace into separate entries.
            DebugLogging(DLevel.ERROR, "StackTrace     : " + argumentException.StackTrace);

            // Only the first inner exception's Message is written. Deeper inner exceptions, and
            // the inner type and trace, are left out; ExceptionDetailLogging walks the whole chain
            // instead.
            if (argumentException.InnerException != null)
            {
                DebugLogging(DLevel.ERROR, "InnerException : " + argumentException.InnerException.Message);
            }

            // ParamName is specific to ArgumentException and may be null. In C#, concatenating a
            // null string yields the other operand unchanged, so the line still appears with
            // nothing after the colon.
            DebugLogging(DLevel.ERROR, "ParamName      : " + argumentException.ParamName);
        }

        /// <summary>
        /// TimeoutExceptionのログ出力
        /// </summary>
        internal static void TimeoutExceptionLogging(TimeoutException timeoutException)
        {
            // Same layout as ArgumentExceptionLogging, but with no trailing type-specific line,
            // because only the common Exception properties are read.
            DebugLogging(DLevel.ERROR, "Caught : TimeoutException");
            DebugLogging(DLevel.ERROR, "Source         : " + timeoutException.Source);
            DebugLogging(DLevel.ERROR, "Message        : " + timeoutException.Message);
            DebugLogging(DLevel.ERROR, "StackTrace     : " + timeoutException.StackTrace);

            if (timeoutException.InnerException != null)
            {
                // As in the other helpers, only one level of InnerException is shown, and only its
                // Message.
                DebugLogging(DLevel.ERROR, "InnerException : " + timeoutException.InnerException.Message);
            }
        }

        /// <summary>
        /// CommunicationExceptionのログ出力
        /// </summary>
        internal static void CommunicationExceptionLogging(CommunicationException communicationException)
        {
            // The parameter is the base CommunicationException, so a subclass passed here is
            // logged under the same fixed "Caught : CommunicationException" header, and its real
            // type does not appear anywhere in the output.
            DebugLogging(DLevel.ERROR, "Caught : CommunicationException");
            DebugLogging(DLevel.ERROR, "Source         : " + communicationException.Source);
            DebugLogging(DLevel.ERROR, "Message        : " + communicationException.Message);
            DebugLogging(DLevel.ERROR, "StackTrace     : " + communicationException.StackTrace);

            if (communicationException.InnerException != null)
            {
                DebugLogging(DLevel.ERROR, "InnerException : " + communicationException.InnerException.Message);
            }
        }

        /// <summary>
        /// InvalidOperationExceptionのログ出力
        /// </summary>
        internal static void InvalidOperationExceptionLogging(InvalidOperationException invalidOperationException)
        {
            // The header is fixed text, so an ObjectDisposedException or any other subclass of
            // InvalidOperationException is still labelled InvalidOperationException. Use
            // ExceptionDetailLogging when the runtime type matters.
            DebugLogging(DLevel.ERROR, "Caught : InvalidOperationException");
            DebugLogging(DLevel.ERROR, "Source         : " + invalidOperationException.Source);
            DebugLogging(DLevel.ERROR, "Message        : " + invalidOperationException.Message);
            DebugLogging(DLevel.ERROR, "StackTrace     : " + invalidOperationException.StackTrace);

            if (invalidOperationException.InnerException != null)
            {
                DebugLogging(DLevel.ERROR, "InnerException : " + invalidOperationException.InnerException.Message);
            }
        }

        /// <summary>
        /// FileNotFoundExceptionのログ出力
        /// </summary>
        internal static void FileNotFoundExceptionLogging(FileNotFoundException fileNotFoundException)
        {
            // FileNotFoundException also exposes FileName, which is written last, after the
            // optional inner-exception line.
            DebugLogging(DLevel.ERROR, "Caught : FileNotFoundException");
            DebugLogging(DLevel.ERROR, "Source         : " + fileNotFoundException.Source);
            DebugLogging(DLevel.ERROR, "Message        : " + fileNotFoundException.Message);
            DebugLogging(DLevel.ERROR, "StackTrace     : " + fileNotFoundException.StackTrace);

            if (fileNotFoundException.InnerException != null)
            {
                DebugLogging(DLevel.ERROR, "InnerException : " + fileNotFoundException.InnerException.Message);
            }

            // FileName can be null when the exception was created without a file name; the line
            // then ends right after the colon.
            DebugLogging(DLevel.ERROR, "FileName       : " + fileNotFoundException.FileName);
        }

        /// <summary>
        /// XmlExceptionのログ出力
        /// </summary>
        internal static void XmlExceptionLogging(XmlException xmlException)
        {
            // XmlException adds position information, which is appended after the common fields in
            // the order line, position, source URI.
            DebugLogging(DLevel.ERROR, "Caught : XmlException");
            DebugLogging(DLevel.ERROR, "Source         : " + xmlException.Source);
            DebugLogging(DLevel.ERROR, "Message        : " + xmlException.Message);
            DebugLogging(DLevel.ERROR, "StackTrace     : " + xmlException.StackTrace);

            if (xmlException.InnerException != null)
            {
                DebugLogging(DLevel.ERROR, "InnerException : " + xmlException.InnerException.Message);
            }

            // LineNumber and LinePosition are ints formatted with ToString(). They are zero when
            // the exception carries no position, so "0" here means no position was available, not
            // the first line.
            DebugLogging(DLevel.ERROR, "LineNumber     : " + xmlException.LineNumber.ToString());
            DebugLogging(DLevel.ERROR, "LinePosition   : " + xmlException.LinePosition.ToString());
            // SourceUri is concatenated directly, so a null or empty URI prints as an empty field.
            DebugLogging(DLevel.ERROR, "SourceUri      : " + xmlException.SourceUri);
        }

        /// <summary>
        /// Exceptionのログ出力
        /// </summary>
        internal static void ExceptionLogging(Exception exception)
        {
            // This is the generic fallback. The header always says Exception whatever the runtime
            // type is, and only the outermost exception's trace is written.
            DebugLogging(DLevel.ERROR, "Caught : Exception");
            DebugLogging(DLevel.ERROR, "Source         : " + exception.Source);
            DebugLogging(DLevel.ERROR, "Message        : " + exception.Message);
            DebugLogging(DLevel.ERROR, "StackTrace     : " + exception.StackTrace);

            if (exception.InnerException != null)
            {
                DebugLogging(DLevel.ERROR, "InnerException : " + exception.InnerException.Message);
            }
        }

        /// <summary>
        /// Exceptionのログ出力
        /// </summary>
        internal static void ExceptionDetailLogging(Exception e)
        {
            // Unlike the other exception helpers, the whole body sits in a try with an empty
            // catch. Anything thrown while formatting stops the output at that point, and nothing
            // reaches the caller.
            try
            {
                // エラーロギング
                DebugLogging(DLevel.ERROR, "Caught     : Exception");

                // Walks from the outer exception through each InnerException until it reaches
                // null, writing Source, runtime type, Message and trace at every level. For an
                // exception that wraps one inner exception, the output is two full blocks under a
                // single "Caught" header.
                for (Exception exp = e; exp != null; exp = exp.InnerException)
                {
                    // Message
                    DebugLogging(DLevel.ERROR, "Source     : " + exp.Source);
                    // GetType() gives the runtime type, so this line identifies subclasses that
                    // the fixed header text cannot.
                    DebugLogging(DLevel.ERROR, "Type       : " + exp.GetType().ToString());
                    DebugLogging(DLevel.ERROR, "Message    : " + exp.Message);

                    // StackTrace
                    DebugLogging(DLevel.ERROR, "StackTrace : ");
                    // .NET writes each trace frame as a line that starts with a run of spaces
                    // before "at". Splitting on a double space therefore breaks the trace into
                    // about one piece per frame. Each piece keeps a leftover leading space and its
                    // line break, and RemoveEmptyEntries drops the empty string that comes before
                    // the first run of spaces.
                    string[] delim = { "  " };
                    // StackTrace is null for an exception that was created but never thrown. Split
                    // on null throws NullReferenceException, which the surrounding catch swallows,
                    // so output ends for that exception and for any inner ones.
                    string[] sts = exp.StackTrace.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string st in sts)
                    {
                        // Each piece becomes its own ERROR entry, so a ten-frame trace produces
                        // ten entries in each of the two logs.
                        DebugLogging(DLevel.ERROR, st);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 管理サーバ情報のログ出力
        /// </summary>
        internal static void ManagerLogging(Manager manager)
        {
            // A null manager writes nothing, not even the header. ManagerCollectionLogging relies
            // on this to skip null elements.
            if (manager == null)
            {
                return;
            }

            // Each property gets its own entry at its own level. Identity and connection fields
            // are INFORM, ProductName and Version are WARN, and ElementId, Description, NetMask
            // and SubstanceFlag are DEBUG1; the dashed header is INFORM.
            DebugLogging(DLevel.INFORM, "Manager --------------------------------------------------");
            DebugLogging(DLevel.INFORM, "Identifier    : " + manager.Identifier);
            DebugLogging(DLevel.DEBUG1, "ElementId     : " + manager.ElementId);
            DebugLogging(DLevel.DEBUG1, "Description   : " + manager.Description);
            // ToString() is called on Type, PortNo and SubstanceFlag, so these must not be null.
            // The string fields are concatenated directly, and a null string among them prints as
            // nothing after the colon.
            DebugLogging(DLevel.INFORM, "Type          : " + manager.Type.ToString());
            DebugLogging(DLevel.INFORM, "HostName      : " + manager.HostName);
            DebugLogging(DLevel.WARN,   "ProductName   : " + manager.ProductName);
            DebugLogging(DLevel.INFORM, "IPAddress     : " + manager.IpAddress);
            DebugLogging(DLevel.INFORM, "Url           : " + manager.Url);
            DebugLogging(DLevel.DEBUG1, "NetMask       : " + manager.NetMask);
            DebugLogging(DLevel.INFORM, "PortNo        : " + manager.PortNo.ToString());
            DebugLogging(DLevel.INFORM, "UserId        : " + manager.UserId);
            DebugLogging(DLevel.WARN,   "Version       : " + manager.Version);
            DebugLogging(DLevel.DEBUG1, "SubstanceFlag : " + manager.SubstanceFlag.ToString());
        }

        /// <summary>
        /// 管理サーバ情報のログ出力
        /// </summary>
        internal static void ManagerCollectionLogging(ManagerCollection managerCollection)
        {
            // A null collection writes nothing. A non-null one is walked in enumeration order, and
            // ManagerLogging's own guard skips each null element.
            if (managerCollection == null)
            {
                return;
            }

            foreach (Manager manager in managerCollection)
            {
                ManagerLogging(manager);
            }
        }

        /// <summary>
        /// 筐体情報のログ出力
        /// </summary>
        internal static void MachineLogging(Machine machine)
        {
            // Same pattern as ManagerLogging: a null machine writes nothing; otherwise there is
            // one entry per property under an INFORM header.
            if (machine == null)
            {
                return;
            }

            // Identity, name, UUID, summary status and power status are INFORM. The managed,
            // execute, running, hardware, maintenance, operating system and dedicated statuses are
            // WARN. Product, inventory and Previous* fields, flags and ordering values are DEBUG1.
            DebugLogging(DLevel.INFORM, "Machine --------------------------------------------------");
            DebugLogging(DLevel.INFORM, "Identifier           : " + machine.Identifier);
            DebugLogging(DLevel.INFORM, "Name                 : " + machine.Name);
            DebugLogging(DLevel.DEBUG1, "ProductName          : " + machine.ProductName);
            DebugLogging(DLevel.INFORM, "Uuid                 : " + machine.Uuid);
            DebugLogging(DLevel.DEBUG1, "Description          : " + machine.Description);
            DebugLogging(DLevel.DEBUG1, "Location             : " + machine.Location);
            DebugLogging(DLevel.DEBUG1, "Number               : " + machine.Number.ToString());
            DebugLogging(DLevel.DEBUG1, "SerialNo             : " + machine.SerialNo);
            DebugLogging(DLevel.DEBUG1, "Capacity             : " + machine.Capacity.ToString());
            DebugLogging(DLevel.DEBUG1, "Priority             : " + machine.Priority.ToString());
            DebugLogging(DLevel.INFORM, "SummaryStatus        : " + machine.SummaryStatus.ToString());
            DebugLogging(DLevel.WARN,   "ManagedStatus        : " + machine.ManagedStatus.ToString());
            DebugLogging(DLevel.WARN,   "ExecuteStatus        : " + machine.ExecuteStatus.ToString());
            DebugLogging(DLevel.WARN,   "RunningStatus        : " + machine.RunningStatus.ToString());
            DebugLogging(DLevel.INFORM, "PowerStatus          : " + machine.PowerStatus.ToString());
            DebugLogging(DLevel.WARN,   "HardwareStatus       : " + machine.HardwareStatus.ToString());
            DebugLogging(DLevel.WARN,   "MaintenanceStatus    : " + machine.MaintenanceStatus.ToString());
            DebugLogging(DLevel.WARN,   "OperatingSystemStatus: " + machine.OperatingSystemStatus.ToString());
            DebugLogging(DLevel.WARN,   "DedicatedStatus      : " + machine.DedicatedStatus.ToString());
            DebugLogging(DLevel.DEBUG1, "EventPolicyStatus    : " + machine.EventPolicyStatus.ToString());
            DebugLogging(DLevel.DEBUG1, "PreviousPoolStatus   : " + machine.PreviousPoolStatus.ToString());
            // PreviousGroupId and PreviousDefinitionId are concatenated without ToString(), so a
            // null value prints as nothing. The status fields above call ToString() and must
            // therefore be non-null.
            DebugLogging(DLevel.DEBUG1, "PreviousGroupId      : " + machine.PreviousGroupId);
            DebugLogging(DLevel.DEBUG1, "PreviousDefinitionId : " + machine.PreviousDefinitionId);
            DebugLogging(DLevel.DEBUG1, "ProtectFlag          : " + machine.ProtectFlag.ToString());
            DebugLogging(DLevel.DEBUG1, "SubstanceFlag        : " + machine.SubstanceFlag.ToString());
        }

        /// <summary>
        /// 筐体情報のログ出力
        /// </summary>
        internal static void MachineCollectionLogging(MachineCollection machineCollection)
        {
            // This overload takes MachineCollection. A second overload with the same name takes
            // MachineDetailCollection, and the compiler picks between them by the argument's
            // static type.
            if (machineCollection == null)
            {
                return;
            }

            foreach (Machine machine in machineCollection)
            {
                // Machineログ出力処理メソッドを実行する
                MachineLogging(machine);
            }
        }

        /// <summary>
        /// 筐体情報取得詳細のログ出力
        /// </summary>
        internal static void MachineDetailLogging(MachineDetail machineDetail)
        {
            // A null detail is skipped, but machineDetail.Machine must be non-null. The last three
            // lines read its properties, and this method catches nothing itself.
            if (machineDetail == null)
            {
                return;
            }

            DebugLogging(DLevel.INFORM, "MachineDetail --------------------------------------------------");
            // ElementId is DEBUG1. The address, host, IP and server group identity fields are
            // INFORM, ServerGroupSubType is WARN and Keyword is DEBUG1.
            DebugLogging(DLevel.DEBUG1, "ElementId            : " + machineDetail.ElementId);
            DebugLogging(DLevel.INFORM, "Address              : " + machineDetail.Address);
            DebugLogging(DLevel.INFORM, "HostName             : " + machineDetail.HostName);
            DebugLogging(DLevel.INFORM, "IpAddress            : " + machineDetail.IpAddress);
            DebugLogging(DLevel.INFORM, "ServerGroupId        : " + machineDetail.ServerGroupId);
            DebugLogging(DLevel.INFORM, "ServerGroupName      : " + machineDetail.ServerGroupName);
            DebugLogging(DLevel.WARN,   "ServerGroupSubType   : " + machineDetail.ServerGroupSubType);
            DebugLogging(DLevel.DEBUG1, "Keyword              : " + machineDetail.Keyword);
            // Only the identifying fields of the nested Machine are written, indented by two
            // spaces under the detail. MachineLogging gives the full machine dump.
            DebugLogging(DLevel.INFORM, "  Machine Identifier : " + machineDetail.Machine.Identifier);
            DebugLogging(DLevel.INFORM, "  Machine Name       : " + machineDetail.Machine.Name);
            DebugLogging(DLevel.INFORM, "  Machine Uuid       : " + machineDetail.Machine.Uuid);
        }

        /// <summary>
        /// 筐体詳細情報コレクションのログ出力
        /// </summary>
        internal static void MachineCollectionLogging(MachineDetailCollection machineDetailCollection)
        {
            // Overload of MachineCollectionLogging for detail collections. Null is ignored, and
            // each element goes through MachineDetailLogging, which skips null elements.
            if (machineDetailCollection == null)
            {
                return;
            }

            foreach (MachineDetail machineDetail in machineDetailCollection)
            {
                MachineDetailLogging(machineDetail);
            }
        }

        /// <summary>
        /// サーバグループ情報のログ出力
        /// </summary>
        internal static void ServerGroupLogging(ServerGroup serverGroup)
        {
            // A null group writes nothing; otherwise the dump follows the same
            // one-entry-per-property layout.
            if (serverGroup == null)
            {
                return;
            }

            // Identifier, parent, name, operating system type, license mode, type and subtype are
            // INFORM. The two Dpm addresses and ResourceGroupId are WARN. Search mode, priority,
            // SAN boot flag, description and MailTo are DEBUG1.
            DebugLogging(DLevel.INFORM, "ServerGroup --------------------------------------------------");
            DebugLogging(DLevel.INFORM, "Identifier           : " + serverGroup.Identifier);
            DebugLogging(DLevel.DEBUG1, "ElementId            : " + serverGroup.ElementId);
            DebugLogging(DLevel.INFORM, "ParentGroupId        : " + serverGroup.ParentGroupId);
            DebugLogging(DLevel.INFORM, "Name                 : " + serverGroup.Name);
            DebugLogging(DLevel.INFORM, "OperatingSystemType  : " + serverGroup.OperatingSystemType.ToString());
            DebugLogging(DLevel.DEBUG1, "PoolServerSearchMode : " + serverGroup.PoolServerSearchMode.ToString());
            DebugLogging(DLevel.DEBUG1, "Priority             : " + serverGroup.Priority.ToString());
            DebugLogging(DLevel.DEBUG1, "SanBootFlag          : " + serverGroup.SanBootFlag.ToString());
            DebugLogging(DLevel.DEBUG1, "Description          : " + serverGroup.Description);
            DebugLogging(DLevel.WARN,   "DpmManagerIpAddress  : " + serverGroup.DpmManagerIpAddress);
            DebugLogging(DLevel.WARN,   "DpmWebIpAddress      : " + serverGroup.DpmWebIpAddress);
            DebugLogging(DLevel.DEBUG1, "MailTo               : " + serverGroup.MailTo);
            // VmsLicenseMode, Type and SubType are concatenated rather than passed through
            // ToString(), so a null value among them prints as an empty field instead of throwing.
            DebugLogging(DLevel.INFORM, "VmsLicenseMode       : " + serverGroup.VmsLicenseMode);
            DebugLogging(DLevel.INFORM, "Type                 : " + serverGroup.Type);
            DebugLogging(DLevel.WARN,   "ResourceGroupId      : " + serverGroup.ResourceGroupId);
            DebugLogging(DLevel.INFORM, "SubType              : " + serverGroup.SubType);
        }

        /// <summary>
        /// サーバグループコレクション情報のログ出力
        /// </summary>
        internal static void ServerGroupCollectionLogging(ServerGroupCollection serverGroupCollection)
        {
            // A null collection is ignored, and each element is passed on in enumeration order.
            if (serverGroupCollection == null)
            {
                return;
            }

            foreach (ServerGroup serverGroup in serverGroupCollection)
            {
                ServerGroupLogging(serverGroup);
            }
        }

        /// <summary>
        /// サーバ定義情報のログ出力
        /// </summary>
        internal static void ServerDefinitionLogging(ServerDefinition serverDefinition)
        {
            // A null definition writes nothing, so the ProductKey masking below only runs for real
            // objects.
            if (serverDefinition == null)
            {
                return;
            }

            // The identity, group, machine, host and operating system fields are INFORM,
            // DedicatedGroupId is WARN, and the key, account and settings lines are DEBUG1.
            DebugLogging(DLevel.INFORM, "ServerDefinition -----------------------------------------------");
            DebugLogging(DLevel.INFORM, "Identifier             : " + serverDefinition.Identifier);
            DebugLogging(DLevel.DEBUG1, "ElementId              : " + serverDefinition.ElementId);
            DebugLogging(DLevel.INFORM, "OwnerGroupId           : " + serverDefinition.OwnerGroupId);
            DebugLogging(DLevel.INFORM, "RunningGroupId         : " + serverDefinition.RunningGroupId);
            DebugLogging(DLevel.WARN,   "DedicatedGroupId       : " + serverDefinition.DedicatedGroupId);
            DebugLogging(DLevel.INFORM, "MachineId              : " + serverDefinition.MachineId);
            DebugLogging(DLevel.INFORM, "HostName               : " + serverDefinition.HostName);
            DebugLogging(DLevel.INFORM, "OperatingSystem        : " + serverDefinition.OperatingSystem.ToString());
            // ProductKey is never written as its real value when it has content. A null or empty
            // key is passed through and prints nothing after the colon, while any non-empty key is
            // replaced by eight asterisks. For example, "ABCDE" logs as "********" and "" logs as
            // an empty field.
            DebugLogging(DLevel.DEBUG1, "ProductKey             : " + (string.IsNullOrEmpty(serverDefinition.ProductKey) ? serverDefinition.ProductKey : "********"));
            DebugLogging(DLevel.DEBUG1, "UsedFlag               : " + serverDefinition.UsedFlag.ToString());
            // Account, unlike ProductKey, is written as it stands.
            DebugLogging(DLevel.DEBUG1, "Account                : " + serverDefinition.Account);
            DebugLogging(DLevel.DEBUG1, "Priority               : " + serverDefinition.Priority.ToString());
            DebugLogging(DLevel.DEBUG1, "TimezoneCustomCode     : " + serverDefinition.TimezoneCustomCode);
            // OptimizedPlacementFlag is concatenated directly rather than through ToString(); it
            // prints empty if null.
            DebugLogging(DLevel.DEBUG1, "OptimizedPlacementFlag : " + serverDefinition.OptimizedPlacementFlag);
            DebugLogging(DLevel.DEBUG1, "Description            : " + serverDefinition.Description);
        }


        /// <summary>
        /// サーバ定義情報コレクションのログ出力
        /// </summary>
        internal static void ServerDefinitionCollectioLogging(ServerDefinitionCollection serverDefinitionCollection)
        {
            // A null collection is ignored. Each element goes through ServerDefinitionLogging, so
            // ProductKey masking applies to every element.
            if (serverDefinitionCollection == null)
            {
                return;
            }

            foreach (ServerDefinition serverDefinition in serverDefinitionCollection)
            {
                ServerDefinitionLogging(serverDefinition);
            }
        }

        /// <summary>
        /// IPアドレス定義情報のログ出力
        /// </summary>
        internal static void IpAddressDefinitionLogging(IpAddressDefinition ipAddressDefinition)
        {
            // A null definition writes nothing. Otherwise the header and most fields are WARN,
            // unlike the server and machine dumps, with only ElementId and Description at DEBUG1.
            if (ipAddressDefinition == null)
            {
                return;
            }

            DebugLogging(DLevel.WARN, "IpAddressDefinition -----------------------------------------------");
            DebugLogging(DLevel.WARN, "Identifier           : " + ipAddressDefinition.Identifier);
            DebugLogging(DLevel.DEBUG1, "ElementId            : " + ipAddressDefinition.ElementId);
            DebugLogging(DLevel.WARN, "ServerDefinitionId   : " + ipAddressDefinition.ServerDefinitionId);
            // NicNumber, NicIndex and Monitoring are formatted with ToString() and must be
            // non-null, whereas IpVersion is concatenated directly.
            DebugLogging(DLevel.WARN, "NicNumber            : " + ipAddressDefinition.NicNumber.ToString());
            DebugLogging(DLevel.WARN, "NicIndex             : " + ipAddressDefinition.NicIndex.ToString());
            DebugLogging(DLevel.WARN, "Monitoring           : " + ipAddressDefinition.Monitoring.ToString());
            DebugLogging(DLevel.WARN, "IpVersion            : " + ipAddressDefinition.IpVersion);
            DebugLogging(DLevel.DEBUG1, "Description          : " + ipAddressDefinition.Description);
        }


        /// <summary>
        /// IPアドレス定義情報コレクションのログ出力
        /// </summary>
        internal static void IpAddressDefinitionCollectionLogging(IpAddressDefinitionCollection ipAddressDefinitionCollection)
        {
            // A null collection is ignored, and null elements are skipped by
            // IpAddressDefinitionLogging.
            if (ipAddressDefinitionCollection == null)
            {
                return;
            }

            foreach (IpAddressDefinition ipAddressDefinition in ipAddressDefinitionCollection)
            {
                IpAddressDefinitionLogging(ipAddressDefinition);
            }
        }

        /// <summary>
        /// 検索条件のログ出力
        /// </summary>
        internal static void SearchConditionLogging(SearchCondition searchCondition)
        {
            // There is no null guard here, so a null searchCondition throws NullReferenceException
            // on the first property read, outside DebugLogging's catch. Every line in this dump is
            // DEBUG1.
            DebugLogging(DLevel.DEBUG1, "SearchCondition --------------------------------------------------");
            DebugLogging(DLevel.DEBUG1, "Address       : " + searchCondition.Address);
            DebugLogging(DLevel.DEBUG1, "Uuid          : " + searchCondition.Uuid);

            // The IP bounds are checked for null before ToString(). A missing bound is written as
            // the literal text "null" so that it is not confused with an empty value.
            if (searchCondition.IpAddressMin != null)
            {
                DebugLogging(DLevel.DEBUG1, "IpAddressMin  : " + searchCondition.IpAddressMin.ToString());
            }
            else
            {
                DebugLogging(DLevel.DEBUG1, "IpAddressMin  : null");
            }

            // The upper bound gets the same null handling. The two bounds are logged
            // independently, with no check of their order.
            if (searchCondition.IpAddressMax != null)
            {
                DebugLogging(DLevel.DEBUG1, "IpAddressMax  : " + searchCondition.IpAddressMax.ToString());
            }
            else
            {
                DebugLogging(DLevel.DEBUG1, "IpAddressMax  : null");
            }

            // SummaryStatus is converted with ToString() without a null check.
            DebugLogging(DLevel.DEBUG1, "SummaryStatus : " + searchCondition.SummaryStatus.ToString());

            if (searchCondition.Option != null)
            {
                // index++ is post-increment, so the first option is labelled Option[0], the second
                // Option[1], and so on. With options {"a","b"}, the entries are "Option[0]     :
                // a" and "Option[1]     : b".
                int index = 0;
                foreach (string option in searchCondition.Option)
                {
                    DebugLogging(DLevel.DEBUG1, "Option[" + index++.ToString() + "]     : " + option);
                }
            }
            else
            {
                // A null Option gets one "null" entry. An empty non-null Option writes no Option
                // line at all, because the loop body never runs.
                DebugLogging(DLevel.DEBUG1, "Option        : null");
            }
        }

        /// <summary>
        /// EventCatalog情報のログ出力
        /// </summary>
        internal static void EventCatalogLogging(EventCatalog eventCatalog)
        {
            // eventCatalog is not checked for null, so a null argument throws on the first
            // property read. All five fields are plain concatenations at DEBUG1.
            DebugLogging(DLevel.DEBUG1, "EventCatalog --------------------------------------------------");
            DebugLogging(DLevel.DEBUG1, "ProviderId    : " + eventCatalog.ProviderId);
            DebugLogging(DLevel.DEBUG1, "EventId       : " + eventCatalog.EventId);
            DebugLogging(DLevel.DEBUG1, "EventSourceEn : " + eventCatalog.EventSourceEn);
            DebugLogging(DLevel.DEBUG1, "EventSourceJa : " + eventCatalog.EventSourceJa);
            DebugLogging(DLevel.DEBUG1, "EventCategory : " + eventCatalog.EventCategory);
        }

        /// <summary>
        /// NetworkDevice情報のログ出力
        /// </summary>
        internal static void NetworkDeviceLogging(NetworkDevice networkDevice)
        {
            // A null device writes nothing; otherwise the dump follows the same layout as the
            // others.
            if (networkDevice == null)
            {
                return;
            }

            // Most lines here are WARN. ElementId, Description, ExtendedParameters, ModelName,
            // Number and OsVersion are DEBUG1, and Uuid is INFORM.
            DebugLogging(DLevel.WARN, "networkDevice --------------------------------------------");
            DebugLogging(DLevel.WARN, "Identifier    : " + networkDevice.Identifier);
            DebugLogging(DLevel.DEBUG1, "ElementId     : " + networkDevice.ElementId);
            DebugLogging(DLevel.DEBUG1, "Description   : " + networkDevice.Description);
            DebugLogging(DLevel.WARN, "Type          : " + networkDevice.Type);
            // Account is written at WARN exactly as stored.
            DebugLogging(DLevel.WARN, "Account       : " + networkDevice.Account);
            // ExtendedParameters is concatenated as a single value, so the entry shows whatever
            // that object's string form is. PartsLogging and the scenario and software helpers
            // enumerate keys one by one instead.
            DebugLogging(DLevel.DEBUG1, "ExtendedParame: " + networkDevice.ExtendedParameters);
            DebugLogging(DLevel.WARN, "FunctionType  : " + networkDevice.FunctionType);
            DebugLogging(DLevel.WARN, "IpAddress     : " + networkDevice.IpAddress);
            DebugLogging(DLevel.WARN, "MacAddress    : " + networkDevice.MacAddress);
            DebugLogging(DLevel.WARN, "ManagedStatus : " + networkDevice.ManagedStatus);
            DebugLogging(DLevel.DEBUG1, "ModelName     : " + networkDevice.ModelName);
            DebugLogging(DLevel.WARN, "Name          : " + networkDevice.Name);
            DebugLogging(DLevel.DEBUG1, "Number        : " + networkDevice.Number);
            DebugLogging(DLevel.DEBUG1, "OsVersion     : " + networkDevice.OsVersion);
            DebugLogging(DLevel.INFORM, "Uuid          : " + networkDevice.Uuid);
        }

        /// <summary>
        /// NetworkDeviceCollection情報のログ出力
        /// </summary>
        internal static void NetworkDeviceCollectionLogging(NetworkDeviceCollection networkDeviceCollection)
        {
            // A null collection is ignored, and each device is logged in enumeration order.
            if (networkDeviceCollection == null)
            {
                return;
            }

            foreach (NetworkDevice networkDevice in networkDeviceCollection)
            {
                NetworkDeviceLogging(networkDevice);
            }
        }

        /// <summary>
        /// LoadBalancerGroup情報のログ出力
        /// </summary>
        internal static void LoadBalancerGroupLogging(LoadBalancerGroup loadBalancerGroup)
        {
            // A null group writes nothing.
            if (loadBalancerGroup == null)
            {
                return;
            }

            // Labels are cut to fourteen characters to keep the colon column aligned.
            // ServerCapacity stands for DefaultRealServerCapacity, ServerPort for
            // DefaultRealServerPort, and the Virtual* labels for the full VirtualIpAddress,
            // VirtualProtocol and VirtualServerName properties; search the log for these shortened
            // labels.
            DebugLogging(DLevel.WARN, "loadBalancerGroup ----------------------------------------");
            DebugLogging(DLevel.WARN, "Identifier    : " + loadBalancerGroup.Identifier);
            DebugLogging(DLevel.DEBUG1, "ElementId     : " + loadBalancerGroup.ElementId);
            DebugLogging(DLevel.DEBUG1, "Description   : " + loadBalancerGroup.Description);
            DebugLogging(DLevel.DEBUG1, "Cookie        : " + loadBalancerGroup.Cookie);
            DebugLogging(DLevel.DEBUG1, "ServerCapacity: " + loadBalancerGroup.DefaultRealServerCapacity);
            DebugLogging(DLevel.WARN, "ServerPort    : " + loadBalancerGroup.DefaultRealServerPort);
            DebugLogging(DLevel.DEBUG1, "ElementId     : " + loadBalancerGroup.ElementId);
            DebugLogging(DLevel.DEBUG1, "ExtendedParame: " + loadBalancerGroup.ExtendedParameters);
            // Load balance type, name, net mask, segment, session type and the virtual server
            // fields are WARN. Cookie, capacity, ElementId, extended parameters, managed status
            // and protect flag are DEBUG1.
            DebugLogging(DLevel.WARN, "LoadBalanceTyp: " + loadBalancerGroup.LoadBalanceType);
            DebugLogging(DLevel.DEBUG1, "ManagedStatus : " + loadBalancerGroup.ManagedStatus);
            DebugLogging(DLevel.WARN, "Name          : " + loadBalancerGroup.Name);
            DebugLogging(DLevel.WARN, "NetMask       : " + loadBalancerGroup.NetMask);
            DebugLogging(DLevel.DEBUG1, "ProtectFlag   : " + loadBalancerGroup.ProtectFlag);
            DebugLogging(DLevel.WARN, "Segment       : " + loadBalancerGroup.Segment);
            DebugLogging(DLevel.WARN, "SessionType   : " + loadBalancerGroup.SessionType);
            DebugLogging(DLevel.WARN, "VirtualIpAddre: " + loadBalancerGroup.VirtualIpAddress);
            DebugLogging(DLevel.WARN, "VirtualPort   : " + loadBalancerGroup.VirtualPort);
            DebugLogging(DLevel.WARN, "VirtualProtoco: " + loadBalancerGroup.VirtualProtocol);
            DebugLogging(DLevel.WARN, "VirtualServerN: " + loadBalancerGroup.VirtualServerName);
        }

        /// <summary>
        /// LoadBalancerGroupCollection情報のログ出力
        /// </summary>
        internal static void LoadBalancerGroupCollectionLogging(LoadBalancerGroupCollection loadBalancerGroupCollection)
        {
            // A null collection is ignored, and each group is logged in enumeration order.
            if (loadBalancerGroupCollection == null)
            {
                return;
            }

            foreach (LoadBalancerGroup loadBalancerGroup in loadBalancerGroupCollection)
            {
                LoadBalancerGroupLogging(loadBalancerGroup);
            }
        }

        /// <summary>
        /// VlanGroup情報のログ出力
        /// </summary>
        internal static void VlanGroupLogging(VlanGroup vlanGroup)
        {
            // A null group writes nothing.
            if (vlanGroup == null)
            {
                return;
            }

            // Every VlanGroup line, header included, is DEBUG1, so this dump only appears in the
            // main log and only at that level.
            DebugLogging(DLevel.DEBUG1, "vlanGroup ------------------------------------------------");
            DebugLogging(DLevel.DEBUG1, "Identifier    : " + vlanGroup.Identifier);
            DebugLogging(DLevel.DEBUG1, "ElementId     : " + vlanGroup.ElementId);
            DebugLogging(DLevel.DEBUG1, "Description   : " + vlanGroup.Description);
            DebugLogging(DLevel.DEBUG1, "ExtendedParame: " + vlanGroup.ExtendedParameters);
            DebugLogging(DLevel.DEBUG1, "Name          : " + vlanGroup.Name);
            DebugLogging(DLevel.DEBUG1, "NicNumber     : " + vlanGroup.NicNumber);
        }

        /// <summary>
        /// VlanGroupCollection情報のログ出力
        /// </summary>
        internal static void VlanGroupCollectionLogging(VlanGroupCollection vlanGroupCollection)
        {
            // A null collection is ignored.
            if (vlanGroupCollection == null)
            {
                return;
            }

            foreach (VlanGroup vlanGroup in vlanGroupCollection)
            {
                VlanGroupLogging(vlanGroup);
            }
        }

        /// <summary>
        /// DeviceVlan情報のログ出力
        /// </summary>
        internal static void DeviceVlanLogging(DeviceVlan deviceVlan)
        {
            // A null VLAN writes nothing.
            if (deviceVlan == null)
            {
                return;
            }

            // Description is WARN here, whereas most other dumps put Description at DEBUG1.
            // ElementId, ManagedStatus, NetMask and ProtectFlag are DEBUG1.
            DebugLogging(DLevel.WARN, "DeviceVlan ----------------------------------------------");
            DebugLogging(DLevel.WARN, "Identifier    : " + deviceVlan.Identifier);
            DebugLogging(DLevel.DEBUG1, "ElementId     : " + deviceVlan.ElementId);
            DebugLogging(DLevel.WARN, "Description   : " + deviceVlan.Description);
            DebugLogging(DLevel.WARN, "IpAddress     : " + deviceVlan.IpAddress);
            DebugLogging(DLevel.DEBUG1, "ManagedStatus : " + deviceVlan.ManagedStatus);
            DebugLogging(DLevel.WARN, "Name          : " + deviceVlan.Name);
            DebugLogging(DLevel.DEBUG1, "NetMask       : " + deviceVlan.NetMask);
            DebugLogging(DLevel.DEBUG1, "ProtectFlag   : " + deviceVlan.ProtectFlag);
            DebugLogging(DLevel.WARN, "Type          : " + deviceVlan.Type);
            DebugLogging(DLevel.WARN, "VlanId        : " + deviceVlan.VlanId);
        }

        /// <summary>
        /// DeviceVlanCollection情報のログ出力
        /// </summary>
        internal static void DeviceVlanCollectionLogging(DeviceVlanCollection deviceVlanList)
        {
            // A null list is ignored, and each element goes through DeviceVlanLogging.
            if (deviceVlanList == null)
            {
                return;
            }

            foreach (DeviceVlan deviceVlans in deviceVlanList)
            {
                DeviceVlanLogging(deviceVlans);
            }
        }

        /// <summary>
        /// DevicePort情報のログ出力
        /// </summary>
        internal static void DevicePortLogging(DevicePort devicePort)
        {
            // A null port writes nothing.
            if (devicePort == null)
            {
                return;
            }

            // Every DevicePort line, header included, is DEBUG1.
            DebugLogging(DLevel.DEBUG1, "DevicePort ----------------------------------------------");
            DebugLogging(DLevel.DEBUG1, "Identifier    : " + devicePort.Identifier);
            DebugLogging(DLevel.DEBUG1, "ElementId     : " + devicePort.ElementId);
            DebugLogging(DLevel.DEBUG1, "Description   : " + devicePort.Description);
            DebugLogging(DLevel.DEBUG1, "BitRate       : " + devicePort.BitRate);
            DebugLogging(DLevel.DEBUG1, "ConnectionStat: " + devicePort.ConnectionStatus);
            DebugLogging(DLevel.DEBUG1, "ExtendedParame: " + devicePort.ExtendedParameters);
            DebugLogging(DLevel.DEBUG1, "IpAddress     : " + devicePort.IpAddress);
            DebugLogging(DLevel.DEBUG1, "MacAddress    : " + devicePort.MacAddress);
            DebugLogging(DLevel.DEBUG1, "ManagedStatus : " + devicePort.ManagedStatus);
            DebugLogging(DLevel.DEBUG1, "Name          : " + devicePort.Name);
            DebugLogging(DLevel.DEBUG1, "ParentId      : " + devicePort.ParentId);
            DebugLogging(DLevel.DEBUG1, "ProtectFlag   : " + devicePort.ProtectFlag);
            DebugLogging(DLevel.DEBUG1, "TagType       : " + devicePort.TagType);
            DebugLogging(DLevel.DEBUG1, "Type          : " + devicePort.Type);
        }

        /// <summary>
        /// DevicePortCollection情報のログ出力
        /// </summary>
        internal static void DevicePortCollectionLogging(DevicePortCollection devicePortList)
        {
            // A null list is ignored, and each port is logged in enumeration order.
            if (devicePortList == null)
            {
                return;
            }

            foreach (DevicePort devicePort in devicePortList)
            {
                DevicePortLogging(devicePort);
            }
        }
        
        /// <summary>
        /// ホストディスク情報のログ出力
        /// </summary>
        internal static void HostDiskInformationLogging(HostDiskInformation hostDiskInformation)
        {
            // A null hostDiskInformation writes nothing. There is no collection helper for this
            // type in this class, so callers loop themselves.
            if (hostDiskInformation == null)
            {
                return;
            }

            DebugLogging(DLevel.INFORM, "HostDiskInformation ----------------------------------------------");
            DebugLogging(DLevel.INFORM, "BootDevice           : " + hostDiskInformation.BootDevice);
            // DiskArray and DiskVolume are nested objects whose properties are read, so each one
            // is guarded. When either is null, its two lines are left out entirely rather than
            // printed empty, so a missing line in the log means that reference was null.
            if (hostDiskInformation.DiskArray != null)
            {
                DebugLogging(DLevel.INFORM, "DiskArray.Identifier : " + hostDiskInformation.DiskArray.Identifier);
                DebugLogging(DLevel.INFORM, "DiskArray.Name       : " + hostDiskInformation.DiskArray.Name);
            }
            // The remaining fields are concatenated directly and print empty when null. Every line
            // in this dump is INFORM.
            DebugLogging(DLevel.INFORM, "DiskIndex            : " + hostDiskInformation.DiskIndex);
            DebugLogging(DLevel.INFORM, "DiskPartitionId      : " + hostDiskInformation.DiskPartitionId);
            if (hostDiskInformation.DiskVolume != null)
            {
                DebugLogging(DLevel.INFORM, "DiskVolume.Identifier: " + hostDiskInformation.DiskVolume.Identifier);
                DebugLogging(DLevel.INFORM, "DiskVolume.Name      : " + hostDiskInformation.DiskVolume.Name);
            }
            DebugLogging(DLevel.INFORM, "ElementId            : " + hostDiskInformation.ElementId);
            DebugLogging(DLevel.INFORM, "HbaNumber            : " + hostDiskInformation.HbaNumber);
            DebugLogging(DLevel.INFORM, "Lun                  : " + hostDiskInformation.Lun);
            DebugLogging(DLevel.INFORM, "ParentId             : " + hostDiskInformation.ParentId);
        }

        /// <summary>
        /// 資源情報のログ出力
        /// </summary>
        internal static void PartsLogging(Parts parts)
        {
            // A null parts writes nothing.
            if (parts == null)
            {
                return;
            }

            // Every Parts line is INFORM, including the extended parameter pairs at the end.
            DebugLogging(DLevel.INFORM, "parts ----------------------------------------------");
            DebugLogging(DLevel.INFORM, "Identifier     : " + parts.Identifier);
            DebugLogging(DLevel.INFORM, "Address        : " + parts.Address);
            DebugLogging(DLevel.INFORM, "Description    : " + parts.Description);
            DebugLogging(DLevel.INFORM, "Name           : " + parts.Name);
            DebugLogging(DLevel.INFORM, "Location       : " + parts.Location);
            DebugLogging(DLevel.INFORM, "Product        : " + parts.Product);
            DebugLogging(DLevel.INFORM, "ShareValue     : " + parts.ShareValue);
            DebugLogging(DLevel.INFORM, "Spec           : " + parts.Spec);
            DebugLogging(DLevel.INFORM, "Uuid           : " + parts.Uuid);
            DebugLogging(DLevel.INFORM, "Version        : " + parts.Version);
            DebugLogging(DLevel.INFORM, "VirtualFlag    : " + parts.VirtualFlag);
            DebugLogging(DLevel.INFORM, "ManagedStatus  : " + parts.ManagedStatus);
            DebugLogging(DLevel.INFORM, "HardwareStatus : " + parts.HardwareStatus);

            // The Count check only skips the loop when there are no entries. ExtendedParameters
            // itself must be non-null, because Count is read without a guard. Each key yields two
            // entries, name then value, with the value looked up by indexer; {"cpu":"4"} logs a
            // PropertyName entry "cpu" followed by a PropertyValue entry "4".
            if (parts.ExtendedParameters.Count > 0)
            {
                foreach (string key in parts.ExtendedParameters.Keys)
                {
                    DebugLogging(DLevel.INFORM, "ExtendedParameters.PropertyName    : " + key);
                    DebugLogging(DLevel.INFORM, "ExtendedParameters.PropertyValue   : " + parts.ExtendedParameters[key]);
                }
            }
        }

        /// <summary>
        /// 操作シナリオ情報のログ出力
        /// </summary>
        internal static void ScenarioLogging(ZenvoNor.Model.Scenario scenario)
        {
            // A null scenario writes nothing.
            if (scenario == null)
            {
                return;
            }

            // Every Scenario line is DEBUG1.
            DebugLogging(DLevel.DEBUG1, "Scenario --------------------------------------------------");
            DebugLogging(DLevel.DEBUG1, "Identifier           : " + scenario.Identifier);
            // Name, Location and ManagedName are null-checked because C# concatenation turns null
            // into nothing. The explicit branch writes the literal "null " with a trailing space,
            // so a null value can be told apart from an empty one. Uuid and Description have no
            // such branch and print empty when null.
            if (scenario.Name != null)
            {
                DebugLogging(DLevel.DEBUG1, "Name                 : " + scenario.Name);
            }
            else
            {
                DebugLogging(DLevel.DEBUG1, "Name                 : null ");
            }

            DebugLogging(DLevel.DEBUG1, "Uuid                 : " + scenario.Uuid);
            // Cost and Type go through ToString() without a null check.
            DebugLogging(DLevel.DEBUG1, "Cost                 : " + scenario.Cost.ToString());
            DebugLogging(DLevel.DEBUG1, "Description          : " + scenario.Description);
            if (scenario.Location != null)
            {
                DebugLogging(DLevel.DEBUG1, "Location             : " + scenario.Location);
            }
            else
            {
                DebugLogging(DLevel.DEBUG1, "Location             : null ");
            }

            if (scenario.ManagedName != null)
            {
                DebugLogging(DLevel.DEBUG1, "ManagedName          : " + scenario.ManagedName);
            }
            else
            {
                DebugLogging(DLevel.DEBUG1, "ManagedName          : null ");
            }

            DebugLogging(DLevel.DEBUG1, "Type                 : " + scenario.Type.ToString());

            // Same key/value expansion as PartsLogging, but at DEBUG1. ExtendedParameters must be
            // non-null for the Count read.
            if (scenario.ExtendedParameters.Count > 0)
            {
                foreach (String key in scenario.ExtendedParameters.Keys)
                {
                    DebugLogging(DLevel.DEBUG1, "ExtendedParameters.PropertyName    : " + key);
                    DebugLogging(DLevel.DEBUG1, "ExtendedParameters.PropertyValue   : " + scenario.ExtendedParameters[key]);
                }
            }
        }

        /// <summary>
        /// 操作シナリオコレクション情報のログ出力
        /// </summary>
        internal static void ScenarioCollectionLogging(ScenarioCollection scenarioCollection)
        {
            // A null collection is ignored, and each scenario goes through ScenarioLogging in
            // enumeration order.
            if (scenarioCollection == null)
            {
                return;
            }

            foreach (ZenvoNor.Model.Scenario scenario in scenarioCollection)
            {
                ScenarioLogging(scenario);
            }
        }

        /// <summary>
        /// ソフトウェア詳細情報のログ出力
        /// </summary>
        internal static void SoftwareDetailLogging(SoftwareDetail softwareDetail)
        {
            // A null detail writes nothing.
            if (softwareDetail == null)
            {
                return;
            }

            // Every SoftwareDetail line is DEBUG1.
            DebugLogging(DLevel.DEBUG1, "SoftwareDetail--------------------------------------------------");
            DebugLogging(DLevel.DEBUG1, "Identifier           : " + softwareDetail.Identifier);
            if (softwareDetail.Name != null)
            {
                DebugLogging(DLevel.DEBUG1, "Name                 : " + softwareDetail.Name);
            }
            else
            {
                DebugLogging(DLevel.DEBUG1, "Name                 : null ");
            }

            DebugLogging(DLevel.DEBUG1, "Cost                 : " + softwareDetail.Cost.ToString());
            // CreateTime comes from the nested ScenarioImage, and a missing image gives an empty
            // field. Otherwise the value is converted with ToLocalTime() and formatted with the
            // default ToString(), whose layout depends on the current culture.
            DebugLogging(DLevel.DEBUG1, "CreateTime           : " + (softwareDetail.ScenarioImage == null ? "" : softwareDetail.ScenarioImage.CreateTime.ToLocalTime().ToString()));
            DebugLogging(DLevel.DEBUG1, "Description          : " + softwareDetail.Description);
            // Location has no null branch here, unlike in ScenarioLogging, so a null Location
            // prints empty rather than "null ".
            DebugLogging(DLevel.DEBUG1, "Location             : " + softwareDetail.Location);
            if (softwareDetail.ManagedName != null)
            {
                DebugLogging(DLevel.DEBUG1, "ManagedName          : " + softwareDetail.ManagedName);
            }
            else
            {
                DebugLogging(DLevel.DEBUG1, "ManagedName          : null ");
            }

            // ManagerIdentifier appears under the shorter label ManagerId.
            DebugLogging(DLevel.DEBUG1, "ManagerId            : " + softwareDetail.ManagerIdentifier);
            if (softwareDetail.ManagerName != null)
            {
                DebugLogging(DLevel.DEBUG1, "ManagerName          : " + softwareDetail.ManagerName);
            }
            else
            {
                DebugLogging(DLevel.DEBUG1, "ManagerName          : null ");
            }

            // Priority, RelationType, ScenarioPoint and Type are formatted with ToString() and
            // must be non-null.
            DebugLogging(DLevel.DEBUG1, "Priority             : " + softwareDetail.Priority.ToString());
            DebugLogging(DLevel.DEBUG1, "RelationType         : " + softwareDetail.RelationType.ToString());
            DebugLogging(DLevel.DEBUG1, "ScenarioPoint        : " + softwareDetail.ScenarioPoint.ToString());
            DebugLogging(DLevel.DEBUG1, "Type                 : " + softwareDetail.Type.ToString());
            DebugLogging(DLevel.DEBUG1, "Uuid                 : " + softwareDetail.Uuid);

            // Same key/value expansion as the other helpers. ExtendedParameters must be non-null.
            if (softwareDetail.ExtendedParameters.Count > 0)
            {
                foreach (String key in softwareDetail.ExtendedParameters.Keys)
                {
                    DebugLogging(DLevel.DEBUG1, "ExtendedParameters.PropertyName    : " + key);
                    DebugLogging(DLevel.DEBUG1, "ExtendedParameters.PropertyValue   : " + softwareDetail.ExtendedParameters[key]);
                }
            }
        }

        /// <summary>
        /// ソフトウェア詳細情報のリストログ出力
        /// </summary>
        internal static void SoftwareDetailListLogging(SoftwareDetail[] softwareDetailList)
        {
            // Takes a plain array rather than a collection type. A null array is ignored, and null
            // elements are skipped by SoftwareDetailLogging.
            if (softwareDetailList == null)
            {
                return;
            }

            foreach (SoftwareDetail softwareDetail in softwareDetailList)
            {
                SoftwareDetailLogging(softwareDetail);
            }
        }

        /// <summary>
        /// 導入ソフトウェア情報のログ出力
        /// </summary>
        internal static void InstalledSoftwareLogging(InstalledSoftware installedSoftware)
        {
            // A null entry writes nothing.
            if (installedSoftware == null)
            {
                return;
            }

            // Every InstalledSoftware line is DEBUG1, and only Type goes through ToString().
            DebugLogging(DLevel.DEBUG1, "InstalledSoftware --------------------------------------------------");
            DebugLogging(DLevel.DEBUG1, "Identifier           : " + installedSoftware.Identifier);
            DebugLogging(DLevel.DEBUG1, "Name                 : " + installedSoftware.Name);
            DebugLogging(DLevel.DEBUG1, "TargetId             : " + installedSoftware.TargetId);
            DebugLogging(DLevel.DEBUG1, "Description          : " + installedSoftware.Description);
            DebugLogging(DLevel.DEBUG1, "Type                 : " + installedSoftware.Type.ToString());
            DebugLogging(DLevel.DEBUG1, "Version              : " + installedSoftware.Version);

            // Each key produces a name entry and a value entry. ExtendedParameters must be
            // non-null for the Count read.
            if (installedSoftware.ExtendedParameters.Count > 0)
            {
                foreach (String key in installedSoftware.ExtendedParameters.Keys)
                {
                    DebugLogging(DLevel.DEBUG1, "ExtendedParameters.PropertyName    : " + key);
                    DebugLogging(DLevel.DEBUG1, "ExtendedParameters.PropertyValue   : " + installedSoftware.ExtendedParameters[key]);
                }
            }
        }

        /// <summary>
        /// 導入ソフトウェア情報コレクションのログ出力
        /// </summary>
        internal static void InstalledSoftwareCollectionLogging(InstalledSoftwareCollection installedSoftwareList)
        {
            // A null list is ignored, and each element goes through InstalledSoftwareLogging.
            if (installedSoftwareList == null)
            {
                return;
            }

            foreach (InstalledSoftware installedSoftware in installedSoftwareList)
            {
                InstalledSoftwareLogging(installedSoftware);
            }
        }

        /// <summary>
        /// ストレージプール情報のログ出力
        /// </summary>
        internal static void StoragePoolLogging(StoragePool storagePool)
        {
            // A null pool writes nothing.
            if (storagePool == null)
            {
                return;
            }

            // Identifier, DiskArrayId, PoolId, Name, Type and HardwareStatus are WARN. ElementId,
            // RAID and disk types, and all size, usage and limit/reservation values are DEBUG1.
            DebugLogging(DLevel.WARN, "StoragePool --------------------------------------------------");
            DebugLogging(DLevel.WARN, "Identifier                  : " + storagePool.Identifier);
            DebugLogging(DLevel.DEBUG1, "ElementId                   : " + storagePool.ElementId);
            DebugLogging(DLevel.WARN, "DiskArrayId                 : " + storagePool.DiskArrayId);
            DebugLogging(DLevel.WARN, "PoolId                      : " + storagePool.PoolId);
            DebugLogging(DLevel.WARN, "Name                        : " + storagePool.Name);
            DebugLogging(DLevel.DEBUG1, "RaidType                    : " + storagePool.RaidType);
            DebugLogging(DLevel.DEBUG1, "DiskStandardType            : " + storagePool.DiskStandardType);
            DebugLogging(DLevel.WARN, "Type                        : " + storagePool.Type);
            // The size, usage and limit/reservation values are concatenated directly, with no unit
            // or formatting added, so they appear in their default string form.
            DebugLogging(DLevel.DEBUG1, "PhysicalSize                : " + storagePool.PhysicalSize);
            DebugLogging(DLevel.DEBUG1, "Size                        : " + storagePool.Size);
            DebugLogging(DLevel.DEBUG1, "Usage                       : " + storagePool.Usage);
            DebugLogging(DLevel.DEBUG1, "ConsumedSize                : " + storagePool.ConsumedSize);
            DebugLogging(DLevel.DEBUG1, "ExclusionStatus             : " + storagePool.ExclusionStatus);
            DebugLogging(DLevel.DEBUG1, "IOPSGuide                   : " + storagePool.IOPSGuide);
            DebugLogging(DLevel.DEBUG1, "LimitEnable                 : " + storagePool.LimitEnable);
            DebugLogging(DLevel.DEBUG1, "ReservationEnable           : " + storagePool.ReservationEnable);
            DebugLogging(DLevel.DEBUG1, "TotalLimit                  : " + storagePool.TotalLimit);
            DebugLogging(DLevel.DEBUG1, "TotalReservation            : " + storagePool.TotalReservation);
            DebugLogging(DLevel.DEBUG1, "ReservationControlThreshold : " + storagePool.ReservationControlThreshold);
            DebugLogging(DLevel.DEBUG1, "LimitDefault                : " + storagePool.LimitDefault);
            DebugLogging(DLevel.DEBUG1, "ReservationDefault          : " + storagePool.ReservationDefault);
            // HardwareStatus ends the dump at WARN, the same level as the identifying fields
            // rather than the numeric ones.
            DebugLogging(DLevel.WARN, "HardwareStatus              : " + storagePool.HardwareStatus);
        }
    }
}
