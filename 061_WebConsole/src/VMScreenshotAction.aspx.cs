/*
 * Serves console thumbnail images for virtual machines, choosing the reply by the "action" request
 * value. "show" streams the PNG produced by the machine manager, and "abort" answers with a 1x1
 * black JPEG; any other value writes nothing. If the thumbnail stream is empty, a black image of
 * the requested size is sent instead. If the manager throws a TALTANORException, a black image is
 * sent that may carry a fault message in white. Both actions end the response in a finally block,
 * so page processing stops after the image bytes. IReadOnlySessionState marks the page as needing
 * only read access to session state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.ServiceModel;
using System.Web;
using System.Web.SessionState;
using log4net;
using WebConsole.Business;
using WebConsole.Web;
using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.UniversalConnector;

public partial class Virtual_Action_VMScreenshotAction : TALTANORPage, IReadOnlySessionState
{
    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_VMScreenshotAction).Name);

    protected void Page_Load(object sender, EventArgs args)
    {
        string action = Request["action"];
        if (action == "show")
            this.ShowAction();
        else if (action == "abort")
            this.AbortAction();
    }

    protected void ShowAction()
    {
        string id = Request["id"];
        // These parses run before the try block, so a missing or non-numeric width, height or
        // refresh value throws out of Page_Load and no image is sent.
        int width = int.Parse(Request["width"]);
        int height = int.Parse(Request["height"]);
        bool refresh = bool.Parse(Request["refresh"]);
        Guid vmid = TALTANORUtility.StringToGuid(id);
        
        // An empty id or a negative size returns without writing anything and without reaching
        // Response.End; a size of zero passes this check.
        if (vmid == Guid.Empty || width < 0 || height < 0)
            return;

        try
        {
            IMachineManager manager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            // The using block disposes the manager's stream whether sending succeeds or fails.
            using (Stream input = manager.GetConsoleThumbnailImage(vmid, width, height, refresh))
            {
                try
                {
                    // Zero bytes copied means the manager returned no image data, so a plain black
                    // image of the same size takes its place.
                    int size = this.SendStream(input);
                    if (size == 0)
                    {
                        this.SendPowerOffImage(width, height);
                    }
                }
                catch (Exception sendex)
                {
                    // Write failures are only logged, with no fallback image, because some bytes
                    // may already be in the response.
                    logger.Error("Failed to send screenshot: ", sendex);
                }

            }
        }
        catch (TALTANORException e)
        {
            // Only the manager's own exception type produces an image; other exceptions caught
            // below are logged and leave the response body empty.
            logger.Error("Failed to take screenshot (PVM): ", e);
            this.SendExceptionImage(width, height, e);
        }
        catch (Exception e)
        {
            logger.Error("Failed to take screenshot (WebUI)", e);
        }
        finally
        {
            //For a unknown exception, throwed by Response.Output(). Warning: Response.End() throw a System.Threading.ThreadAbortException.
            //The exception is due to "Response.Close()", should not be supress.
            //Description: http://msdn2.microsoft.com/en-us/library/system.web.httpresponse.end.aspx
            Response.End();
        }
    }

    protected void AbortAction()
    {
        try
        {
            this.SendAbortImage();
        }
        finally
        {
            //For a unknown exception, throwed by Response.Output(). Warning: Response.End() throw a System.Threading.ThreadAbortException.
            //The exception is due to "Response.Close()", should not be supress.
            //Description: http://msdn2.microsoft.com/en-us/library/system.web.httpresponse.end.aspx
            Response.End();
        }
    }

    /// <summary>
    /// Copies the stream to the response in 1024-byte chunks and returns the total byte count; for
    /// example, a 2500-byte image is written as 1024, 1024 and 452 bytes and returns 2500.
    /// </summary>
    private int SendStream(Stream input)
    {
        Response.ContentType = "image/png";
        Response.Cache.SetCacheability(HttpCacheability.NoCache);
        
        byte[] buffer = new byte[1024];
        int count = 0;
        while (true)
        {
            int read = input.Read(buffer, 0, buffer.Length);
            if (read <= 0)
                break;
            Response.OutputStream.Write(buffer, 0, read);
            count += read;
        }
        Response.OutputStream.Flush();
        return count;
    }

    /// <summary>
    /// Only a fault wrapping ArgumentException or ExecuteException has its message drawn; with any
    /// other inner exception, or none, the text stays null and SendImage draws a plain black image.
    /// </summary>
    private void SendExceptionImage(int width, int height, TALTANORException e)
    {
        string errorText = null;
        if (e.InnerException != null)
        {
            Exception inner = e.InnerException;
            if (inner is FaultException<ArgumentException>
                || inner is FaultException<ExecuteException>)
            {
                errorText = e.InnerException.Message;
            }
        }
        this.SendImage(width, height, errorText, Color.White, Color.Black, HttpCacheability.NoCache);
    }

    private void SendPowerOffImage(int width, int height)
    {
        this.SendImage(width, height, null, Color.Black /* not referenced */, Color.Black, HttpCacheability.NoCache);
    }

    private void SendAbortImage()
    {
        // The abort reply is a fixed 1x1 image with private caching, while thumbnails and error
        // images use no-cache.
        this.SendImage(1, 1, null, Color.Black /* not referenced */, Color.Black, HttpCacheability.Private);
    }

    /// <summary>
    /// Draws a JPEG filled with bgColor and, when text is non-empty, writes it in 8-point Arial in
    /// fgColor with overflow trimmed by an ellipsis. Any drawing or writing failure is logged and
    /// swallowed, so callers always return normally.
    /// </summary>
    private void SendImage(int width, int height, string text, Color fgColor, Color bgColor, HttpCacheability cacheability)
    {
        Response.ContentType = "image/jpeg";
        Response.Cache.SetCacheability(cacheability);

        try
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    using (SolidBrush backgroundBrush = new SolidBrush(bgColor))
                    {
                        g.FillRectangle(backgroundBrush, 0, 0, width, height);
                    }

                    if (!string.IsNullOrEmpty(text))
                    {
                        using (Font textFont = new Font("Arial", 8))
                        {
                            using (SolidBrush textBrush = new SolidBrush(fgColor))
                            {
                                // The text box starts at (2,2) and is width-2 by height-2; for
                                // example, a 160x120 image gives a 158x118 box that reaches the
                                // right and bottom edges.
                                Rectangle rect = new Rectangle(2, 2, width - 2, height - 2);
                                StringFormat format = new StringFormat();
                                format.Trimming = StringTrimming.EllipsisCharacter;
                                g.DrawString(text, textFont, textBrush, rect, format);
                            }
                        }
                    }
                }

                bitmap.Save(Response.OutputStream, ImageFormat.Jpeg);
                Response.OutputStream.Flush();
            }
        }
        catch (Exception e)
        {
            logger.Error("Failed to send image: ", e);
        }
    }
}
