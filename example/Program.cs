// The host's part, in short: the Web Creator editor itself is not rebuilt. This places one "Cloud
// element" object on a page, paints it, shows its edit tab, and when the window closes saves the page
// file named by the first argument and writes its export beside it as "<page file>.html".
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LMHypKernelWrp11;
using LMServiceCloudElement;

namespace Example
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string pageFile = Path.GetFullPath(args.Length > 0 ? args[0] : "page.txt");
            var kernel = new CLMKernel();
            var objwrp = new CLMObject(kernel) { dllname = "LMServiceCloudElement", objectname = "cloudelement1" };
            var obj = new OBJServiceCloudElement();
            obj.GetDefaultWH(ref objwrp.w, ref objwrp.h);
            obj.Init(objwrp);

            var form = new Form { Text = "Web Creator - " + pageFile, ClientSize = new Size(660, 300) };
            var page = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            page.Paint += (sender, e) => obj.Draw(e.Graphics, 20, 20, objwrp.w, objwrp.h);
            kernel.ObjectChanged += name => { if (page.IsHandleCreated) page.BeginInvoke(new Action(page.Invalidate)); };
            var tabs = new TabControl { Dock = DockStyle.Right, Width = 340 };
            var tab = new TabPage(obj.GetPresetName());
            tabs.TabPages.Add(tab);
            form.Controls.Add(page);
            form.Controls.Add(tabs);

            if (File.Exists(pageFile))
            {
                var fio = new KernFileIO.KernFileIO(pageFile, false);
                obj.Load(fio);
                fio.Close();
            }
            obj.ShowTabElement(tab);

            form.FormClosed += (sender, e) =>
            {
                var fio = new KernFileIO.KernFileIO(pageFile, true);
                obj.Save(fio);
                fio.Close();

                kernel.CurrentHTMLName = pageFile + ".html";
                var html = new KernFileIO.KernFileIO(kernel.CurrentHTMLName, true);
                html.WriteString("<html><head><style>");
                string rule = "#" + objwrp.objectname + "{position:absolute;left:20px;top:20px;width:" + objwrp.w + "px;height:" + objwrp.h + "px;}";
                obj.ExportCSSObject(html, rule, "", "", 1, true, 20, 20, objwrp.w, objwrp.h);
                html.WriteString("</style></head><body>");
                int indent = 0;
                obj.ExportHTMLLayoutObjectPre(html, "", "", "", "", ref indent);
                html.WriteString("</body></html>");
                html.Close();
            };
            Application.Run(form);
        }
    }
}
