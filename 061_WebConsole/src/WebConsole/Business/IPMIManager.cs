/*
 * Exposes four operations on a machine chosen by its Guid: listing sensor categories, writing
 * sensor configuration, reading SEL information and clearing SEL records. Each method is one
 * remote call whose result goes back to the caller unchanged, and the class keeps no state of its
 * own between calls.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Serialize;
using System.ServiceModel;
using WebConsole.Web.Util;

namespace WebConsole.Business
{
    /// <summary>
    /// Each call forwards to the remote provisioning service through WcfClient and rethrows a
    /// service FaultException as TALTANORException so the console reports it as its own error. Other
    /// exceptions pass through unchanged.
    /// </summary>
    public class IPMIManager : AbstractManager, IIPMIManager
    {
        public SensorCategoryInformation[] EnumerateSensor(Guid machineIdentifier)
        {
            try
            {
                // Whatever the service returns, including an empty array, reaches the caller
                // without checks here.
                return WcfClient.EnumerateSensor(machineIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        public void SetSensorConfiguration(Guid machineIdentifier, SensorConfiguration[] configuration)
        {
            try
            {
                // The configuration array is sent as given, with no checks on null or empty arrays
                // here.
                WcfClient.SetSensorConfiguration(machineIdentifier, configuration);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        public SELInformation GetSELInformation(Guid machineIdentifier)
        {
            try
            {
                return WcfClient.GetSELInformation(machineIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        public string ClearSELRecord(Guid machineIdentifier)
        {
            try
            {
                // The returned string comes from the service and is passed back as is.
                return WcfClient.ClearSELRecord(machineIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
    }
}
