/*
 * Checks OBJServiceCloudElement on its own: placement size, name and placeholder, mobile layout,
 * save and load, copying, HTML and CSS export, the property bag and the property grid. Each test
 * gets a fresh kernel and its own temporary folder. Write points the kernel's CurrentHTMLName at
 * page.html in that folder before the callback runs, so export paths are resolved against that
 * page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using LitJson;
using LMHypKernelWrp11;
using LMServiceCloudElement;
using LMWebCreatorCommon.Context;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    public class ObjectTests
    {
        private readonly CLMKernel kernel = new CLMKernel();
        /// <summary>
        /// A fresh folder per test keeps the images-folder checks from seeing files another test
        /// wrote.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ObjectTests()
        {
            Directory.CreateDirectory(folder);
        }

        private string Write(Func<KernFileIO.KernFileIO, bool> write)
        {
            string path = Path.Combine(folder, "page.html");
            // This must be set before writing: the kernel resolves exported file paths against the
            // folder of this page.
            kernel.CurrentHTMLName = path;
            var fio = new KernFileIO.KernFileIO(path, true);
            // The write callback must report success; the file's text is read back only after
            // Close.
            Assert.True(write(fio));
            fio.Close();
            return File.ReadAllText(path);
        }

        [Fact]
        public void Placing_GivesTheNameTheSizeAndAGreyPlaceholder()
        {
            var obj = Host.Place(kernel);
            int w = 0, h = 0;
            obj.GetDefaultWH(ref w, ref h);
            Assert.Equal("Cloud element", obj.GetPresetName());
            Assert.Equal((250, 200), (w, h));

            using (var bmp = new Bitmap(w, h))
            {
                obj.Draw(Graphics.FromImage(bmp), 0, 0, w, h);
                // With no element chosen, Draw paints a grey placeholder of 200,200,200.
                Assert.Equal(Color.FromArgb(200, 200, 200).ToArgb(), bmp.GetPixel(10, 10).ToArgb());
            }
        }

        [Fact]
        public void Placing_OnAMobilePage_FloatsFullWidthWithMargins()
        {
            // CoreCtx.IsMobile is static and read at Init, so it is set before placing and reset
            // in finally, or later tests would be placed as mobile.
            CoreCtx.IsMobile = true;
            try
            {
                var obj = Host.Place(kernel);
                var objwrp = obj.m_objectwrp;
                // Floating and full width are both 1, top and bottom margins 3, left margin 0.
                Assert.Equal((1, 1, 3, 3, 0), (objwrp.floating, objwrp.IsFullWidth, objwrp.margin_top, objwrp.margin_bottom, objwrp.margin_left));
            }
            finally
            {
                CoreCtx.IsMobile = false;
            }
        }

        [Fact]
        public void SaveThenLoad_GivesBackTheElement()
        {
            var obj = Host.Place(kernel);
            obj.CurrentCloudElement = Host.Element(2, kernel.PageLanguage);
            string saved = Write(obj.Save);

            var loaded = Host.Place(kernel);
            var fio = new KernFileIO.KernFileIO(kernel.CurrentHTMLName, false);
            Assert.True(loaded.Load(fio));
            fio.Close();
            // Save writes the element as one line of Newtonsoft JSON, so the trimmed file must
            // equal the loaded element serialised again.
            Assert.Equal(saved.Trim(), JsonConvert.SerializeObject(loaded.CurrentCloudElement));
            // The kernel's default page language "en" gives ?lang=en.
            Assert.Equal(Host.CloudUrl + "preview/2?lang=en", (string)loaded.CurrentCloudElement.route.preview);
        }

        [Fact]
        public void Load_OfAnUnreadableLine_Fails()
        {
            Write(fio => { fio.WriteString("{not json"); return true; });
            var fio2 = new KernFileIO.KernFileIO(kernel.CurrentHTMLName, false);
            // Text that is not JSON makes Load return false instead of throwing.
            Assert.False(Host.Place(kernel).Load(fio2));
            fio2.Close();
        }

        [Fact]
        public void CopyFrom_GivesAnEqualSeparateElement()
        {
            var source = Host.Place(kernel);
            source.CurrentCloudElement = Host.Element(3, "en");
            var copy = Host.Place(kernel);
            copy.CopyFrom(source);
            // The copy must be a separate object carrying the same serialised content.
            Assert.NotSame(source.CurrentCloudElement, copy.CurrentCloudElement);
            Assert.Equal(JsonConvert.SerializeObject(source.CurrentCloudElement), JsonConvert.SerializeObject(copy.CurrentCloudElement));
        }

        [Fact]
        public void Export_WritesAnIframeOrAPlaceholderImage_AndTheCssRule()
        {
            var obj = Host.Place(kernel);
            int tab = 0;
            // With no element, the export writes a placeholder image named from the page name
            // "page" and the object name into an images folder beside the page, and removes the
            // "tmp" image it used.
            Assert.Equal("<div id='obj1'><img src='images/page_obj1.png'/></div>", Write(fio => obj.ExportHTMLLayoutObjectPre(fio, "", "", "", "", ref tab)).Trim());
            Assert.True(File.Exists(Path.Combine(folder, "images", "page_obj1.png")));
            Assert.False(File.Exists(Path.Combine(folder, "images", "page_obj1tmp.png")));

            obj.CurrentCloudElement = Host.Element(1, "en");
            Assert.Contains("<iframe src='" + Host.CloudUrl + "preview/1?lang=en'", Write(fio => obj.ExportHTMLLayoutObjectPre(fio, "", "", "", "", ref tab)));
            // The given rule is written unchanged, followed by the rule for the instance
            // container.
            Assert.Equal("#obj1{left:0}#obj1 .webservice-instance-container{height: 100%; width: 100%; background: transparent;}",
                Write(fio => obj.ExportCSSObject(fio, "#obj1{left:0}", "", "", 0, true, 0, 0, 250, 200)).Trim());
        }

        [Fact]
        public void PropertyBag_WithCloudElementId_SetsTheElementsId()
        {
            var obj = Host.Place(kernel);
            obj.CurrentCloudElement = Host.Element(1, "en");
            // A bag without CloudElementId leaves the id as it was.
            obj.ApplyPropertyBag(new JsonData("{\"Other\": 5}"));
            Assert.Equal(1, obj.CurrentCloudElement.id);
            obj.ApplyPropertyBag(new JsonData("{\"CloudElementId\": 7}"));
            Assert.Equal(7, obj.CurrentCloudElement.id);
        }

        [Fact]
        public void PropertyGrid_HidesLinkToolTipRollOverAndEventAction()
        {
            // Only properties marked browsable are listed; none of the four base-object properties
            // may show in the grid.
            var browsable = TypeDescriptor.GetProperties(Host.Place(kernel).GetPropertyClass(), new Attribute[] { BrowsableAttribute.Yes })
                .Cast<PropertyDescriptor>().Select(p => p.Name);
            Assert.Empty(browsable.Intersect(new[] { "Link", "ToolTip", "RollOver", "Event_Action" }));
        }
    }
}
