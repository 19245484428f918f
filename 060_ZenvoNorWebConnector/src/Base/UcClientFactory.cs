using ZenvoNor.WebConnector.Logger;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base
{
    public class UcClientFactory
    {
        internal ILogger Logger { get; set; }

        internal UcCredential Credential { get; set; }

        private UcClient Client { get; set; }

        public UcClientFactory(ILogger logger)
        {
            Logger = logger;
        }

        /// <summary>
        /// Takes the pooled client only on the first call, so each factory adds exactly one to the
        /// client's count however often it is asked.
        /// </summary>
        public UcClient GetClient()
        {
            if (Client == null)
            {
                Client = UcClientPool.GetClient(Credential);
                Logger.Debug("Get UC client: {0}", Client);
                Client.Acquire();
                // A count above one means another factory already holds this same client.
                if (Client.Counter > 1)
                {
                    Logger.Trace("Sharing UC client: {0}", Client);
                }
            }
            Client.LastAccessTime = System.DateTime.Now;
            return Client;
        }

        /// <summary>
        /// Aborts the client after a call that failed without the connector's answer (a fault is one), on the
        /// client's side too (a request it could not write): under Mono its session would hand the next request
        /// an earlier reply. Aborted (Closed), the pool replaces it and logs on again.
        /// </summary>
        internal void DropFailedClient(System.Exception exception)
        {
            if (Client != null && ((exception is System.ServiceModel.CommunicationException && !(exception is System.ServiceModel.FaultException))
                || exception is System.TimeoutException || exception is System.Xml.XmlException
                || exception is System.Runtime.Serialization.InvalidDataContractException || exception is System.Runtime.Serialization.SerializationException))
            {
                Logger.Warn("Abort UC client after a failed call: {0}", Client);
                Client.Abort();
            }
        }

        /// <summary>
        /// Does nothing if GetClient was never called. Calling it twice releases twice, because
        /// Client is not cleared.
        /// </summary>
        internal void ReleaseClient()
        {
            if (Client != null)
            {
                Client.Release();
                Client.LastAccessTime = System.DateTime.Now;
            }
        }
    }
}
