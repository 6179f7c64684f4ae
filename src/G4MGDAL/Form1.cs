using System;
using System.Data.Common;
using System.Windows.Forms;
using G4MGDAL;
using G4MShape;
using ObveTia;
using OSGeo.OGR;
using Setup;

namespace Gis4MobileGDAL
{
    /// <summary>
    /// The main window: a theme of the mobile service, its geometry type and the GIS layer it
    /// syncs with, kept in the settings.
    /// </summary>
    public partial class Form1 : Form
    {
        public OSGeo.OGR.DataSource ogrDataSet = null;
        public DbConnection objOleDB = null;
        private bool m_batch = false;

        public Form1(bool batch, string configName)
        {
            m_batch = batch;
            if (configName != "") Settings.Load(configName);
            Ogr.RegisterAll();
            InitializeComponent();
            txtTheme.Text = Settings.GetValue("Theme");
            cmbGeoType.SelectedIndex = Math.Max(0, Math.Min(2, Settings.GetIntValue("GeoType", 1) - 1));
            txtLayer.Text = Settings.GetValue("LayerSpec");
        }

        private void SaveSettings()
        {
            Settings.AddValue("Theme", txtTheme.Text);
            Settings.AddValue("GeoType", (cmbGeoType.SelectedIndex + 1).ToString());
            Settings.AddValue("LayerSpec", txtLayer.Text);
            Settings.Save();
        }

        /// <summary>
        /// Connects to a data source: MSAccess and Oracle through OLEDBFeatureTable into objOleDB,
        /// the others through the GDAL driver of that name into ogrDataSet. With update 1 a source
        /// that can't be opened is created. Returns whether it got one.
        /// </summary>
        public bool GetDatasource(string driver, string source, string options, int update)
        {
            if (ogrDataSet != null) ogrDataSet.Dispose();
            ogrDataSet = null;
            objOleDB = null;
            if (driver == "MSAccess" || driver.IndexOf("Ora") >= 0)
            {
                string msg = "";
                objOleDB = OLEDBFeatureTable.ConnectDB(source, out msg);
                if (objOleDB == null) AddLog("Connect failed " + source + ": " + msg);
                return objOleDB != null;
            }
            if (driver == "ESRI Shapefiles") driver = "ESRI Shapefile";
            Driver drv = Ogr.GetDriverByName(driver);
            if (drv == null) return false;
            ogrDataSet = drv.Open(source, update);
            if (ogrDataSet == null && update == 1) ogrDataSet = drv.CreateDataSource(source, null);
            return ogrDataSet != null;
        }

        public int GetOLEDBFeatures(ref ComboBox cBox, string strDefault)
        {
            return OLEDBFeatureTable.GetFeatures(ref cBox, strDefault);
        }

        private void AddLog(string txt)
        {
            txtLog.AppendText(txt + Environment.NewLine);
            ToolsQ.WriteLogFile(txt);
        }

        private void cmdGetFeature_Click(object sender, EventArgs e)
        {
            SaveSettings();
            frmGetFeature f = new frmGetFeature(this);
            f.Theme = txtTheme.Text;
            f.geoType = cmbGeoType.SelectedIndex + 1;
            if (f.ShowDialog() == DialogResult.OK)
            {
                txtLayer.Text = f.LayerSpec;
                SaveSettings();
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveSettings();
        }
    }
}
