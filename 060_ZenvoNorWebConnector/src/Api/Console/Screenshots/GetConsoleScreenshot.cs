/*
 * Returns a PNG console thumbnail of one host's machine. The constructor turns a zero width or
 * height into the largest allowed size. InvokeImpl then checks the host and the size range,
 * resolves the host to its machine, and returns the image stream the client gives back, with the
 * content type set to image/png.
 */
using System;
using System.IO;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Console.Screenshots
{
    [SupportedVersion(ApiVersion.v20120304, ApiVersion.v20160708)]
    internal class GetConsoleScreenshot : WebOperationBase<Stream>
    {
        /// <summary>
        /// These are the bounds for the thumbnail size: a width of 16 to 1024 and a height of 12 to
        /// 768 go to the range check, and the maxima also serve as the defaults.
        /// </summary>
        private const int MaxWidth = 1024;
        private const int MaxHeight = 768;
        private const int MinWidth = 16;
        private const int MinHeight = 12;
        public string Host { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Refresh { get; set; }

        public GetConsoleScreenshot(string host, int width, int height, bool refresh)
        {
            this.Host = host;
            // Zero means "not given", so width 0 with height 300 becomes a 1024x300 request;
            // negative values are kept as they are and left to the range check.
            this.Width = (width == 0) ? MaxWidth : width;
            this.Height = (height == 0) ? MaxHeight : height;
            this.Refresh = refresh;
        }

        internal override Stream InvokeImpl()
        {
            if (Host.IsBlank())
            {
                throw new HttpBadRequestException("Missing host parameter.");
            }

            // validate
            BaseValidator.ValidateRange(this.Width, "width", MinWidth, MaxWidth);
            BaseValidator.ValidateRange(this.Height, "height", MinHeight, MaxHeight);

            IHostLogic hostLogic = this.LogicFactory.Get<IHostLogic>();
            // The resolved host model supplies the machine identifier that the client call needs.
            var hostModel = hostLogic.GetVMByHostDesignator(Host);
            this.Logger.Info("Host = {0}", hostModel);
            this.Logger.Info("Size = {0}x{1}", this.Width, this.Height);
            this.Logger.Info("Refresh = {0}", this.Refresh);

            // This is set before the client call, so the header is in place for the stream that is
            // returned.
            OutgoingResponse.ContentType = "image/png";
            return this.Client.GetConsoleThumbnailImage(hostModel.Machine.Identifier, this.Width, this.Height, this.Refresh);
        }
    }
}
