using System;
using System.ServiceModel.Configuration;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// Lets the service configuration put ErrorHandler on the WebConnector's endpoint (a
    /// behaviorExtensions entry naming this type). WebConnectorHost opens the host from the
    /// configuration, and ErrorHandler, being the endpoint's WebHttpBehavior, answers every fault
    /// as a JSON ErrorMessage with its HTTP status.
    /// </summary>
    public class ErrorHandlerElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(ErrorHandler); }
        }

        protected override object CreateBehavior()
        {
            return new ErrorHandler();
        }
    }
}
