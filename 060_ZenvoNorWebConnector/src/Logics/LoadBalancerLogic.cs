using System;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

using WebResponse = ZenvoNor.WebConnector.Models.Responses;
using WebRequest = ZenvoNor.WebConnector.Models.Requests;
using v20121020 = ZenvoNor.WebConnector.Models.Requests.v20121020;
using v20140410 = ZenvoNor.WebConnector.Models.Requests.v20140410;
using ModelCmdb = ZenvoNor.Model;
using ZenvoNor.WebConnector.Cache;
using ZenvoNor.WebConnector.Models.Common.v20140410;

namespace ZenvoNor.WebConnector.Logics
{
	public class LoadBalancerLogic : LogicBase, ILoadBalancerLogic
	{
		/// <summary>
		/// Each array lists the session types allowed for one balancer kind; NoSetting is allowed
		/// for every kind.
		/// </summary>
		private static readonly SessionType[] SessionType_LoadBalancer =
		{
			SessionType.NoSetting,
			SessionType.Cookie,
			SessionType.Ssl,
			SessionType.Sticky
		};
		private static readonly SessionType[] SessionType_LinuxVirtualServer =
		{
			SessionType.NoSetting,
			SessionType.SingleIp,
			SessionType.RangeIp
		};
		private static readonly SessionType[] SessionType_InterSecVMLB =
		{
			SessionType.NoSetting,
			SessionType.SingleIp,
			SessionType.RangeIp,
			SessionType.Cookie,
			SessionType.Url,
			SessionType.ClientType
		};

		private static readonly SessionType[] L4_SessionType =
		{
			SessionType.NoSetting,
			SessionType.Sticky,
			SessionType.SingleIp,
			SessionType.RangeIp
		};
		/// <summary>
		/// NoSetting is absent from the L7 set, so an L7 check always needs an explicit session
		/// type.
		/// </summary>
		private static readonly SessionType[] L7_SessionType =
		{
			SessionType.Cookie,
			SessionType.Ssl,
			SessionType.Url,
			SessionType.ClientType
		};

		/// <summary>
		/// Returns only when sessionType is in available, otherwise throws with the balancer type
		/// and session type for the error response.
		/// </summary>
		internal void EnsureSessionTypeSupprted(WebLoadBalancerType lbType, SessionType sessionType, SessionType[] available)
		{
			if (available.Contains(sessionType))
			{
				return;
			}
			throw new HttpSessionTypeNotSupportedException(lbType, sessionType);
		}
	}
}
