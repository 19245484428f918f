/*
 * Checks a machine's sensors through provider operations and reports the outcome through the
 * IsFaulted return value. Invoke rereads the machine from the database and returns it, and
 * requires the Sensor flag in the target type. It then asks OperationFactory for investigation
 * operations and runs them one by one through the shared ProviderOperation, stopping at the first
 * Faulted or Invalid result. A fault, an empty operation list without DiagnosisAll, or no usable
 * result sets IsFaulted true and returns normally. A healthy sweep, or DiagnosisAll with no
 * operations, marks the machine Normal and the server definition Completed, then ends by throwing
 * DiagException.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// マシン故障調査パーツ
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [AccessibleAttribute]
    public class InvestigateMachine : PartBase
    {
        #region ＊＊＊＊＊ 定数定義  ＊＊＊＊＊

        /// <summary>
        /// マシン情報操作の際取得するパラメタのキー
        /// </summary>
        private const string MACHINE = "Machine";

        /// <summary>
        /// 調査対象タイプ操作の際取得するパラメタのキー
        /// </summary>
        private const string INVESTIGATETYPE = "TargetType";

        /// <summary>
        /// 調査対象操作の際取得するパラメタのキー
        /// </summary>
        private const string INVESTIGATEPARAMETER = "InvestigateParameter";

        /// <summary>
        /// 異常検知の結果情報取得用キー
        /// </summary>
        private const string ISFAULTED = "IsFaulted";

        #endregion

        #region ＊＊＊＊＊ 変数定義  ＊＊＊＊＊

        /// <summary>
        /// プロバイダオペレーションオブジェクト
        /// </summary>
        private ProviderOperation providerOperation = null;

        #endregion

        #region ＊＊＊＊＊ コンストラクタ  ＊＊＊＊＊
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InvestigateMachine()
        {
            // A single ProviderOperation bound to this part is created here and reused for every
            // investigation operation in the sensor loop.
            this.providerOperation = new ProviderOperation(this);

            // ASパーツ説明文言を設定
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.InvestigateMachine_PartsDescription;

            // パーツ入力キー定義
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            // The target type is a flag set; Invoke only tests its Sensor bit.
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(INVESTIGATETYPE, typeof(InvestigateTargetType)));
            // An optional parameter array. A null or empty array and an array whose first element
            // is DiagnosisAll are each handled separately in Invoke.
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(INVESTIGATEPARAMETER, typeof(object[])));

            // パーツ出力キー定義
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(ISFAULTED, typeof(bool)));

            // A write lock is declared on the resource passed under the Machine key, because
            // Invoke updates that machine record and its server definition.
            base.LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.UpdateWrite, true);

            // 開始終了キャンセルエラーイベントID設定
            EventStart = 3160;
            EventEnd = 3161;
            EventCancel = 3162;
            EventError = 3163;
        }

        #endregion

        #region ＊＊＊＊＊ メソッド  ＊＊＊＊＊
        /// <summary>
        /// パーツ実行処理
        /// </summary>
        public override void Invoke()
        {
            // The parameter supplies only the identifier; the record is reread below so that all
            // later checks and updates use current database state.
            Machine machine = PartsParams[MACHINE] as Machine;
            // null チェック
            if (machine == null)
            {
                // ArgumentNullExceptionのthrow
                ThrowArgumentNullException(MACHINE);
            }

            // DB情報を取得し検査する
            machine = DataAccess.Machine.Read(machine.Identifier);
            // The identifier may no longer exist in the database, for example after a deletion
            // between job creation and execution.
            if (machine == null)
            {
                // The message is the not-found resource formatted with the key name "Machine".
                ThrowFailOperationException(
                    string.Format(
                        ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, MACHINE));
            }

            // return指定(IN/OUT兼用の値はここでランタイムに返す。以下、調査結果は以後のパーツ実行で利用
            SetReturnValue(MACHINE, machine);

            // 調査対象チェック
            InvestigateTargetType targetType = (InvestigateTargetType)PartsParams[INVESTIGATETYPE];
            // This is a bitwise test. A value such as Sensor combined with another flag passes,
            // while a value without the Sensor bit is rejected.
            if ((targetType & InvestigateTargetType.Sensor) == InvestigateTargetType.None)
            {
                // センサー調査の指定がない場合は、エラーで終了させる
                ThrowNotSupportedException(targetType.ToString());
            }

            // IsFaulted starts as false, so any path that does not set it, including both
            // DiagException endings, reports no fault.
            SetReturnValue(ISFAULTED, false);

            // The as-cast turns a missing value or one of the wrong type into null, which the next
            // branch treats like an empty array.
            object[] investigateParam = PartsParams[INVESTIGATEPARAMETER] as object[];
            // This flag only changes how an empty operation list is handled further down.
            bool diagnosisAll = false;
            if ((targetType & InvestigateTargetType.Sensor) == InvestigateTargetType.Sensor)
            {
                // With no parameters, the factory receives a single InvestigateSkip element
                // instead of a null or empty array.
                if (investigateParam == null || investigateParam.Length == 0)
                {
                    investigateParam = new object[] { new InvestigateSkip() };
                }
                else if (investigateParam[0] is DiagnosisAll)
                {
                    // DiagnosisAll is a marker in the first slot. The factory then receives null
                    // parameters, and an empty result counts as completion rather than a fault.
                    investigateParam = null;
                    diagnosisAll = true;
                }

                // machineに対するIInvestigateMachineオペレーション一覧を取得
                IInvestigateMachine[] invList =
                    OperationFactory.InvestigateMachine(machine, InvestigateTargetType.Sensor, investigateParam);
                // A null list and an empty list are treated the same way; what follows depends
                // only on diagnosisAll.
                if (invList == null || invList.Length  <= 0)
                {
                    // Under DiagnosisAll, having nothing to investigate repeats the normal
                    // finalisation done at the end of Invoke, but uses the Abort message in the
                    // DiagException.
                    if (diagnosisAll)
                    {
                        // 調査対象なしのときは以下まとめて処理する
                        // 実行状態を更新
                        machine.ExecuteStatus = ExecuteStatus.Normal;
                        //機器を更新
                        ZenvoNor.DataAccess.Machine.Update(machine);

                        MachineLogTargetEventArgs eargStatusInfomation;
                        // A Completed log target is raised for the machine before the server
                        // definition is touched.
                        eargStatusInfomation = new MachineLogTargetEventArgs(machine, StatusType.Completed);
                        this.CreateDescriptionLogTarget(this, eargStatusInfomation);

                        // マシン配備情報のRequestStatusを更新
                        ServerDefinition serverDefinition = ZenvoNor.DataAccess.ServerDefinition.Read(machine);
                        // A machine without a server definition still gets its ExecuteStatus
                        // update; only the RequestStatus change is skipped.
                        if (serverDefinition != null)
                        {
                            //事象発生時にRequestStatus.Failed状態に遷移させない
                            serverDefinition.RequestStatus = RequestStatus.Completed;
                            ActionSequence.PartsLog.Logger(
                                this.JobId, DLevel.INFO, "changed RequestStatus Completed");

                            ZenvoNor.DataAccess.ServerDefinition.Update(serverDefinition);
                        }

                        // Source is set to the part name so the exception can be tied to this
                        // part. This path never reaches the sensor loop.
                        throw new DiagException(
                            string.Format(
                                Resource.InvestigateMachine_Target_None_Operation_Abort,
                                machine.Name))
                        { Source = this.PartsName };
                    }
                    else
                    {
                        // Without DiagnosisAll, an empty operation list is reported as a fault. It
                        // returns without updating ExecuteStatus or the server definition.
                        this.StatusDescription =
                            string.Format(
                                Resource.InvestigateMachine_Target_None_Operation,
                                machine.Name);

                        SetReturnValue(ISFAULTED, true);

                        return;
                    }
                }

                // 複数OFのIF利用の際のフラグ（OFに調査対象が見つかったか
                bool operationValid = false;

                // Operations run in factory order. The loop stops at the first Faulted or Invalid
                // result, so later operations are not executed.
                foreach(IInvestigateMachine op in invList)
                {
                    // Cancellation is checked before each operation, so a cancel request takes
                    // effect between operations and not during one.
                    if (this.IsCanceled)
                    {
                        ThrowCancelException();
                    }

                    // オペレーション記録(オペレーション結果はIInvestigateMachine.Resultが導出し、パーツ中で利用
                    this.Operation = op;
                    try
                    {
                        // An exception from one operation is logged and skipped. It does not stop
                        // the loop and does not count toward operationValid.
                        this.providerOperation.InvokeOperation<IInvestigateMachine>(op, this);
                    }
                    catch (Exception e)
                    {
                        // operation postへ投げたことは記録しておく。
                        Logger(DLevel.ERROR, "InvestigateMachine(Sensor) invoke error. {0}", e.ToString());

                        continue;
                    }

                    // 結果は参照で得られる
                    if (op.Result == null)
                    {
                        // A null Result is treated like a failed invoke: it is logged and does not
                        // set operationValid.
                        Logger(DLevel.ERROR, "InvestigateMachine(Sensor) result is null.");
                    }
                    else
                    {
                        // 調査オペレーション実行成功を記録
                        operationValid = true;

                        // The sensor result is logged at ERROR level even when it is healthy.
                        Logger(DLevel.ERROR, "InvestigateMachine(Sensor) Result = {0}.", op.Result.SensorResult.ToString());

                        // エラーメッセージの反映
                        if (!string.IsNullOrEmpty(op.Result.ErrorMessage))
                        {
                            // This message can be overwritten, either by the Invalid_Sensor text
                            // just below or by the Valid_Sensor text after the loop.
                            this.StatusDescription =
                                string.Format(
                                    Resource.InvestigateMachine_ResultDetail,
                                    machine.Name,
                                    op.Result.ErrorMessage);
                        }
                        // Both Faulted and Invalid count as a detected fault, and the part ends
                        // normally with IsFaulted true.
                        if (op.Result.SensorResult == SensorStatus.Faulted || op.Result.SensorResult == SensorStatus.Invalid)
                        {
                            // 失敗結果の反映
                            this.StatusDescription =
                                string.Format(
                                    Resource.InvestigateMachine_Target_Invalid_Sensor,
                                    machine.Name);

                            // 異常検出を設定
                            SetReturnValue(ISFAULTED, true);

                            // 異常を検出したら調査オペレーションが成功で終了（全件調査しない
                            return;
                        }
                    }
                }
                // If no operation produced a result, the machine is reported as faulted. For
                // example, two operations that both throw give IsFaulted true and the
                // Invalid_Sensor message.
                if (!operationValid)
                {
                    // センサー調査結果を記録
                    this.StatusDescription =
                        string.Format(
                            Resource.InvestigateMachine_Target_Invalid_Sensor,
                            machine.Name);

                    // 異常検出を設定
                    SetReturnValue(ISFAULTED, true);

                    // Like the fault return in the loop, this skips the machine and server
                    // definition updates below.
                    return;
                }
                else
                {
                    // センサー調査結果を記録
                    this.StatusDescription =
                        string.Format(
                            Resource.InvestigateMachine_Target_Valid_Sensor,
                            machine.Name);
                }
            }

            //=====================
            // 検知が終了したら
            //=====================
            // 実行状態を更新
            machine.ExecuteStatus = ExecuteStatus.Normal;
            //機器を更新
            ZenvoNor.DataAccess.Machine.Update(machine);

            {
                MachineLogTargetEventArgs eargStatusInfomation;
                // This step is reached only after a healthy sensor sweep. It raises the same
                // Completed log target as the DiagnosisAll branch.
                eargStatusInfomation = new MachineLogTargetEventArgs(machine, StatusType.Completed);
                this.CreateDescriptionLogTarget(this, eargStatusInfomation);

                // マシン配備情報のRequestStatusを更新
                ServerDefinition serverDef = ZenvoNor.DataAccess.ServerDefinition.Read(machine);
                // When the machine has no server definition, only the RequestStatus update is
                // skipped.
                if (serverDef != null)
                {
                    //事象発生時にRequestStatus.Failed状態に遷移させない
                    serverDef.RequestStatus = RequestStatus.Completed;
                    ActionSequence.PartsLog.Logger(
                        this.JobId, DLevel.INFO, "changed RequestStatus Completed");

                    ZenvoNor.DataAccess.ServerDefinition.Update(serverDef);
                }

                // The same message is logged at DEBUG and carried by the DiagException, so a
                // healthy sweep ends by throwing rather than by returning.
                Logger(DLevel.DEBUG, string.Format(
                        Resource.InvestigateTarget_Normal_Status_Machine,
                        machine.Name));

                // オペレーションリストの処理が終了
                throw new DiagException(
                    string.Format(
                        Resource.InvestigateTarget_Normal_Status_Machine,
                        machine.Name))
                { Source = this.PartsName };
            }
        }
        #endregion
    }
}
