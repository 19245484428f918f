/*
 * Gives the web layer a way to list custom objects, read the details of an object or node, and
 * reset the hardware status of several targets. Each method forwards its arguments to the
 * WcfClient inherited from AbstractManager and returns the service result unchanged. All four
 * methods share the same try/catch shape.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using WebConsole.Web.Util;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor;

namespace WebConsole.Business
{
    /// <summary>
    /// Thin WCF wrapper. Each call converts a FaultException into an TALTANORException, and other
    /// exceptions pass through unchanged.
    /// </summary>
    public class CustomObjectManager : AbstractManager, ICustomObjectManager
    {
        public IEnumerable<CustomObject> EnumerateCustomObject()
        {
            try
            {
                return WcfClient.EnumerateCustomObject();
            }
            catch (FaultException fault)
            {
                // FaultException<TDetail> derives from FaultException, so typed faults are wrapped
                // here too. Communication errors and timeouts are not FaultExceptions, so they
                // propagate unchanged.
                throw new TALTANORException(fault);
            }
        }

        public CustomObjectDetail QueryCustomObjectDetail(Guid id)
        {
            try
            {
                return this.WcfClient.QueryCustomObjectDetail(id);
            }
            catch (FaultException fault)
            {
                throw new TALTANORException(fault);
            }
        }

        public CustomObjectNodeDetail QueryCustomObjectNodeDetail(Guid id)
        {
            try
            {
                return this.WcfClient.QueryCustomObjectNodeDetail(id);
            }
            catch (FaultException fault)
            {
                throw new TALTANORException(fault);
            }
        }

        public string ResetObjectHardwareStatus(Guid[] targetIds, ZenvoNor.ElementType type)
        {
            try
            {
                // The id array and element type go to the service as given, and the returned
                // string is not interpreted here.
                return this.WcfClient.ResetObjectHardwareStatus(targetIds, type);
            }
            catch (FaultException fault)
            {
                throw new TALTANORException(fault);
            }
        }
    }
}
