using System;
using System.IO;
using System.Net;
using Xunit;

namespace ZenvoNor.Tests.WebConnector
{
    // Signed requests that leave out optional fields, through the web connector as the service starts it
    // (WebConnectorRouteTests' host): each answered 500 once a null reached a call that refuses it.
    public class WebConnectorOptionalFieldTests : IClassFixture<WebConnectorRouteTests.HostFixture>, IDisposable
    {
        readonly WebConnectorRouteTests.HostFixture fixture;
        // The reservation table the service holds in Host mode, which the group's creation reserves in.
        readonly Reservation host;

        public WebConnectorOptionalFieldTests(WebConnectorRouteTests.HostFixture fixture)
        {
            this.fixture = fixture;
            try { host = new Reservation(MappedFileMode.Host); }
            catch (IOException) { } // another host (a running service) holds the table
        }

        public void Dispose()
        {
            if (host != null) host.Dispose();
        }

        // A group without load balancers has no load balancer groups (the connector refused their list as null).
        [Fact]
        public void GroupPutWithoutLoadBalancersCreatesTheGroup()
        {
            var r = fixture.Call("PUT", "/Api/groups/wc-cat/wc-nolb", "{\"Name\":\"wc-nolb\",\"Type\":\"Group\",\"MachineType\":\"VM\",\"OSType\":\"Linux\"}");
            try
            {
                Assert.True(r.Item1 == HttpStatusCode.Created, r.Item2);
                Assert.Contains("\"LoadBalancers\":[]", fixture.Call("GET", "/Api/groups/wc-cat/wc-nolb").Item2);
            }
            finally
            {
                fixture.Call("DELETE", "/Api/groups/wc-cat/wc-nolb");
            }
        }

        // A job that logs a list the request leaves out reaches its operation (the Join extension handed null to string.Join).
        [Fact]
        public void CollectWithoutTargetsReachesItsJob()
        {
            var r = fixture.Call("POST", "/Api/jobs/collect", "{\"Type\":\"All\"}");
            Assert.Contains("No module performs this job.", r.Item2);
        }
    }
}
