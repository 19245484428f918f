using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// Mono measure (this tree's own): ErrorHandler, the endpoint's WebHttpBehavior, puts this around
    /// Mono's request and reply formatters of each operation, so that the operations get and give
    /// what .NET's web formatters do. Mono binds a {*name} wildcard to the whole relative path, its
    /// literal prefix included ("groups/sw/swg" for groups/{*group}): the operation gets the path
    /// below the prefix. Mono reads a query variable that the request leaves out from the body (and
    /// keeps the serializer it built for it for every later call of the operation, so its PUTs never
    /// ran again): it goes to Mono's formatter with its default value in the query, and a string
    /// parameter gets null. Mono serializes a reply for the declared type only: the reply of an
    /// operation that lists known types is serialized with them.
    /// </summary>
    internal class MonoDispatchFormatter : IDispatchMessageFormatter
    {
        private readonly IDispatchMessageFormatter formatter;
        private readonly OperationDescription operation;
        private readonly Uri baseAddress;
        private readonly UriTemplate template;
        private readonly string prefix;
        private readonly string wildcard;
        // Query variables by name: their key and the value standing in for them when left out.
        private readonly Dictionary<string, KeyValuePair<string, string>> query = new Dictionary<string, KeyValuePair<string, string>>();
        private readonly DataContractJsonSerializer replySerializer;

        internal static IDispatchMessageFormatter Wrap(IDispatchMessageFormatter formatter, OperationDescription operation, ServiceEndpoint endpoint, QueryStringConverter converter)
        {
            return Type.GetType("Mono.Runtime") == null ? formatter : new MonoDispatchFormatter(formatter, operation, endpoint, converter);
        }

        private MonoDispatchFormatter(IDispatchMessageFormatter formatter, OperationDescription operation, ServiceEndpoint endpoint, QueryStringConverter converter)
        {
            this.formatter = formatter;
            this.operation = operation;
            baseAddress = endpoint.Address.Uri;
            var get = operation.Behaviors.Find<WebGetAttribute>();
            var invoke = operation.Behaviors.Find<WebInvokeAttribute>();
            var uriTemplate = get != null ? get.UriTemplate : invoke != null ? invoke.UriTemplate : null;
            if (uriTemplate != null)
            {
                template = new UriTemplate(uriTemplate);
                int star = uriTemplate.IndexOf("{*");
                if (star >= 0)
                {
                    prefix = uriTemplate.Substring(0, star);
                    wildcard = uriTemplate.Substring(star + 2, uriTemplate.IndexOf('}', star) - star - 2);
                }
                int mark = uriTemplate.IndexOf('?');
                var parts = operation.Messages[0].Body.Parts;
                foreach (var pair in mark < 0 ? new string[0] : uriTemplate.Substring(mark + 1).Split('&'))
                {
                    string name = pair.Substring(pair.IndexOf('{') + 1).TrimEnd('}');
                    var part = parts.First(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
                    query[name] = new KeyValuePair<string, string>(pair.Substring(0, pair.IndexOf('=')),
                        part.Type.IsValueType ? converter.ConvertValueToString(Activator.CreateInstance(part.Type), part.Type) : "");
                }
            }
            if (operation.KnownTypes.Count > 0 && operation.Messages.Count > 1)
            {
                replySerializer = new DataContractJsonSerializer(operation.Messages[1].Body.ReturnValue.Type, operation.KnownTypes);
            }
        }

        public void DeserializeRequest(Message message, object[] parameters)
        {
            Uri to = message.Headers.To;
            var match = wildcard == null && query.Count == 0 || to == null ? null : template.Match(baseAddress, to);
            if (match == null)
            {
                formatter.DeserializeRequest(message, parameters);
                return;
            }
            var absent = query.Where(e => match.BoundVariables[e.Key] == null).ToList();
            if (absent.Count > 0)
            {
                message.Headers.To = new Uri(to.AbsoluteUri + (to.Query.Length == 0 ? "?" : "&")
                    + string.Join("&", absent.Select(e => e.Value.Key + "=" + e.Value.Value)));
            }
            try
            {
                formatter.DeserializeRequest(message, parameters);
            }
            finally
            {
                message.Headers.To = to;
            }
            var parts = operation.Messages[0].Body.Parts;
            for (int i = 0; i < parts.Count; i++)
            {
                string name = parts[i].Name;
                if (!parts[i].Type.IsValueType && absent.Any(e => string.Equals(e.Key, name, StringComparison.OrdinalIgnoreCase)))
                {
                    parameters[i] = null;
                }
                else if (string.Equals(name, wildcard, StringComparison.OrdinalIgnoreCase) && parameters[i] is string
                    && ((string)parameters[i]).StartsWith(prefix, StringComparison.Ordinal))
                {
                    parameters[i] = ((string)parameters[i]).Substring(prefix.Length);
                    match.BoundVariables[wildcard] = (string)parameters[i];
                }
            }
            // Mono's formatter matched the query given to it; the request's own match stays.
            WebOperationContext.Current.IncomingRequest.UriTemplateMatch = match;
        }

        public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
        {
            var reply = formatter.SerializeReply(messageVersion, parameters, result);
            var format = reply.Properties["WebBodyFormatMessageProperty"] as WebBodyFormatMessageProperty;
            if (replySerializer == null || result == null || format == null || format.Format != WebContentFormat.Json)
            {
                return reply;
            }
            var known = Message.CreateMessage(reply.Version, reply.Headers.Action, result, replySerializer);
            known.Properties.CopyProperties(reply.Properties);
            return known;
        }
    }
}
