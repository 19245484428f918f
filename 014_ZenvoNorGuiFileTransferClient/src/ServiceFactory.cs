/*
 * Creates an API service of the given type, connects it, and returns the service together with the
 * callback object that Connect produced. The shorter overload connects without credential info by
 * passing null. The last Connect argument is always null here.
 */
namespace ZenvoNor.Gui.FileTransferClient
{
    static class ServiceFactory
    {
        public static IApiService Create<serviceT, callbackT>(string ticket, IEndpoint endpoint, out IApiServiceCallback callback)
            where serviceT : IApiService, new()
            where callbackT : IApiServiceCallback, new()
        {
            return Create<serviceT, callbackT>(ticket, endpoint, null, out callback);
        }

        public static IApiService Create<serviceT, callbackT>(string ticket, IEndpoint endpoint, ICredentialInfo creadentialInfo, out IApiServiceCallback callback)
            where serviceT : IApiService, new()
            where callbackT : IApiServiceCallback, new()
        {
            serviceT service = new serviceT();
            callback = service.Connect<callbackT>(ticket, endpoint, creadentialInfo, null);

            return service;
        }
    }
}
