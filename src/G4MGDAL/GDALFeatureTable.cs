/*
 * Wraps one OGR vector layer as a G4MFeatureTable so rows can be read into a DataTable, edited and
 * written back as features. The constructor splits the source string into a layer name, a driver
 * and a datasource. Open must run before the other calls: it opens the datasource for update,
 * finds the layer, registers its fields with the base class and builds the WGS84 transforms.
 * GetDataset turns features into rows, with geometry converted to WGS84 and axis-swapped.
 * UpdateByDatarowHandler and DeleteObj reverse that path through the shared layer and the shared
 * current feature, and Close syncs and releases it all.
 */
using System.Data.SqlClient;
using System.Data;
using System;
using GIS4Mobile;
using Setup;
using System.Linq;
using System.Text;
using OSGeo.OGR;
using OSGeo.OSR;
using GeoSite;
using System.Windows.Forms;
using System.IO;
using ObveTia;

namespace G4MGDAL
{
    public class GDALFeatureTable : G4MFeatureTable
    {
        /// <summary>
        /// Only ever set to null in this class, so the per-row SQL lookup in GetDataset runs only
        /// if it is assigned elsewhere.
        /// </summary>
        private SqlConnection sqlCon = null;         //for MSSQLSpatial tables
        Layer m_lyr = null;
        /// <summary>
        /// Current feature, shared and overwritten by reads, updates and deletes; Close disposes
        /// whatever is left here.
        /// </summary>
        Feature m_feat = null;
        SpatialReference m_CRS = null;
        /// <summary>
        /// WGS84 (EPSG 4326) in traditional GIS order, the CRS rows are exchanged in; set in Open.
        /// </summary>
        SpatialReference m_InputCRS = null;
        /// <summary>
        /// Layer-from-WGS84 and its reverse; both stay null when the layer is already WGS84
        /// lat/lon, and then read and write skip every transform.
        /// </summary>
        CoordinateTransformation m_Transform = null;
        CoordinateTransformation m_TransformRev = null;
        /// <summary>
        /// Operation-only transform that exchanges the first two coordinates, applied after the
        /// reverse transform on read and before the forward transform on write.
        /// </summary>
        CoordinateTransformation trfSwap = null;

        /// <summary>
        /// Returns the layer's OGR geometry type name, or "Nothing" when that call throws, e.g.
        /// before Open has set the layer.
        /// </summary>
        public string GeometryType()
        {
            try
            {
                OSGeo.OGR.wkbGeometryType g = m_lyr.GetGeomType();
                return g.ToString();
            }
            catch
            {
                return "Nothing";
            }
        }
        string DATASOURCE = "";
        string driver = "";
        string m_strLyrName = "";
        /// <summary>
        /// Expects "name@driver|source", e.g. "roads@ESRI Shapefile|data" gives Name "roads",
        /// driver "ESRI ShapeFile" and DATASOURCE "data". Any other shape, including an extra '@'
        /// or '|', keeps the whole string as DATASOURCE with an empty driver, so Open lets OGR
        /// detect the format.
        /// </summary>
        public GDALFeatureTable(string strDATA)
        {
            DATASOURCE = strDATA;
            string[] strSrc = strDATA.Split('@');
            if (strSrc.Length == 2)
            {
                string[] types = strSrc[1].Split('|');
                if (types.Length ==2)
                {
                    driver = types[0];
                    // Any driver string with "shape" in it, at the start too, means shapefiles.
                    if (driver.ToLower().IndexOf("shape")>= 0)
                    {
                        driver = "ESRI ShapeFile";
                    }
                    DATASOURCE = types[1];
                    Name = strSrc[0];
                }
            }
        }
 
        /// <summary>
        /// Returns 1 only when Open has found a CRS and it is geographic, otherwise 0.
        /// </summary>
        public override int IsGeographic()
        {
            if (m_CRS != null && m_CRS.IsGeographic() == 1) return 1;
            return 0;
        }

        int nReadIndex = 0;

