/*
 * Declares a host search that turns a query string into v20131013 results.
 */
using System;
using ZenvoNor.WebConnector.Models.Responses.v20131013;
namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
    public interface IHostSearchLogic
    {
        HostSearchResults Search(String query);
    }
}
