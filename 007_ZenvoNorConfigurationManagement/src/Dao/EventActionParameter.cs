/*
 * Data access for the parameters of one event action, listed through the parameter table adapter.
 * EventAction's Delete uses this listing to remove an action's parameters before the action
 * itself.
 */
using System.Collections.Generic;
using System.Collections;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Data access for the parameters of event actions.
    /// </summary>
    public class EventActionParameter : Element<Model.EventActionParameter>
    {
        /// <summary>
        /// RXgN^
        /// </summary>
        /// <param name="session">TransactionIuWFNg</param>
        internal EventActionParameter(Transaction session) : base(session) 
        {
            TableAdapter = session.GetAdapter<Adapter.EventActionParameterTableAdapters.TBL_EventActionParameterTableAdapter>();
        }

        /// <summary>
        /// N^ĂĂ郊\[XŘJ}hǂݎB
        /// </summary>
        /// <param name="model">N</param>
        /// <returns>{}Vf[^</returns>
        public IEnumerable<Model.EventActionParameter> Enumerate(Model.EventAction model)
        {
            return EnumerateModel(() =>
            {
                // A null action fails inside the EnumerateModel delegate. Otherwise the adapter
                // receives the whole action model and yields its parameter rows.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.EventActionParameterTableAdapters.TBL_EventActionParameterTableAdapter)TableAdapter).Enumerate(model);
            });
        }

    }
}
