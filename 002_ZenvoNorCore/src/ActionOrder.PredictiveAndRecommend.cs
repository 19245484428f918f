/*
 * Builds policy action orders for machine startup and suspend, predictive shutdown and startup,
 * and the recommendation actions, and lists the orders that match a given constraint. Most actions
 * come in three forms. An ...Order factory packs named, indexed parameters into an ActionOrder at
 * the caller's position. A ...Result reader copies those values back out of an ActionFrame's
 * Parameters dictionary under the same names. A direct form builds the same order at index 0 and
 * runs it through Invoke with the triggering events and the sync flag. GetListedOrder walks five
 * fixed order names followed by MethodList and filters them by each name's DescriptionAttribute
 * constraints, and ActionParameter is the read-only holder each order is built from.
 */
namespace ZenvoNor.Core {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using ZenvoNor.Model;

    /// アクションパラメータクラス
    public partial class ActionOrder
    {
        /// <summary>
        /// OptimizedStartup appears here only in the direct form: it builds the startup order at
        /// index 0 and runs it at once. The attribute's name array lists the four parameters in the
        /// same order as their ActionParameter indexes 0 to 3, with one empty string per name in
        /// the matching array.
        /// </summary>
        [Description("ja-JP", "マシンの起動", new string[] { "TargetMachines", "TargetMachine", "RequestOnly", "IsQuick" }, new string[] { }, new string[] { "", "", "", "" }, new string[] { }, "None")]
        public static Job OptimizedStartup(Guid guid, EventBase[] eventBase, bool isSync, Machine[] TargetMachines, Machine TargetMachine, bool RequestOnly, bool IsQuick)
        {
            // Each ActionParameter pairs its index with its subindex name. The Machine array and
            // the single Machine are both passed as Object parameters, so either may be null
            // without any check here, and the two flags are typed Bool.
            ActionOrder actionOrder = new ActionOrder(guid, 0, "OptimizedStartup", PolicyActionType.ActionSequence, null, new ActionParameter(0, "TargetMachines", ActionParameterType.Object, TargetMachines), new ActionParameter(1, "TargetMachine", ActionParameterType.Object, TargetMachine), new ActionParameter(2, "RequestOnly", ActionParameterType.Bool, RequestOnly), new ActionParameter(3, "IsQuick", ActionParameterType.Bool, IsQuick)); 
            // The Job comes from Invoke; eventBase and isSync are handed on unchanged, so their
            // effect on execution is settled inside Invoke.
            return actionOrder.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Creates the suspend order without running it, so a caller can place it at the given
        /// index in a sequence; OptimizedSuspend below always uses index 0 instead.
        /// </summary>
        [Description("ja-JP", "マシンのサスペンド", new string[] { "TargetMachines", "TargetMachine", "RequestOnly" }, new string[] { }, new string[] { "", "", "" }, new string[] { }, "None")]
        public static ActionOrder OptimizedSuspendOrder(Guid guid, int index, Machine[] TargetMachines, Machine TargetMachine, bool RequestOnly)
        {
            // Same parameter layout as OptimizedSuspend, indexes 0 to 2, so that
            // OptimizedSuspendResult finds the values under these names.
            ActionOrder actionOrder = new ActionOrder(guid, index, "OptimizedSuspend", PolicyActionType.ActionSequence, null, new ActionParameter(0, "TargetMachines", ActionParameterType.Object, TargetMachines), new ActionParameter(1, "TargetMachine", ActionParameterType.Object, TargetMachine), new ActionParameter(2, "RequestOnly", ActionParameterType.Bool, RequestOnly)); 
            return actionOrder;
        }

        /// <summary>
        /// Reverses OptimizedSuspendOrder by copying the three values out of the frame's Parameters
        /// into the caller's ref variables. A missing key throws KeyNotFoundException and a value
        /// of the wrong type throws InvalidCastException. A null stored under RequestOnly also
        /// fails when unboxed to bool, since only the reference-type casts accept null.
        /// </summary>
        public static void OptimizedSuspendResult(ActionFrame order, ref Machine[] TargetMachines, ref Machine TargetMachine, ref bool RequestOnly)
        {
            // The lookup keys must match the subindex strings used when the order was built;
            // renaming one side alone breaks the read.
            Dictionary<string, object> parameters = order.Parameters;
            TargetMachines = (Machine[])parameters["TargetMachines"];
            TargetMachine = (Machine)parameters["TargetMachine"];
            // The assignments run in order, so if this last cast throws, the two earlier ref
            // variables have already been overwritten.
            RequestOnly = (bool)parameters["RequestOnly"];
        }

        /// <summary>
        /// Direct form of the suspend order: it is built at index 0 and handed straight to Invoke.
        /// </summary>
        [Description("ja-JP", "マシンのサスペンド", new string[] { "TargetMachines", "TargetMachine", "RequestOnly" }, new string[] { }, new string[] { "", "", "" }, new string[] { }, "None")]
        public static Job OptimizedSuspend(Guid guid, EventBase[] eventBase, bool isSync, Machine[] TargetMachines, Machine TargetMachine, bool RequestOnly)
        {
            // Must stay in step with OptimizedSuspendOrder, so that orders built either way carry
            // the same names, types and indexes.
            ActionOrder actionOrder = new ActionOrder(guid, 0, "OptimizedSuspend", PolicyActionType.ActionSequence, null, new ActionParameter(0, "TargetMachines", ActionParameterType.Object, TargetMachines), new ActionParameter(1, "TargetMachine", ActionParameterType.Object, TargetMachine), new ActionParameter(2, "RequestOnly", ActionParameterType.Bool, RequestOnly)); 
            return actionOrder.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Predictive-shutdown order for one machine plus an IsSafe flag, built at the caller's
        /// index for later execution.
        /// </summary>
        [Description("ja-JP", "VMサーバの予兆停止", new string[] { "TargetMachine", "IsSafe" }, new string[] { }, new string[] { "", "" }, new string[] { }, "None")]
        public static ActionOrder PredictiveShutdownOrder(Guid guid, int index, Machine TargetMachine, bool IsSafe)
        {
            // TargetMachine takes index 0 and IsSafe index 1; these subindexes are the keys that
            // PredictiveShutdownResult reads.
            ActionOrder actionOrder = new ActionOrder(guid, index, "PredictiveShutdown", PolicyActionType.ActionSequence, null, new ActionParameter(0, "TargetMachine", ActionParameterType.Object, TargetMachine), new ActionParameter(1, "IsSafe", ActionParameterType.Bool, IsSafe)); 
            return actionOrder;
        }

        /// <summary>
        /// Unpacks TargetMachine and IsSafe. TargetMachine may come back null, but IsSafe must hold
        /// a boxed bool or the unboxing throws.
        /// </summary>
        public static void PredictiveShutdownResult(ActionFrame order, ref Machine TargetMachine, ref bool IsSafe)
        {
            Dictionary<string, object> parameters = order.Parameters;
            TargetMachine = (Machine)parameters["TargetMachine"];
            IsSafe = (bool)parameters["IsSafe"];
        }

        /// <summary>
        /// Runs the predictive shutdown immediately as an order at index 0.
        /// </summary>
        [Description("ja-JP", "VMサーバの予兆停止", new string[] { "TargetMachine", "IsSafe" }, new string[] { }, new string[] { "", "" }, new string[] { }, "None")]
        public static Job PredictiveShutdown(Guid guid, EventBase[] eventBase, bool isSync, Machine TargetMachine, bool IsSafe)
        {
            ActionOrder actionOrder = new ActionOrder(guid, 0, "PredictiveShutdown", PolicyActionType.ActionSequence, null, new ActionParameter(0, "TargetMachine", ActionParameterType.Object, TargetMachine), new ActionParameter(1, "IsSafe", ActionParameterType.Bool, IsSafe)); 
            return actionOrder.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Predictive startup takes a ServerGroup as TargetModel where the other actions take
        /// Machines. This attribute's description text is English, although the other ja-JP entries
        /// in this file are Japanese.
        /// </summary>
        [Description("ja-JP", "predictive startup", new string[] { "TargetModel", "TargetMachine" }, new string[] { }, new string[] { "", "" }, new string[] { }, "None")]
        public static ActionOrder PredictiveStartupOrder(Guid guid, int index, ServerGroup TargetModel, Machine TargetMachine)
        {
            // TargetModel is index 0 and TargetMachine index 1, and both are passed as Object
            // parameters.
            ActionOrder actionOrder = new ActionOrder(guid, index, "PredictiveStartup", PolicyActionType.ActionSequence, null, new ActionParameter(0, "TargetModel", ActionParameterType.Object, TargetModel), new ActionParameter(1, "TargetMachine", ActionParameterType.Object, TargetMachine)); 
            return actionOrder;
        }

        /// <summary>
        /// Reads the ServerGroup and the Machine back; both casts are to reference types, so null
        /// values pass through while a value of another type throws.
        /// </summary>
        public static void PredictiveStartupResult(ActionFrame order, ref ServerGroup TargetModel, ref Machine TargetMachine)
        {
            Dictionary<string, object> parameters = order.Parameters;
            TargetModel = (ServerGroup)parameters["TargetModel"];
            TargetMachine = (Machine)parameters["TargetMachine"];
        }

        /// <summary>
        /// Direct form of predictive startup, with the same two parameters at index 0.
        /// </summary>
        [Description("ja-JP", "predictive startup", new string[] { "TargetModel", "TargetMachine" }, new string[] { }, new string[] { "", "" }, new string[] { }, "None")]
        public static Job PredictiveStartup(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup TargetModel, Machine TargetMachine)
        {
            ActionOrder actionOrder = new ActionOrder(guid, 0, "PredictiveStartup", PolicyActionType.ActionSequence, null, new ActionParameter(0, "TargetModel", ActionParameterType.Object, TargetModel), new ActionParameter(1, "TargetMachine", ActionParameterType.Object, TargetMachine)); 
            return actionOrder.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Order for accepting a recommendation, carried by a single string parameter.
        /// </summary>
        [Description("ja-JP", "提案の実行", new string[] { "Accepted" }, new string[] { }, new string[] { "" }, new string[] { }, "None")]
        public static ActionOrder AcceptRecommendationOrder(Guid guid, int index, String Accepted)
        {
            // Accepted is typed String and, as the only parameter, takes index 0.
            ActionOrder actionOrder = new ActionOrder(guid, index, "AcceptRecommendation", PolicyActionType.ActionSequence, null, new ActionParameter(0, "Accepted", ActionParameterType.String, Accepted)); 
            return actionOrder;
        }

        /// <summary>
        /// Reads the Accepted string back; a null stored value comes back as null without error.
        /// </summary>
        public static void AcceptRecommendationResult(ActionFrame order, ref String Accepted)
        {
            Dictionary<string, object> parameters = order.Parameters;
            Accepted = (String)parameters["Accepted"];
        }

        /// <summary>
        /// Runs the accept-recommendation action at index 0.
        /// </summary>
        [Description("ja-JP", "提案の実行", new string[] { "Accepted" }, new string[] { }, new string[] { "" }, new string[] { }, "None")]
        public static Job AcceptRecommendation(Guid guid, EventBase[] eventBase, bool isSync, String Accepted)
        {
            ActionOrder actionOrder = new ActionOrder(guid, 0, "AcceptRecommendation", PolicyActionType.ActionSequence, null, new ActionParameter(0, "Accepted", ActionParameterType.String, Accepted)); 
            return actionOrder.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Failover recommendation order with thirteen parameters. The attribute's name array
        /// follows the same order as indexes 0 to 12 below, with one empty string per name.
        /// </summary>
        [Description("ja-JP", "提案(VM退避)の作成", new string[] { "AutoMode", "RecommendationID", "SourceVMServer", "DestinationVMServer", "DoMigrate", "DoMove", "DoFailover", "AllowScaleout", "MoveAllVM", "MigrateWithSuspend", "MoveWithShutdown", "MoveOnlySystemDisk", "DependentReboot" }, new string[] { }, new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "" }, new string[] { }, "None")]
        public static ActionOrder RecommendFailoverOrder(Guid guid, int index, Boolean AutoMode, String RecommendationID, Machine SourceVMServer, Machine DestinationVMServer, Boolean DoMigrate, Boolean DoMove, Boolean DoFailover, Boolean AllowScaleout, Boolean MoveAllVM, Boolean MigrateWithSuspend, Boolean MoveWithShutdown, Boolean MoveOnlySystemDisk, String DependentReboot)
        {
            // The flags are typed Bool, RecommendationID and DependentReboot are String, and the
            // two servers are Object. Each parameter's index is its position in the signature; for
            // example DoFailover is 6 and DependentReboot is 12.
            ActionOrder actionOrder = new ActionOrder(guid, index, "RecommendFailover", PolicyActionType.ActionSequence, null, new ActionParameter(0, "AutoMode", ActionParameterType.Bool, AutoMode), new ActionParameter(1, "RecommendationID", ActionParameterType.String, RecommendationID), new ActionParameter(2, "SourceVMServer", ActionParameterType.Object, SourceVMServer), new ActionParameter(3, "DestinationVMServer", ActionParameterType.Object, DestinationVMServer), new ActionParameter(4, "DoMigrate", ActionParameterType.Bool, DoMigrate), new ActionParameter(5, "DoMove", ActionParameterType.Bool, DoMove), new ActionParameter(6, "DoFailover", ActionParameterType.Bool, DoFailover), new ActionParameter(7, "AllowScaleout", ActionParameterType.Bool, AllowScaleout), new ActionParameter(8, "MoveAllVM", ActionParameterType.Bool, MoveAllVM), new ActionParameter(9, "MigrateWithSuspend", ActionParameterType.Bool, MigrateWithSuspend), new ActionParameter(10, "MoveWithShutdown", ActionParameterType.Bool, MoveWithShutdown), new ActionParameter(11, "MoveOnlySystemDisk", ActionParameterType.Bool, MoveOnlySystemDisk), new ActionParameter(12, "DependentReboot", ActionParameterType.String, DependentReboot)); 
            return actionOrder;
        }

        /// <summary>
        /// Copies all thirteen values back in signature order. If any of the nine Boolean entries
        /// is missing or null, the read throws partway, and the ref arguments before it are already
        /// set.
        /// </summary>
        public static void RecommendFailoverResult(ActionFrame order, ref Boolean AutoMode, ref String RecommendationID, ref Machine SourceVMServer, ref Machine DestinationVMServer, ref Boolean DoMigrate, ref Boolean DoMove, ref Boolean DoFailover, ref Boolean AllowScaleout, ref Boolean MoveAllVM, ref Boolean MigrateWithSuspend, ref Boolean MoveWithShutdown, ref Boolean MoveOnlySystemDisk, ref String DependentReboot)
        {
            // The keys here must stay identical to the subindexes in both RecommendFailoverOrder
            // and RecommendFailover.
            Dictionary<string, object> parameters = order.Parameters;
            AutoMode = (Boolean)parameters["AutoMode"];
            RecommendationID = (String)parameters["RecommendationID"];
            SourceVMServer = (Machine)parameters["SourceVMServer"];
            DestinationVMServer = (Machine)parameters["DestinationVMServer"];
            DoMigrate = (Boolean)parameters["DoMigrate"];
            DoMove = (Boolean)parameters["DoMove"];
            DoFailover = (Boolean)parameters["DoFailover"];
            AllowScaleout = (Boolean)parameters["AllowScaleout"];
            MoveAllVM = (Boolean)parameters["MoveAllVM"];
            MigrateWithSuspend = (Boolean)parameters["MigrateWithSuspend"];
            MoveWithShutdown = (Boolean)parameters["MoveWithShutdown"];
            MoveOnlySystemDisk = (Boolean)parameters["MoveOnlySystemDisk"];
            DependentReboot = (String)parameters["DependentReboot"];
        }

        /// <summary>
        /// Direct failover recommendation: the same thirteen parameters are built at index 0 and
        /// invoked at once.
        /// </summary>
        [Description("ja-JP", "提案(VM退避)の作成", new string[] { "AutoMode", "RecommendationID", "SourceVMServer", "DestinationVMServer", "DoMigrate", "DoMove", "DoFailover", "AllowScaleout", "MoveAllVM", "MigrateWithSuspend", "MoveWithShutdown", "MoveOnlySystemDisk", "DependentReboot" }, new string[] { }, new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "" }, new string[] { }, "None")]
        public static Job RecommendFailover(Guid guid, EventBase[] eventBase, bool isSync, Boolean AutoMode, String RecommendationID, Machine SourceVMServer, Machine DestinationVMServer, Boolean DoMigrate, Boolean DoMove, Boolean DoFailover, Boolean AllowScaleout, Boolean MoveAllVM, Boolean MigrateWithSuspend, Boolean MoveWithShutdown, Boolean MoveOnlySystemDisk, String DependentReboot)
        {
            // Keep this list in step with RecommendFailoverOrder; the two constructions are
            // written out separately and share no helper.
            ActionOrder actionOrder = new ActionOrder(guid, 0, "RecommendFailover", PolicyActionType.ActionSequence, null, new ActionParameter(0, "AutoMode", ActionParameterType.Bool, AutoMode), new ActionParameter(1, "RecommendationID", ActionParameterType.String, RecommendationID), new ActionParameter(2, "SourceVMServer", ActionParameterType.Object, SourceVMServer), new ActionParameter(3, "DestinationVMServer", ActionParameterType.Object, DestinationVMServer), new ActionParameter(4, "DoMigrate", ActionParameterType.Bool, DoMigrate), new ActionParameter(5, "DoMove", ActionParameterType.Bool, DoMove), new ActionParameter(6, "DoFailover", ActionParameterType.Bool, DoFailover), new ActionParameter(7, "AllowScaleout", ActionParameterType.Bool, AllowScaleout), new ActionParameter(8, "MoveAllVM", ActionParameterType.Bool, MoveAllVM), new ActionParameter(9, "MigrateWithSuspend", ActionParameterType.Bool, MigrateWithSuspend), new ActionParameter(10, "MoveWithShutdown", ActionParameterType.Bool, MoveWithShutdown), new ActionParameter(11, "MoveOnlySystemDisk", ActionParameterType.Bool, MoveOnlySystemDisk), new ActionParameter(12, "DependentReboot", ActionParameterType.String, DependentReboot)); 
            return actionOrder.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Load-balance recommendation order. AutoMode, RecommendationID, SourceVMServer and
        /// AllowScaleout sit at indexes 0 to 3, under the same names the failover order uses.
        /// </summary>
        [Description("ja-JP", "提案(ロードバランス)の作成", new string[] { "AutoMode", "RecommendationID", "SourceVMServer", "AllowScaleout" }, new string[] { }, new string[] { "", "", "", "" }, new string[] { }, "None")]
        public static ActionOrder RecommendLoadBalanceOrder(Guid guid, int index, Boolean AutoMode, String RecommendationID, Machine SourceVMServer, Boolean AllowScaleout)
        {
            ActionOrder actionOrder = new ActionOrder(guid, index, "RecommendLoadBalance", PolicyActionType.ActionSequence, null, new ActionParameter(0, "AutoMode", ActionParameterType.Bool, AutoMode), new ActionParameter(1, "RecommendationID", ActionParameterType.String, RecommendationID), new ActionParameter(2, "SourceVMServer", ActionParameterType.Object, SourceVMServer), new ActionParameter(3, "AllowScaleout", ActionParameterType.Bool, AllowScaleout)); 
            return actionOrder;
        }

        /// <summary>
        /// Unpacks the four load-balance values; AutoMode and AllowScaleout need boxed bools, while
        /// the string and the Machine accept null.
        /// </summary>
        public static void RecommendLoadBalanceResult(ActionFrame order, ref Boolean AutoMode, ref String RecommendationID, ref Machine SourceVMServer, ref Boolean AllowScaleout)
        {
            Dictionary<string, object> parameters = order.Parameters;
            AutoMode = (Boolean)parameters["AutoMode"];
            RecommendationID = (String)parameters["RecommendationID"];
            SourceVMServer = (Machine)parameters["SourceVMServer"];
            AllowScaleout = (Boolean)parameters["AllowScaleout"];
        }

        /// <summary>
        /// Direct load-balance recommendation at index 0.
        /// </summary>
        [Description("ja-JP", "提案(ロードバランス)の作成", new string[] { "AutoMode", "RecommendationID", "SourceVMServer", "AllowScaleout" }, new string[] { }, new string[] { "", "", "", "" }, new string[] { }, "None")]
        public static Job RecommendLoadBalance(Guid guid, EventBase[] eventBase, bool isSync, Boolean AutoMode, String RecommendationID, Machine SourceVMServer, Boolean AllowScaleout)
        {
            ActionOrder actionOrder = new ActionOrder(guid, 0, "RecommendLoadBalance", PolicyActionType.ActionSequence, null, new ActionParameter(0, "AutoMode", ActionParameterType.Bool, AutoMode), new ActionParameter(1, "RecommendationID", ActionParameterType.String, RecommendationID), new ActionParameter(2, "SourceVMServer", ActionParameterType.Object, SourceVMServer), new ActionParameter(3, "AllowScaleout", ActionParameterType.Bool, AllowScaleout)); 
            return actionOrder.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Power-save recommendation order using three of the failover parameter names, AutoMode,
        /// RecommendationID and SourceVMServer, at indexes 0 to 2.
        /// </summary>
        [Description("ja-JP", "提案(パワーセーブ)の作成", new string[] { "AutoMode", "RecommendationID", "SourceVMServer" }, new string[] { }, new string[] { "", "", "" }, new string[] { }, "None")]
        public static ActionOrder RecommendPowerSaveOrder(Guid guid, int index, Boolean AutoMode, String RecommendationID, Machine SourceVMServer)
        {
            ActionOrder actionOrder = new ActionOrder(guid, index, "RecommendPowerSave", PolicyActionType.ActionSequence, null, new ActionParameter(0, "AutoMode", ActionParameterType.Bool, AutoMode), new ActionParameter(1, "RecommendationID", ActionParameterType.String, RecommendationID), new ActionParameter(2, "SourceVMServer", ActionParameterType.Object, SourceVMServer)); 
            return actionOrder;
        }

        /// <summary>
        /// Reads the three power-save values back by name; only AutoMode fails on a null value.
        /// </summary>
        public static void RecommendPowerSaveResult(ActionFrame order, ref Boolean AutoMode, ref String RecommendationID, ref Machine SourceVMServer)
        {
            Dictionary<string, object> parameters = order.Parameters;
            AutoMode = (Boolean)parameters["AutoMode"];
            RecommendationID = (String)parameters["RecommendationID"];
            SourceVMServer = (Machine)parameters["SourceVMServer"];
        }

        /// <summary>
        /// Direct power-save recommendation at index 0.
        /// </summary>
        [Description("ja-JP", "提案(パワーセーブ)の作成", new string[] { "AutoMode", "RecommendationID", "SourceVMServer" }, new string[] { }, new string[] { "", "", "" }, new string[] { }, "None")]
        public static Job RecommendPowerSave(Guid guid, EventBase[] eventBase, bool isSync, Boolean AutoMode, String RecommendationID, Machine SourceVMServer)
        {
            ActionOrder actionOrder = new ActionOrder(guid, 0, "RecommendPowerSave", PolicyActionType.ActionSequence, null, new ActionParameter(0, "AutoMode", ActionParameterType.Bool, AutoMode), new ActionParameter(1, "RecommendationID", ActionParameterType.String, RecommendationID), new ActionParameter(2, "SourceVMServer", ActionParameterType.Object, SourceVMServer)); 
            return actionOrder.Invoke(eventBase, isSync);
        }

        // PVMREPORT
        internal static DescriptionAttribute[] pvmReportDescription = new DescriptionAttribute[] {
            new DescriptionAttribute("ja"  , "イベントログ登録及びE-mail通報", new string[0]),
            new DescriptionAttribute("en"  , "EventLogging and Send E-mail", new string[0])
        };

        /// <summary>
        /// These arrays use the neutral culture names "ja" and "en", unlike the "ja-JP" in the
        /// method attributes above. Each array holds one entry per language, with an empty string
        /// array as the third argument.
        /// </summary>
        internal static DescriptionAttribute[] pvmReportMailDescription = new DescriptionAttribute[] {
            new DescriptionAttribute("ja"  , "E-mail送信", new string[0]),
            new DescriptionAttribute("en"  , "Send E-mail", new string[0])
        };
        internal static DescriptionAttribute[] pvmReportEventlogDescription = new DescriptionAttribute[] {
            new DescriptionAttribute("ja"  , "イベントログ登録", new string[0]),
            new DescriptionAttribute("en"  , "EventLogging", new string[0])
        };
        // RESETRESULT
        internal static DescriptionAttribute[] resetResultDescription = new DescriptionAttribute[] {
            new DescriptionAttribute("ja"  , "アクション実行結果のリセット", new string[0]),
            new DescriptionAttribute("en"  , "Reset of an action execution result", new string[0])
        };

        
        /// <summary>
        /// Holds the texts for waiting on the next action, in the same two-language layout as the
        /// arrays above.
        /// </summary>
        internal static DescriptionAttribute[] waitForActionExecuteDescription = new DescriptionAttribute[] {
            new DescriptionAttribute("ja"  , "次のアクション実行を待機", new string[0]),
            new DescriptionAttribute("en"  , "Wait for executing next action", new string[0])
        };

        /// アクションの種類
        public enum ActionType
        {
            /// ALL
            ALL,
            /// Obsolete
            [Obsolete("TBD")]
            Machine,
            /// Obsolete
            [Obsolete("TBD")]
            Group,
            /// Obsolete
            [Obsolete("TBD")]
            Phycial,
            /// Obsolete
            [Obsolete("TBD")]
            VM,
            /// Obsolete
            [Obsolete("TBD")]
            VMS
        }

        /// 指定されたタイプの一覧を取得する
        /// タイプ
        /// Cultureインフォ
        /// 説明属性をもつディクショナリ(Key:メソッド名?実行対象,Value:DescriptionAttribute)
        public static IEnumerable<KeyValuePair<string, DescriptionAttribute>> GetListedOrder(DescriptionAttribute.Constraint type, CultureInfo cultureInfo)
        {
            // The five fixed order names always come first, in this order, ahead of the names
            // taken from MethodList.
            List<string> orderList =
                new List<string>()
                    {
                        PVMREPORT,
                        PVMREPORTMAIL,
                        PVMREPORTEVENTLOG,
                        RESETRESULT,
                        WAITFORACTIONEXECUTE
                    };
            // Because this is iterator code, none of it runs until the caller starts enumerating.
            // A fresh list is then built on each enumeration, and MethodList is read at that time
            // rather than when GetListedOrder is called.
            orderList.AddRange(MethodList);

            // Names are yielded in list order. A name that appears twice is checked and yielded
            // twice, since nothing removes duplicates.
            foreach (var method in orderList)
            {
                // Looks up the attribute for this name in the requested culture; whether it is
                // null, and what its constraint list holds, decide which branch below applies.
                DescriptionAttribute descriptionAttr = GetMethodAttribute(method, cultureInfo);

                // A name with no attribute is listed only for Constraint.ALL, and then with a null
                // value, so callers asking for ALL must handle null attributes.
                if (descriptionAttr == null)
                {
                    if (type == DescriptionAttribute.Constraint.ALL)
                    {
                        yield return new KeyValuePair<string, DescriptionAttribute>(method, descriptionAttr);
                        continue;
                    }
                    continue;
                }

                // An attribute with an empty constraint list is listed for ALL and skipped for
                // every other requested type.
                if (descriptionAttr.ActionSequenceConstraintList.Count == 0)
                {
                    if (type == DescriptionAttribute.Constraint.ALL)
                    {
                        yield return new KeyValuePair<string, DescriptionAttribute>(method, descriptionAttr);
                        continue;
                    }
                    continue;
                }

                // 取得したいアクションタイプの登録有無を確認
                if (descriptionAttr.ActionSequenceConstraintList.Contains(type))
                {
                    // With a non-empty list, the name is listed only when the list contains the
                    // requested type. ALL is matched here by Contains like any other value, so a
                    // list holding one other constraint is yielded for that constraint but not for
                    // ALL.
                    yield return new KeyValuePair<string, DescriptionAttribute>(method, descriptionAttr);
                    continue;
                }
            }
        }

       
    }

    /// アクションパラメーター
    public class ActionParameter
    {
        /// <summary>
        /// Position of the parameter within its order, counted from 0, as the factories above
        /// number them.
        /// </summary>
        private int index;
        /// <summary>
        /// The parameter's name; the Result methods read values back under these same strings.
        /// </summary>
        private string subindex;
        /// <summary>
        /// How the value is typed for the order; the factories above use Bool, String and Object.
        /// </summary>
        private ActionParameterType type;
        /// <summary>
        /// The value as passed in, boxed for bools; it may be null.
        /// </summary>
        private object parameter;

        /// パラメーターのインデックス
        public int Index { get { return index; } }
        /// パラメーターのサブインデックス
        public string Subindex { get { return subindex; } }
        /// パラメーターのタイプ
        public ActionParameterType Type { get { return type; } }
        /// パラメーター値
        public object Parameter { get { return parameter; } }

        /// ActionParameterのコンストラクタ
        /// このコンストラクタでの生成は非推奨
        /// パラメーターのインデックス
        /// パラメーターのサブインデックス
        /// パラメーターのタイプ
        /// パラメーター値
        public ActionParameter(int index, string subindex, ActionParameterType type, object parameter)
        {
            // Stores the arguments as given with no checks, so a type that does not match the
            // value, or a repeated index, is not caught here. The fields are set only in this
            // constructor and cannot change afterwards.
            this.index = index;
            this.subindex = subindex;
            this.type = type;
            this.parameter = parameter;
        }
    }
}
