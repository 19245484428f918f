/*
 * Restriction group kinds: None (zero), VM or VMServer.
 */
using System.ServiceModel;

namespace ZenvoNor.WebConnector.Base
{
    public enum WebRestrictionGroupType
    {
        None     = 0,
        VM       = 1,
        VMServer = 2,
    }
}
