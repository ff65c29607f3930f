// Stand-ins for the Web Creator editor's resource DLLs (LMWebCreatorKernelRes11, LMWebCreatorCommon,
// LMUtilRes11). WebServicesManager asks the cloud element service at LMCLOUD_URL (default
// http://localhost:8731/): stubs/CloudService stands in for it. Sign-in and the back-office browser
// are not rebuilt: the token is a local one and the browser only shows its URL.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Dynamic;
using System.Net;
using System.Text;
using System.Windows.Forms;
using LMHypKernelWrp11;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LMWebCreatorKernelRes11
{
    public class WebServicesManager
    {
        private readonly CLMKernel kernel;
        private string accessToken;
        protected internal string serviceName;
        protected dynamic serviceJson;

        internal static string BaseUrl => Environment.GetEnvironmentVariable("LMCLOUD_URL") ?? "http://localhost:8731/";

        public WebServicesManager(ref CLMKernel kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>The service's description (its routes), or null when the service can't be reached.</summary>
        public dynamic GetService(string name)
        {
            try
            {
                return JsonConvert.DeserializeObject<ExpandoObject>(WebRequestHelper.GetRequest(BaseUrl + "services/" + name), new ExpandoObjectConverter());
            }
            catch (WebException)
            {
                return null;
            }
        }

        public void CheckAccessToken()
        {
            if (accessToken == null)
                accessToken = Guid.NewGuid().ToString("N");
        }

        public string InjectAccessToken(string url)
        {
            CheckAccessToken();
            return Inject(url, "access_token", accessToken);
        }

        public string InjectPageLanguage(string url) => Inject(url, "pageLang", GetPageLanguage());

        public string InjectLocale(string url)
        {
            kernel.GetAppliactionLanguage(out string locale);
            return Inject(url, "locale", locale);
        }

        public string GetPageLanguage() => kernel.PageLanguage;

        private static string Inject(string url, string key, string value) => url + (url.Contains("?") ? "&" : "?") + key + "=" + Uri.EscapeDataString(value);
    }

    public static class WebRequestHelper
    {
        public static string GetRequest(string url)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return client.DownloadString(url);
        }
    }

    public class CLink
    {
    }

    public class ClassBasePropertiesObject
    {
        public void SetObjectBase(ref object objet)
        {
        }

        public CLink Link { get; }
        public string ToolTip { get; }
        public string RollOver { get; }
        public string Event_Action { get; }
    }

    /// <summary>Shows and edits the object's name.</summary>
    public class UCManageNameAndAlt : UserControl
    {
        private readonly TextBox txtName = new TextBox { Dock = DockStyle.Top };
        private CLMObject objwrp;

        public UCManageNameAndAlt()
        {
            Controls.Add(txtName);
            txtName.TextChanged += (sender, e) => { if (objwrp != null) objwrp.objectname = txtName.Text; };
        }

        public void Init(CLMKernel kernel, CLMObject obj, string presetName)
        {
            objwrp = null;
            txtName.Text = obj.objectname;
            objwrp = obj;
        }
    }

    public class UCWebServicesConnectionState : UserControl
    {
        private readonly Label lblState = new Label { Dock = DockStyle.Fill };

        public UCWebServicesConnectionState()
        {
            Controls.Add(lblState);
        }

        public void Init(WebServicesManager service)
        {
            lblState.Text = "Connected to " + service.serviceName + " at " + WebServicesManager.BaseUrl;
        }
    }

    /// <summary>The back-office browser: Mono has no web engine here, so it shows the URL.</summary>
    public class FormWebServicesBrowser : Form
    {
        public FormWebServicesBrowser(string url)
        {
            Text = "Cloud elements";
            ClientSize = new Size(600, 40);
            Controls.Add(new TextBox { Text = url, Dock = DockStyle.Top, ReadOnly = true });
        }
    }
}

namespace LMWebCreatorCommon.Context
{
    public static class CoreCtx
    {
        public static bool IsMobile { get; set; }
    }
}

namespace LMWebCreatorCommon.Context.Pages
{
    /// <summary>A bitmap that is drawn on and saved.</summary>
    public class CBmp
    {
        private readonly Bitmap bmp;
        private Graphics graphics;

        public CBmp(int w, int h, PixelFormat format)
        {
            bmp = new Bitmap(w, h, format);
        }

        public Graphics GetGraphics() => graphics ?? (graphics = Graphics.FromImage(bmp));

        public void Export(string path, ImageFormat format)
        {
            graphics?.Flush();
            bmp.Save(path, format);
        }

        public void Clear()
        {
            graphics?.Dispose();
            bmp.Dispose();
        }
    }
}

namespace LMUtilRes11
{
    /// <summary>A separator line.</summary>
    public class LMShadowLine : Control
    {
    }
}
