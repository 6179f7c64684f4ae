/*
 * Lets the user choose an OGR driver and a data source, list the layers in it that have geometry,
 * and then either pick one or create a new one. The choice comes back in LayerSpec as
 * "layer@driver|source", with DialogResult set to OK. On load, the coordinate-system and driver
 * combos are filled from saved settings. Choosing a driver then swaps between the file panel and
 * the tab control, and filling in the source text refreshes the layer list. Every data source is
 * opened through the owning Form1's GetDatasource, and the code here reads and disposes what that
 * call leaves in owner.ogrDataSet or owner.objOleDB.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OracleClient;
using System.Drawing;
using System.Windows.Forms;
using G4MGDAL;
using Gis4MobileGDAL;
using GeoSite;
using ObveTia;
using OSGeo.OGR;
using OSGeo.OSR;
using Setup;
using Forms = System.Windows.Forms;
using OleDb = System.Data.OleDb;

namespace G4MShape
    {
    public partial class frmGetFeature : Form
        {
        /// <summary>
        /// Set by the caller before the dialog is shown. ListFeatures uses 1, 2 and 3 to pick the
        /// Point, Line or Polygon tab caption. The create handlers map 2 to line, 3 to polygon, and
        /// any other value to point.
        /// </summary>
        public int geoType = 0;
        /// <summary>
        /// The Form1 given to the constructor. Every data source is opened through it, and its
        /// ogrDataSet and objOleDB fields carry the opened source back to this form.
        /// </summary>
        private Form1 owner;
        /// <summary>
        /// Read by the caller after the dialog closes, and cleared on cancel. For example, layer
        /// "roads" with driver "ESRI Shapefiles" and source "C:\data" gives "roads@ESRI
        /// Shapefiles|C:\data".
        /// </summary>
        public string LayerSpec="";
        /// <summary>
        /// When it is non-empty at load, the create controls and the prompt label are shown. It
        /// also becomes the default file name in cmdNewShape_Click.
        /// </summary>
        public string Theme = "";
        /// <summary>
        /// The argument is cast straight to Form1, so anything else throws an InvalidCastException
        /// before the controls exist.
        /// </summary>
        public frmGetFeature(object f)
            {
            owner = (Form1)f;
            InitializeComponent();
            }

        /// <summary>
        /// Runs on every driver change, including the selection made during load. It switches the
        /// layout and reloads the source last saved for this combo position.
        /// </summary>
        private void cmbGDAL_SelectedIndexChanged(object sender, EventArgs e)
            {
            string key = "GDALDATASOURCE";
            // The saved source is keyed by the combo index and not the driver name. Selecting
            // index 2 reads "GDALDATASOURCE2", so changing the item order in frmGetFeature_Load
            // would mix up the saved sources.
            string s = Setup.Settings.GetValue(key+ this.cmbGDAL.SelectedIndex.ToString());
            // Any driver whose lowercased text contains "file" takes this branch: "ESRI
            // Shapefiles" and "MapInfo File" both do, and DGN is added by exact match. These
            // drivers work from a single file chosen in panel1 instead of from the layer tabs.
            if (cmbGDAL.Text.ToLower().IndexOf("file")>=0|| cmbGDAL.Text=="DGN")
                {
                txtShapefile.Text = Setup.Settings.GetValue("lastshape");
                tabControl1.Visible = false;
                lblDataSourceInfo.Visible = this.txtGDALDataSource.Visible = false;
                label1.Visible = false;
                // panel1 is given the tab control's position and size, so it shows in the same
                // place while the tab control is hidden.
                panel1.Location = tabControl1.Location;
                panel1.Size = tabControl1.Size;
                panel1.Visible = true;
                cmdDB.Visible = false;
                // With "MapInfo File" selected, this gives the captions "Select MapInfo File" and
                // "Create MapInfo File".
                cmdOpenShape.Text = "Select "+cmbGDAL.Text;
                cmdNewShape.Text = "Create "+cmbGDAL.Text;
                }
            else if (cmbGDAL.Text == "PostgreSQL" || cmbGDAL.Text=="MSSQLSpatial"|| cmbGDAL.Text.IndexOf("Ora")>=0)
                {
                // "Oracle Spatial" gets here through the "Ora" substring. The database drivers use
                // the tab control, with cmdDB opening a connection dialog.
                lblDataSourceInfo.Visible = this.txtGDALDataSource.Visible = true;
                lblDataSourceInfo.Text = "Datasource connection details";
                panel1.Visible= false;
                tabControl1.Visible = true;
                cmdDB.Visible = true;
                label1.Visible = true;
                }
            else if (cmbGDAL.Text == "Geopackage")
                {
                lblDataSourceInfo.Visible = this.txtGDALDataSource.Visible = true;
                lblDataSourceInfo.Text = "Geopackage file";
                panel1.Visible = false;
                tabControl1.Visible = true;
                cmdDB.Visible = true;
                label1.Visible = true;
                }
            else
                {
                // "MSAccess" has "Acces" starting at position 2, so it gets the .mdb hint. Any
                // other driver that reaches this branch gets an empty hint.
                if (cmbGDAL.Text.IndexOf("Acces") > 0) lblDataSourceInfo.Text = "Access connection - select .mdb file";
                else lblDataSourceInfo.Text = "";
                lblDataSourceInfo.Visible = true;
                panel1.Visible = false;
                tabControl1.Visible = true;
                cmdDB.Visible = true;
                label1.Visible = true;
                lblDataSourceInfo.Visible= this.txtGDALDataSource.Visible= true;
                }
            // This assignment fires txtGDALDataSource_TextChanged, so the layer list reloads
            // silently for the new driver. The layout above is already set up by then.
            txtGDALDataSource.Text = s;
            // Stores the driver name that frmGetFeature_Load reselects the next time the form
            // opens.
            Settings.AddValue("ogrDriver", cmbGDAL.Text);
            Settings.Save();
            }

        private void cmdShapeFileFldr_Click(object sender, EventArgs e)
            {

            }

        /// <summary>
        /// Asks for the data source in the way each driver needs: a file dialog, a folder dialog,
        /// or a connection dialog. On OK, the result goes into txtGDALDataSource, which also
        /// refreshes the list. It is saved under the index key, and in most branches the OK button
        /// is enabled.
        /// </summary>
        private void cmdDB_Click(object sender, EventArgs e)
            {
            // Only an exact match on "MSAccess" is handled here. The branches further down test
            // for substrings.
            if (cmbGDAL.Text == "MSAccess")
                {
                OpenFileDialog of = new OpenFileDialog();
                of.Filter = "*.mdb|*.mdb";
                of.FileName = txtGDALDataSource.Text;
                if (of.ShowDialog()== DialogResult.OK)
                    {
                    txtGDALDataSource.Text = of.FileName;
                    Settings.AddValue("GDALDATASOURCE"+cmbGDAL.SelectedIndex.ToString(), txtGDALDataSource.Text);
                    Settings.Save();
                    button1.Enabled = true;
                    }
                }
            else if (cmbGDAL.Text == "Geopackage")
                {
                OpenFileDialog of = new OpenFileDialog();
                of.Filter = "*.gpkg|*.gpkg";
                of.FileName = txtGDALDataSource.Text;
                if (of.ShowDialog() == DialogResult.OK)
                    {
                    txtGDALDataSource.Text = of.FileName;
                    Settings.AddValue("GDALDATASOURCE" + cmbGDAL.SelectedIndex.ToString(), txtGDALDataSource.Text);
                    Settings.Save();
                    button1.Enabled = true;
                    }
                }
            else if (cmbGDAL.Text=="MSSQLSpatial")
                {
                // The connection dialog starts from the current text, so editing keeps the
                // existing connection string.
                frmSQL f = new frmSQL();
                f.ConnectString = txtGDALDataSource.Text;
                if (f.ShowDialog()== DialogResult.OK)
                    {
                    txtGDALDataSource.Text = f.ConnectString;
                    Setup.Settings.AddValue("GDALDATASOURCE" + cmbGDAL.SelectedIndex.ToString(), txtGDALDataSource.Text);
                    Setup.Settings.Save();
                    this.button1.Enabled = true;
                    }
                }
            else if (cmbGDAL.Text.IndexOf("Ora")>=0)
                {
                // The try covers both creating and showing frmORA. Any exception from either is
                // reported as a missing Oracle client.
                try
                    {
                    frmORA f = new frmORA();
                    f.ConnectString = txtGDALDataSource.Text;
                    if (f.ShowDialog() == DialogResult.OK)
                        {
                        txtGDALDataSource.Text = f.ConnectString;
                        Setup.Settings.AddValue("GDALDATASOURCE" + cmbGDAL.SelectedIndex.ToString(), txtGDALDataSource.Text);
                        Setup.Settings.Save();
                        this.button1.Enabled = true;
                        }


                    }
                catch (Exception e2)
                    {
                    System.Windows.Forms.MessageBox.Show("Error. Do you have access to Oracle? You must install Oracle Client!");
                    }
                }
            else if (cmbGDAL.Text.IndexOf("Post") >= 0)
                {
                frmPG f = new frmPG();
                f.ConnectString = txtGDALDataSource.Text;
                if (f.ShowDialog() == DialogResult.OK)
                    {
                    txtGDALDataSource.Text = f.ConnectString;
                    Setup.Settings.AddValue("GDALDATASOURCE" + cmbGDAL.SelectedIndex.ToString(), txtGDALDataSource.Text);
                    Setup.Settings.Save();
                    this.button1.Enabled = true;
                    }
                }
            else
                {
                // The dialog starts in the current text if that is a folder, otherwise in its
                // parent folder. An empty text leaves the default start folder.
                OpenFileDialog of = new OpenFileDialog();
                if (this.txtGDALDataSource.Text.Length > 0)
                    {
                    if (System.IO.Directory.Exists(this.txtGDALDataSource.Text))
                        of.InitialDirectory = this.txtGDALDataSource.Text;
                    else if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(txtGDALDataSource.Text)))
                        of.InitialDirectory = System.IO.Path.GetDirectoryName(txtGDALDataSource.Text);
                    }
                if (cmbGDAL.Text.IndexOf("MSAccess") >= 0)
                    {
                    of.Filter = "Access (*.mdb)|*.mdb";
                    of.Title = "Select access database-file";
                    if (System.IO.File.Exists(this.txtGDALDataSource.Text)) of.FileName = this.txtGDALDataSource.Text;
                    if (of.ShowDialog() == DialogResult.OK)
                        {
                        txtGDALDataSource.Text = of.FileName;
                        Setup.Settings.AddValue("GDALDATASOURCE" + cmbGDAL.SelectedIndex.ToString(), txtGDALDataSource.Text);
                        Setup.Settings.Save();
                        this.button1.Enabled = true;
                        }
                    }
                else if (cmbGDAL.Text.IndexOf("MapInfo") >= 0)
                    {
                    of.Filter = "MapInfo tab (*.tab)|*.tab";
                    of.Title = "Select any tab file";
                    if (of.ShowDialog() == DialogResult.OK)
                        {
                        // For MapInfo the data source is the folder holding the chosen .tab file,
                        // not the file itself, so every table in that folder can be listed.
                        txtGDALDataSource.Text = System.IO.Path.GetDirectoryName(of.FileName);
                        Setup.Settings.AddValue("GDALDATASOURCE" + cmbGDAL.SelectedIndex.ToString(), txtGDALDataSource.Text);
                        Setup.Settings.Save();
                        this.button1.Enabled = true;
                        }
                    }

                else if (cmbGDAL.Text.IndexOf("SQLite") >= 0)
                    {
                    of.Filter = "sqlite filer (*.sqlite)|*.sqlite";
                    of.Title = "Select sqllite file";
                    if (of.ShowDialog() == DialogResult.OK)
                        {
                        txtGDALDataSource.Text = of.FileName;
                        Setup.Settings.AddValue("GDALDATASOURCE" + cmbGDAL.SelectedIndex.ToString(), txtGDALDataSource.Text);
                        Setup.Settings.Save();
                        }
                    }
                else if (cmbGDAL.Text.IndexOf("Shape") >= 0)
                    {
                    // Shapefile sources are folders, so a folder browser is used. It starts at the
                    // current text.
                    FolderBrowserDialog fo = new FolderBrowserDialog();
                    fo.SelectedPath = txtGDALDataSource.Text;
                    fo.Description = "Select folder where files are placed";
                    fo.ShowNewFolderButton = true;

                    if (fo.ShowDialog() == DialogResult.OK)
                        {
                        txtGDALDataSource.Text = fo.SelectedPath;
                        Setup.Settings.AddValue("GDALDATASOURCE" + cmbGDAL.SelectedIndex.ToString(), txtGDALDataSource.Text);
                        Setup.Settings.Save();
                        this.button1.Enabled = true;
                        }
                    }
                }
            }
        /// <summary>
        /// Fills listBox1 from the current source, then selects selName if one is given. For an OGR
        /// data set, each layer whose geometry type can be read and is not wkbNone is added as
        /// "name : Type" with the "wkb" prefix removed; for example, wkbPoint25D gives "roads :
        /// Point25D". Without an OGR data set, the names come from owner.GetOLEDBFeatures.
        /// Exceptions are swallowed unless showError is true.
        /// </summary>
        private void ListFeatures(bool showError, string selName)
            {
            // Declared outside the try so that the error message names the layer being read when
            // the failure happened.
            string layerName="";
            try
                {
                listBox1.Items.Clear();
                if (cmbGDAL.Text.ToLower().IndexOf("mapinfoxx")>=0)
                    {
                    // mapinfo listing 
                    string s = txtGDALDataSource.Text;
                    // If the text is a file path rather than a folder, its parent folder is
                    // listed. Each *.tab file is added by its base name.
                    if (!System.IO.Directory.Exists(s))
                        s = System.IO.Path.GetDirectoryName(s);
                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(s);
                    foreach(System.IO.FileInfo fi in di.GetFiles("*.tab"))
                        {
                        string s1 = System.IO.Path.GetFileNameWithoutExtension(fi.Name);
                        this.listBox1.Items.Add(s1);
                        }
                    }
                else
                    {
                    // An empty source leaves the list cleared and opens nothing.
                    if (txtGDALDataSource.Text.Length > 0)
                        {
                        owner.GetDatasource(cmbGDAL.Text, this.txtGDALDataSource.Text, "", 0);
                        if (owner.ogrDataSet != null)
                            {
                            if (this.geoType == 1) this.tabPage1.Text = "Select feature (Point)";
                            if (this.geoType == 2) this.tabPage1.Text = "Select feature (Line)";
                            if (this.geoType == 3) this.tabPage1.Text = "Select feature (Polygon)";
                            // listBox1 is sorted, so the entries end up in alphabetical order and
                            // not in layer-index order.
                            for (int x = 0; x < owner.ogrDataSet.GetLayerCount(); x++)
                                {
                                Layer l = owner.ogrDataSet.GetLayerByIndex(x);
                                layerName = l.GetName();
                                wkbGeometryType t = wkbGeometryType.wkbNone;
                                // A layer whose geometry type cannot be read is treated as having
                                // no geometry and is left out of the list.
                                try
                                    {
                                    t = l.GetGeomType();
                                    }
                                catch 
                                    {
                                    t = wkbGeometryType.wkbNone;
                                    }
                                if (t != wkbGeometryType.wkbNone)
                                    {
                                    int i = this.listBox1.Items.Add(layerName + " : " + t.ToString().Replace("wkb", ""));
                                    }
                                }
                            // The data set is disposed and the field nulled, so later checks of
                            // owner.ogrDataSet don't find a disposed object.
                            owner.ogrDataSet.Dispose();
                            owner.ogrDataSet = null;
                            }
                        else
                            {
                            // A temporary ComboBox collects the names from the owner, which are
                            // then copied into the list one by one.
                            ComboBox c = new ComboBox();
                            owner.GetOLEDBFeatures(ref c, "");
                            for (int i = 0; i < c.Items.Count; i++)
                                {
                                this.listBox1.Items.Add(c.Items[i]);
                                }

                            }
                        }
                    }
                if (selName != "")
                    {
                    // The loop doesn't stop at the first hit, so if several entries match, the
                    // last one stays selected.
                    for (int i = 0; i < this.listBox1.Items.Count; i++)
                        {
                        // The entry of that name: "roads" selects "roads : Point25D", not
                        // "roads2 : Point25D".
                        if (this.listBox1.Items[i].ToString() == selName || this.listBox1.Items[i].ToString().IndexOf(selName + " : ") == 0)
                            this.listBox1.SelectedIndex = i;
                        }
                    }
                }
            catch (Exception e)
                {
                // txtGDALDataSource_TextChanged passes false, so refreshes caused by typing or by
                // code show no errors. The button handlers pass true.
                if (showError)
                    {
                    MessageBox.Show("Error in GetFeatures ("+layerName+") "+ e.Message);
                    }
                }
            }

        private void cmdListFeatures_Click(object sender, EventArgs e)
            {
            
            // Shows errors, unlike the refresh triggered by a text change.
            ListFeatures(true, "");
            return;
            }

        /// <summary>
        /// Builds LayerSpec and closes with OK. On the first tab it uses the selected list entry.
        /// On the create tab it only closes when the typed name equals a whole list entry;
        /// otherwise nothing happens.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
            {
            if (tabControl1.SelectedIndex == 0)
                {
                string s = listBox1.Text;
                // "esri shapefiles" and "mapinfo file" have "file" after position 0, so for these
                // drivers the name comes from txtFeatureName. The open and new-file handlers fill
                // that box from the chosen file name.
                if (cmbGDAL.Text.ToLower().IndexOf("file") > 0)
                    s = txtFeatureName.Text;
                // Removes the type suffix: "roads : Point25D" becomes "roads". The test is p > 0,
                // so a name with no separator is used as it is.
                int p = s.IndexOf(" : ");
                if (p>0)
                    s = s.Substring(0, p).Trim();
                this.LayerSpec= s+"@"+this.cmbGDAL.Text+"|"+this.txtGDALDataSource.Text;
                this.DialogResult = DialogResult.OK;
                return;
                }
            for (int i = 0; i < this.listBox1.Items.Count; i++)
                {
                // An entry matches only if the text is identical, including any " : Type" suffix.
                // The suffix is removed again before LayerSpec is built.
                if (this.txtFeatureName.Text == this.listBox1.Items[i].ToString())
                    {
                    string s = txtFeatureName.Text;
                    int p = s.IndexOf(" : ");
                    if (p > 0)
                        s = s.Substring(0, p).Trim();
                    this.LayerSpec = s + "@" + this.cmbGDAL.Text + "|" + this.txtGDALDataSource.Text;
                    this.DialogResult = DialogResult.OK;
                   }
                }
            }

        /// <summary>
        /// Sets up the prompt and the create controls from Theme, fills the coordinate-system list,
        /// and then the driver list. Selecting the driver at the end starts
        /// cmbGDAL_SelectedIndexChanged, which loads the saved source and the layer list.
        /// </summary>
        private void frmGetFeature_Load(object sender, EventArgs e)
            {
            // With no Theme the create controls and the new-file button are hidden, so the dialog
            // can only pick an existing layer.
            if (Theme.Length > 0)
                {
                lblTheme.Text ="Select GIS feature to match "+ Theme;
                bool b = true;
                txtFeatureName.Visible= cmdCreate.Visible= cmbCoordsys.Visible = label4.Visible = label3.Visible=b;
                }
            else
                {
                lblTheme.Text = "";
                bool b = false;
                txtFeatureName.Visible = cmdCreate.Visible = cmbCoordsys.Visible = label4.Visible= label3.Visible= b;
                this.cmdNewShape.Visible = false;
                }
            // Coordinatsystem check settings
            int epsg = Setup.Settings.GetIntValue("SRS",1);
            // Each SelectedIndex assignment below fires cmbCoordsys_SelectedIndexChanged, which
            // writes the chosen code back to the "SRS" setting.
            cmbCoordsys.Items.Clear();
            cmbCoordsys.Items.Add("EPSG:4326 (Lat,Lon,WGS 84");
            cmbCoordsys.Items.Add("EPSG:7416 (ETRS89 med kote");
            // The stored value defaults to 1, which matches no entry, so the selection then falls
            // back to index 0 (EPSG:4326).
            if (epsg == 7416) cmbCoordsys.SelectedIndex = 1;
            // i runs from 28 to 37 and adds EPSG 25828 to 25837, UTM zones 28 N to 37 N. "258" + i
            // gives "25832" for i = 32, which is the same as 25800 + 32 in the match test.
            for (int i = 28; i < 38; i++)
                {
                cmbCoordsys.Items.Add("EPSG:258"+i.ToString()+ " (UTM Zone "+i.ToString()+" N");
                if (epsg == 25800 + i) cmbCoordsys.SelectedIndex = cmbCoordsys.Items.Count - 1;
                }
            if (cmbCoordsys.SelectedIndex < 0) cmbCoordsys.SelectedIndex = 0;

            this.cmbGDAL.Items.Clear();
            string driver = Setup.Settings.GetValue("ogrDriver");
            for (int i = 0; i < Ogr.GetDriverCount(); i++)
                {
                Driver d = Ogr.GetDriver(i);
                string x = d.name;
                bool b = d.TestCapability("ODrCCreateDataSource");
                Console.WriteLine(x);
                if (x.ToUpper().IndexOf("OCI") >= 0) x = "OCI";
                }
            // This fixed order sets the combo indexes used in the GDALDATASOURCE keys. "ESRI
            // Shapefiles" is index 0, "MapInfo File" is index 6.
            cmbGDAL.Items.Add("ESRI Shapefiles");
            cmbGDAL.Items.Add("Oracle Spatial");
            cmbGDAL.Items.Add("PostgreSQL");
            cmbGDAL.Items.Add("MSSQLSpatial");
            cmbGDAL.Items.Add("SQLite");
            cmbGDAL.Items.Add("MSAccess");
            cmbGDAL.Items.Add("MapInfo File");
          
            // Select previous     
                       
            for (int i = 0; i < this.cmbGDAL.Items.Count; i++)
                {
                // Reselects the driver saved by cmbGDAL_SelectedIndexChanged; if none matches, the
                // first entry is used. Setting SelectedIndex fires that handler, which loads the
                // source and the layer list.
                if (this.cmbGDAL.Items[i].ToString() == driver)
                    this.cmbGDAL.SelectedIndex = i;
                }
            if (this.cmbGDAL.SelectedIndex < 0) this.cmbGDAL.SelectedIndex = 0;
            }

        private void button2_Click(object sender, EventArgs e)
            {
            // LayerSpec is cleared, so a caller that reads it after a cancel gets an empty string.
            LayerSpec = "";
            DialogResult = DialogResult.Cancel;
            }

        private void txtGDALDataSource_TextChanged(object sender, EventArgs e)
            {
           // Fires on every change, including the ones made by code in other handlers. Errors are
           // not shown here.
           ListFeatures(false,"");
            }

        private void cmdCreate_Click(object sender, EventArgs e)
            {

            
            }

        /// <summary>
        /// Stores only the numeric code. "EPSG:25832 (UTM Zone 32 N" is cut at the first space to
        /// "EPSG:25832", then the prefix is removed to leave "25832". There is no Settings.Save
        /// call here.
        /// </summary>
        private void cmbCoordsys_SelectedIndexChanged(object sender, EventArgs e)
            {
            string s = cmbCoordsys.Text;
            int p = s.IndexOf(' ');
            if (p > 0) s = s.Substring(0, p).Trim();
            s = s.Replace("EPSG:", "");
            Settings.AddValue("SRS", s);
            }

        /// <summary>
        /// True only for a non-empty name made of letters, digits and '_', '.', '$' or '#'.
        /// "roads_2" passes; "my roads" and "roads : Point25D" fail because of the space and the
        /// colon. It is checked before a name is placed into SQL text.
        /// </summary>
        private static bool IsSafeTableName(string name)
            {
            if (string.IsNullOrEmpty(name)) return false;
            foreach (char ch in name)
                {
                if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '.' && ch != '$' && ch != '#') return false;
                }
            return true;
            }

        /// <summary>
        /// Creates the layer named in txtFeatureName in the current source, opened in mode 1. For
        /// an OGR data set it makes the layer with the chosen CRS and a geometry type from geoType,
        /// then adds a G4MID string field. For OLE DB connections it runs CREATE TABLE for Access
        /// or Oracle. Finally the list is reloaded with the new name selected.
        /// </summary>
        private void cmdCreate_Click_2(object sender, EventArgs e)
            {
           
            try
                {
                if (this.owner.GetDatasource(cmbGDAL.Text, this.txtGDALDataSource.Text, "", 1))
                    {
                    if (owner.ogrDataSet != null)
                        {
                        SpatialReference s = new SpatialReference("");
                        // Check seting first
                        string scrs = Setup.Settings.GetValue("SRS");
                        // The saved "SRS" value comes before the combo. Because changing the combo
                        // also writes SRS, the two normally agree. If SRS is empty, "EPSG:7416
                        // (ETRS89 med kote" is reduced to "7416".
                        if (scrs == "")
                            {
                            scrs = cmbCoordsys.Text;
                            int p = scrs.IndexOf(' ');
                            if (p > 0)
                                scrs = scrs.Substring(0, p).Trim();
                            scrs = scrs.Replace("EPSG:", "");
                            }
                        string test = "Create CRS " + scrs;
                        // A value that is not a number throws a FormatException here, which the
                        // catch below shows in a message box.
                        s.ImportFromEPSG(Int32.Parse(scrs));
                        test = "Create Layer " + txtFeatureName.Text + " " + this.geoType.ToString() + " ";
                        Layer l = null;
                        string[] sOpt = { "", "" };
                        sOpt[0] = "SRID=" + scrs;
                        sOpt[1] = "DIM=2";
                        
                        // geoType 2 gives a 2.5D line string and 3 gives a 2.5D polygon. Any other
                        // value, including 0 and 1, gives a 2.5D point layer.
                        if (geoType == 2) l = owner.ogrDataSet.CreateLayer(txtFeatureName.Text, s,
                            wkbGeometryType.wkbLineString25D, (string[])null);
                        else if (geoType == 3) l = owner.ogrDataSet.CreateLayer(txtFeatureName.Text, s,
                            wkbGeometryType.wkbPolygon25D, (string[])null);
                        else l = owner.ogrDataSet.CreateLayer(txtFeatureName.Text, s,
                            wkbGeometryType.wkbPoint25D, (string[])null);
                        FieldType ft = new FieldType();
                        ft = FieldType.OFTString;
                        // Every created layer gets this 36-character string field. The Access and
                        // Oracle tables below get a G4MID column of the same width.
                        FieldDefn fd = new FieldDefn("G4MID", ft);
                        fd.SetWidth(36);
                        // The second argument is OGR's approx_ok flag, which lets the driver
                        // adjust the field definition if it can't store it exactly.
                        l.CreateField(fd, 1);
                        string name = l.GetName();

                        // The layer is disposed before the data set that owns it.
                        l.Dispose();
                        owner.ogrDataSet.Dispose();
                        Forms.MessageBox.Show("Feature created");
                        this.tabControl1.SelectedIndex = 0;
                        }
                    else if (owner.objOleDB != null)
                        {
                        // The name is checked before it goes into the CREATE TABLE text, so spaces
                        // and punctuation are rejected with a message.
                        if (!IsSafeTableName(txtFeatureName.Text))
                            {
                            Forms.MessageBox.Show("Invalid feature name");
                            }
                        else if (cmbGDAL.Text.IndexOf("MSAccess") >= 0)
                            {
                            // For the Access driver, the owner's connection is cast to
                            // OleDbConnection, so any other connection type throws here and the
                            // catch reports it.
                            OleDb.OleDbConnection conn = (OleDb.OleDbConnection)owner.objOleDB;
                            // COUNTER makes ID an Access autonumber column next to the
                            // 36-character G4MID.
                            string qr = "CREATE TABLE " + txtFeatureName.Text + " (G4MID CHAR(36),ID COUNTER NOT NULL)";
                            using (OleDb.OleDbCommand cmd = new OleDb.OleDbCommand(qr, conn))
                                {
                                cmd.ExecuteNonQuery();
                                }
                            Forms.MessageBox.Show("Feature created");
                            this.tabControl1.SelectedIndex = 0;
                            }
                        else
                            {
                            // Oracle
                            string qr = "create table " + txtFeatureName.Text + " (ROW_ID number(38) not null unique,"
                                + "G4MID varchar2(36), "
                                + "GEOMETRY SDO_GEOMETRY)";
                            // The as cast means a connection that is not an OracleConnection skips
                            // both statements without a message.
                            OracleConnection conn = owner.objOleDB as OracleConnection;
                            if (conn != null)
                                {
                                using (OracleCommand cmd = new OracleCommand(qr, conn))
                                    {
                                    cmd.ExecuteNonQuery();
                                    }
                                // Registers the GEOMETRY column in Oracle's spatial metadata with
                                // X and Y ranges of -180 to 180, tolerance 0.005 and SRID 4326.
                                qr = "insert into user_sdo_geom_metadata (table_name,column_name,diminfo,srid)" +
                                " values ('TABLE_NAME','GEOMETRY', sdo_dim_array(sdo_dim_element('X',-180,180,0.005),sdo_dim_element('Y',-180,180,0.005)), 4326)";
                                // string.Replace is case-sensitive. Only the uppercase placeholder
                                // is replaced; the lowercase table_name column in the insert list
                                // is left alone. Oracle keeps the table's name in upper case.
                                qr = qr.Replace("TABLE_NAME", txtFeatureName.Text.ToUpper());
                                using (OracleCommand cmd = new OracleCommand(qr, conn))
                                    {
                                    cmd.ExecuteNonQuery();
                                    }
                                Forms.MessageBox.Show("Feature created");
                                this.tabControl1.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                // Runs whenever no exception was thrown, even if GetDatasource returned false. The
                // new name is selected through the "name : " prefix match in ListFeatures.
                ListFeatures(true, this.txtFeatureName.Text);
                }
            catch (Exception e2)
                {
                // A failed create leaves no data source open.
                if (owner.ogrDataSet != null) owner.ogrDataSet.Dispose();
                // Shows the message of any failure from opening, parsing or creating.
                MessageBox.Show(e2.Message);
                }
            }

        private void tabPage1_Click(object sender, EventArgs e)
            {
            

            }

        /// <summary>
        /// Lets the user pick an existing .shp, .TAB or .dgn file. It sets the data source and the
        /// feature name from the chosen path, saves the source under the index key, and enables OK.
        /// </summary>
        private void cmdOpenShape_Click(object sender, EventArgs e)
            {
            OpenFileDialog of = new OpenFileDialog();
            if (System.IO.Directory.Exists(txtGDALDataSource.Text))
                of.InitialDirectory = txtGDALDataSource.Text;
            of.Filter = "*.shp|*.shp";
            // The MapInfo and DGN checks come after the default, so for those drivers they replace
            // the *.shp filter.
            if (cmbGDAL.Text.IndexOf("MapInfo") >= 0)
                {
                of.Filter = "*.TAB|*.TAB";
                }
            if (cmbGDAL.Text.IndexOf("DGN") >= 0)
                {
                of.Filter = "*.dgn|*.dgn";
                }
            if (of.ShowDialog() == DialogResult.OK)
                {
                txtShapefile.Text = of.FileName;
                // For DGN the file itself is the data source. Only the else branch sets
                // txtFeatureName and runs CheckMapInfo.
                if (cmbGDAL.Text == "DGN")
                    {
                    // The filename is the dgn-file
                    txtGDALDataSource.Text = this.txtShapefile.Text;
                    }
                else
                    {
                    // The parent folder becomes the source, and the base name, such as "roads"
                    // from "C:\data\roads.TAB", becomes the feature name. Setting the source also
                    // refreshes the list silently.
                    txtGDALDataSource.Text = System.IO.Directory.GetParent(txtShapefile.Text).ToString();
                    txtFeatureName.Text = System.IO.Path.GetFileNameWithoutExtension(of.FileName);
                    CheckMapInfo();
                    }
                Settings.AddValue("GDALDATASOURCE" + cmbGDAL.SelectedIndex.ToString(), txtGDALDataSource.Text);
                Settings.Save();
                button1.Enabled = true;
                }
            }

        /// <summary>
        /// Only for MapInfo drivers: opens the folder in mode 1 and finds the layer named in
        /// txtFeatureName. If that layer has no features, one empty feature is written and synced
        /// to disk. The data set is disposed before returning.
        /// </summary>
        private void CheckMapInfo()
            {
            Layer l = null;
            if (cmbGDAL.Text.IndexOf("MapInfo") >= 0)
                {
                owner.GetDatasource(cmbGDAL.Text, this.txtGDALDataSource.Text, "", 1);
                if (owner.ogrDataSet != null)
                    {
                    // The direct name lookup is tried first. If it returns null, every layer name
                    // is converted with ToolsQ.DanishTxt and compared instead.
                    l = owner.ogrDataSet.GetLayerByName(txtFeatureName.Text);
                    if (l == null)
                        {
                        for (int i = 0; i < owner.ogrDataSet.GetLayerCount(); i++)
                            {
                            l = owner.ogrDataSet.GetLayerByIndex(i);
                            if (ToolsQ.DanishTxt(l.GetName()) == txtFeatureName.Text)
                                break;
                            // Reset on each miss so that l is non-null after the loop only if the
                            // break was taken.
                            l = null;
                            }
                        }
                    // Reached when either lookup found the layer.
                    if (l != null)
                        {
                        FeatureDefn fd2 = l.GetLayerDefn();
                        // The argument 1 is OGR's force flag, so the driver counts the features
                        // even when that is slow.
                        if (l.GetFeatureCount(1) == 0)
                            {
                            // Indsæt en tom
                            Feature f = new Feature(fd2);
                            l.CreateFeature(f);
                            l.SyncToDisk();
                            f.Dispose();
                            }
                        // The definition and the layer are disposed before the data set below.
                        fd2.Dispose();
                        l.Dispose();
                        }
                    owner.ogrDataSet.Dispose();
                    }
                }
            return;
            }
        /// <summary>
        /// Creates a new shapefile or MapInfo table at a path chosen in a save dialog, which
        /// defaults to Theme + ".shp". A .TAB path is made by copying template files; other paths
        /// get a new OGR layer in EPSG:4326. The source is saved and OK enabled even if an error
        /// was shown.
        /// </summary>
        private void cmdNewShape_Click(object sender, EventArgs e)
            {
            SaveFileDialog of = new SaveFileDialog();
            of.FileName = Theme + ".shp";
            if (System.IO.Directory.Exists(txtGDALDataSource.Text))
                of.InitialDirectory = txtGDALDataSource.Text;
            of.Filter = "*.shp|*.shp";
            if (cmbGDAL.Text.IndexOf("MapInfo") >= 0)
                {
                of.Filter = "*.TAB|*.TAB";
                }
            if (of.ShowDialog() == DialogResult.OK)
                {
                txtShapefile.Text = of.FileName;
                txtGDALDataSource.Text = System.IO.Directory.GetParent(txtShapefile.Text).ToString();
                try
                    {
                    txtFeatureName.Text = System.IO.Path.GetFileNameWithoutExtension(txtShapefile.Text);
                    // A path containing ".TAB" in upper case after position 0 is created by
                    // copying, without going through the OGR driver.
                    if (txtShapefile.Text.ToUpper().IndexOf(".TAB") > 0)
                        {
                        // only create on first type
                        string s = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                        // CodeBase is a URI, so the "file:" prefix is removed to leave a plain
                        // folder path.
                        s = s.Replace("file:\\", "").Replace("file:", "");
                        s = s.Replace("\\Debug","").Replace("\\Release", "");
                        // Climbs from the program folder, with Debug or Release removed, until a
                        // MapInfo subfolder is found or the path is 5 characters or shorter. For
                        // "C:\App\bin" it checks "C:\App\bin\MapInfo", then "C:\App\MapInfo".
                        while (!System.IO.Directory.Exists(s + @"\MapInfo") && s.Length > 5)
                            {
                            s = System.IO.Path.GetDirectoryName(s);
                            }
                        s = s + @"\MapInfo\empty";
                        string s1 = txtGDALDataSource.Text + "\\" + System.IO.Path.GetFileNameWithoutExtension(txtShapefile.Text);
                        // The four template files are copied to the new base name, overwriting any
                        // files with the same name.
                        System.IO.File.Copy(s + ".TAB", s1 + ".TAB",true);
                        System.IO.File.Copy(s + ".MAP", s1 + ".MAP", true);
                        System.IO.File.Copy(s + ".DAT", s1 + ".DAT", true);
                        System.IO.File.Copy(s + ".ID", s1 + ".ID", true);
                        System.Windows.Forms.MessageBox.Show("Feature created "+ txtShapefile.Text);
                        this.tabControl1.SelectedIndex = 0;
                        }
                    else if (this.owner.GetDatasource(cmbGDAL.Text, this.txtGDALDataSource.Text, "", 1))
                        {
                        if (owner.ogrDataSet != null)
                            {
                            SpatialReference s = new SpatialReference("");
                            // Always EPSG:4326 here, unlike cmdCreate_Click_2, which uses the
                            // saved or chosen CRS.
                            s.ImportFromEPSG(4326);
                            string test = "Create Layer " + txtShapefile.Text + " " + this.geoType.ToString() + " ";
                            Layer l = null;
                            if (geoType == 2) l = owner.ogrDataSet.CreateLayer(txtFeatureName.Text, s,
                                wkbGeometryType.wkbLineString25D, (string[])null);
                            else if (geoType == 3) l = owner.ogrDataSet.CreateLayer(txtFeatureName.Text, s,
                                wkbGeometryType.wkbPolygon25D, (string[])null);
                            else l = owner.ogrDataSet.CreateLayer(txtFeatureName.Text, s,
                                wkbGeometryType.wkbPoint25D, (string[])null);
                            FieldType ft = new FieldType();
                            ft = FieldType.OFTString;
                            FieldDefn fd = new FieldDefn("G4MID", ft);
                            fd.SetWidth(36);
                            l.CreateField(fd, 1);
                            string name = l.GetName();
                            l.Dispose();
                            owner.ogrDataSet.Dispose();
                            System.Windows.Forms.MessageBox.Show("Feature created "+ txtShapefile.Text);
                            this.tabControl1.SelectedIndex = 0;
                            }
                        }
                    // Runs after either kind of create. For MapInfo it adds one empty feature to a
                    // table that has none.
                    CheckMapInfo();
                    }
                catch (Exception e2)
                    {
                    MessageBox.Show(e2.Message);
                    }
                // Saved after the try, so the folder is kept even when creation failed.
                Settings.AddValue("GDALDATASOURCE" + cmbGDAL.SelectedIndex.ToString(), txtGDALDataSource.Text);
                Settings.Save();
                button1.Enabled = true;
                }

            }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
            {
            // OK is enabled only when exactly one entry is selected.
            if (this.listBox1.SelectedItems.Count == 1)
                this.button1.Enabled = true;
            else this.button1.Enabled = false;
            }

        /// <summary>
        /// Drops the table selected in the list, but only for an Oracle connection and only when
        /// the name passes IsSafeTableName. OGR entries such as "roads : Point25D" contain a space
        /// and a colon, so they never pass.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
            {
            // Opened in mode 1, as in the create handlers. Nothing is done when GetDatasource
            // returns false or when no OLE DB connection is set.
            if (this.owner.GetDatasource(cmbGDAL.Text, this.txtGDALDataSource.Text, "", 1))
                {
                if (owner.objOleDB!=null)
                    {
                    string s = "drop table " + listBox1.Text;
                    OracleConnection conn = owner.objOleDB as OracleConnection;
                    if (conn != null && IsSafeTableName(listBox1.Text))
                        {
                        using (OracleCommand cmd = new OracleCommand(s, conn))
                            {
                            cmd.ExecuteNonQuery();
                            }
                        }

                    }
                }
            }
        }
    }
