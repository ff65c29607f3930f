/*
 * Tab control that lets the user choose which cloud element instance an object shows. The
 * constructor reads the kernel and application language from the wrapped object and creates the
 * background worker. Init fills the combo box from the list cached on m_obj, or fetches the list
 * on the worker. Completion caches the list, refills the combo box, marks it ready and
 * regenerates. User selections then push an undo step, set CurrentCloudElement and regenerate.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using LMHypKernelWrp11;
using System.ComponentModel;
using System;
using LMWebCreatorKernelRes11;
using LMWebCreatorCommon;
using Context = LMWebCreatorCommon.Context;
using LMServiceCloudElement.Model;
using LMServiceCloudElement.ViewModel;

namespace LMServiceCloudElement
{
    public partial class TabServiceCloudElement
    {

        public CLMObject m_objwrp;
        public OBJServiceCloudElement m_obj;
        public CLMKernel m_kernel;
        public string lang;
        public string slang;
        /// <summary>
        /// Besides making Init run once, this flag keeps the combo box filling during Init from
        /// counting as a user change, because it is set only after FillTab.
        /// </summary>
        private bool m_blnInitDone = false;
        private bool m_instancesListIsReady = false; // set to true once the instances list has been loaded
        /// <summary>
        /// Swaps the FormClosed handler when a new browser is assigned, so only the latest browser
        /// window triggers a reload.
        /// </summary>
        private FormWebServicesBrowser m_formWebServicesBrowser
        {
            get
            {
                return withEventsField_m_formWebServicesBrowser;
            }

            set
            {
                if (withEventsField_m_formWebServicesBrowser != null)
                {
                    withEventsField_m_formWebServicesBrowser.FormClosed -= FormWebServicesBrowser_FormClosed;
                }

                withEventsField_m_formWebServicesBrowser = value;
                if (withEventsField_m_formWebServicesBrowser != null)
                {
                    withEventsField_m_formWebServicesBrowser.FormClosed += FormWebServicesBrowser_FormClosed;
                }
            }
        }

        private FormWebServicesBrowser withEventsField_m_formWebServicesBrowser;
        public TabServiceCloudElement(OBJServiceCloudElement objmanage, CLMObject obj)
        {
            m_obj = objmanage;
            m_objwrp = obj;
            object pKernel = m_kernel;
            m_objwrp.GetKernel(out pKernel);
            m_kernel = (CLMKernel)pKernel;
            string sLang;
            m_kernel.GetAppliactionLanguage(out sLang);
            // Expects a tag with a hyphen: for example "fr-FR" gives lang "fr" and slang "FR".
            var languageParts = sLang.Split('-');
            lang = languageParts[0];
            slang = languageParts[1];

            ResMan = new System.Resources.ResourceManager("LMServiceCloudElement.strings", this.GetType().Assembly);

            // Created here, not in InitializeComponent; FillTab and the buttons check IsBusy
            // first, because RunWorkerAsync on a busy worker throws.
            bgWorkerGetInstances = new BackgroundWorker();
            bgWorkerGetInstances.DoWork += bgWorkerGetInstances_DoWork;
            bgWorkerGetInstances.RunWorkerCompleted += bgWorkerGetInstances_RunWorkerCompleted;

            InitializeComponent();

            if (!Context.CoreCtx.IsMobile)
                PanelName.Visible = false;

            webServicesConnectionState.Init(m_obj.WebService);
        }

        public void Init()
        {
            if (m_blnInitDone)
                return;

            UcManageNameAndAlt1.Init(m_kernel, m_objwrp, m_obj.GetPresetName());
            FillTab();
            m_blnInitDone = true;
        }

        /// <summary>
        /// Clears the flag so Init runs again for the new objects; the kernel taken in the
        /// constructor is kept.
        /// </summary>
        public void Reset(OBJServiceCloudElement objmanage, CLMObject obj)
        {
            m_blnInitDone = false;
            m_obj = objmanage;
            m_objwrp = obj;
            Init();
        }


        private void FillTab()
        {
            // A list cached on m_obj by an earlier load is reused without a new request.
            if (m_obj.m_instancesItemsFromResponse != null)
            {
                fillCbxInstances(m_obj.m_instancesItemsFromResponse);
            }
            else if (!bgWorkerGetInstances.IsBusy)
            {
                m_obj.WebService.CheckAccessToken();
                bgWorkerGetInstances.RunWorkerAsync();
            }
        }

        private void fillCbxInstances(List<CloudElement> cloudElements)
        {
            // Index 0 is always a placeholder with id -1, so element i sits at index i + 1. If
            // CurrentCloudElement matches cloudElements[2], index 3 is selected; with no match the
            // placeholder stays selected, and with duplicate ids the last match wins.
            var cbxInstancesSrc = new List<CloudElementViewModel>();
            var selectedIndex = 0;

            cbxInstancesSrc.Add(new CloudElementViewModel(new CloudElement { id = -1, name = "" }));

			for (int i = 0; i <= cloudElements.Count - 1; i++)
			{
                cbxInstancesSrc.Add(new CloudElementViewModel(cloudElements[i]));

                if (m_obj.CurrentCloudElement != null && m_obj.CurrentCloudElement.id == cloudElements[i].id)
                    selectedIndex = i + 1;
            }
            // Binding may raise SelectedIndexChanged; the handler ignores these events while
            // either flag is still false.
            cbxInstances.DataSource = cbxInstancesSrc;
            cbxInstances.DisplayMember = "Name";
            cbxInstances.ValueMember = "Id";


            cbxInstances.SelectedIndex = selectedIndex;
        }

        private void btnManage_Click(object sender, EventArgs e)
        {
            // Shown modally; closing it fires FormWebServicesBrowser_FormClosed, which reloads the
            // list so edits made in the browser appear.
            m_formWebServicesBrowser = new FormWebServicesBrowser(m_obj.getInstancesEditURL());
            m_formWebServicesBrowser.ShowDialog();
        }

        private void FormWebServicesBrowser_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!bgWorkerGetInstances.IsBusy)
            {
                m_obj.WebService.CheckAccessToken();
                bgWorkerGetInstances.RunWorkerAsync();
            }
        }

        private void btnLoadInstances_Click(object sender, EventArgs e)
        {
            if (!bgWorkerGetInstances.IsBusy)
            {
                m_obj.WebService.CheckAccessToken();
                bgWorkerGetInstances.RunWorkerAsync();
            }
        }

        private void cbxInstances_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_blnInitDone && m_instancesListIsReady)
            {
                object pObject = m_objwrp;
                // The undo step is pushed before the object changes so it captures the old
                // selection.
                m_kernel.PushUndoModifyObject(ref pObject, false);
                CloudElementViewModel selectedCloudElement = cbxInstances.SelectedItem as CloudElementViewModel;
                // The placeholder's id -1 maps to no current element.
                m_obj.CurrentCloudElement = selectedCloudElement.ID > 0 ? selectedCloudElement.GetModel() : null;
                m_obj.ReGenerate();
            }
        }


        private void bgWorkerGetInstances_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                m_instancesListIsReady = false;
                // Any exception leaves Result null, so the completion handler returns without
                // touching the combo box, and selections stay ignored until a later load succeeds.
                e.Result = m_obj.WebService.GetCloudElementElements();
            }
            catch (Exception)
            {
            }
        }



        private void bgWorkerGetInstances_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // An empty list is not null and still refills the combo box with the placeholder
                // alone.
                if (e.Result == null)
                    return;

                m_obj.m_instancesItemsFromResponse = e.Result as List<CloudElement>;
                fillCbxInstances(m_obj.m_instancesItemsFromResponse);
                m_instancesListIsReady = true;
                m_obj.ReGenerate();

            }
            catch (Exception)
            {
            }
        }
    }
}
