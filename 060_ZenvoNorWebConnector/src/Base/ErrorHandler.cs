/*
 * Turns any exception that escapes a web operation into a JSON error reply with an HTTP status
 * that fits it, and adapts the endpoint for Mono. As a WebHttpBehavior it installs a new
 * ErrorHandler as the dispatcher's only error handler, wraps each operation's formatters in
 * MonoDispatchFormatter, and wraps the binding in MonoMessageEncoder. ProvideFault builds the
 * body, logs the request, picks the status from the exception type, and writes the status onto
 * both the fault and the outgoing response.
 */
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;

using ZenvoNor.WebConnector.Logger;
using ZenvoNor.WebConnector.Models.Responses;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Utils;

namespace ZenvoNor.WebConnector.Base
{
    public class ErrorHandler : WebHttpBehavior, IErrorHandler
    {
        protected override void AddServerErrorHandlers(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Clearing first leaves this handler as the only one on the channel dispatcher, so no
            // handler added earlier also shapes the fault.
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Clear();
            // A new instance is enough because the handler keeps no state; ProvideFault works only
            // from the exception and shared configuration.
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new ErrorHandler());
        }

        // Mono measure: under Mono each operation's formatters go through MonoDispatchFormatter.
        protected override IDispatchMessageFormatter GetRequestDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            // The base request formatter is wrapped together with the operation's query string
            // converter.
            return MonoDispatchFormatter.Wrap(base.GetRequestDispatchFormatter(operationDescription, endpoint), operationDescription, endpoint, GetQueryStringConverter(operationDescription));
        }

        protected override IDispatchMessageFormatter GetReplyDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return MonoDispatchFormatter.Wrap(base.GetReplyDispatchFormatter(operationDescription, endpoint), operationDescription, endpoint, GetQueryStringConverter(operationDescription));
        }

        // Mono measure: under Mono the endpoint's binding reads the request through MonoMessageEncoder
        // (Mono builds the endpoint's listener from its binding after this).
        public override void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            // The base parameters are added while the original binding is still in place; only
            // after that is the binding swapped for the wrapped one.
            base.AddBindingParameters(endpoint, bindingParameters);
            endpoint.Binding = MonoMessageEncoder.Wrap(endpoint.Binding);
        }

        public bool HandleError(System.Exception error)
        {
            // Returning true tells WCF the error is dealt with, so it does not abort the session
            // or instance context because of it.
            return true;
        }

        public void ProvideFault(System.Exception error, MessageVersion version, ref Message fault)
        {
            // Return JSON content
            var message = new ErrorMessage
            {
                Error = error.Message,
                Exception = error.GetType().ToString(),
                StackTrace = Config.Default.IncludeStackTrace ? error.StackTrace : null
            };
            // The ErrorMessage is serialized as JSON with an empty action; when IncludeStackTrace
            // is off, StackTrace stays null.
            fault = Message.CreateMessage(version, "", message, new DataContractJsonSerializer(typeof(ErrorMessage)));
            var bodyFormat = new WebBodyFormatMessageProperty(WebContentFormat.Json);
            fault.Properties.Add("WebBodyFormatMessageProperty", bodyFormat);

            // Log error
            var log = LogManager.Default.Get();
            log.Error("Error Request: {0}", WcfUtils.GetRequestAction());
            var ua = WcfUtils.GetUserAgent();
            if (ua != null)
            {
                log.Error("Error UserAgent: {0}", ua);
            }
            var resp = new HttpResponseMessageProperty();
            // The first matching branch wins: a WebOperationException keeps its own status (an
            // HttpNotFoundException gives 404), a SerializationException gives 400, and anything
            // else gives 500.
            if (error is WebOperationException)
            {
                log.Exception(error, "Failed in operation.");
                resp.StatusCode = ((WebOperationException)error).HttpStatus;
            }
            else if (error is System.Runtime.Serialization.SerializationException)
            {
                log.Exception(error, "JSON deserialize error.");
                resp.StatusCode = HttpStatusCode.BadRequest;
            }
            else
            {
                log.Exception(error, "Internal server error.");
                resp.StatusCode = HttpStatusCode.InternalServerError;
            }
            resp.Headers[HttpResponseHeader.ContentType] = Constants.DefaultContentType;
            fault.Properties.Add(HttpResponseMessageProperty.Name, resp);

            // The status and content type are also set on WebOperationContext.Current, which must
            // exist for the call being faulted.
            var context = WebOperationContext.Current;
            context.OutgoingResponse.StatusCode = resp.StatusCode;
            context.OutgoingResponse.Headers[HttpResponseHeader.ContentType] = Constants.DefaultContentType;
        }
    }
}
