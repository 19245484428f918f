/*
 * Reads details of the WCF request being handled on the current thread. Each accessor returns null
 * when it is called outside an operation, when the context lacks the needed part, or when the
 * request did not match a UriTemplate, so callers must handle null rather than an exception. The
 * URI helpers chain through GetRequestUri, and GetRequestAction combines the method with the path.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logger;

namespace ZenvoNor.WebConnector.Utils {
    public static class WcfUtils {
        public static string GetClientEndPoint() {
            var operationContext = OperationContext.Current;
            if (operationContext == null)
                return null;
            var messageProperties = operationContext.IncomingMessageProperties;
            if (messageProperties == null)
                return null;
            // The "as" cast turns an entry of another type into null instead of throwing.
            var property =
                messageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
            if (property == null)
                return null;
            // Address is the client's IP address as text, without the port.
            return property.Address;
        }

        private static IncomingWebRequestContext GetIncomingRequest() {
            var context = WebOperationContext.Current;
            if (context == null)
                return null;
            return context.IncomingRequest;
        }

        internal static string GetHttpMethod() {
            var req = GetIncomingRequest();
            if (req == null)
                return null;
            return req.Method;
        }

        internal static string GetHttpHeader(HttpRequestHeader header) {
            var req = GetIncomingRequest();
            if (req == null)
                return null;
            // The header collection returns null when the header is absent.
            return req.Headers[header];
        }

        internal static string GetHttpHeader(string header) {
            var req = GetIncomingRequest();
            if (req == null)
                return null;
            return req.Headers[header];
        }

        internal static string GetUserAgent() {
            var req = GetIncomingRequest();
            if (req == null)
                return null;
            return req.UserAgent;
        }

        internal static long? GetContentLength() {
            var req = GetIncomingRequest();
            if (req == null)
                return null;
            return req.ContentLength;
        }

        internal static Uri GetRequestUri() {
            var req = GetIncomingRequest();
            // UriTemplateMatch is null when the request was not dispatched through a UriTemplate,
            // so the URI is unavailable then even inside an operation.
            if (req == null || req.UriTemplateMatch == null)
                return null;
            return req.UriTemplateMatch.RequestUri;
        }

        internal static string GetRequestPath() {
            var uri = GetRequestUri();
            if (uri == null)
                return null;
            return uri.AbsolutePath;
        }

        internal static string GetRequestPathAndQuery() {
            var uri = GetRequestUri();
            if (uri == null)
                return null;
            return uri.PathAndQuery;
        }

        internal static string GetRequestAction() {
            var method = GetHttpMethod();
            var path = GetRequestPathAndQuery();
            if (method == null || path == null)
                return null;
            // Method "GET" and path "/nodes?id=3" give "GET /nodes?id=3"; the result is null if
            // either part is missing.
            return "{0} {1}".With(method, path);
        }
    }
}
