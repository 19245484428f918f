/*
 * Base for the managers: it gives each derived manager a WCF client, creating one lazily through
 * the WcfClientFactory held in the Spring application context stored under "AppContext" in
 * application state. The client is kept in an instance field and replaced whenever its channel is
 * faulted, closing or closed, so managers simply read WcfClient before each service call.
 */
using System.ServiceModel;
using System.Web;
using ZenvoNor.UniversalConnector;
using Spring.Context;

namespace WebConsole.Business
{
    /// <summary>
    /// マネージャの基底クラス
    /// </summary>
    public abstract class AbstractManager
    {
        /// <summary>
        /// log4net.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AbstractManager).Name);

        /// <summary>
        /// WCFクライアント
        /// </summary>
        private UniversalConnectorServerClient wcfClient;

        /// <summary>
        /// WCFクライアントを取得する。
        /// 未作成または使用できない状態の場合、新たに作成する。
        /// </summary>
        public UniversalConnectorServerClient WcfClient
        {
            get
            {
                // A client in the Created, Opening or Opened state is reused; a faulted channel
                // cannot be reopened in WCF, so it is replaced rather than repaired.
                if (wcfClient == null
                    || wcfClient.State == CommunicationState.Faulted
                    || wcfClient.State == CommunicationState.Closed
                    || wcfClient.State == CommunicationState.Closing)
                {
                    // Needs a live HTTP request, since HttpContext.Current is null outside one and
                    // this line would then throw.
                    HttpApplicationState application = HttpContext.Current.Application;
                    IApplicationContext context = application["AppContext"] as IApplicationContext;
                    WcfClientFactory factory = context.GetObject("WcfClientFactory") as WcfClientFactory;
                    wcfClient = factory.CreateWcfClient();
                }
                return wcfClient;
            }
        }
    }
}
