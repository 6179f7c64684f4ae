using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using G4MGDAL;
using G4MShape;
using GIS4Mobile;
using MobileService;
using ObveTia;
using OSGeo.OGR;
using Setup;

namespace Gis4MobileGDAL
{
    /// <summary>
    /// The main window: a theme of the mobile service, its geometry type, the GIS layer it syncs
    /// with and the folder of the theme files, kept in the settings. In batch mode it syncs at
    /// start and closes.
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
            txtThemeFolder.Text = Settings.GetValue("ThemeFolder");
        }

        private void SaveSettings()
        {
            Settings.AddValue("Theme", txtTheme.Text);
            Settings.AddValue("GeoType", (cmbGeoType.SelectedIndex + 1).ToString());
            Settings.AddValue("LayerSpec", txtLayer.Text);
            Settings.AddValue("ThemeFolder", txtThemeFolder.Text);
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
                if (objOleDB == null) AddLog("Connect failed: " + msg);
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

        private void cmdSync_Click(object sender, EventArgs e)
        {
            Sync();
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            if (!m_batch) return;
            Sync();
            Close();
        }

        /// <summary>
        /// Syncs the theme with its GIS layer. A theme row without ROWID whose G4MID the layer
        /// lacks was made on the mobile side and is inserted; one with a ROWID was deleted in the
        /// layer and drops out. A theme row edited later than its layer row updates it. A layer
        /// row whose G4MID the theme lacks was deleted on the mobile side. Then layer rows without
        /// G4MID get one, and the layer is saved as the theme.
        /// </summary>
        private void Sync()
        {
            SaveSettings();
            string spec = txtLayer.Text;
            AddLog("Sync " + txtTheme.Text + " with " + spec.Split('|')[0]);
            G4MFeatureTable tbl;
            int p = spec.IndexOf('@'), q = spec.IndexOf('|', p + 1);
            string driver = (p > 0 && q > p) ? spec.Substring(p + 1, q - p - 1) : "";
            if (driver == "MSAccess" || driver.IndexOf("Ora") >= 0)
            {
                tbl = new OLEDBFeatureTable(spec.Substring(q + 1));
                tbl.Name = spec.Substring(0, p);
            }
            else
                tbl = new GDALFeatureTable(spec);
            if (!tbl.Open(new SyncLog(AddLog)))
            {
                AddLog("Open failed: " + tbl.ErrorMsg);
                tbl.Close();
                return;
            }
            DataTable gis = new DataTable();
            if (tbl.GetDataset(gis, n => { }, AddLog) < 0)
            {
                AddLog("Read failed: " + tbl.ErrorMsg);
                tbl.Close();
                return;
            }
            AddLog("GIS rows: " + gis.Rows.Count);
            ThemeStore store = new ThemeStore(txtThemeFolder.Text);
            DataTable theme = store.Read(txtTheme.Text);
            if (theme != null)
            {
                int inserted = 0, updated = 0, deleted = 0;
                foreach (DataRow row in theme.Rows)
                {
                    DataRow gisRow = FindByG4MID(gis, row["G4MID"].ToString());
                    if (gisRow == null && row["ROWID"].ToString() == "")
                        inserted += tbl.UpdateByDatarowHandler(row, false, false, "", AddLog);
                    else if (gisRow != null && DateOf(row) > DateOf(gisRow))
                        updated += tbl.UpdateByDatarowHandler(row, false, false, gisRow["ROWID"].ToString(), AddLog);
                }
                foreach (DataRow gisRow in gis.Rows)
                {
                    string id = gisRow["G4MID"].ToString();
                    if (id == "" || FindByG4MID(theme, id) != null) continue;
                    if (tbl.DeleteObj(gisRow) < 0) AddLog("Delete failed: " + tbl.ErrorMsg);
                    else deleted++;
                }
                AddLog("Inserted " + inserted + ", updated " + updated + ", deleted " + deleted);
            }
            int newIds = 0;
            foreach (DataRow gisRow in gis.Rows)
            {
                if (gisRow["G4MID"].ToString() != "") continue;
                gisRow["G4MID"] = Guid.NewGuid().ToString();
                newIds += tbl.UpdateByDatarowHandler(gisRow, false, true, gisRow["ROWID"].ToString(), AddLog);
            }
            AddLog("New G4MID " + newIds);
            DataTable result = new DataTable();
            if (tbl.GetDataset(result, n => { }, AddLog) < 0)
                AddLog("Read failed: " + tbl.ErrorMsg);
            else
            {
                store.Save(txtTheme.Text, result);
                AddLog("Theme saved with rows: " + result.Rows.Count);
            }
            tbl.Close();
        }

        private static DataRow FindByG4MID(DataTable dt, string id)
        {
            if (id == "") return null;
            foreach (DataRow row in dt.Rows)
            {
                if (row["G4MID"].ToString() == id) return row;
            }
            return null;
        }

        // An empty date counts as earliest.
        private static DateTime DateOf(DataRow row)
        {
            return row["LastEdited"] is DateTime ? (DateTime)row["LastEdited"] : DateTime.MinValue;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveSettings();
        }
    }
}
