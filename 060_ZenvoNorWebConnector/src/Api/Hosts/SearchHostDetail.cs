using System;
using ZenvoNor.WebConnector.Api.Hosts;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Responses.v20131013;

namespace ZenvoNor.WebConnector.Api.Hosts
{
    /// <summary>
    /// SearchHostDetail operations
    /// </summary>
    /// <remarks>
    /// Query criteria
    /// (param)  (type)                           (description)
    /// id       GUID                             host ID
    /// address  IP address                       host IP address
    /// area     string                           area name
    /// title    string                           host title
    ///
    /// (param)  (value1|operand|value2)          (type of response body)
    /// type     string|eqv|(1=PHY|2=VM|3=POOL)   Host type
    /// state    string|eqv|(1=enable|2=disable)  Admin status
    /// capacity integer|lt|integer               CPU used volume(MHz), less than
    /// capacity integer|le|integer               CPU used volume(MHz), less than or equal
    /// capacity integer|eq|integer               CPU used volume(MHz), equal
    /// capacity integer|gt|integer               CPU used volume(MHz), greater than
    /// capacity integer|ge|integer               CPU used volume(MHz), greater than or equal
    /// capacity integer|ne|integer               CPU used volume(MHz), not equal
    /// memory   integer|lt|integer               memory used volume(MB), less than
    /// memory   same as above                    memory used volume(MB), less than or equal
    /// memory   same as above                    memory used volume(MB), equal
    /// memory   same as above                    memory used volume(MB), greater than
    /// memory   same as above                    memory used volume(MB), greater than or equal
    /// memory   same as above                    memory used volume(MB), not equal
    ///
    /// Notes:
    ///   1. When specifying multiple query parameters, please use '&' as the delimiter.
    /// (ex. id=AA:AA:AA:AA:AA:AA&type=string|1|PHY&memory=integer|lt|1000)
    ///   2. Single quote isn't be required for search text. (if required, use '%27'.)
    /// (ex. id=ZZ:ZZ:ZZ:ZZ:ZZ:ZZ&type=string|ge|VM)
    ///
    /// Response sample
    ///   [{"id":"ZZ:ZZ:ZZ:ZZ:ZZ:ZZ",
    ///     "address":"192.168.0.1",
    ///     "area":"area1",
    ///     "capacity":1000,
    ///     "memory":900,
    ///     "state":1,
    ///     "title":"Test machine",
    ///     "type":3
    ///    }]
    /// </remarks>
    [SupportedVersion(ApiVersion.v20131013, ApiVersion.v20160708)]
    internal class SearchHostDetail : WebOperationBase<HostSearchResultList>
    {
        /// <summary>
        /// Search condition
        /// </summary>
        /// <value>
        /// Search condition that the users specified with query parameters.
        /// </value>
        public string Query { get; set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public SearchHostDetail(string query)
        {
            Query = query;
        }

        /// <summary>
        /// Calls if Http_Get /hosts?{query} is called on TALTANOR.
        /// </summary>
        internal override HostSearchResultList InvokeImpl()
        {
            // An empty query would otherwise reach the search as a match-all request; here it is
            // refused with a bad request.
            if (Query.IsBlank())
            {
                throw new HttpBadRequestException("Missing query parameter.");
            }
            // The raw query string is logged before parsing, so a failed search can be traced to
            // what the client sent.
            Logger.Info("Search query: {0}", Query);

            var hostLogic = LogicFactory.Get<IHostLogic>();
            // The result list is wrapped in an object and not returned bare, so the response body
            // has one container for the hosts.
            var response = new HostSearchResultList
                {
                    Hosts = hostLogic.SearchHost(Query)
                };
            return response;
        }
    }
}
