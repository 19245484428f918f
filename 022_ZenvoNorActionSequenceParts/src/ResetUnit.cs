/*
 * Resets a machine, choosing its operations by IsTaltanorServer. For such a machine only
 * OperationFactory.ResetRequest is used. Otherwise OperationFactory.Reset runs, with the request
 * operations appended when includeRequestOnly is set. Those appended operations are hooked to a
 * detail notice when notifyIfRequestOnly is also set. On success the unit records both a shutdown
 * and a startup.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    internal class ResetUnit : PowerOperationUnitBase
	{
        public ResetUnit(Machine machine, PowerControlTargetBase caller)
            : this(machine, caller, true, true, true) { }

        private bool includeRequestOnly = true;
        private bool notifyIfRequestOnly = true;

        public ResetUnit(Machine machine, PowerControlTargetBase caller, bool recordHistory, bool includeRequestOnly, bool notifyIfRequestOnly)
            : base(machine, caller, recordHistory)
        {
            this.includeRequestOnly = includeRequestOnly;
            this.notifyIfRequestOnly = notifyIfRequestOnly;
        }

        protected sealed override string PowerControlType { get { return Resource.PowerControlType_Reset; } }
        /// <summary>
        /// This unit overrides ExecutableManagementServerBusy to false, while the other units here
        /// override ExecutableManagementServer instead.
        /// </summary>
        protected sealed override bool ExecutableManagementServerBusy { get { return false; } }

        protected sealed override void Execute()
        {
            try
            {
                Trace("{0}({1}) : Start.", PowerControlType, Machine.Name);

                // On this path the request operations get no notice handler and the
                // includeRequestOnly flag is ignored, so they run even when it is false.
                if (IsTaltanorServer(Machine))
                {
                    TryPrimaryOperations(OperationFactory.ResetRequest(Machine));
                }
                else
                {
                    // The ordering matches PowerOnUnit: regular reset operations come first and
                    // request operations last.
                    List<IOperation> operations = new List<IOperation>(OperationFactory.Reset(Machine));

                    if (includeRequestOnly)
                    {
                        IOperation[] requestOnlyOperations = OperationFactory.ResetRequest(Machine);

                        if (notifyIfRequestOnly)
                        {
                            foreach (IOperation op in requestOnlyOperations)
                            {
                                op.ExecutionStarted += NotifyRequestOnly;
                            }
                        }

                        operations.AddRange(requestOnlyOperations);
                    }

                    TryPrimaryOperations(operations);
                }
            }
            catch (Exception e)
            {
                this.UnitCompleted(false, e);
            }
        }

        private void NotifyRequestOnly(object sender, System.EventArgs args)
        {
            IOperation op = sender as IOperation;
            if (op == null) { return; }
            // A canceled or failed operation, or a sender that is not an IOperation, produces no
            // notice.
            if (op.Canceled || op.Exception != null) { return; }
            NotifyDetail(Resource.Reset_RequestOnly, Machine.Name);
        }

        protected sealed override void PostProcessOnSuccess()
        {
            RecordShutdownAndStartup();
        }
    }
}
