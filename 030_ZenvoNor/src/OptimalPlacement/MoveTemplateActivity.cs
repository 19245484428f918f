using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Moves a template to the first of the given hosts that takes it (the provider's move
    /// template operation); fails with the last host's error when none does.
    /// </summary>
    public class MoveTemplateActivity : Activity
    {
        private readonly Scenario template;
        private readonly Manager[] hosts;
        private readonly DiskPartition datastore;

        public MoveTemplateActivity(Scenario template, Manager[] hosts, DiskPartition datastore)
        {
            this.template = template;
            this.hosts = hosts;
            this.datastore = datastore;
        }

        public override string NickName
        {
            get { return string.Format("move template:{0}", template.Name); }
        }

        public override ActivityResult Execute()
        {
            foreach (Manager host in hosts)
            {
                if (CancelFlag)
                {
                    return ActivityResult.cancel;
                }
                IMoveTemplate operation = OperationFactory.MoveTemplate(template, host, datastore);
                operation.Invoke();
                if (operation.Exception == null)
                {
                    return ActivityResult.success;
                }
                exception = operation.Exception;
                EngineLogger.Trace1.Log("move template {0} to {1} failed : {2}", template.Name, host.HostName, operation.Exception.Message);
            }
            return ActivityResult.failure;
        }
    }
}
