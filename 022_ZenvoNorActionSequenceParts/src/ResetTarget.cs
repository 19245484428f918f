/*
 * Resets a target machine as a power-control part. The base class drives the operation, and this
 * class supplies a ResetUnit for each machine, the reset type label and the event policy status to
 * set.
 */
using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// リセット実行処理
    /// </summary>
    public class ResetTarget : PowerControlWithEventPolicyStatus
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResetTarget()
            : base()
        {
            PartsDescription = Resource.ResetTarget_PartsDescription;
        }

        /// <summary>
        /// リセット操作のインスタンスを作成します
        /// </summary>
        /// <param name="machine">対象マシン</param>
        /// <returns>リセット操作を行うインスタンス</returns>
        sealed protected override IPowerOperationUnit CreatePowerOperationUnit(Machine machine)
        {
            // Returns a new unit on each call, built from the machine and this part.
            return new ResetUnit(machine,this);
        }

        /// <summary>
        /// 処理タイプを返却します
        /// </summary>
        sealed protected override string PowerControlType
        {
            get
            {
                // The label is taken from resources, so it follows the localized text.
                return Resource.PowerControlType_Reset;

            }
        }
        /// <summary>
        /// 設定するポリシー状態
        /// </summary>
        sealed protected override EventPolicyStatus TargetEventPolicyStatus
        {
            get
            {
                // A reset sets the policy to ResumeSynchronize, and sealed stops subclasses from
                // overriding it.
                return EventPolicyStatus.ResumeSynchronize;

            }
        }

    }
 }
