/*
 * Runs one REST call: it builds the request, logs it, writes the body, and stores the response
 * text in ResponseMessage for the caller to read. It then logs that text and releases the request.
 */
namespace ZenvoNor.Provider.VCNSProvider.Adapter
{
    public class VCNSAdapter : HttpClientProtocol
    {
        public string ResponseMessage { get; private set; }

        public VCNSAdapter()
        {
            ResponseMessage = string.Empty;
        }

        public void SendRestRequest(RequestData request)
        {
            // Cleared first so a failing call does not leave the previous response in place. If an
            // exception escapes, DeleteHttpRequest is skipped.
            ResponseMessage = string.Empty;

            CreateHttpRequest(request);
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format("--> Send message: type={0}, URI={1}, Body={2}",
                request.MethodType, request.SendUri, request.BodyMessage));
            SendRequest(request);
            ResponseMessage = ReadResponse();
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format("<-- Response message: {0}",
                ResponseMessage));
            DeleteHttpRequest();
        }
    }
}
