/*
 * Shows the object's edit tab inside a TabControl on a visible form, as the editor does, and works
 * its controls. Show adds a TabPage, calls ShowTabElement and takes the page's first control as
 * the tab. The element list fills in later, so the tests wait for it. Each test places its objects
 * with its own DLL name, because objects of one DLL name share a tab.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LMHypKernelWrp11;
using LMServiceCloudElement;
using LMServiceCloudElement.ViewModel;
using LMWebCreatorKernelRes11;
using Xunit;

namespace Tests
{
    public class TabTests : IDisposable
    {
        private readonly CLMKernel kernel = new CLMKernel();
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly Form form = new Form();

        public TabTests()
        {
            form.Controls.Add(tabs);
            // Shown so the form and its controls have window handles, as they do in the editor.
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private TabServiceCloudElement Show(OBJServiceCloudElement obj)
        {
            var page = new TabPage();
            tabs.TabPages.Add(page);
            obj.ShowTabElement(page);
            return (TabServiceCloudElement)page.Controls[0];
        }

        /// <summary>
        /// Searches all nested controls by Name and takes the first match; an index error if there
        /// is none.
        /// </summary>
        private static T Find<T>(Control tab, string name) where T : Control => (T)tab.Controls.Find(name, true)[0];

        [Fact]
        public void EditTab_ListsTheElements_AndChoosingOneSetsItWithOneUndoStep()
        {
            var obj = Host.Place(kernel, "TabTests");
            var tab = Show(obj);
            var cbxInstances = Find<ComboBox>(tab, "cbxInstances");
            Host.WaitFor(() => cbxInstances.Items.Count == 4);
            // The first entry, with ID -1, stands for no element and is the one selected at first.
            Assert.Equal(-1, ((CloudElementViewModel)cbxInstances.Items[0]).ID);
            Assert.Equal(0, cbxInstances.SelectedIndex);

            cbxInstances.SelectedIndex = 2;
            Assert.Equal(((CloudElementViewModel)cbxInstances.Items[2]).ID, obj.CurrentCloudElement.id);
            // Choosing an element must push exactly one undo step onto the kernel.
            Assert.Equal(1, kernel.UndoSteps);
            cbxInstances.SelectedIndex = 0;
            Assert.Null(obj.CurrentCloudElement);

            // a second object of the same DLL gets the same tab, showing its own element
            var second = Host.Place(kernel, "TabTests");
            second.CurrentCloudElement = Host.Element(3, "en");
            Assert.Same(tab, Show(second));
            // The shared tab must switch to the second object's element, id 3, at index 3.
            Host.WaitFor(() => cbxInstances.SelectedIndex == 3);
        }

        [Fact]
        public void LoadAndClosingTheManageBrowser_ReloadTheList()
        {
            var obj = Host.Place(kernel, "TabReload");
            var tab = Show(obj);
            Host.WaitFor(() => obj.m_instancesItemsFromResponse != null);
            var list = obj.m_instancesItemsFromResponse;
            Find<Button>(tab, "btnLoadInstances").PerformClick();
            // The list is compared by reference, so a reload is seen even when its content is
            // unchanged.
            Host.WaitFor(() => obj.m_instancesItemsFromResponse != list);

            list = obj.m_instancesItemsFromResponse;
            string shown = null;
            // The Windows Forms timer ticks on the UI thread while the browser is open, reads the
            // URL from its text box and closes it; shown must already be set when PerformClick
            // returns.
            var timer = new Timer { Interval = 200, Enabled = true };
            timer.Tick += (sender, e) =>
            {
                var browser = Application.OpenForms.OfType<FormWebServicesBrowser>().FirstOrDefault();
                if (browser == null)
                    return;
                timer.Stop();
                shown = browser.Controls[0].Text;
                browser.Close();
            };
            Find<Button>(tab, "btnManage").PerformClick();
            Assert.StartsWith(Host.CloudUrl + "edit?access_token=", shown);
            // Closing the browser must fetch the list again.
            Host.WaitFor(() => obj.m_instancesItemsFromResponse != list);
        }
    }
}
