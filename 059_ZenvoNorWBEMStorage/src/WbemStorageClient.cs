using System;
using System.Net;

namespace ZenvoNor.WBEM.Storage
{
    /// <summary>
    /// The WBEM client of the SMI-S storage provider: a WbemClient that knows the CIM relations
    /// between the storage elements (CimRelation).
    /// </summary>
    public class WbemStorageClient : WbemClient
    {
        private readonly CimRelation cimRelation = new CimRelation();

        public WbemStorageClient()
        {
        }

        public WbemStorageClient(Uri url, string username, string password, string defaultNamespace)
            : base(url, username, password, defaultNamespace)
        {
        }

        public WbemStorageClient(Uri url, NetworkCredential credentials, string defaultNamespace)
            : base(url, credentials, defaultNamespace)
        {
        }

        /// <summary>
        /// Relations between the storage elements.
        /// </summary>
        public CimRelation CimRelation
        {
            get { return cimRelation; }
        }

        /// <summary>
        /// Reads the client's configuration folder (its CimRelation.xml).
        /// </summary>
        public void Initialize(string confFolder)
        {
            cimRelation.Load(confFolder);
        }
    }
}
