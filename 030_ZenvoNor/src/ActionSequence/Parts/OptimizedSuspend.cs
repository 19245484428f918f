/*
 * Suspend counterpart of the power-down parts. The outer part only sets the description and action
 * type, and the internal part schedules suspend activities. Explicit targets share one
 * SuspendActivity, while each automatically chosen target gets its own, built with an extra true
 * argument.
 */
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    [AccessibleAttribute]
    public class OptimizedSuspend : OptimizedPowerControlDownParts<OptimizedSuspendInternal>
    {
        #region コンストラクタ

        public OptimizedSuspend()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.PartsDescription_Suspend;
        }

        #endregion //コンストラクタ

        #region プロパティ

        protected override string ActionType
        {
            get { return ZenvoNor.ActionSequence.Resource.Action_Type_Suspend; }
        }

        #endregion //プロパティ
    }

    #region OptimizedSuspendInternal

    public class OptimizedSuspendInternal : OptimizedPowerControlDownInternal
    {
        #region コンストラクタ

        public OptimizedSuspendInternal()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.PartsDescription_Suspend;
        }

        #endregion //コンストラクタ

        #region プロパティ

        protected override string ActionType
        {
            get { return ZenvoNor.ActionSequence.Resource.Action_Type_Suspend; }
        }

        #endregion //プロパティ

        #region メソッド

        protected override Activity SchedulePowerControlMachines(Workflow workflow, params Machine[] machines)
        {
            // One activity covers every machine passed in.
            SuspendActivity activity =
                ActivityMaker.Suspend(machines);
            ScheduleMachineActivity<SuspendActivity>(workflow, activity);
            return activity;
        }

        protected override Activity SchedulePowerControlAutoTarget(Workflow workflow, Machine machine)
        {
            // Unlike the explicit path, this passes true ahead of the single machine.
            SuspendActivity activity =
                ActivityMaker.Suspend(true, machine);
            ScheduleMachineActivity<SuspendActivity>(workflow, activity);
            
            return activity;
        }

        #endregion //メソッド
    }
    #endregion //OptimizedSuspendInternal
}
