/*
 * Powers a machine on by running the operations from OperationFactory.PowerOn. When
 * includeRequestOnly is set, the operations from OperationFactory.PowerOnRequest follow them in
 * the same list. When notifyIfRequestOnly is also set, each request operation gets a handler that
 * posts a detail notice when it starts, unless it has already been canceled or failed.
 * PostProcessOnSuccess only records a startup and sets no machine status.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    internal class PowerOnUnit : PowerOperationUnitBase
	{
        public PowerOnUnit(Machine machine, PowerControlTargetBase caller)
            : this(machine, caller, true, true, true) { }

        /// <summary>
        /// Both flags default to true. The two-argument constructor passes true for them and for
        /// recordHistory.
        /// </summary>
        private bool includeRequestOnly = true;
        private bool notifyIfRequestOnly = true;

        public PowerOnUnit(Machine machine, PowerControlTargetBase caller, bool recordHistory, bool includeRequestOnly, bool notifyIfRequestOnly)
            : base(machine, caller, recordHistory)
        {
            this.includeRequestOnly = includeRequestOnly;
            this.notifyIfRequestOnly = notifyIfRequestOnly;
        }

        protected sealed override string PowerControlType { get { return Resource.PowerControlType_PowerOn; } }

        protected sealed override void Execute()
        {
            try
            {
                Trace("{0}({1}) : Start.", PowerControlType, Machine.Name);

                // The operations are copied into a List so the request operations can be appended
                // after the regular ones, keeping them last in the order handed to
                // TryPrimaryOperations.
                List<IOperation> operations = new List<IOperation>(OperationFactory.PowerOn(Machine));

                if (includeRequestOnly)
                {
                    IOperation[] requestOnlyOperations = OperationFactory.PowerOnRequest(Machine);

                    if (notifyIfRequestOnly)
                    {
                        foreach (IOperation op in requestOnlyOperations)
                        {
                            // Handlers go only on the request operations, so starting a regular
                            // power-on operation posts no notice.
                            op.ExecutionStarted += NotifyRequestOnly;
                        }
                    }

                    operations.AddRange(requestOnlyOperations);
                }

                TryPrimaryOperations(operations);
            }
            catch(Exception e)
            {
                this.UnitCompleted(false, e);
            }
        }

        private void NotifyRequestOnly(object sender, System.EventArgs args)
        {
            IOperation op = sender as IOperation;
            if (op == null) { return; }
            // No notice is posted when the sender is not an IOperation or already reports
            // cancellation or an exception.
            if (op.Canceled || op.Exception != null) { return; }
            NotifyDetail(Resource.PowerOn_RequestOnly, Machine.Name);
        }

        protected sealed override void PostProcessOnSuccess()
        {
            RecordStartup();
        }
    }
}
