using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;



namespace ZenvoNor.UniversalConnector
{
    /// <summary class="GetDiskArrayPath">
    /// This is class to get information about the DiskArrayPath linked to the specified resource
    /// </summary>
    /// <remarks>
    /// This class of information acquisition API about the DiskArrayPath, used in the processing of GET_DISK_ARRAY_PATH
    /// 
    /// For instance, you can get a path of disk array associated with the I-Storage, the IP-address is 192.168.10.100 
    /// Here is an example of calling the API, in the case of getting the disk array path associated with the I-Storage 
    /// GET_DISK_ARRAY_PATH 8139a7d3-da50-4a33-b8e0-2dd5b0dfc450
    /// +--------------------------------------------------+
    /// | 0 |                    ApiVersion                |
    /// +--------------------------------------------------+
    /// |                        1.0.0.0                   |
    /// +--------------------------------------------------+
    /// | 1 |                       Result                 |
    /// +--------------------------------------------------+
    /// |                                                  |
    /// +--------------------------------------------------+
    /// | 2 |                       Events                 |
    /// +--------------------------------------------------+
    /// |                          N/A                     |
    /// +--------------------------------------------------+
    /// </remarks>
    internal class GetDiskArrayPath : OperationContract<DiskArrayPath[]>
    {
        /// <summary>
        /// Targe type
        /// </summary>
        private Type targetType;

        /// <summary>
        /// Target iD
        /// </summary>
        private ModelBase targetModel;

        /// <summary>
        /// Authority
        /// </summary>
        protected override UserAccountType Authority
        {
            // This is a read-only query, so view authority is enough.
            get { return UserAccountType.VIEW; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Targe type</param>
        /// <param name="target">Target object</param>
        public GetDiskArrayPath(Type type, ModelBase target)
        {
            this.targetType = type;
            this.targetModel = target;
        }
 
        
        /// <summary>
        /// Get DiskArrayPath Information
        /// </summary>
        /// <returns>DiskArrayPath</returns>

                 
        protected override DiskArrayPath[] InvokeImpl()
        {

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.DiskArrayPath diskArrayPathDao = tran.GetDao<Dao.DiskArrayPath>();

                // The target type is compared exactly, so a subclass of DiskArray or Machine falls
                // through to the unsupported-type exception. The model must be an instance of that
                // type, or the cast throws.
                if (targetType == typeof(DiskArray))
                {
                    // The enumeration is materialised inside the transaction, so no lazy results
                    // are read after it is disposed.
                    return (new List<DiskArrayPath>(
                        diskArrayPathDao.Enumerate((DiskArray)targetModel))).ToArray();
                }
                else if (targetType == typeof(Machine))
                {
                    return (new List<DiskArrayPath>(
                        diskArrayPathDao.Enumerate((Machine)targetModel))).ToArray();
                }
                else
                {
                    throw new ArgumentException((string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, targetType.ToString())));
                }

             }
              
        }
  
    }

}
