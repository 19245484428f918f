/*
 * Runs one request against the PVM web UI on behalf of the service actor. Send reports the begin
 * status, logs on with the endpoint credentials, runs the subclass's SendImpl, logs out, then
 * reports the end status and success. If SendImpl throws a PvmAjaxException, it still logs out and
 * rethrows, except that logout is skipped when a shutdown is pending and the request was
 * cancelled. The outer catch also covers logon and logout failures: it logs the error, reports the
 * error status and signals failure.
 */
using System;
using System.Linq;
using ZenvoNor.Concurrent.Actor;
using ZenvoNor.Gui.Logger;
using ZenvoNor.Gui.Models;
using ZenvoNor.Gui.Web;
using ZenvoNor.Rest;
using System.Net;

namespace ZenvoNor.Gui.Actors.Pvm
{
	public abstract class PvmRequestBase
		: IActorMessage
	{
		private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(PvmRequestBase));

		public virtual bool IsShutdownRequest
		{
			get
			{
				return false;
			}
		}

		protected PvmServiceActor Actor { get; set; }

		public PvmRequestBase(PvmServiceActor actor)
		{
			Actor = actor;
		}

		public virtual string GetBeginStatusMessage()
		{
			return null;
		}

		public virtual string GetEndStatusMessage()
		{
			return null;
		}

		public virtual string GetErrorStatusMessage(PvmAjaxException e)
		{
			return e.Message;
		}

		public virtual void Send()
		{
			Actor.OnProgressChanged(GetBeginStatusMessage());

			try
			{
				LogOn();

				try
				{
					SendImpl();
				}
				catch (PvmAjaxException e)
				{
					// ログアウトに失敗するときは、どんなエラーだろうと続けれないので、
					// 処理を中止するため、例外再送する。
					if (Actor.IsShutdownRequested && e.Status == WebExceptionStatus.RequestCanceled)
					{
						logger.Warn("Skip logout from WebUI because we cannot stop server process.");
					}
					else
					{
						LogOut();
					}
					// Rethrowing skips the success report below.
					throw;
				}

				LogOut();

				Actor.OnProgressChanged(GetEndStatusMessage());
				Actor.OnRequestCompleted(true);
			}
			catch (PvmAjaxException e)
			{
				logger.Exception(e, "Failed to process request: Request={0}, Path={1}", GetType().Name, e.Response.RequestPath);
				Actor.OnProgressChanged(GetErrorStatusMessage(e));
				Actor.OnRequestCompleted(false);
			}
		}

		protected virtual void SendImpl()
		{
		}

		protected virtual void LogOn()
		{
			Actor.Client.LogOn(Actor.EndPoint.PvmUserName, Actor.EndPoint.PvmPassword);
		}

		protected virtual void LogOut()
		{
			Actor.Client.LogOut();
		}
	}
}
