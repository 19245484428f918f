/*
 * Holds a caller's identity and machine details for the connector. ClientInformation records the
 * machine and client address and serializes itself to JSON through SerializeUtils. UcCredential
 * pairs a user name and password with a ClientInformation built at construction. It also stores
 * that object's JSON text and a combined display name derived from the same inputs.
 */
using ZenvoNor.WebConnector.Utils;
using System;

namespace ZenvoNor.WebConnector.Models
{
    public class ClientInformation
    {
        public string MachineName { get; set; }
        public string ApplicationPath { get; set; }
        public string SessionID { get; set; }
        public string ClientIPAddress { get; set; }

        public string ToJsonString()
        {
            return SerializeUtils.ToJson(this);
        }
    }

    public class UcCredential
    {

        public string UserName { get; set; }
        public string Password { get; set; }
        public ClientInformation ClientInformation { get; set; }
        public string ClientInformationString { get; set; }
        public string FullyQualifiedUserName { get; set; }


        /// <summary>
        /// Fills every derived member from the arguments once. ClientInformationString is a
        /// snapshot taken here, so later edits to ClientInformation are not reflected in it.
        /// </summary>
        public UcCredential(string userName, string password, string clientEndPoint )
        {
            this.UserName = userName;
            this.Password = password;
            this.ClientInformation = new ClientInformation
            {
                MachineName = Environment.MachineName,
                ClientIPAddress = clientEndPoint,
            };
            this.ClientInformationString = this.ClientInformation.ToJsonString();
            this.FullyQualifiedUserName = string.Format("{0}({1})", userName, clientEndPoint);
        }
    }



}
