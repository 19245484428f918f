/*
 * Runs a software collection as a background operation: the constructor stores the requested
 * scenario type, and Worker validates it, then runs a collect pass followed by a file collect
 * pass, each on its own new CollectAll instance, with begin, end and exception logging around
 * them.
 */
namespace ZenvoNor.Provider.LocalDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    using ZenvoNor.Provider.DpmProvider;
    using System;
    using System.Threading;

    public class CollectSoftware : OperationBase, ICollectSoftware, IOperation
    {
        private ScenarioType scenarioType;

        public ScenarioType ScenarioType
        {
            get
            {
                return this.scenarioType;
            }
            private set
            {
                this.scenarioType = value;
            }
        }

        public CollectSoftware(ScenarioType scenarioType)
            : base(null, true)
        {
            this.ScenarioType = scenarioType;
        }

        protected override void Worker()
        {
            string className = Utility.GetClassName();
            DpmProviderLog.Information(DpmProviderLog.FunctionType.COLLECT, "CollectSoftware", "Type=" + scenarioType);
            try
            {
                DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, className);
                // The type is read as flags: zero passes, as does any value that includes the
                // LocalScript bit, while a nonzero value without that bit is rejected; this
                // matches the case in which LocalProvider.CollectSoftware returns null.
                if(scenarioType != 0 && (scenarioType & ScenarioType.LocalScript) == 0)
                {
                    // End is logged here because the throw leaves the try before the normal End
                    // call; the ArgumentException is then logged and rethrown by the general catch
                    // below.
                    DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, className);
                    throw new ArgumentException("ScenarioType is " + this.ScenarioType.ToString());
                }
                Collect();
                CollectFile();
                DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, className);
            }
            catch(ThreadAbortException ex)
            {
                base.OperationCompleted(true, null);
                base.NotifyMessage(Resources.PVM_DPM_OPERATION_CANCELED, new object[0]);
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, ex, className);
            }
            catch(Exception ex)
            {
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, ex, className);
                throw;
            }
        }

        internal void Collect()
        {
            CollectAll collectAll = new CollectAll();
            collectAll.Collect();
        }

        internal void CollectFile()
        {
            CollectAll collectAll = new CollectAll();
            collectAll.CollectFile();
        }
    }
}
