using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using LMHypKernelWrp11;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class CloudTests
    {
        private readonly CLMKernel kernel = new CLMKernel { PageLanguage = "de" };

        [Fact]
        public void List_GivesTheDataFilesElementsForThePageLanguage()
        {
            var data = JArray.Parse(File.ReadAllText("cloudelements.json"));
            var elements = Host.Place(kernel).WebService.GetCloudElementElements();
            // The ids and names must match cloudelements.json pair by pair and in file order.
            Assert.Equal(data.Select(e => (int)e["id"] + " " + e["name"]), elements.Select(e => e.id + " " + e.name));
            Assert.All(elements, e => Assert.Equal("de", e.route.pageLang));
            Assert.All(elements, e => Assert.Equal(Host.CloudUrl + "preview/" + e.id + "?lang=de", (string)e.route.preview));
        }

        [Fact]
        public void EditAddress_IsTheElementsOrElseTheServicesDefault()
        {
            var obj = Host.Place(kernel);
            // With no element chosen, the service's edit route has no '?', so the token is joined
            // with '?' and the locale with '&'; en-US is the kernel's default application
            // language.
            Assert.Matches("^" + Host.CloudUrl + "edit\\?access_token=\\w+&locale=en-US$", obj.getInstancesEditURL());
            obj.CurrentCloudElement = Host.Element(2, "de");
            obj.CurrentCloudElement.route.edit = Host.CloudUrl + "edit?x=1";
            // The element's own edit route is used instead, its "?x=1" makes the token join with
            // '&', and the element id 2 ends up as the "#2" fragment.
            Assert.Matches("^" + Host.CloudUrl + "edit\\?x=1&access_token=\\w+&locale=en-US#2$", obj.getInstancesEditURL());

            // With the service out of reach, the default is an empty address
            Environment.SetEnvironmentVariable("LMCLOUD_URL", Host.CloudUrl + "down/");
            try
            {
                Assert.Equal("", Host.Place(kernel).getInstancesEditURL());
            }
            finally
            {
                // Restored so the tests after this one, which run one at a time, reach the service
                // again.
                Environment.SetEnvironmentVariable("LMCLOUD_URL", Host.CloudUrl);
            }
        }

        [Fact]
        public void Save_AfterThePageLanguageChanged_StoresTheNewLanguagesRoute()
        {
            var obj = Host.Place(kernel);
            obj.CurrentCloudElement = Host.Element(3, "de");
            kernel.PageLanguage = "fr";
            string path = Path.GetTempFileName();
            var fio = new KernFileIO.KernFileIO(path, true);
            obj.Save(fio);
            fio.Close();
            var saved = JObject.Parse(File.ReadAllText(path));
            // The element carried a "de" route, but Save must write routes for the language
            // current at save time.
            Assert.Equal("fr", (string)saved["route"]["pageLang"]);
            Assert.Equal(Host.CloudUrl + "preview/3?lang=fr", (string)saved["route"]["preview"]);
        }

        [Fact]
        public void ReGenerate_FetchesTheSnapshotAtTheObjectsSize_AndDrawPaintsIt()
        {
            bool reflected = false;
            kernel.ObjectChanged += name => reflected = true;
            var obj = Host.Place(kernel);
            obj.m_objectwrp.w = 120;
            obj.m_objectwrp.h = 80;
            obj.CurrentCloudElement = obj.WebService.GetCloudElementElements()[0];
            obj.ReGenerate();
            Host.WaitFor(() => reflected);

            Assert.Equal(new Size(120, 80), obj.m_snappyShot.Size);
            using (var bmp = new Bitmap(120, 80))
            {
                obj.Draw(Graphics.FromImage(bmp), 0, 0, 120, 80);
                Assert.Equal(Color.SteelBlue.ToArgb(), bmp.GetPixel(5, 5).ToArgb());
            }
        }

        [Fact]
        public void ReGenerate_FailingWhileDrawIsPainting_LeavesDrawWorking()
        {
            int changes = 0;
            kernel.ObjectChanged += name => changes++;
            var obj = Host.Place(kernel);
            obj.CurrentCloudElement = obj.WebService.GetCloudElementElements()[0];
            string image = obj.CurrentCloudElement.route.image;
            using (var bmp = new Bitmap(obj.m_objectwrp.w, obj.m_objectwrp.h))
            using (var graf = Graphics.FromImage(bmp))
                for (int i = 1; i <= 20; i++)
                {
                    obj.CurrentCloudElement.route.image = image;
                    obj.ReGenerate();
                    // Each ReGenerate raises ObjectChanged twice: round 1 waits for 2 after the
                    // good fetch and paints until 4 after the failing one; round 2 waits for 6,
                    // then 8.
                    Host.WaitFor(() => changes == 4 * i - 2);
                    obj.CurrentCloudElement.route.image = image + "/gone";
                    obj.ReGenerate();
                    while (changes < 4 * i)
                    {
                        obj.Draw(graf, 0, 0, bmp.Width, bmp.Height);
                        Thread.Sleep(1);
                    }
                    Assert.Null(obj.m_snappyShot);
                }
        }
    }
}
