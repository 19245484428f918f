/*
 * Downloads a console screenshot of a running VM from a VMware host as image bytes at the
 * requested size and format. WorkerImpl connects and requires exactly one host with screenshot
 * support. It stops without an image when the VM is not powered on, then downloads the image from
 * the manager's /screen HTTPS endpoint through ThumbnailUtil. Web errors are translated: a connect
 * failure becomes ConnectionException, HTTP 401 becomes CertificationException, and anything else
 * becomes OperationException.
 */
using System;
using System.Net;
using System.Drawing.Imaging;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware {
	public class GetConsoleThumbnailImage : EntityOperation, IGetConsoleThumbnailImage {
		private const string ScreenshotUrlFormat = "https://{0}/screen";

		private Manager vmServerManager;
		private Machine machine;
		private int width;
		private int height;
		private ImageFormat imageFormat;
		/// <summary>
		/// Stays null when the VM is not powered on, so callers must allow for a null result.
		/// </summary>
		private byte[] consoleThumbnailImage;

		Manager VmServerManager {
			get {
				return vmServerManager;
			}
		}

		public Machine Machine {
			get {
				return machine;
			}
		}

		public int Width {
			get {
				return width;
			}
		}

		public int Height {
			get {
				return height;
			}
		}

		public ImageFormat ImageFormat {
			get {
				return imageFormat;
			}
		}

		public byte[] ConsoleThumbnailImage {
			get {
				return consoleThumbnailImage;
			}
		}

		public GetConsoleThumbnailImage(Manager manager, Manager vmServerManager, Machine machine,
			int width, int height, ImageFormat imageFormat)
			: base(manager, VMwareOperation.GetTimeout("GetConsoleThumbnailImage", 60)) {

			this.Logger = Logger.Information;

			this.vmServerManager = vmServerManager;
			this.machine = machine;
			this.width = width;
			this.height = height;
			this.imageFormat = imageFormat;
			this.consoleThumbnailImage = null;

			// Read when the operation is constructed, so TryGetConnection has a default password
			// to try.
			DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
		}

		protected override void WorkerImpl() {
			string paramString = "vm = " + this.Machine.Name;

			VMwareOperation.Trace.Log("called : " + paramString);

			string id = null;
			string pw = null;
			// The id and password returned here are passed on to the screenshot download.
			Connection conn = TryGetConnection(this.VmServerManager, null, DEFAULT_USER, DEFAULT_PASSWD, out id, out pw);
			ProgressPercentage = 10;

			HostSystem[] hostS = HostSystem.FindAll(conn);
			// Zero hosts, several hosts or a null result are all reported as an internal error.
			if (hostS == null || hostS.Length != 1) {
				throw new OperationException("Internal Error.");
			}

			hostS[0].RefreshCapability();
			if (hostS[0].Capability.screenshotSupported == false) {
				throw new NotSupportedException("Not Supported.");
			}

			VirtualMachine vm = FindVirtualMachine(conn, this.Machine);
			VimApi.VirtualMachinePowerState sts = vm.RefreshPowerState();
			// A VM in any other power state ends the operation normally at 100 percent with no
			// image.
			if (sts != VimApi.VirtualMachinePowerState.poweredOn) {
				VMwareOperation.Trace.Log(string.Format("Power Status : {0}", Enum.GetName(typeof(VimApi.VirtualMachinePowerState), vm.PowerState)));
				ProgressPercentage = 100;
				VMwareOperation.Trace.Log("ok : " + paramString);
				return;
			}
			ProgressPercentage = 30;

			string manager = GetManagerName(this.VmServerManager);
			string url = CreateScreenUrl(manager);

			try {
				this.consoleThumbnailImage = ThumbnailUtil.GetThumbnailImage(url, id, pw, vm, this.Width, this.Height, this.ImageFormat);

			} catch (WebException ex) {
				VMwareOperation.Trace.Log(ex.Message);

				// The checks run in order: connect failure first, then an HTTP 401 response.
				// Exceptions thrown inside this handler do not reach the general catch below.
				if (ex.Status == WebExceptionStatus.ConnectFailure) {
					throw new ConnectionException(
						string.Format(ZenvoNor.Provider.VM.VMware.Resource.EsxConnectionFailed, url), ex);
				}

				HttpWebResponse httpErrorResponse = ex.Response as HttpWebResponse;
				if (ex.Status == WebExceptionStatus.ProtocolError
					&& httpErrorResponse != null && httpErrorResponse.StatusCode == HttpStatusCode.Unauthorized) {
					throw new CertificationException(
						string.Format(ZenvoNor.Provider.VM.VMware.Resource.DiagNotAuthenticateHost, manager), ex);
				}

				throw new OperationException(string.Format(
					ZenvoNor.Provider.VM.VMware.Resource.OperationReason, ex.Message), ex);

			} catch (Exception ex) {
				VMwareOperation.Trace.Log(ex.Message);
				throw new OperationException(string.Format(
					ZenvoNor.Provider.VM.VMware.Resource.OperationReason, ex.Message), ex);
			}

			ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok : " + paramString);
		}

		private string CreateScreenUrl(string manager) {
			if (!string.IsNullOrEmpty(manager)) {
				return string.Format(GetConsoleThumbnailImage.ScreenshotUrlFormat, manager);
			}
			throw new OperationException("Internal Error.");
		}
	}
}
