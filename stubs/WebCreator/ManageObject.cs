// Stand-ins for the Web Creator editor's page-object base (KernelManageObject), its page file writer
// (KernFileIO) and LitJson's JsonData, which the registry does not serve (parsing is Newtonsoft.Json's).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LitJson;
using LMHypKernelWrp11;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace KernelManageObject
{
    public abstract class CLMManageObject
    {
        protected object m_privateobjectwrp;
        protected VBHelpers m_vbh;
        /// <summary>One edit tab per DLL name, shared by all objects.</summary>
        protected static readonly Dictionary<string, Control> m_tabelems = new Dictionary<string, Control>();

        public bool SupportsApparition { get; set; }

        public virtual void Destroy()
        {
        }

        public abstract void Init(object objet);
        public abstract string ObjectName { get; }
        public abstract bool Load(KernFileIO.KernFileIO fio);
        public abstract string SetPageMarkerTag();
        public abstract bool Save(KernFileIO.KernFileIO fio);
        public abstract void Draw(Graphics graf, int xi, int yi, int wi, int hi);
        public abstract void DrawThumbnail(Graphics graf, int wi, int hi);
        public abstract bool ExportCSSObject(KernFileIO.KernFileIO fio, string strCSSObj, string strCSSFrame, string userid, int zindex, bool visible, int x, int y, int w, int h);
        public abstract bool ExportHTMLLayoutObjectPre(KernFileIO.KernFileIO fio, string strFrameStart, string strFrameEnd, string alt, string userid, ref int tab);
        public abstract bool ExportToDHTML(KernFileIO.KernFileIO fio, string userid, string strBaseParam);
        public abstract string GetPresetName();
        public abstract object GetPropertyClass();
        public abstract void ShowTabElement(TabPage tab);
        public abstract void SetTabOptions(object tab);
        public abstract void CopyFrom(CLMManageObject obj);
        public abstract void GetDefaultWH(ref int w, ref int h);
        public abstract int WantLink();
        public abstract bool WantDefaultMouseEvents();
        public abstract bool WantDefaultVisualActions();
        public abstract bool WantDefaultControlBarActions();
        public abstract void SetTabActions(object tab);
        public abstract void SetTabPosition(object tab);
        public abstract void ReGenerate();
        public abstract void GetAnchorFlags(ref bool bMove, ref bool bForceProportional, ref bool bLeft, ref bool bTop, ref bool bRight, ref bool bBottom);

        protected virtual void ApplyPropertyBagToObject(ref JsonData jsonDataContent)
        {
        }

        /// <summary>The host's call when a script has changed properties of this object.</summary>
        public void ApplyPropertyBag(JsonData jsonDataContent)
        {
            ApplyPropertyBagToObject(ref jsonDataContent);
        }
    }

    /// <summary>A URL held as text; saved as a plain JSON string.</summary>
    [JsonConverter(typeof(HttpsStringConverter))]
    public class HttpsString
    {
        private readonly string url;

        private HttpsString(string url)
        {
            this.url = url;
        }

        public static implicit operator HttpsString(string url) => url == null ? null : new HttpsString(url);
        public static implicit operator string(HttpsString https) => https?.url;
        public override string ToString() => url;
    }

    internal class HttpsStringConverter : JsonConverter<HttpsString>
    {
        public override HttpsString ReadJson(JsonReader reader, Type objectType, HttpsString existingValue, bool hasExistingValue, JsonSerializer serializer) => (string)reader.Value;
        public override void WriteJson(JsonWriter writer, HttpsString value, JsonSerializer serializer) => writer.WriteValue((string)value);
    }

    public class VBHelpers
    {
        /// <summary>The largest rectangle of the source's proportions, centred in the box.</summary>
        public static void GetBestFitRect(int srcW, int srcH, int boxW, int boxH, ref int x, ref int y, ref int w, ref int h)
        {
            double scale = Math.Min((double)boxW / srcW, (double)boxH / srcH);
            w = (int)(srcW * scale);
            h = (int)(srcH * scale);
            x = (boxW - w) / 2;
            y = (boxH - h) / 2;
        }

        /// <summary>Keeps finalPath when it holds tmpPath's bytes, else moves tmpPath over it.</summary>
        public string OptimiseFileCompare(CLMKernel kernel, string finalPath, string tmpPath)
        {
            if (!File.Exists(finalPath) || !File.ReadAllBytes(finalPath).SequenceEqual(File.ReadAllBytes(tmpPath)))
                File.Copy(tmpPath, finalPath, true);
            File.Delete(tmpPath);
            return kernel.FileToRelatifPathWeb(finalPath);
        }
    }
}

namespace KernFileIO
{
    /// <summary>The page file and export writer, one line a string.</summary>
    public class KernFileIO
    {
        private readonly StreamReader reader;
        private readonly StreamWriter writer;

        public KernFileIO(string path, bool write)
        {
            if (write)
                writer = new StreamWriter(path);
            else
                reader = new StreamReader(path);
        }

        public void WriteString(string text)
        {
            writer.WriteLine(text);
        }

        public void LoadStringW(ref string text)
        {
            text = reader.ReadLine();
        }

        public void Close()
        {
            writer?.Close();
            reader?.Close();
        }
    }
}

namespace LitJson
{
    public class JsonData
    {
        private readonly JToken token;

        /// <summary>
        /// This constructor parses its argument as JSON text. In LitJson, new JsonData(string)
        /// instead holds that string as a plain string value, and parsing is done by
        /// JsonMapper.ToObject.
        /// </summary>
        public JsonData(string json) : this(JToken.Parse(json))
        {
        }

        private JsonData(JToken token)
        {
            this.token = token;
        }

        public bool Contains(string key) => token is JObject o && o.ContainsKey(key);
        /// <summary>
        /// A missing key, or a non-object token, gives null here. In LitJson, a missing key in an
        /// object throws KeyNotFoundException.
        /// </summary>
        public JsonData this[string key] => token[key] == null ? null : new JsonData(token[key]);
        /// <summary>
        /// This conversion to int is implicit here. LitJson declares it explicit, so the same code
        /// would need a cast there.
        /// </summary>
        public static implicit operator int(JsonData data) => (int)data.token;
    }
}
