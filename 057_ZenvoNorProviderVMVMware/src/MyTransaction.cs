using System;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.VM.VMware
{
    
	/// <summary>
    /// This class provides transactional access to SP-DB.
	/// </summary>
    public class MyTransaction : IDisposable
    {
        private Transaction session;

        /// <summary>Provides access to Dao for ServerGroup.</summary>
        public Dao.ServerGroup sgDao
        {
            get { return GetDao(ref _sgDao); }
        }
        private Dao.ServerGroup _sgDao;

        /// <summary>Provides access to Dao for IpAddressDefinition.</summary>
        public Dao.IpAddressDefinition ipdDao
        {
            get { return GetDao(ref _ipdDao); }
        }
        private Dao.IpAddressDefinition _ipdDao;

        /// <summary>Provides access to Dao for GeneralParameter.</summary>
        public Dao.GeneralParameter gpDao
        {
            get { return GetDao(ref _gpDao); }
        }
        private Dao.GeneralParameter _gpDao;

        /// <summary>
        /// The DAO is created on first use and then reused, so every access goes through this one
        /// session.
        /// </summary>
        private TDao GetDao<TDao>(ref TDao dao)
        {
            if (dao != null)
			{
                return dao;
            }
            dao = session.GetDao<TDao>();
            return dao;
        }

        /// <summary>
        /// Private constructor.<br>
        /// A user of this object should use static method Begin() instead.
        /// </summary>
        private MyTransaction()
        {
            // The session starts in the constructor, so Begin returns an object that already holds
            // an open transaction.
            this.session = Cmdb.Default.GetTransaction();
        }

        /// <summary>Factory method of this object.</summary>
        /// <returns>Reference to the new MyTransaction object.</returns>
        public static MyTransaction Begin()
        {
            return new MyTransaction();
        }

        /// <summary>Apply the updated values on Dao to DB.</summary>
        public void Commit()
        {
            session.Commit();
        }

        /// <summary>Implementation of IDisposable.Dispose().</summary>
        public void Dispose()
        {
            // Dispose must always be called, for example through a using block, so the session is
            // released whether or not Commit ran.
            session.Dispose();
        }

        private System.Collections.Generic.List<T> ToList<T>(System.Collections.Generic.IEnumerable<T> e)
        {
            System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
            foreach (T eElem in e)
            {
                list.Add(eElem);
            }
            return list;
        }
        private T[] ToArray<T>(System.Collections.Generic.IEnumerable<T> e)
        {
            return ToList<T>(e).ToArray();
        }
    }
}
