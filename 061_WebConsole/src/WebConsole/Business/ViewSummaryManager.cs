/*
 * Fetches the key/value summary for a given view type from the WCF service and returns the
 * service's dictionary, turning service faults into TALTANORException.
 */
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using WebConsole.Web.Util;

namespace WebConsole.Business
{
    public class ViewSummaryManager : AbstractManager, IViewSummaryManager
    {
        /// <summary>
        /// ビューのサマリ情報を取得する
        /// </summary>
        /// <param name="viewType"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetViewSummary(ViewType viewType)
        {
            // This empty dictionary is replaced on success and never returned on a fault, so
            // callers always get the service's own dictionary.
            Dictionary<string, string> retValue = new Dictionary<string, string>();

            try
            {
                retValue = this.WcfClient.GetViewSummary(viewType);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                // Faults are rewrapped as TALTANORException, so no partial summary is returned.
                throw new TALTANORException(fe);
            }

            return retValue;
        }

    }
}
