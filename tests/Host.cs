// The host's part for the tests: a kernel and an object placed on it as the editor does, and the cloud
// element service stand-in started once, in-process, on a free loopback port.
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using LMHypKernelWrp11;
using LMServiceCloudElement;
using LMServiceCloudElement.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Host
    {
        public static readonly string CloudUrl;

        /// <summary>
        /// A static constructor runs once, before the first use of Host, so one service serves
        /// every test.
        /// </summary>
        static Host()
        {
            // Port 0 lets the system pick a free loopback port; the probe is stopped so the
            // service can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            CloudUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            CloudService.Program.Start(CloudUrl);
            // The object reads the service address from this variable; tests that change it
            // restore this value.
            Environment.SetEnvironmentVariable("LMCLOUD_URL", CloudUrl);
        }

        /// <summary>
        /// Objects with the same dllname share one edit tab, so tests that need their own tab pass
        /// their own name.
        /// </summary>
        public static OBJServiceCloudElement Place(CLMKernel kernel, string dllname = "LMServiceCloudElement")
        {
            var objwrp = new CLMObject(kernel) { dllname = dllname, objectname = "obj1" };
            var obj = new OBJServiceCloudElement();
            // The wrapper gets the default size before Init, so a placed object starts at 250x200.
            obj.GetDefaultWH(ref objwrp.w, ref objwrp.h);
            obj.Init(objwrp);
            return obj;
        }

        public static CloudElement Element(int id, string lang) => new CloudElement
        {
            id = id,
            name = "Element " + id,
            route = new Route { edit = CloudUrl + "edit", preview = CloudUrl + "preview/" + id + "?lang=" + lang, image = CloudUrl + "image/" + id, pageLang = lang }
        };

        /// <summary>Pumps the window messages until the condition holds, ten seconds at most.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Checked again after the loop so that a timeout fails the test instead of passing
            // silently.
            Assert.True(condition());
        }
    }
}
