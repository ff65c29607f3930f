namespace LMServiceCloudElement
{
    public partial class TabServiceCloudElement : global::System.Windows.Forms.UserControl
    {
        //UserControl overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
                if (disposing)
                {
                    if ((components != null))
                    {
                        components.Dispose();
                    }
                }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private global::System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new global::System.ComponentModel.ComponentResourceManager(typeof(TabServiceCloudElement));
            PanelName = new global::System.Windows.Forms.Panel();
            UcManageNameAndAlt1 = new global::LMWebCreatorKernelRes11.UCManageNameAndAlt();
            Panel1 = new global::System.Windows.Forms.Panel();
            label2 = new global::System.Windows.Forms.Label();
            LmShadowLine1 = new global::LMUtilRes11.LMShadowLine();
            label1 = new global::System.Windows.Forms.Label();
            cbxInstances = new global::System.Windows.Forms.ComboBox();
            btnManage = new global::System.Windows.Forms.Button();
            btnLoadInstances = new global::System.Windows.Forms.Button();
            webServicesConnectionState = new global::LMWebCreatorKernelRes11.UCWebServicesConnectionState();
            PanelName.SuspendLayout();
            Panel1.SuspendLayout();
            SuspendLayout();
            // 
            // PanelName
            // 
            PanelName.Controls.Add(UcManageNameAndAlt1);
            resources.ApplyResources(PanelName, "PanelName");
            PanelName.Name = "PanelName";
            // 
            // UcManageNameAndAlt1
            // 
            resources.ApplyResources(UcManageNameAndAlt1, "UcManageNameAndAlt1");
            UcManageNameAndAlt1.Name = "UcManageNameAndAlt1";
            // 
            // Panel1
            // 
            Panel1.Controls.Add(webServicesConnectionState);
            Panel1.Controls.Add(label2);
            Panel1.Controls.Add(LmShadowLine1);
            Panel1.Controls.Add(label1);
            Panel1.Controls.Add(cbxInstances);
            Panel1.Controls.Add(btnManage);
            Panel1.Controls.Add(btnLoadInstances);
            resources.ApplyResources(Panel1, "Panel1");
            Panel1.Name = "Panel1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // LmShadowLine1
            // 
            resources.ApplyResources(LmShadowLine1, "LmShadowLine1");
            LmShadowLine1.Name = "LmShadowLine1";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // cbxInstances
            // 
            cbxInstances.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbxInstances.FormattingEnabled = true;
            resources.ApplyResources(cbxInstances, "cbxInstances");
            cbxInstances.Name = "cbxInstances";
            cbxInstances.SelectedIndexChanged += new global::System.EventHandler(cbxInstances_SelectedIndexChanged);
            // 
            // btnManage
            // 
            resources.ApplyResources(btnManage, "btnManage");
            btnManage.Name = "btnManage";
            btnManage.UseVisualStyleBackColor = true;
            btnManage.Click += new global::System.EventHandler(btnManage_Click);
            // 
            // btnLoadInstances
            // 
            resources.ApplyResources(btnLoadInstances, "btnLoadInstances");
            btnLoadInstances.Name = "btnLoadInstances";
            btnLoadInstances.UseVisualStyleBackColor = true;
            btnLoadInstances.Click += new global::System.EventHandler(btnLoadInstances_Click);
            // 
            // webServicesConnectionState
            // 
            resources.ApplyResources(webServicesConnectionState, "webServicesConnectionState");
            webServicesConnectionState.Name = "webServicesConnectionState";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(Panel1);
            Controls.Add(PanelName);
            Name = "TabServiceCloudElement";
            PanelName.ResumeLayout(false);
            Panel1.ResumeLayout(false);
            Panel1.PerformLayout();
            ResumeLayout(false);
        }

        internal global::System.Windows.Forms.Panel PanelName;
        internal global::LMWebCreatorKernelRes11.UCManageNameAndAlt UcManageNameAndAlt1;
        internal global::System.Windows.Forms.Panel Panel1;
        private global::System.Resources.ResourceManager ResMan;
        private global::System.Windows.Forms.Button btnLoadInstances;
        private global::System.Windows.Forms.Button btnManage;
        private global::System.Windows.Forms.ComboBox cbxInstances;
        private global::System.Windows.Forms.Label label2;
        internal global::LMUtilRes11.LMShadowLine LmShadowLine1;
        private global::System.Windows.Forms.Label label1;
        private global::LMWebCreatorKernelRes11.UCWebServicesConnectionState webServicesConnectionState;
        private global::System.ComponentModel.BackgroundWorker bgWorkerGetInstances;
    }
}
