/*
 * Updates the type of an existing private VLAN from a command line of exactly five values: network
 * device name, path, primary ID, secondary ID and private VLAN type. ParseParams checks that each
 * value is present, stores it, and then hands over to the base class. Invoke then works on the
 * private VLAN found for those IDs. It refuses any change to or from the promiscuous type, and
 * otherwise sends the updated object to the proxy and returns the proxy's reply.
 */
using System;
using ZenvoNor.Tools.Network;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Globalization;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    ///  taltanor privatevlan update
    /// </summary>
    [CommandAttribute("privatevlan update",
        Help = "COMMANDPrivateVLANUpdate",
        Description = "TargetPrivateVLANUpdate")]
    [CommandAttribute("update privatevlan", Alias = "privatevlan update")]
    [CommandConstantsAttribute(MinParamNumber = 5, MaxParamNumber = 5)]
    internal class PrivateVLANUpdate : PortGroupCommand
    {
        /// <summary>
        /// Checks the five values in order and returns false at the first empty one, so only that
        /// parameter's name ends up in ParameterCheckErrorString.
        /// </summary>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            if (string.IsNullOrEmpty(CommandParams[0]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "NetworkDeviceName");
                return false;
            }
            this.networkDeviceName = CommandParams[0];

            if (string.IsNullOrEmpty(CommandParams[1]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                return false;
            }
            this.path = CommandParams[1];

            // Slot 0 holds the primary ID and slot 1 the secondary ID, and Invoke joins them as
            // "primary,secondary" in its not-found message.
            stringPrivateVlanId = new string[2];
            if (string.IsNullOrEmpty(CommandParams[2]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "PrimaryID");
                return false;
            }
            stringPrivateVlanId[0] = CommandParams[2];

            if (string.IsNullOrEmpty(CommandParams[3]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "SecondaryId");
                return false;
            }
            stringPrivateVlanId[1] = CommandParams[3];


            if (string.IsNullOrEmpty(CommandParams[4]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "PrivateVlanType");
                return false;
            }
            stringPrivateVlanType = CommandParams[4];
            Logger.CompleteMessage();
            // This is reached only when all five values are non-empty, and the base class's result
            // becomes the overall parse result.
            return base.ParseParams(args);
        }

       

        protected override string  Invoke()
        {
            Logger.StartMessage();
            // Invoke acts only when privateVlanFind is true and otherwise throws before anything
            // is sent.
            if (!this.privateVlanFind)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Private VLAN", stringPrivateVlanId[0] + "," + stringPrivateVlanId[1]));
            }
            
            // An existing promiscuous private VLAN can never be changed to another type.
            if (privateVlan.PrivateType == PrivateVlanType.Promiscuous)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotUpdate, "PrivateVlanType"));
            }
            // The opposite direction is blocked too: no VLAN can be turned into a promiscuous one,
            // and the error quotes the type string the user typed.
            if (privateVlanType == PrivateVlanType.Promiscuous)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "PrivateVlanType", stringPrivateVlanType));
            }
            // The found object is changed in place and then passed whole to UpdatePrivateVlan,
            // whose returned string becomes the command output.
            privateVlan.PrivateType = this.privateVlanType;
            string result= Context.Instance.Proxy.UpdatePrivateVlan(privateVlan);
            Logger.CompleteMessage();
            return result;
        }
    }
}
