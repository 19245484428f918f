/*
 * Holds the connection state for one run: a credential object created up front, the API service
 * and callback that Open sets together, and the transfer context that Update sets. Both Open
 * arguments are checked for null before either is stored. Close clears the callback, disconnects
 * the service and drops it, so Open must have run before Close.
 */
using ZenvoNor.FileTransfer;
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    class Session : ISession
    {
        public IApiService ApiService { get; private set; }

        public IApiServiceCallback Callback { get; private set; }

        public FileTransferContext Context { get; private set; }

        public ICredentialInfo CredentialInfo { get; private set; }

        public Session()
        {
            CredentialInfo = new CredentialInfo();
        }

        public void Open(IApiService apiService, IApiServiceCallback callback)
        {
            Assertion.CheckNull(apiService, "apiService");
            Assertion.CheckNull(callback, "callback");

            ApiService = apiService;
            Callback = callback;
        }

        public void Update(FileTransferContext context)
        {
            Context = context;
        }

        public void Close()
        {
            Callback = null;
            ApiService.Disconnect();
            ApiService = null;
        }
    }
}
