/*
 * Builds a wait operation from the job reference parameter through OperationFactory and runs it
 * with ProviderOperation. A null operation from the factory makes the step fail as not supported.
 * No return value is set, so later parts only learn that the wait completed without an exception.
 */
namespace ZenvoNor.ActionSequence.Parts {
  using System;
  using System.Collections.Generic;
  using ZenvoNor.Model;
  using ZenvoNor.Provider;
  using Resource = ZenvoNor.ActionSequence.Resource;

  public class WaitForJobComplete : PartBase {
    public const string REFERENCE = "reference";

    private JobReference Reference
    {
      get
      {
        return PartsParams[REFERENCE] as JobReference;
      }
    }

    public WaitForJobComplete() {
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(REFERENCE, typeof(JobReference)));

      this.PartsDescription = Resource.WaitForJobComplete_PartsDescription;
      this.PartsParamsDescription.Add(REFERENCE, new ParamsDescription(Resource.WaitForJobComplete_Param_Reference, true));
    }

    public override void Invoke() {
      this.Operation = OperationFactory.WaitForJobComplete(this.Reference);
      if (this.Operation == null) {
        this.ThrowNotSupportedException(Resource.WaitForJobComplete_NotSupport);
      }

      var provider = new ProviderOperation(this);
      provider.InvokeOperation(this.Operation);
    }
  }
}
