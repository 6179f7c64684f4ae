namespace G4MShape
    {
    partial class frmGetFeature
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGetFeature));
            this.lblTheme = new System.Windows.Forms.Label();
            this.cmdDB = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbGDAL = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtGDALDataSource = new System.Windows.Forms.TextBox();
            this.cmdListFeatures = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.button3 = new System.Windows.Forms.Button();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.txtFeatureName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmdCreate = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbCoordsys = new System.Windows.Forms.ComboBox();
            this.cmdOpenShape = new System.Windows.Forms.Button();
            this.cmdNewShape = new System.Windows.Forms.Button();
            this.txtShapefile = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblDataSourceInfo = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTheme
            // 
            resources.ApplyResources(this.lblTheme, "lblTheme");
            this.lblTheme.Name = "lblTheme";
            // 
            // cmdDB
            // 
            resources.ApplyResources(this.cmdDB, "cmdDB");
            this.cmdDB.Name = "cmdDB";
            this.cmdDB.UseVisualStyleBackColor = true;
            this.cmdDB.Click += new System.EventHandler(this.cmdDB_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbGDAL
            // 
            resources.ApplyResources(this.cmbGDAL, "cmbGDAL");
            this.cmbGDAL.FormattingEnabled = true;
            this.cmbGDAL.Name = "cmbGDAL";
            this.cmbGDAL.SelectedIndexChanged += new System.EventHandler(this.cmbGDAL_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtGDALDataSource
            // 
            resources.ApplyResources(this.txtGDALDataSource, "txtGDALDataSource");
            this.txtGDALDataSource.Name = "txtGDALDataSource";
            this.txtGDALDataSource.ReadOnly = true;
            this.txtGDALDataSource.TextChanged += new System.EventHandler(this.txtGDALDataSource_TextChanged);
            // 
            // cmdListFeatures
            // 
            resources.ApplyResources(this.cmdListFeatures, "cmdListFeatures");
            this.cmdListFeatures.Name = "cmdListFeatures";
            this.cmdListFeatures.UseVisualStyleBackColor = true;
            this.cmdListFeatures.Click += new System.EventHandler(this.cmdListFeatures_Click);
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.BackColor = System.Drawing.SystemColors.Control;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackColor = System.Drawing.SystemColors.Control;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Controls.Add(this.button3);
            this.tabPage1.Controls.Add(this.listBox1);
            this.tabPage1.Controls.Add(this.cmdListFeatures);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage1.Click += new System.EventHandler(this.tabPage1_Click);
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // listBox1
            // 
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Name = "listBox1";
            this.listBox1.Sorted = true;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // tabPage2
            // 
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Controls.Add(this.txtFeatureName);
            this.tabPage2.Controls.Add(this.label4);
            this.tabPage2.Controls.Add(this.cmdCreate);
            this.tabPage2.Controls.Add(this.label3);
            this.tabPage2.Controls.Add(this.cmbCoordsys);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // txtFeatureName
            // 
            resources.ApplyResources(this.txtFeatureName, "txtFeatureName");
            this.txtFeatureName.Name = "txtFeatureName";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cmdCreate
            // 
            resources.ApplyResources(this.cmdCreate, "cmdCreate");
            this.cmdCreate.Name = "cmdCreate";
            this.cmdCreate.UseVisualStyleBackColor = true;
            this.cmdCreate.Click += new System.EventHandler(this.cmdCreate_Click_2);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbCoordsys
            // 
            resources.ApplyResources(this.cmbCoordsys, "cmbCoordsys");
            this.cmbCoordsys.FormattingEnabled = true;
            this.cmbCoordsys.Name = "cmbCoordsys";
            this.cmbCoordsys.SelectedIndexChanged += new System.EventHandler(this.cmbCoordsys_SelectedIndexChanged);
            // 
            // cmdOpenShape
            // 
            resources.ApplyResources(this.cmdOpenShape, "cmdOpenShape");
            this.cmdOpenShape.Name = "cmdOpenShape";
            this.cmdOpenShape.UseVisualStyleBackColor = true;
            this.cmdOpenShape.Click += new System.EventHandler(this.cmdOpenShape_Click);
            // 
            // cmdNewShape
            // 
            resources.ApplyResources(this.cmdNewShape, "cmdNewShape");
            this.cmdNewShape.Name = "cmdNewShape";
            this.cmdNewShape.UseVisualStyleBackColor = true;
            this.cmdNewShape.Click += new System.EventHandler(this.cmdNewShape_Click);
            // 
            // txtShapefile
            // 
            resources.ApplyResources(this.txtShapefile, "txtShapefile");
            this.txtShapefile.Name = "txtShapefile";
            this.txtShapefile.ReadOnly = true;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.cmdNewShape);
            this.panel1.Controls.Add(this.cmdOpenShape);
            this.panel1.Controls.Add(this.txtShapefile);
            this.panel1.Name = "panel1";
            // 
            // lblDataSourceInfo
            // 
            resources.ApplyResources(this.lblDataSourceInfo, "lblDataSourceInfo");
            this.lblDataSourceInfo.Name = "lblDataSourceInfo";
            // 
            // frmGetFeature
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblDataSourceInfo);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.cmdDB);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbGDAL);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtGDALDataSource);
            this.Controls.Add(this.lblTheme);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGetFeature";
            this.Load += new System.EventHandler(this.frmGetFeature_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            }

        private System.Windows.Forms.Label lblTheme;
        private System.Windows.Forms.Button cmdDB;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbGDAL;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtGDALDataSource;
        private System.Windows.Forms.Button cmdListFeatures;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TextBox txtFeatureName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button cmdCreate;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbCoordsys;
        private System.Windows.Forms.Button cmdOpenShape;
        private System.Windows.Forms.Button cmdNewShape;
        private System.Windows.Forms.TextBox txtShapefile;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblDataSourceInfo;
        private System.Windows.Forms.Button button3;
        }
    }
