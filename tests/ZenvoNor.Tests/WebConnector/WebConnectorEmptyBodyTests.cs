using System.Net;
using Xunit;

namespace ZenvoNor.Tests.WebConnector
{
    // A signed PUT with an empty JSON body through the web connector as the service starts it
    // (WebConnectorRouteTests' host): Mono's web message encoder threw on it inside its listener loop,
    // an unhandled exception that ended the process.
    public class WebConnectorEmptyBodyTests : IClassFixture<WebConnectorRouteTests.HostFixture>
    {
        readonly WebConnectorRouteTests.HostFixture fixture;

        public WebConnectorEmptyBodyTests(WebConnectorRouteTests.HostFixture fixture)
        {
            this.fixture = fixture;
        }

        // The empty body reaches the operation as no request, whose own check answers; the host answers on.
        [Fact]
        public void EmptyBodyIsAnsweredByTheOperationsOwnCheck()
        {
            var r = fixture.Call("PUT", "/Api/restrictiongroups/wc-rg-empty", "");
            Assert.True(r.Item1 == HttpStatusCode.BadRequest, r.Item2);
            Assert.Contains("Missing request body.", r.Item2);
            Assert.Equal(HttpStatusCode.OK, fixture.Call("GET", "/Api/groups").Item1);
        }
    }
}
