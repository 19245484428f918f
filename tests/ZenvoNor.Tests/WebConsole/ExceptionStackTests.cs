using System.IO;
using System.Web;
using System.Web.SessionState;
using WebConsole.Web.Util;
using Xunit;

namespace ZenvoNor.Tests.WebConsole
{
    // A request's errors (061): the console's pages push each error into the session's stack, and
    // the JSON error reply (TALTANORPage.ExitTaltanorExceptionByJson) reports the latest one first,
    // then clears the stack.
    public class ExceptionStackTests
    {
        [Fact]
        public void TheLatestErrorOfTheRequestComesFirstAndClearEmptiesTheStack()
        {
            HttpContext context = new HttpContext(new HttpRequest("", "http://127.0.0.1/Default.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            try
            {
                TALTANORExceptionHandler handler = TALTANORExceptionHandler.GetInstance();
                handler.Push(new TALTANORException("connector unreachable"));
                handler.Push(new TALTANORException("login failed"));

                TALTANORException[] errors = handler.ToArray();
                Assert.Equal(new[] { "login failed", "connector unreachable" }, System.Array.ConvertAll(errors, e => e.Message));

                handler.Clear();
                Assert.Empty(handler.ToArray());
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