        /// <summary>
        /// Releases in dependency order: feature, then layer after a repack and sync to disk, then
        /// datasource and SQL connection, then the base class.
        /// </summary>
        public override void Close()
        {
            if (m_feat != null) m_feat.Dispose();
            nReadIndex = 0;
            if (m_lyr != null)
            {
                try
                {
                    // Asks the datasource to repack the layer so deleted records are removed;
                    // drivers that reject the statement throw, and that exception is ignored so
                    // the sync and dispose still run.
                    ogrDataSet.ExecuteSQL("repack " + Name, null, "");
                }
                catch
                {
                }
                m_lyr.SyncToDisk();
                m_lyr.Dispose();
            }
            if (ogrDataSet != null) ogrDataSet.Dispose();
            if (sqlCon != null) sqlCon.Dispose();
            base.Close();
        }


        OSGeo.OGR.DataSource ogrDataSet = null;                 //Open source file and create Layer
        /// <summary>
        /// Field indexes found in Open; -1 means the layer has no such column and the matching
        /// value is not read.
        /// </summary>
        int fidG4MID = -1;
        int fidLASTEDIT = -1;
        int fidCREATEDT = -1;
        /// <summary>
        /// Returns true only when the layer is found and has geometry; every failure is caught,
        /// stored in ErrorMsg and shown in a message box unless in batch mode.
        /// </summary>
        public override bool Open(SyncLog sync)
        {
            try
            {
                nReadIndex = 0;
                base.Open(sync);
                m_InputCRS = new SpatialReference("");
                // Input CRS is WGS84 in longitude/latitude order, which is what the transforms
                // below convert from and to.
                m_InputCRS.ImportFromEPSG(4326);
                m_InputCRS.SetAxisMappingStrategy(OSGeo.OSR.AxisMappingStrategy.OAMS_TRADITIONAL_GIS_ORDER);

                OSGeo.OGR.Driver drv = null;
                if (driver.Length > 0)
                {
                    drv = Ogr.GetDriverByName(driver);
                    //Is TAB MapInfo
                    if (driver == "MapInfo File")
                    {
                        // MapInfo layers are opened as the .TAB file named after the layer inside
                        // the DATASOURCE folder, made absolute through FileInfo; other drivers
                        // open DATASOURCE itself. The second argument 1 opens for update, which
                        // writes and deletes need.
                        string filename = DATASOURCE + "\\" + Name + ".TAB";
                        FileInfo fi = new FileInfo(filename);
                        if (fi != null) filename = fi.FullName;
                        ogrDataSet = drv.Open(filename, 1);
                    }
                    else
                        ogrDataSet = drv.Open(DATASOURCE, 1);
                }
                else
                {
                    ogrDataSet = Ogr.Open(DATASOURCE, 1);
                    drv = ogrDataSet.GetDriver();
                }
                // Without a driver name a failed Ogr.Open leaves the dataset null and the
                // GetDriver call above throws first; either way the catch below reports it.
                if (ogrDataSet == null) throw new Exception("Datasource not found, or connect failed: " + DATASOURCE);

                try
                {
                    // GDAL config options are process-wide, so these also apply to datasources
                    // opened later in the same process.
                    OSGeo.GDAL.Gdal.SetConfigOption("PG_USE_COPY", "YES");
                    if (driver.IndexOf("Shape") > 0) OSGeo.GDAL.Gdal.SetConfigOption("SHAPE_ENCODING", "ISO-8859-1");
                    try
                    {
                        int t = driver.IndexOf("MSSQL");
                    }
                    catch (System.Exception ex)
                    {
                        sqlCon = null;
                    }
                }
                catch
                {
                }
                // An exact name match is tried first; otherwise each layer name is passed through
                // ToolsQ.DanishTxt and compared, and the first equal one is used.
                m_lyr = ogrDataSet.GetLayerByName(Name);
                if (m_lyr == null)
                {   // assume that layername the same as database name which is not true for some datasets like shape on client server scenario.
                    for (int i = 0; i < ogrDataSet.GetLayerCount(); i++)
                    {
                        m_strLyrName = ogrDataSet.GetLayerByIndex(i).GetName();
                        m_strLyrName = ToolsQ.DanishTxt(m_strLyrName);
                        if (m_strLyrName == Name)
                        {
                            m_lyr = ogrDataSet.GetLayerByIndex(i);
                            break;
                        }
                    }
                }
                if (m_lyr != null)
                {
                    FeatureDefn d = m_lyr.GetLayerDefn();
                    wkbGeometryType g = m_lyr.GetGeomType();
                    // Layers without geometry are refused by throwing, which reaches the catch and
                    // makes Open return false.
                    if (g.ToString().IndexOf("None") >= 0) throw new Exception("No geometry definition " + Name);
                    m_CRS = m_lyr.GetSpatialRef();
                    // A layer with no CRS is treated as EPSG 25832, so it still gets transforms to
                    // and from WGS84.
                    if (m_CRS == null)
                    {
                        m_CRS = new OSGeo.OSR.SpatialReference("");
                        m_CRS.ImportFromEPSG(25832);
                    }
                    int nCnt = d.GetFieldCount();

                    OSGeo.OGR.FeatureDefn fdefn = m_lyr.GetLayerDefn();
                    long cntObs = m_lyr.GetFeatureCount(1);
                    cntObs = m_lyr.GetFeatureCount(1);
                    // Registers every OGR field with the base table and notes the special columns.
                    // If both LAST_EDITED and LASTEDITED exist, the later index wins. Each field
                    // whose name contains IMAGEFILE adds one to ImgFieldnameCount.
                    for (int i = 0; i < nCnt; i++)
                    {
                        OSGeo.OGR.FieldDefn f = fdefn.GetFieldDefn(i);
                        string ftyp= f.GetTypeName();
                        string n = ToolsQ.DanishTxt(f.GetName());
                        if (f.GetName().ToUpper() == "G4MID") fidG4MID = i;
                        if (f.GetName().ToUpper().IndexOf("IMAGEFILE") >= 0) ImgFieldnameCount++;
                        if (f.GetName().ToUpper() == "LAST_EDITED") fidLASTEDIT = i;
                        if (f.GetName().ToUpper() == "LASTEDITED") fidLASTEDIT = i;
                        if (f.GetName().ToUpper() == "CREATED") fidCREATEDT = i;

                        // Type names are tested in order and a later match overrides an earlier
                        // one: "Integer64" gives Int32, "Real" gives Double, "Date" and "DateTime"
                        // give DateTime, and any unmatched type stays String.
                        DbType t = DbType.String;
                        if (ftyp.ToLower().IndexOf("int") >= 0) t = DbType.Int32;
                        if (ftyp.ToLower().IndexOf("date") >= 0) t = DbType.DateTime;
                        if (ftyp.ToLower().IndexOf("string") >= 0) t = DbType.String;
                        if (ftyp.ToLower().IndexOf("real") >= 0) t = DbType.Double;
                        string nn = f.GetName();
                        GIS4Mobile.myField fld = base.AddFieldDef(nn, t, f.GetWidth(), i); fld.Nulls = false;
                    }
                    m_feat = null;

                    //new change to geographic lat/lon wsg84
                    string trf2LatLon = "+proj=pipeline +step +proj=axisswap +order=2,1 ";
                    OSGeo.OSR.CoordinateTransformationOptions ctrf = new OSGeo.OSR.CoordinateTransformationOptions();
                    ctrf.SetOperation(trf2LatLon);
                    // Null source and target with a PROJ pipeline makes a pure coordinate
                    // operation with no CRS conversion.
                    trfSwap = new OSGeo.OSR.CoordinateTransformation(null, null, ctrf);

                    // Transforms are built when the layer's CRS is projected or its geographic CRS
                    // differs from WGS84; a WGS84 lat/lon layer passes through untransformed and
                    // the axis swap is also skipped on both read and write.
                    if (m_InputCRS != null && m_CRS != null && (m_InputCRS.IsSameGeogCS(m_CRS) == 0 || m_CRS.IsGeographic() == 0))
                    {
                        // DemoteTo2D runs before the transforms are built, so a 3D layer CRS
                        // becomes 2D for both directions.
                        m_CRS.DemoteTo2D(""); //not sure if this user in old drivers
                        m_Transform = new OSGeo.OSR.CoordinateTransformation(m_InputCRS, m_CRS);
                        m_TransformRev = new OSGeo.OSR.CoordinateTransformation(m_CRS, m_InputCRS);
                    }
                    if (m_lyr == null) return false;

                    m_lyr.GetFeatureCount(1);

                    // SetG4MFields runs last, after every field definition has been added above.
                    base.SetG4MFields();
                    return true;
                }
                else
                    return false;
            }
            catch (System.Exception ex)
            {
                if (!Settings.batchMode) MessageBox.Show("Error in open:" + ex.Message);
                ErrorMsg = "Error in open: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns 1 when the feature with the row's "rowid" FID is deleted and synced, 0 when no
        /// such feature exists, and -1 with ErrorMsg set when parsing or the driver throws.
        /// </summary>
        public override int DeleteObj(DataRow dr)
        {
            try
            {
                string rowid = dr["rowid"].ToString();
                m_feat = m_lyr.GetFeature(int.Parse(rowid));
                if (m_feat != null)
                {
                    m_lyr.DeleteFeature(m_feat.GetFID());
                    m_feat = null;
                    m_lyr.SyncToDisk();
                    return 1;
                }
            }
            catch (System.Exception ex)
            {
                ErrorMsg = ex.Message;
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Appends one row per usable feature and returns dtGis.Rows.Count, which includes rows
        /// already in the table, or -1 with ErrorMsg set if any non-geometry error stops the loop.
        /// </summary>
        public override int GetDataset(DataTable dtGis, Action<int> percentage, Action<string> msg)
        {
            int i = 0;
            try
            {
                WriteLog("Start reading ");
                base.GetDataset(dtGis, percentage, msg);
                long cntRows = m_lyr.GetFeatureCount(0);
                WriteLog("Table has rows: " + cntRows.ToString());
                // Restarts the layer cursor so every call reads from the first feature, whatever
                // earlier reads left behind.
                m_lyr.ResetReading();
                while ((m_feat = m_lyr.GetNextFeature()) != null)
                {
                    i++;
                    DataRow dr = dtGis.NewRow();

                    dr["ROWID"] = m_feat.GetFID().ToString().Trim();
                    if (fidG4MID >= 0)
                        dr["G4MID"] = m_feat.GetFieldAsString(fidG4MID).Trim();

                    OSGeo.OGR.Geometry go = m_feat.GetGeometryRef();
                    try
                    {
                        // Features with a missing, empty or invalid geometry are logged and left
                        // out of the table.
                        if (go == null || go.IsEmpty() || !go.IsValid())
                        {
                            WriteLog("Invalid geometry");
                            continue;
                        }
                        if (go != null && go.IsValid())
                        {
                            myGeo geo = null;
                            string g2 = "";
                            int ptcnt = go.GetPointCount();
                            {
                                // Non-WGS84 layers are converted to WGS84 and then axis-swapped,
                                // so the order is the reverse of the write path in
                                // UpdateByDatarowHandler.
                                if (m_TransformRev != null)
                                {
                                    go.Transform(m_TransformRev);
                                    if (trfSwap != null) go.Transform(trfSwap);
                                }
                                //Reduce points in geometry
                                go = go.SimplifyPreserveTopology(0.000001);
                                ptcnt = go.GetPointCount();

                                go.ExportToWkt(out g2);
                                int posM = g2.IndexOf("MULTI");
                                // A geometry that util cannot turn into a myGeo skips the whole
                                // row.
                                util.GetGeoFromGMLOrWKT(g2, ref geo);
                                if (geo == null) continue;
                                dr["geom"] = geo;
                            }
                        }
                    }
                    catch (System.Exception exg)
                    { WriteLog("Geometry error in row:" + i.ToString() + " " + exg.Message.ToString()); continue; }
                    dr["ROWID"] = m_feat.GetFID().ToString().Trim();

                    DataSet dsData = null;
                    if (sqlCon != null)
                    {
                        SqlCommand cmd = new SqlCommand("select * from " + Name + " where " + m_lyr.GetFIDColumn() + "=" 
                            + m_feat.GetFID().ToString(), sqlCon);
                        SqlDataAdapter dapter = new SqlDataAdapter { SelectCommand = cmd };
                        dsData = new DataSet();
                        dapter.Fill(dsData, "list1");
                        dapter.Dispose();
                        cmd.Dispose();
                    }

                    DateTime dteLE = DateTime.MinValue;
                    // DateTime.TryParse uses the current culture; a value it cannot parse leaves
                    // LastEdited or CreateDT unset on the row.
                    if (fidLASTEDIT >= 0 && DateTime.TryParse(m_feat.GetFieldAsString(fidLASTEDIT), out dteLE))
                        dr["LastEdited"] = dteLE;
                    if (fidCREATEDT >= 0 && DateTime.TryParse(m_feat.GetFieldAsString(fidCREATEDT), out dteLE))
                        dr["CreateDT"] = dteLE;
                    // Copies only fields that have a GIS name, exist as a column in dtGis and
                    // exist on the feature. Values are read as trimmed strings and passed through
                    // ToolsQ.DanishTxt before being stored.
                    foreach (myField fld in fields)
                    {
                        if (fld.GisName.Length == 0) continue;  //Created from contraints or indexes, not feasibel
                        if (dtGis.Columns.IndexOf(fld.GisName) < 0 ) continue;
                        int fid = m_feat.GetFieldIndex(fld.GisName);
                        if (fid >= 0)
                        {
                            string strVal = m_feat.GetFieldAsString(fid).Trim();
                            strVal = ToolsQ.DanishTxt(strVal);
                            if (fld.Typ == DbType.String && dsData != null)
                                strVal = dsData.Tables[0].Rows[0][fld.GisName].ToString();
                           if (strVal.IndexOf("Tr") >= 0)
                            {
                                System.Text.Encoding aEnc = Encoding.GetEncoding("ISO-8859-1");
                                System.Text.Encoding unicode = Encoding.UTF8;
                                byte[] unicodeBytes = aEnc.GetBytes(strVal);
                                byte[] asciiBytes = System.Text.Encoding.Convert(aEnc, unicode, unicodeBytes);

                                string asciiChars = aEnc.GetString(asciiBytes);
                            }
                            // An empty value leaves a date column (LastEdited) empty.
                            if (strVal.Length == 0 && dtGis.Columns[fld.GisName].DataType == typeof(DateTime)) continue;
                            dr[fld.GisName] = strVal;
                        }
                    }
                    dtGis.Rows.Add(dr);
                }
                return dtGis.Rows.Count;
            }
            catch (System.Exception ex)
            {
                WriteLog("Error in reading row:" + i.ToString() + " " + ex.Message);
                ErrorMsg = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Writes one DataRow to the layer: an empty rowid creates a new feature, otherwise the
        /// feature with that FID is updated. updIdOnly limits the write to G4MID and
        /// updImagefilesOnly to imagefile fields; either flag also skips geometry. Returns 1 on
        /// success and 0 on failure, after calling msg, so msg must not be null.
        /// </summary>
        public override int UpdateByDatarowHandler(Object dr, bool updImagefilesOnly, bool updIdOnly, string rowid, Action<string> msg)
        {
            StringBuilder strSQL = new StringBuilder();
            string idValue = "";

            try
            {
                DataRow dataRow = dr as DataRow;
                idValue = dataRow["g4mid"].ToString();
                m_feat = null;
                if (rowid != "")
                {
                    // A rowid that is not an integer throws and returns 0; an FID that is not
                    // found leaves m_feat null, and the first field access then throws.
                    m_feat = m_lyr.GetFeature(int.Parse(rowid));
                }
                else
                    m_feat = new OSGeo.OGR.Feature(m_lyr.GetLayerDefn());
                DataTable imgTable = null;
                if (dataRow.Table.Columns.IndexOf("Images") >= 0) imgTable = dataRow["Images"] as DataTable;
                int fidG = 0;
                foreach (myField fld in fields)
                {
                    string strValue = "";
                    object value = null;
                    if (fld.GisName.ToUpper() != "G4MID" & updIdOnly) continue;
                    if (fld.GisName.ToLower().IndexOf("imagefile") < 0 & updImagefilesOnly) continue;
                    // Image fields take a filename from the row's "Images" table: "imagefile" uses
                    // row 0 and "imagefile2" uses row 2. An index past the table's end leaves the
                    // value null, and a suffix that is not a number throws.
                    if (fld.GisName.ToLower().IndexOf("imagefile") >= 0)
                    {
                        if (imgTable != null)
                        {
                            int nIndex = 0;
                            if (fld.GisName.ToLower() == "imagefile") 
                                nIndex = 0;
                            else
                                nIndex = int.Parse(fld.GisName.ToLower().Replace("imagefile", ""));
                            if (nIndex < imgTable.Rows.Count)
                                value = imgTable.Rows[nIndex]["filename"];
                        }
                    }
                    else
                    {
                        //Update fields in feature
                        fidG = dataRow.Table.Columns.IndexOf(fld.G4MName);
                        if (fidG >= 0) value = dataRow[fidG];
                    }
                    int fid = m_feat.GetFieldIndex(fld.GisName);
                    if (fid >= 0)
                    {
                        FieldDefn fdef = m_feat.GetFieldDefnRef(fid);
                        // A null or DBNull value clears only non-nullable string fields to "";
                        // other fields of an existing feature keep their stored value.
                        if (value == null || value == DBNull.Value)      //Set to no value	
                        {
                            if (fdef.IsNullable() == 0 && fdef.GetTypeName().ToLower().IndexOf("string") >= 0)
                                m_feat.SetField(fid, "");
                        }
                        else
                        {
                            strValue = value.ToString();
                            if (fdef.GetTypeName().ToLower().IndexOf("date") >= 0)
                            {
                                DateTime dte = DateTime.MinValue;
                                if (value.GetType() == typeof(DateTime)) dte = (DateTime)value;
                                else DateTime.TryParse(strValue, out dte);
                                // An unparsable date or DateTime.MinValue leaves the field
                                // unchanged.
                                if (dte != DateTime.MinValue)
                                {
                                    m_feat.SetField(fid, dte.Year, dte.Month, dte.Day, dte.Hour, dte.Minute, (float)dte.Second, 0);
                                    strSQL.Append(" " + fld.GisName + "=" + dte.ToString());
                                }
                            }
                            else if (fdef.GetTypeName().ToLower().IndexOf("string") >= 0)
                            {
                                int u = strValue.IndexOf("Tr");
                                // An empty string is stored as NULL only when the field is
                                // nullable; otherwise "" is written.
                                if (strValue.Length == 0 && fdef.IsNullable() != 0)
                                {
                                    m_feat.SetField(fid, (String)null);
                                    strSQL.Append(" " + fld.GisName + "=" + "NULL");
                                }
                                else
                                {
                                    // Strings longer than a positive field width are cut to the
                                    // width; a width of 0 means no limit is applied.
                                    if (strValue.Length > fdef.GetWidth() && fdef.GetWidth() > 0)
                                        strValue = strValue.Substring(0, fdef.GetWidth());
                                    m_feat.SetField(fid, strValue);
                                    strSQL.Append(" " + fld.GisName + "=" + strValue);
                                }
                            }
                            else if ((fdef.GetTypeName().ToLower().IndexOf("integer") >= 0) ||
                                (fdef.GetTypeName().ToLower().IndexOf("real") >= 0))
                            {
                                // Booleans become 1 or 0. An integer that fails to parse is
                                // written as 0, and reals go through base.MyParse.
                                if (strValue.ToLower() == "true") strValue = "1";
                                if (strValue.ToLower() == "false") strValue = "0";
                                if (fdef.GetTypeName().ToLower().IndexOf("real") >= 0)
                                {
                                    m_feat.SetField(fid, base.MyParse(strValue));
                                    strSQL.Append(" " + fld.GisName + "=" + strValue);
                                }
                                else
                                {
                                    int n = 0; int.TryParse(strValue, out n);
                                    m_feat.SetField(fid, n);
                                    strSQL.Append(" " + fld.GisName + "=" + n.ToString());
                                }
                            }
                        }
                    }
                }
                if (!updIdOnly && !updImagefilesOnly)
                {
                    //Update geometry. This seems to be very tricky
                    myGeo geo = (myGeo)dataRow["geom"];
                    // The WKT here is only used to check that the row's geometry kind matches the
                    // layer type; the geometry written is geo.objGeo.
                    string strGeo2 = geo.wkt(2);
                    WriteLog("Create Geom from wkt: " + strGeo2);
                    string xxx = "";        //Don't write to file if wrong type, for development only
                    if (strGeo2.Length > 8)
                    {
                        if (m_lyr.GetGeomType().ToString().ToLower() == "wkbMultiLinestring".ToLower())
                        {
                            // Builds the multi form for the check, e.g. "LINESTRING(0 0,1 1)"
                            // becomes "MULTILINESTRING((0 0,1 1))".
                            strGeo2 = strGeo2.Replace("LINESTRING", "MULTILINESTRING(") + ")";
                            if (strGeo2.IndexOf("LINE") < 0)
                                xxx = strGeo2.Substring(0, 8);
                        }
                        else if (m_lyr.GetGeomType().ToString().ToLower() == "wkbLinestring".ToLower())
                        {
                            if (strGeo2.IndexOf("LINE") < 0)
                                xxx = strGeo2.Substring(0, 8);
                        }
                        else if (m_lyr.GetGeomType().ToString().ToLower() == "wkbMultiPolygon".ToLower())
                        {
                            strGeo2 = strGeo2.Replace("POLYGON", "MULTIPOLYGON(") + ")";
                            if (strGeo2.IndexOf("POLY") < 0)
                                xxx = strGeo2.Substring(0, 8);
                        }
                        else if (m_lyr.GetGeomType().ToString().ToLower() == "wkbPolygon".ToLower())
                        {
                            if (strGeo2.IndexOf("POLY") < 0)
                                xxx = strGeo2.Substring(0, 8);
                        }
                        else if (m_lyr.GetGeomType().ToString().ToLower() == "wkbPoint".ToLower())
                        {
                            if (strGeo2.IndexOf("POINT") < 0)
                                xxx = strGeo2.Substring(0, 8);
                        }
                    }
                    else
                        xxx = "unknown/missing";
                    // A non-empty xxx means a mismatched or missing geometry: it is logged, and
                    // the feature keeps its old geometry, or none when new.
                    if (xxx != "") WriteLog("Bad geometry: " + xxx);
                    // Swap first, then project, which is the reverse of the order used on read, so
                    // a WGS84 lat/lon row returns to layer coordinates.
                    if (m_Transform != null)
                    {
                        if (trfSwap != null) geo.objGeo.Transform(trfSwap);
                        geo.objGeo.Transform(m_Transform);
                    }

                    string wktt = "";
                    geo.objGeo.ExportToWkt(out wktt);
                    if (geo.objGeo.IsValid() && xxx == "") m_feat.SetGeometry(geo.objGeo);
                }
                // A FID of 0 or more means an existing feature, which is replaced and synced; a
                // new feature has no FID yet and is inserted. A non-zero OGR error code throws,
                // and the catch returns 0.
                if (m_feat.GetFID() >= 0)
                {
                    int nn = m_lyr.SetFeature(m_feat);
                    base.WriteLog("Update row setFeature returns " + nn.ToString());
                    if (nn != 0) throw new Exception("The layer refused the update (" + nn.ToString() + ")");
                    nn = m_lyr.SyncToDisk();
                    base.WriteLog("Sync returns " + nn.ToString());
                }
                else if (m_lyr.CreateFeature(m_feat) != 0)
                    throw new Exception("The layer refused the insert");
                return 1;
            }
            catch (System.Exception ex)
            {
                msg("Error in UpdateByDatarow: (" + idValue + ") " + ex.Message);
                ErrorMsg = ex.Message;
            }
            return 0;
        }
    }
}
