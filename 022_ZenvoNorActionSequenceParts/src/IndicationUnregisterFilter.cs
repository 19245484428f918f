/*
 * Unregisters the TARGET string from every indication filter listener in the registry, and counts
 * the step as done when at least one listener accepts it. Registry lookup errors are logged and
 * rethrown, and an empty registry is reported as not supported. Per-listener failures become
 * warnings, so the remaining listeners are still tried.
 */
namespace ZenvoNor.ActionSequence.Parts
{
  using System;
  using System.Collections.Generic;
  using ZenvoNor.Core;
  using Resource = ZenvoNor.ActionSequence.Resource;

  [Accessible]
  public class IndicationUnregisterFilter : PartBase
  {
    private const string TARGET = "Target";

    public IndicationUnregisterFilter()
    {
      this.PartsDescription = Resource.IndicationUnregisterFilter_PartsDescription;
      this.PartsParamsDescription.Add(TARGET, new ParamsDescription(Resource.IndicationUnregisterFilter_ParamDescription_Target));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET, typeof(string)));

      this.EventStart = 3384;
      this.EventEnd = 3385;
      this.EventCancel = 3386;
      this.EventError = 3387;
    }

    public override void Invoke()
    {
      IListenerRegistry lis = null;
      IEventListener[] listners = null;

      try {
        lis = ListenerRegistry.GetInstance(typeof(IIndicationFilter));
        listners = lis.Listeners();
      }
      catch (Exception ex)
      {
        Logger(DLevel.ERROR, ex.ToString());
        throw;
      }
        
      
      if (listners == null || listners.Length == 0)
      {
        this.ThrowNotSupportedException(Resource.IndicationUnregisterFilter_NotSupport);
      }

      bool isSuccess = false;
      // The cast sits inside the try, so a listener that is not an IIndicationFilter is logged and
      // warned about like any other failure.
      foreach (IEventListener listener in listners)
      {
        try
        {
          ((IIndicationFilter)listener).Unregister(this.MessageNotified, this.PartsParams[TARGET] as String);
          isSuccess = true;
        }
        catch (Exception ex)
        {
          Logger(DLevel.ERROR, ex.ToString());
          
          // The warning shows the inner exception's message when there is one, and the outer
          // message otherwise.
          string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
            this.StatusDescriptionWithLevel(this, new MessageEventArgs(
            msg,
            EventHistoryLevel.WARNING,
            this.Progress));
        }
      }

      // Fails only when every listener threw. For example, with three listeners and one success,
      // the step still succeeds.
      if (!isSuccess) {
        ThrowFailOperationException(Resource.FailedToIndicationUnregisterFilter);
      }
    }
  }
}
