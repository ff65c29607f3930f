// Stand-in for the cloud element web service that the Web Creator editor talks to, which can't be had
// here. On HttpListener at LMCLOUD_URL (default http://localhost:8731/) it serves the service's
// description, the elements of cloudelements.json with their routes, their snapshots and small preview
// and edit pages. The snapshot renderer is not rebuilt: a plain drawing of the element's name stands in.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CloudService
{
    public static class Program
    {
        public static void Main()
        {
            string baseUrl = Environment.GetEnvironmentVariable("LMCLOUD_URL") ?? "http://localhost:8731/";
            Start(baseUrl);
            Console.WriteLine("Cloud element service listening at " + baseUrl);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts serving at baseUrl (ending in '/') on a background thread.</summary>
        public static void Start(string baseUrl)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Serve(context, baseUrl));
                }
            }) { IsBackground = true }.Start();
        }

        private static void Serve(HttpListenerContext context, string baseUrl)
        {
            var request = context.Request;
            string[] path = request.Url.AbsolutePath.Substring(new Uri(baseUrl).AbsolutePath.Length).Split('/');
            var elements = JArray.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cloudelements.json")));
            var element = path.Length == 2 ? elements.FirstOrDefault(e => (string)e["id"] == path[1]) : null;
            string type = "text/html; charset=utf-8";
            byte[] body = null;

            if (path[0] == "services" && path.Length == 2 && path[1] == "CloudElement")
            {
                type = "application/json";
                body = Text(new JObject { ["route"] = new JObject { ["list"] = baseUrl + "cloudelements", ["edit"] = baseUrl + "edit" } }.ToString());
            }
            else if (path[0] == "cloudelements" && path.Length == 1)
            {
                string lang = request.QueryString["pageLang"];
                foreach (JObject e in elements)
                    e["route"] = new JObject { ["edit"] = baseUrl + "edit", ["preview"] = baseUrl + "preview/" + e["id"] + "?lang=" + lang, ["image"] = baseUrl + "image/" + e["id"], ["pageLang"] = lang };
                type = "application/json";
                body = Text(elements.ToString());
            }
            else if (path[0] == "image" && element != null)
            {
                type = "image/png";
                body = Snapshot((string)element["name"], Pixels(request.QueryString["width"]), Pixels(request.QueryString["height"]));
            }
            else if (path[0] == "preview" && element != null)
                body = Text("<html><body><h1>" + WebUtility.HtmlEncode((string)element["name"]) + "</h1></body></html>");
            else if (path[0] == "edit" && path.Length == 1)
                body = Text("<html><body><ul>" + string.Concat(elements.Select(e => "<li>" + e["id"] + ": " + WebUtility.HtmlEncode((string)e["name"]) + "</li>")) + "</ul></body></html>");

            if (body == null)
            {
                context.Response.StatusCode = 404;
                body = Text("Not found");
            }
            context.Response.ContentType = type;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private static byte[] Text(string text) => Encoding.UTF8.GetBytes(text);

        private static int Pixels(string size) => int.Parse(size.Replace("px", ""));

        private static byte[] Snapshot(string name, int width, int height)
        {
            using (var bmp = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(FontFamily.GenericSansSerif, 14))
            using (var stream = new MemoryStream())
            {
                g.Clear(Color.SteelBlue);
                g.DrawString(name, font, Brushes.White, new RectangleF(0, 0, width, height), new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                bmp.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
