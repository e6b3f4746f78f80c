namespace JustAnonym_AddIn
{
    partial class Ribbon
    {
        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabAutoAnonym;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupAnonymization;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnAnonym;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSetUpApp;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnOaplikaci;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ribbon));
            this.tabAutoAnonym = this.Factory.CreateRibbonTab();
            this.groupAnonymization = this.Factory.CreateRibbonGroup();
            this.btnAnonym = this.Factory.CreateRibbonButton();
            this.btnSetUpApp = this.Factory.CreateRibbonButton();
            this.btnOaplikaci = this.Factory.CreateRibbonButton();
            this.tabAutoAnonym.SuspendLayout();
            this.groupAnonymization.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabAutoAnonym
            // 
            this.tabAutoAnonym.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tabAutoAnonym.Groups.Add(this.groupAnonymization);
            this.tabAutoAnonym.Label = "AutoAnonym";
            this.tabAutoAnonym.Name = "tabAutoAnonym";
            // 
            // groupAnonymization
            // 
            this.groupAnonymization.Items.Add(this.btnAnonym);
            this.groupAnonymization.Items.Add(this.btnSetUpApp);
            this.groupAnonymization.Items.Add(this.btnOaplikaci);
            this.groupAnonymization.Name = "groupAnonymization";
            // 
            // btnAnonym
            // 
            this.btnAnonym.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnAnonym.Image = global::JustAnonym_AddIn.Properties.Resources.Anonym_ICO;
            this.btnAnonym.Label = "Anonymizuj";
            this.btnAnonym.Name = "btnAnonym";
            this.btnAnonym.ShowImage = true;
            this.btnAnonym.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnAnonym_Click);
            // 
            // btnSetUpApp
            // 
            this.btnSetUpApp.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSetUpApp.Image = ((System.Drawing.Image)(resources.GetObject("btnSetUpApp.Image")));
            this.btnSetUpApp.Label = "Konfigurace";
            this.btnSetUpApp.Name = "btnSetUpApp";
            this.btnSetUpApp.ShowImage = true;
            this.btnSetUpApp.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSetUpApp_Click);
            // 
            // btnOaplikaci
            // 
            this.btnOaplikaci.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnOaplikaci.Image = ((System.Drawing.Image)(resources.GetObject("btnOaplikaci.Image")));
            this.btnOaplikaci.Label = "Informace";
            this.btnOaplikaci.Name = "btnOaplikaci";
            this.btnOaplikaci.ShowImage = true;
            this.btnOaplikaci.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnOaplikaci_Click);
            // 
            // Ribbon
            // 
            this.Name = "Ribbon";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.tabAutoAnonym);
            this.Close += new System.EventHandler(this.Ribbon_Close);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.Ribbon_Load);
            this.tabAutoAnonym.ResumeLayout(false);
            this.tabAutoAnonym.PerformLayout();
            this.groupAnonymization.ResumeLayout(false);
            this.groupAnonymization.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
