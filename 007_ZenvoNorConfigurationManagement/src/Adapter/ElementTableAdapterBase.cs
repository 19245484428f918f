/*
 * Adds an on/off switch to a table adapter: while ExtendedParameterFlag is false,
 * ExtendedParameterDao returns null; once set, it fetches the ExtendedParameter DAO from the
 * session.
 */
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ConfigurationManagement.Adapter
{
	    internal abstract class ElementTableAdapterBase<T> : TableAdapterBase
	    {
		    private bool m_ExtendedParameterFlag = false;

		    public bool ExtendedParameterFlag
		    {
			    get { return m_ExtendedParameterFlag; }
			    set { m_ExtendedParameterFlag = value; }
		    }
		    public ExtendedParameter ExtendedParameterDao
		    {
			    get
			    {
				    if (!ExtendedParameterFlag)
				    {
					    return null;
				    }
				    return Session.GetDao<ExtendedParameter>();
			    }
		    }
	    }
}
