namespace Gis4MobileGDAL
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTheme = new System.Windows.Forms.Label();
            this.txtTheme = new System.Windows.Forms.TextBox();
            this.lblGeoType = new System.Windows.Forms.Label();
            this.cmbGeoType = new System.Windows.Forms.ComboBox();
            this.lblLayer = new System.Windows.Forms.Label();
            this.txtLayer = new System.Windows.Forms.TextBox();
            this.cmdGetFeature = new System.Windows.Forms.Button();
            this.lblThemeFolder = new System.Windows.Forms.Label();
            this.txtThemeFolder = new System.Windows.Forms.TextBox();
            this.cmdSync = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblTheme
            // 
            this.lblTheme.Location = new System.Drawing.Point(12, 15);
            this.lblTheme.Name = "lblTheme";
            this.lblTheme.Size = new System.Drawing.Size(100, 20);
            this.lblTheme.Text = "Theme";
            // 
            // txtTheme
            // 
            this.txtTheme.Location = new System.Drawing.Point(120, 12);
            this.txtTheme.Name = "txtTheme";
            this.txtTheme.Size = new System.Drawing.Size(250, 20);
            this.txtTheme.TabIndex = 0;
            // 
            // lblGeoType
            // 
            this.lblGeoType.Location = new System.Drawing.Point(12, 42);
            this.lblGeoType.Name = "lblGeoType";
            this.lblGeoType.Size = new System.Drawing.Size(100, 20);
            this.lblGeoType.Text = "Geometry type";
            // 
            // cmbGeoType
            // 
            this.cmbGeoType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGeoType.Items.AddRange(new object[] { "Point", "Line", "Polygon" });
            this.cmbGeoType.Location = new System.Drawing.Point(120, 39);
            this.cmbGeoType.Name = "cmbGeoType";
            this.cmbGeoType.Size = new System.Drawing.Size(150, 21);
            this.cmbGeoType.TabIndex = 1;
            // 
            // lblLayer
            // 
            this.lblLayer.Location = new System.Drawing.Point(12, 69);
            this.lblLayer.Name = "lblLayer";
            this.lblLayer.Size = new System.Drawing.Size(100, 20);
            this.lblLayer.Text = "GIS layer";
            // 
            // txtLayer
            // 
            this.txtLayer.Location = new System.Drawing.Point(120, 66);
            this.txtLayer.Name = "txtLayer";
            this.txtLayer.ReadOnly = true;
            this.txtLayer.Size = new System.Drawing.Size(400, 20);
            this.txtLayer.TabIndex = 2;
            // 
            // cmdGetFeature
            // 
            this.cmdGetFeature.Location = new System.Drawing.Point(526, 64);
            this.cmdGetFeature.Name = "cmdGetFeature";
            this.cmdGetFeature.Size = new System.Drawing.Size(90, 24);
            this.cmdGetFeature.TabIndex = 3;
            this.cmdGetFeature.Text = "Select...";
            this.cmdGetFeature.Click += new System.EventHandler(this.cmdGetFeature_Click);
            // 
            // lblThemeFolder
            // 
            this.lblThemeFolder.Location = new System.Drawing.Point(12, 96);
            this.lblThemeFolder.Name = "lblThemeFolder";
            this.lblThemeFolder.Size = new System.Drawing.Size(100, 20);
            this.lblThemeFolder.Text = "Theme folder";
            // 
            // txtThemeFolder
            // 
            this.txtThemeFolder.Location = new System.Drawing.Point(120, 93);
            this.txtThemeFolder.Name = "txtThemeFolder";
            this.txtThemeFolder.Size = new System.Drawing.Size(400, 20);
            this.txtThemeFolder.TabIndex = 4;
            // 
            // cmdSync
            // 
            this.cmdSync.Location = new System.Drawing.Point(526, 91);
            this.cmdSync.Name = "cmdSync";
            this.cmdSync.Size = new System.Drawing.Size(90, 24);
            this.cmdSync.TabIndex = 5;
            this.cmdSync.Text = "Sync";
            this.cmdSync.Click += new System.EventHandler(this.cmdSync_Click);
            // 
            // txtLog
            // 
            this.txtLog.Location = new System.Drawing.Point(12, 130);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.Size = new System.Drawing.Size(604, 300);
            this.txtLog.TabIndex = 6;
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(628, 442);
            this.Controls.Add(this.lblTheme);
            this.Controls.Add(this.txtTheme);
            this.Controls.Add(this.lblGeoType);
            this.Controls.Add(this.cmbGeoType);
            this.Controls.Add(this.lblLayer);
            this.Controls.Add(this.txtLayer);
            this.Controls.Add(this.cmdGetFeature);
            this.Controls.Add(this.lblThemeFolder);
            this.Controls.Add(this.txtThemeFolder);
            this.Controls.Add(this.cmdSync);
            this.Controls.Add(this.txtLog);
            this.Name = "Form1";
            this.Text = "G4MGDAL";
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblTheme;
        private System.Windows.Forms.TextBox txtTheme;
        private System.Windows.Forms.Label lblGeoType;
        private System.Windows.Forms.ComboBox cmbGeoType;
        private System.Windows.Forms.Label lblLayer;
        private System.Windows.Forms.TextBox txtLayer;
        private System.Windows.Forms.Button cmdGetFeature;
        private System.Windows.Forms.Label lblThemeFolder;
        private System.Windows.Forms.TextBox txtThemeFolder;
        private System.Windows.Forms.Button cmdSync;
        private System.Windows.Forms.TextBox txtLog;
    }
}
