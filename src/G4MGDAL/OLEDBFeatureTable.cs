/*
 * Links a GIS feature table to an Oracle database through OracleClient, or to SQL Server or Access
 * through OLE DB. It reads the table's columns, key column, spatial column and SRID, loads rows
 * that have geometry into a DataTable, and writes rows back as SQL update, insert and delete
 * statements built as text. All instances share one static connection, together with connectString
 * and m_strSchema. The static schema helpers GetFeatures and GetFields read whichever of objOraDB
 * or objOleDB the last ConnectDB call opened. Open must succeed before GetDataset,
 * UpdateByDatarowHandler or DeleteObj are called, because it sets objDB, colList, UniqColName,
 * SpatialColumnName, MaxUniqVal and m_CRS. On the client side geometry is in WGS84 (m_InputCRS).
 * Reads transform it from the table's CRS and writes transform it back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Globalization;
using System.Windows.Forms;
using OSGeo.OGR;
using OSGeo.OSR;
using GIS4Mobile;
namespace G4MGDAL
{
    public class OLEDBFeatureTable : G4MFeatureTable
    {
        /// <summary>
        /// Connection this table runs its SQL on. ConnectOLEDB takes it from ConnectDB, so it is
        /// normally the same object as the static objOraDB or objOleDB.
        /// </summary>
        private DbConnection objDB;

        private string DefaultEPSG = "";

        /// <summary>
        /// True when SQL Server's sys.columns marks the key column as an identity column. Inserts
        /// then leave the key to the database instead of writing MaxUniqVal + 1.
        /// </summary>
        private bool UniqColAutoincr;

        /// <summary>
        /// Highest key value read in Open. Each insert from this instance raises it by one, so keys
        /// handed out by other writers after Open are not seen.
        /// </summary>
        private long MaxUniqVal;

        /// <summary>
        /// Location string of the current static connection. ConnectDB hands back the open
        /// connection unchanged when it is asked for the same location again.
        /// </summary>
        public static string connectString = "";

        /// <summary>
        /// Copied from m_strSchema on connect. When it is not empty it is written in front of the
        /// table name in update, insert and delete statements.
        /// </summary>
        public string strSchema = "";

        /// <summary>
        /// Set only by the Oracle branch of ConnectDB, from the session's current schema. The
        /// static helpers pass it as the schema restriction when it is not empty.
        /// </summary>
        public static string m_strSchema = "";

        /// <summary>
        /// Text SRID of the spatial column. It comes from Oracle's ALL_SDO_GEOM_METADATA, from SQL
        /// Server's STSrid, or from a fixed code set in Open. Open builds m_CRS from it, and writes
        /// pass it into the SQL.
        /// </summary>
        private string SRID = "";

        /// <summary>
        /// Connection location given to the constructor. ConnectOLEDB strips its ";swap" and
        /// ";noswap" flags before passing it to ConnectDB.
        /// </summary>
        private string DATASOURCE = "";

        /// <summary>
        /// Name of the geometry column. GetDataset selects it separately from colList and
        /// UpdateByDatarowHandler writes it separately from the field loop. When it is empty, reads
        /// select no geometry and writes skip it.
        /// </summary>
        private string SpatialColumnName = "";

        /// <summary>
        /// WKT of the geometry most recently prepared by GeoGDOValue. It is bound as parameter
        /// G4MGEOM whenever the statement text contains :G4MGEOM.
        /// </summary>
        private string m_GeoWKT = "";

        /// <summary>
        /// Schema row index of the G4MID column, or -1. GetDataset reads G4MID from the reader only
        /// when this is 0 or more.
        /// </summary>
        private int fidG4MID = -1;

        /// <summary>
        /// Schema row index of a LAST_EDITED or LASTEDITED column, or -1.
        /// </summary>
        private int fidLASTEDIT = -1;

        /// <summary>
        /// Column GetDataset parses into the row's LastEdited value. It is set only for columns
        /// that were added to colList.
        /// </summary>
        private string LastEditColName = "";

        /// <summary>
        /// Schema row index of a CREATED column, or -1.
        /// </summary>
        private int fidCREATEDT = -1;

        /// <summary>
        /// Key column that identifies rows. Open fails without one. It fills ROWID on reads, forms
        /// the update WHERE clause and receives MaxUniqVal + 1 on inserts.
        /// </summary>
        private string UniqColName = "";

        /// <summary>
        /// Select list of the non-spatial columns in the form ",Table.col AS col". Open builds it
        /// with a leading comma and then removes that first character.
        /// </summary>
        private string colList = "";

        /// <summary>
        /// At most one of objOraDB and objOleDB is set after ConnectDB runs. Each branch clears the
        /// other one, and a failure clears both.
        /// </summary>
        private static OracleConnection objOraDB = null;

        private static OleDbConnection objOleDB = null;

        /// <summary>
        /// en-US culture, so doubles written into SQL always use '.' as the decimal separator,
        /// whatever the machine's culture is.
        /// </summary>
        private CultureInfo us = new CultureInfo("en-US");

        /// <summary>
        /// CRS of the stored geometry. Reads transform from it to m_InputCRS and SQL Server writes
        /// transform into it. GetDataset may replace it when a row reports another SRID.
        /// </summary>
        private OSGeo.OSR.SpatialReference m_CRS;

        /// <summary>
        /// WGS84 CRS used on the client side. Open creates it before ConnectOLEDB runs, because
        /// ConnectOLEDB sets its axis order.
        /// </summary>
        private OSGeo.OSR.SpatialReference m_InputCRS;

        /// <summary>
        /// Only stores the location. Nothing connects until Open calls ConnectOLEDB.
        /// </summary>
        public OLEDBFeatureTable(string strDATA)
        {
            DATASOURCE = strDATA;
        }

        /// <summary>
        /// Opens a separate connection and disposes it through using. The static connections are
        /// untouched. It returns "OK" on success, or the exception message if the connection fails.
        /// </summary>
        public static string TestOracleConnect(string strCon)
        {
            try
            {
                using (OracleConnection objDB = new OracleConnection(strCon))
                {
                    objDB.Open();
                    return "OK";
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Picks the driver from the location text and stores the new connection in the matching
        /// static field. The out message is "ORACLE" or "OLEDB" on success and the exception text
        /// on failure; a location that fails before opening returns null with an empty message.
        /// </summary>
        public static DbConnection ConnectDB(string location, out string message)
        {
            try
            {
                message = "";
                // A location is reused only while its connection is still open. If objOleDB is set
                // but closed, the code falls through and opens a new connection.
                if (connectString == location)
                {
                    if (objOleDB != null)
                    {
                        if (objOleDB.State == ConnectionState.Open)
                        {
                            return objOleDB;
                        }
                    }
                    else if (objOraDB != null && objOraDB.State == ConnectionState.Open)
                    {
                        return objOraDB;
                    }
                }
                string text = location;
                if (text != "")
                {
                    // Every location containing "DATA SOURCE", in any case, goes to the Oracle
                    // client unchanged. SQL Server locations therefore have to use server=, which
                    // the OLE DB branch below rewrites.
                    if (text.ToUpper().IndexOf("DATA SOURCE") >= 0)
                    {
                        // Clearing objOleDB makes GetFields, which tests objOleDB first, use the
                        // Oracle connection.
                        objOleDB = null;
                        objOraDB = new OracleConnection(text);
                        objOraDB.Open();
                        if (objOraDB.State == ConnectionState.Open)
                        {
                            connectString = location;
                            try
                            {
                                // Reads the session's current schema into m_strSchema. If the
                                // query fails, the exception is swallowed, m_strSchema keeps its
                                // earlier value and the connection is still returned.
                                using (OracleCommand oracleCommand = new OracleCommand("select sys_context('userenv','current_schema') x from dual", objOraDB))
                                {
                                    using (OracleDataReader oracleDataReader = oracleCommand.ExecuteReader())
                                    {
                                        if (oracleDataReader.Read())
                                        {
                                            m_strSchema = oracleDataReader["x"]?.ToString() ?? "";
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                            message = "ORACLE";
                            return objOraDB;
                        }
                        objOraDB = null;
                        return null;
                    }
                    objOraDB = null;
                    // IndexOf must be greater than 0, so the extension cannot stand at the very
                    // start of the text. A .udl file supplies the provider and settings through
                    // File Name=.
                    if (text.ToUpper().IndexOf(".UDL") > 0)
                    {
                        text = "File Name=" + text;
                    }
                    else if (text.ToUpper().IndexOf(".MDB") > 0)
                    {
                        text = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + text;
                    }
                    else
                    {
                        // Maps ODBC-style keys to OLE DB keys. For example,
                        // "server=s;database=d;uid=u;pwd=p" becomes "Provider=SQLOLEDB;Data
                        // Source=s;Initial catalog=d;User ID=u;Password=p". Only lowercase keys
                        // are mapped.
                        text = "Provider=SQLOLEDB;" + text.Replace("database=", "Initial catalog=").Replace("server=", "Data Source=").Replace("uid=", "User ID=")
                            .Replace("pwd=", "Password=");
                    }
                    objOleDB = new OleDbConnection(text);
                    objOleDB.Open();
                    if (objOleDB.State == ConnectionState.Open)
                    {
                        connectString = location;
                        message = "OLEDB";
                        return objOleDB;
                    }
                    objOleDB = null;
                }
                return null;
            }
            catch (Exception ex)
            {
                // Both static connections are dropped. After this failure the schema helpers and
                // later ConnectOLEDB calls see no connection, even if one was open before.
                objOleDB = null;
                objOraDB = null;
                message = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Adds the table's column names to cBox and selects the one equal to strDefault when there
        /// is one. It always returns 0. A ConnectDB call must have succeeded first, because
        /// dataTable is assigned only when one of the static connections is set.
        /// </summary>
        public static int GetFields(ref ComboBox cBox, string strFeature, string strDefault)
        {
            int result = -1;
            DataTable dataTable = null;
            string strTable = strFeature;
            // Cuts a suffix that starts at '@', so "roads@x" becomes "roads". A name that starts
            // with '@' is kept whole.
            if (strTable.IndexOf('@') > 0)
            {
                strTable = strTable.Substring(0, strTable.IndexOf('@'));
            }
            // Jet providers get no restrictions, so every column of every table comes back. The
            // TABLE_NAME check in the loop then keeps only this table's columns.
            if (objOleDB != null && objOleDB.Provider.IndexOf("Jet") > 0)
            {
                dataTable = objOleDB.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, null);
            }
            else if (objOleDB != null)
            {
                // OLE DB Columns restrictions are in the order catalog, schema, table, column. A
                // null slot means "any".
                object[] restrictions = new object[4]
                {
            null,
            (!(m_strSchema == "")) ? m_strSchema : null,
            strTable,
            null
                };
                dataTable = objOleDB.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);
            }
            else if (objOraDB != null)
            {
                // Oracle's Columns restrictions are owner then table name.
                string[] restrictions2 = new string[2]
                {
            (!(m_strSchema == "")) ? m_strSchema : null,
            strTable
                };
                dataTable = objOraDB.GetSchema("Columns", restrictions2);
            }
            foreach (DataRow row in dataTable.Rows)
            {
                // Compares table names without regard to case. This filter is also the only one
                // applied to Jet's unrestricted list.
                if (!(row["TABLE_NAME"].ToString().ToUpper() == strTable.ToUpper()))
                {
                    continue;
                }
                int num = cBox.Items.Add(row["COLUMN_NAME"]);
                if (dataTable.Columns.IndexOf("DATATYPE") < 0 && dataTable.Columns.IndexOf("DATA_TYPE") >= 0)
                {
                    int.Parse(row["DATA_TYPE"].ToString());
                }
                if (row["COLUMN_NAME"].ToString() == strDefault)
                {
                    result = num;
                }
            }
            dataTable.Dispose();
            if (result > -1)
            {
                cBox.SelectedIndex = result;
            }
            return 0;
        }

        /// <summary>
        /// Fills fields with one myField per column of the table, holding its DbType and size. On
        /// Oracle it also adds the geometry kind of the first row to geom. It returns the table
        /// name without its '@' suffix when any column was found, and "" otherwise.
        /// </summary>
        public static string GetFields(ref List<myField> fields, ref List<string> geom, string strFeature)
        {
            DataTable dataTable = null;
            string strTable = strFeature;
            string text = "";
            if (strTable.IndexOf('@') > 0)
            {
                strTable = strTable.Substring(0, strTable.IndexOf('@'));
            }
            if (objOleDB != null && objOleDB.Provider.IndexOf("Jet") > 0)
            {
                dataTable = objOleDB.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, null);
            }
            else if (objOleDB != null)
            {
                object[] restrictions = new object[4]
                {
            null,
            (!(m_strSchema == "")) ? m_strSchema : null,
            strTable,
            null
                };
                dataTable = objOleDB.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);
            }
            else if (objOraDB != null)
            {
                string[] restrictions2 = new string[2]
                {
            (!(m_strSchema == "")) ? m_strSchema : null,
            strTable
                };
                dataTable = objOraDB.GetSchema("Columns", restrictions2);
            }
            foreach (DataRow row in dataTable.Rows)
            {
                if (row["TABLE_NAME"].ToString().ToUpper() != strTable.ToUpper())
                {
                    continue;
                }
                DbType dbType = DbType.AnsiString;
                // DATATYPE holds a type name, as in Oracle's schema, and is matched by substring
                // in this order. For example, "VARCHAR2" maps to String, "NUMBER" to Int32 and
                // "TIMESTAMP(6)" to DateTime. "SDO_GEOMETRY" contains none of the earlier strings,
                // so it maps to Object and becomes the geometry column.
                if (dataTable.Columns.IndexOf("DATATYPE") >= 0)
                {
                    if (row["DATATYPE"].ToString() == "DATE")
                    {
                        dbType = DbType.Date;
                    }
                    else if (row["DATATYPE"].ToString().IndexOf("TIMESTAMP") >= 0)
                    {
                        dbType = DbType.DateTime;
                    }
                    else if (row["DATATYPE"].ToString().IndexOf("CHAR") >= 0)
                    {
                        dbType = DbType.String;
                    }
                    else if (row["DATATYPE"].ToString().IndexOf("BOOL") >= 0)
                    {
                        dbType = DbType.Boolean;
                    }
                    else if (row["DATATYPE"].ToString().IndexOf("NUM") >= 0)
                    {
                        dbType = DbType.Int32;
                    }
                    else if (row["DATATYPE"].ToString().IndexOf("INT") >= 0)
                    {
                        dbType = DbType.Int32;
                    }
                    else if (row["DATATYPE"].ToString().IndexOf("REAL") >= 0)
                    {
                        dbType = DbType.Double;
                    }
                    else if (row["DATATYPE"].ToString().IndexOf("GEO") >= 0)
                    {
                        text = row["COLUMN_NAME"].ToString();
                        dbType = DbType.Object;
                    }
                    else
                    {
                        dbType = DbType.AnsiString;
                    }
                }
                else if (dataTable.Columns.IndexOf("DATA_TYPE") >= 0)
                {
                    // DATA_TYPE is OLE DB's numeric type code. Defined codes are turned into a
                    // DbType through OleDbParameter's own mapping; undefined codes stay
                    // AnsiString.
                    OleDbType oleDbType = (OleDbType)int.Parse(row["DATA_TYPE"].ToString());
                    if (Enum.IsDefined(typeof(OleDbType), oleDbType))
                    {
                        dbType = new OleDbParameter("", oleDbType).DbType;
                    }
                }
                int num = 0;
                if (dataTable.Columns.IndexOf("CHARACTER_MAXIMUM_LENGTH") >= 0)
                {
                    // The "0" prefix turns an empty DBNull text into 0. For example, "0" + "50"
                    // parses as 50.
                    num = int.Parse("0" + row["CHARACTER_MAXIMUM_LENGTH"]);
                }
                else if (dataTable.Columns.IndexOf("LENGTH") >= 0)
                {
                    num = int.Parse("0" + row["LENGTH"]);
                }
                myField item = new myField(row["COLUMN_NAME"].ToString(), dbType, num);
                fields.Add(item);
            }
            dataTable.Dispose();
            // For Oracle, asks for the first row's geometry as GML and classifies it by substring,
            // with polygons tested first. "MultiPolygon" therefore gives "polygon". An empty
            // table, or a NULL first geometry, adds nothing to geom.
            if (objOraDB != null && text != "")
            {
                string cmdText = "select SDO_UTIL.TO_GMLGEOMETRY(" + strTable + "." + text + ") AS GML ";
                cmdText = cmdText + " FROM " + strTable;
                DbCommand dbCommand = objOraDB.CreateCommand();
                dbCommand.CommandText = cmdText;
                using (DbDataReader dbDataReader = dbCommand.ExecuteReader())
                {
                    if (dbDataReader.Read() && !dbDataReader.IsDBNull(dbDataReader.GetOrdinal("GML")))
                    {
                        string gml = dbDataReader.GetString(dbDataReader.GetOrdinal("GML"));
                        if (gml.ToLower().IndexOf("polyg") >= 0)
                        {
                            geom.Add("polygon");
                        }
                        else if (gml.ToLower().IndexOf("line") >= 0)
                        {
                            geom.Add("linestring");
                        }
                        else if (gml.ToLower().IndexOf("poi") >= 0)
                        {
                            geom.Add("point");
                        }
                    }
                }
            }
            if (fields.Count > 0)
            {
                return strTable;
            }
            return "";
        }

        /// <summary>
        /// Adds every table name to cBox except empty names and names containing '$', and selects
        /// strDefault if it is among them. It checks Oracle first and always returns 0. Without a
        /// connection nothing is added.
        /// </summary>
        public static int GetFeatures(ref ComboBox cBox, string strDefault)
        {
            int result = -1;
            DataTable dataTable = null;
            if (objOraDB != null)
            {
                string[] restrictions = new string[1]
                {
            (!(m_strSchema == "")) ? m_strSchema : null
                };
                dataTable = objOraDB.GetSchema("Tables", restrictions);
            }
            else if (objOleDB != null)
            {
                if (objOleDB.Provider.IndexOf("Jet") > 0)
                {
                    dataTable = objOleDB.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                }
                else
                {
                    // The fourth OLE DB Tables restriction is TABLE_TYPE. "TABLE" limits the list
                    // to base tables.
                    object[] restrictions = new object[4]
                    {
                null,
                (!(m_strSchema == "")) ? m_strSchema : null,
                null,
                "TABLE"
                    };
                    dataTable = objOleDB.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);
                }
            }
            if (dataTable != null)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string text = row["TABLE_NAME"].ToString();
                    if (text.IndexOf('$') >= 0 || text.Length <= 0)
                    {
                        continue;
                    }
                    int num = cBox.Items.Add(text);
                    if (text == strDefault)
                    {
                        result = num;
                    }
                }
                dataTable.Dispose();
                if (result > -1)
                {
                    cBox.SelectedIndex = result;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 before Open has built m_CRS, as well as for projected systems.
        /// </summary>
        public override int IsGeographic()
        {
            if (m_CRS != null && m_CRS.IsGeographic() == 1)
            {
                return 1;
            }
            return 0;
        }

        public override void Close()
        {
            // The connection ConnectDB keeps is shared by the tables of that source: it stays open.
            if (objDB != null && objDB != objOraDB && objDB != objOleDB)
            {
                // objDB comes from ConnectDB. This line runs only after a later ConnectDB, for
                // example for another location, has replaced the statics. This table is then the
                // only holder of the old connection.
                objDB.Dispose();
            }

            base.Close();
        }

        /// <summary>
        /// Connects, then reads the column schema. The loop sorts columns into the key column, the
        /// spatial column, the bookkeeping columns and the plain fields. Open then reads the
        /// maximum key value and whether the key is an identity column, finds the SRID if it is
        /// still unknown, and builds m_CRS. It returns false with ErrorMsg set when there is no key
        /// column or any step throws.
        /// </summary>
        public override bool Open(SyncLog sync)
        {
            try
            {
                base.Open(sync);
                // m_InputCRS must exist before ConnectOLEDB, which sets its axis mapping.
                m_InputCRS = new OSGeo.OSR.SpatialReference("");
                m_InputCRS.ImportFromEPSG(4326);
                if (ConnectOLEDB())
                {
                    // objDB.ToString() gives the connection's type name, and OracleConnection's
                    // contains "Ora". The same test tells Oracle from OLE DB throughout this
                    // class.
                    if (objDB.ToString().IndexOf("Ora") >= 0)
                    {
                        try
                        {
                            // Takes the srid and column of the first metadata row for this table
                            // name. If the query fails, SRID stays empty so that the detection
                            // after the loop can run.
                            string cmdText = "select srid,column_name from ALL_SDO_GEOM_METADATA where table_name='" + Name.Replace("'", "''") + "'";
                            DbCommand dbCommand = objDB.CreateCommand();
                            dbCommand.CommandText = cmdText;
                            using (DbDataReader dbDataReader = dbCommand.ExecuteReader())
                            {
                                if (dbDataReader.Read())
                                {
                                    SRID = dbDataReader[0].ToString();
                                    SpatialColumnName = dbDataReader[1].ToString();
                                }
                            }
                        }
                        catch (Exception)
                        {
                            SRID = "";
                        }
                    }
                    DataTable schema = null;
                    // A name such as "dbo.roads" gives {null, "dbo", "roads"}. A plain name goes
                    // alone in the third slot.
                    string[] restrictions = new string[3] { null, null, Name };
                    string[] array = Name.Split('.');
                    if (array.Length > 1)
                    {
                        restrictions = new string[3] { null, array[0], array[1] };
                    }
                    schema = objDB.GetSchema("Columns", restrictions);
                    // i is the schema row index. It is stored in the fid fields and passed to
                    // AddFieldDef as the field's ordinal.
                    for (int i = 0; i < schema.Rows.Count; i++)
                    {
                        DataRow dataRow = schema.Rows[i];
                        string text2 = dataRow["COLUMN_NAME"].ToString();
                        WriteLog("Column: " + text2);
                        string text3 = "";
                        DbType dbType = DbType.AnsiString;
                        // The flags text is compared with "16" further down to pick a key column.
                        if (schema.Columns.IndexOf("COLUMN_FLAGS") >= 0)
                        {
                            text3 = dataRow["COLUMN_FLAGS"].ToString();
                        }
                        string text4 = "";
                        string text5 = "";
                        if (schema.Columns.IndexOf("DATATYPE") >= 0)
                        {
                            text5 = dataRow["DATATYPE"].ToString();
                        }
                        else if (schema.Columns.IndexOf("DATA_TYPE") >= 0)
                        {
                            // Turns the OLE DB code into its upper-case enum name, so the name
                            // tests below work for both providers. For example, Integer gives
                            // "INTEGER", which maps to Int32; VarWChar gives "VARWCHAR", which
                            // maps to String; Binary gives "BINARY", which maps to Object.
                            OleDbType oleDbType = (OleDbType)(int)dataRow["DATA_TYPE"];
                            if (oleDbType == OleDbType.Binary)
                            {
                                text4 = dataRow["DATA_TYPE"].ToString();
                            }
                            text5 = oleDbType.ToString().ToUpper();
                        }
                        if (text5 == "DATE")
                        {
                            dbType = DbType.DateTime;
                        }
                        else if (text5.IndexOf("TIMESTAMP") >= 0)
                        {
                            dbType = DbType.DateTime;
                        }
                        else if (text5.ToString().IndexOf("CHAR") >= 0)
                        {
                            dbType = DbType.String;
                        }
                        else if (text5.ToString().IndexOf("NUM") >= 0)
                        {
                            dbType = DbType.Int32;
                        }
                        else if (text5.ToString().IndexOf("INTEGER") >= 0)
                        {
                            dbType = DbType.Int32;
                        }
                        else if (text5.ToString().IndexOf("DOUBLE") >= 0)
                        {
                            dbType = DbType.Double;
                        }
                        else if (text5.ToString().IndexOf("DECIMAL") >= 0)
                        {
                            dbType = DbType.Double;
                        }
                        else if (text5 == "128" || text5 == "BINARY" || text5.IndexOf("GEOMETRY") >= 0)
                        {
                            dbType = DbType.Object;
                        }
                        else
                        {
                            dbType = DbType.AnsiString;
                        }
                        WriteLog("Column data type " + dbType.ToString());
                        int num = 0;
                        // IndexOf must be greater than 0, so the nullable column cannot be the
                        // first schema column. OLE DB's True/False become 1/0; Oracle's Y sets 1.
                        // A value of 0 marks the field as NOT NULL.
                        if (schema.Columns.IndexOf("IS_NULLABLE") > 0)
                        {
                            num = int.Parse(dataRow["IS_NULLABLE"].ToString().ToLower().Replace("true", "1")
                                .Replace("false", "0"));
                        }
                        else if (schema.Columns.IndexOf("NULLABLE") > 0 && dataRow["NULLABLE"].ToString().IndexOf("Y") >= 0)
                        {
                            num = 1;
                        }
                        // A spatial column already known from Oracle's metadata stays out of
                        // colList and out of the fields. GetDataset selects it separately.
                        if (text2 == SpatialColumnName)
                        {
                            continue;
                        }
                        // The first binary or object column becomes the spatial column when none
                        // is known yet. text4 is set only for Binary columns, so those get 25832
                        // and object columns get 4326. Because SRID is now set, the STSrid lookup
                        // after the loop is skipped.
                        if ((dbType == (DbType)OleDbType.Binary || dbType == DbType.Object) && SpatialColumnName == "")
                        {
                            SpatialColumnName = text2;
                            if ("128" == text4)
                            {
                                SRID = "25832";
                            }
                            else
                            {
                                SRID = "4326";
                            }
                            continue;
                        }
                        // On Oracle, DateTime columns stay out of colList, so GetDataset never
                        // selects them and they cannot become LastEditColName. They are still
                        // added as fields below.
                        if (!(dbType == DbType.DateTime && objDB.ToString().IndexOf("Ora") >= 0))
                        {
                            colList = colList + "," + Name + "." + text2 + " AS " + text2;
                            if (text2.ToUpper() == "LAST_EDITED" || text2.ToUpper() == "LASTEDITED")
                            {
                                LastEditColName = text2;
                            }
                        }
                        if (text2.ToUpper() == "G4MID")
                        {
                            fidG4MID = i;
                        }
                        // This chain stops at the first name that matches. A later column that
                        // matches a key rule still overwrites UniqColName, so in a table with both
                        // OGR_FID and ID, whichever comes later in schema order becomes the key.
                        if (text2.ToUpper().IndexOf("IMAGEFILE") >= 0)
                        {
                            ImgFieldnameCount++;
                        }
                        else if (text2.ToUpper() == "LAST_EDITED")
                        {
                            fidLASTEDIT = i;
                        }
                        else if (text2.ToUpper() == "LASTEDITED")
                        {
                            fidLASTEDIT = i;
                        }
                        else if (text2.ToUpper() == "CREATED")
                        {
                            fidCREATEDT = i;
                        }
                        else if (text3 == "16")
                        {
                            UniqColName = text2;
                        }
                        else if (text2.ToUpper() == "ROW_ID")
                        {
                            UniqColName = text2;
                        }
                        else if (text2.ToUpper() == "MI_PRINX")
                        {
                            UniqColName = text2;
                        }
                        else if (text2.ToUpper() == "OGR_FID")
                        {
                            UniqColName = text2;
                        }
                        else if (text2.ToUpper() == "IDNR")
                        {
                            UniqColName = text2;
                        }
                        else if (text2.ToUpper() == "ID")
                        {
                            UniqColName = text2;
                        }
                        else if (text2.ToUpper() == "MKT_ID")
                        {
                            UniqColName = text2;
                        }
                        if (dbType == DbType.Object && SpatialColumnName == "")
                        {
                            SpatialColumnName = text2;
                            WriteLog("SpatialColumn: " + text2);
                        }
                        string text6 = "";
                        if (schema.Columns.IndexOf("CHARACTER_MAXIMUM_LENGTH") >= 0)
                        {
                            text6 = dataRow["CHARACTER_MAXIMUM_LENGTH"].ToString();
                        }
                        else if (schema.Columns.IndexOf("LENGTH") >= 0)
                        {
                            text6 = dataRow["LENGTH"].ToString();
                        }
                        if (text6 == "")
                        {
                            text6 = "0";
                        }
                        // text6 is never empty here, so "0" + "0" = "00" parses as 0 when the size
                        // is unknown.
                        myField myField2 = AddFieldDef(text2, dbType, int.Parse("0" + text6), i);
                        if (num == 0)
                        {
                            myField2.Nulls = false;
                        }
                    }
                    WriteLog("Spatial Column " + SpatialColumnName);
                    schema.Dispose();
                    // Drops the leading comma. If no column was added, the text is empty and
                    // Substring throws, and the catch reports the open error.
                    colList = colList.Substring(1);
                    if (UniqColName != "")
                    {
                        // Seeds MaxUniqVal so that inserts can number new rows without an identity
                        // column.
                        string cmdText2 = "select max(" + UniqColName + ") from " + Name;
                        using (DbCommand dbCommand2 = objDB.CreateCommand())
                        {
                            dbCommand2.CommandText = cmdText2;
                            using (DbDataReader dbDataReader2 = dbCommand2.ExecuteReader())
                            {
                                if (dbDataReader2.Read())
                                {
                                    MaxUniqVal = (long)MyParse(dbDataReader2[0].ToString());
                                }
                            }
                        }
                        // Only SQL Server's catalog can answer this query. On other databases the
                        // catch sets UniqColAutoincr to false.
                        cmdText2 = "select is_identity from sys.columns where object_id=object_id('" + Name.Replace("'", "''") + "') and name='" + UniqColName.Replace("'", "''") + "'";
                        try
                        {
                            using (DbCommand dbCommand3 = objDB.CreateCommand())
                            {
                                dbCommand3.CommandText = cmdText2;
                                using (DbDataReader dbDataReader3 = dbCommand3.ExecuteReader())
                                {
                                    if (dbDataReader3.Read())
                                    {
                                        UniqColAutoincr = (bool)dbDataReader3[0];
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Only SQL Server has sys.columns.
                            UniqColAutoincr = false;
                        }
                    }
                    else
                    {
                        // Without a key column, rows cannot be matched for updates or numbered for
                        // inserts, so the table is not opened.
                        ErrorMsg = "Missing ID column";
                        return false;
                    }
                    if (SRID == "" && SpatialColumnName != "")
                    {
                        // SQL Server geometry carries an SRID on each row. The first distinct
                        // value returned is used for the table.
                        string cmdText3 = "select distinct " + SpatialColumnName + ".STSrid from " + Name;
                        DbCommand dbCommand4 = objDB.CreateCommand();
                        dbCommand4.CommandText = cmdText3;
                        using (DbDataReader dbDataReader4 = dbCommand4.ExecuteReader())
                        {
                            if (dbDataReader4.Read())
                            {
                                SRID = dbDataReader4[0].ToString();
                            }
                        }
                    }
                    m_CRS = new OSGeo.OSR.SpatialReference("");
                    // SRIDs of four characters or more are taken as EPSG codes, apart from 8307.
                    // For example, "25832" imports EPSG 25832, while "", "0" and "8307" all give
                    // EPSG 4326.
                    if (SRID.Length > 3 && SRID != "8307")
                    {
                        m_CRS.ImportFromEPSG(int.Parse(SRID));
                    }
                    else
                    {
                        m_CRS.ImportFromEPSG(4326);
                    }
                    SetG4MFields();
                    ErrorMsg = "";
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // The message box is shown only outside batch mode; ErrorMsg is always set.
                if (!Setup.Settings.batchMode) MessageBox.Show("Fejl ved open:" + ex.Message);
                ErrorMsg = "Fejl ved open:" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Selects colList plus the geometry and fills dt with one row per record that has a
        /// geometry. The key goes into ROWID, and G4MID and LastEdited are filled when those
        /// columns exist. It returns the number of rows in dt, or -1 after an error, which is
        /// reported through msg and ErrorMsg.
        /// </summary>
        public override int GetDataset(DataTable dt, Action<int> percentage, Action<string> msg)
        {
            string text = "";
            try
            {
                WriteLog("Getdataset ora ");
                base.GetDataset(dt, percentage, msg);
                text = "";
                if (SpatialColumnName == "")
                {
                    text = "select " + colList + " from " + Name;
                }
                else
                {
                    text = "select " + colList;
                    // Only connection strings built by ConnectDB's SQL Server branch contain
                    // SQLOLEDB. Every other connection gets the Oracle SDO functions, which return
                    // GML already in WGS84.
                    if (!objDB.ConnectionString.Contains("SQLOLEDB"))
                    {
                        if (SRID == "4326" || SRID == "8307")
                        {
                            text = text + ",SDO_UTIL.TO_GMLGEOMETRY(" + Name + "." + SpatialColumnName + ") AS GML ";
                        }
                        else
                        {
                            text = text + ",SDO_UTIL.TO_GMLGEOMETRY(SDO_CS.TRANSFORM(" + SpatialColumnName + ",2,4326)) AS GML ";
                        }
                    }
                    else
                    {
                        // Aliasing STAsText back to the column's own name lets the read loop find
                        // the WKT with GetOrdinal(SpatialColumnName). STSrid is aliased SRID.
                        text = text + "," + SpatialColumnName + ".STAsText() as " + SpatialColumnName + "," + SpatialColumnName + ".STSrid as SRID";
                    }
                    text = text + " FROM " + Name;
                }
                WriteLog(text);
                DbCommand dbCommand = objDB.CreateCommand();
                dbCommand.CommandText = text;
                int num = 0;
                using (DbDataReader dbDataReader = dbCommand.ExecuteReader())
                {
                    if (dbDataReader.HasRows)
                    {
                        while (dbDataReader.Read())
                        {
                            bool flag = false;
                            WriteLog("Read row " + num++);
                            DataRow dataRow = dt.NewRow();
                            if (UniqColName.Length > 0)
                            {
                                // dt has to provide ROWID, G4MID, LastEdited and geom columns. The
                                // values are taken from the reader by name.
                                dataRow["ROWID"] = dbDataReader.GetValue(dbDataReader.GetOrdinal(UniqColName));
                            }
                            if (fidG4MID >= 0)
                            {
                                dataRow["G4MID"] = dbDataReader.GetValue(dbDataReader.GetOrdinal("G4MID")).ToString();
                            }
                            DateTime dteLE;
                            if (LastEditColName.Length > 0 && DateTime.TryParse(dbDataReader.GetValue(dbDataReader.GetOrdinal(LastEditColName)).ToString(), out dteLE))
                            {
                                dataRow["LastEdited"] = dteLE;
                            }
                            // The loop starts at 1, so column 0 of dt is never filled here.
                            for (int num2 = 1; num2 < dt.Columns.Count; num2++)
                            {
                                DataColumn dataColumn = dt.Columns[num2];
                                if (dataColumn.ColumnName == "Geom")
                                {
                                    // Oracle's GML is already in WGS84 and is parsed without a
                                    // transform. A NULL GML leaves the row without geometry.
                                    if (objDB.ToString().IndexOf("Ora") >= 0)
                                    {
                                        if (dbDataReader.IsDBNull(dbDataReader.GetOrdinal("GML")))
                                        {
                                            continue;
                                        }
                                        string text2 = dbDataReader.GetString(dbDataReader.GetOrdinal("GML"));
                                        myGeo objGeo = null;
                                        util.GetGeoFromGMLOrWKT(text2, ref objGeo);
                                        dataRow["geom"] = objGeo;
                                        flag = true;
                                        continue;
                                    }
                                    int ordinal = dbDataReader.GetOrdinal(SpatialColumnName);
                                    if (!dbDataReader.IsDBNull(ordinal))
                                    {
                                        string text2 = dbDataReader.GetString(ordinal);
                                        string text3 = dbDataReader.GetValue(dbDataReader.GetOrdinal("SRID")).ToString();
                                        myGeo objGeo2 = null;
                                        // A row whose SRID differs from the table's, and is longer
                                        // than three characters, replaces m_CRS with that EPSG
                                        // system, for example 25832. The replacement stays in
                                        // place for later rows and for later writes.
                                        if (text3 != SRID && text3.Length > 3)
                                        {
                                            m_CRS = new OSGeo.OSR.SpatialReference("GEOGCS['WGS 84',DATUM['WGS_1984',SPHEROID['WGS 84',6378137,298.257223563,AUTHORITY['EPSG','7030']],AUTHORITY['EPSG','6326']],PRIMEM['Greenwich',0,AUTHORITY['EPSG','8901']],UNIT['degree',0.01745329251994328,AUTHORITY['EPSG','9122']],AUTHORITY['EPSG','4326']]");
                                            m_CRS.ImportFromEPSG(int.Parse(text3));
                                        }
                                        Geometry geometry = Ogr.CreateGeometryFromWkt(ref text2, m_CRS);
                                        // Transforms to WGS84 using the axis order chosen in
                                        // ConnectOLEDB, then re-exports the WKT so that util can
                                        // parse it.
                                        geometry.TransformTo(m_InputCRS);
                                        geometry.ExportToWkt(out text2);
                                        WriteLog("Make objGeo " + text2);
                                        util.GetGeoFromGMLOrWKT(text2, ref objGeo2);
                                        if (objGeo2 != null)
                                        {
                                            dataRow["geom"] = objGeo2;
                                            flag = true;
                                        }
                                    }
                                    continue;
                                }
                                try
                                {
                                    // Only dt columns that match a field are copied, always as
                                    // strings. A column the reader lacks makes GetOrdinal throw;
                                    // the empty catch then leaves that value unset and keeps the
                                    // row.
                                    if (fields.Find((myField o) => o.GisName == dataColumn.ColumnName) != null)
                                    {
                                        int ordinal2 = dbDataReader.GetOrdinal(dataColumn.ColumnName);
                                        if (!(ordinal2 < 0 || dbDataReader.IsDBNull(ordinal2)))
                                        {
                                            object value = dbDataReader.GetValue(ordinal2);
                                            dataRow[dataColumn.ColumnName] = value.ToString();
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // Rows without a parsed geometry are dropped and reported by their
                            // ROWID.
                            if (flag)
                            {
                                dt.Rows.Add(dataRow);
                            }
                            else
                            {
                                WriteLog("No geometry in GIS data " + dataRow["ROWID"]);
                                msg("No geometry in GIS data " + dataRow["ROWID"]);
                            }
                        }
                    }
                }
                WriteLog("Got data " + dt.Rows.Count);
                WriteLog("Read count " + dt.Rows.Count);
                ErrorMsg = "";
                return dt.Rows.Count;
            }
            catch (Exception ex)
            {
                ErrorMsg = "GetDataset error: " + ex.Message;
                ErrorCode = 100;
                msg("Error reading " + ex.Message);
                WriteLog("Error in GetDataset " + ex.Message);
            }
            return -1;
        }

        /// <summary>
        /// Builds one UPDATE when rowid is given, matched on the key column, or one INSERT when
        /// rowid is empty, with the next key value. The update flags limit the write to image-file
        /// or G4MID fields and skip the geometry. It returns 1 on success, including when no column
        /// qualified, and 0 when anything throws.
        /// </summary>
        public override int UpdateByDatarowHandler(object dr, bool updImagefilesOnly, bool updateG4MIdOnly, string rowid, Action<string> msg)
        {
            DataRow dataRow = dr as DataRow;
            string text = "";
            string text2 = "";
            string text3 = "";
            List<string> columns = new List<string>();
            List<string> values = new List<string>();
            WriteLog("UpdateByDatarow " + rowid);
            try
            {
                ErrorCode = 0;
                int num = 0;
                if (!updateG4MIdOnly && !updImagefilesOnly)
                {
                    // The row's geom value has to be a myGeo. A missing or wrong value throws and
                    // the write fails with 0.
                    myGeo myGeo = (myGeo)dataRow["geom"];
                    WriteLog("Geo " + myGeo.geoType + " '" + SpatialColumnName + "'");
                    if (SpatialColumnName != "")
                    {
                        if (objDB.ToString().IndexOf("Ora") >= 0)
                        {
                            // Oracle takes the geometry as a bound WKT parameter inside
                            // SDO_GEOMETRY, through GeoGDOValue.
                            string text4 = GeoGDOValue(myGeo);
                            WriteLog("Geovalue: " + text4);
                            columns.Add(SpatialColumnName);
                            values.Add(text4);
                            text = "," + SpatialColumnName + "=" + text4;
                        }
                        else
                        {
                            columns.Add(SpatialColumnName);
                            // SQL Server receives WGS84 WKT transformed into m_CRS as a literal.
                            // For example, with SRID "25832" the value becomes
                            // geometry::STGeomFromText('POINT (...)',25832).
                            string pszText = myGeo.wkt(2);
                            Geometry geometry = Ogr.CreateGeometryFromWkt(ref pszText, m_InputCRS);
                            geometry.ExportToWkt(out pszText);
                            geometry.TransformTo(m_CRS);
                            geometry.ExportToWkt(out pszText);
                            values.Add("geometry::STGeomFromText('" + pszText + "'," + SRID + ")");
                        }
                    }
                }
                DataTable dataTable = null;
                foreach (myField field in fields)
                {
                    string text5 = "";
                    object obj = null;
                    // Skips nameless fields, the key column (inserts add it separately), negative
                    // ordinals, and every field excluded by the G4MID-only or image-only flags.
                    if (field.GisName.Length == 0 || field.GisName == UniqColName || field.ordinal < 0 || (field.GisName.ToUpper() != "G4MID" && updateG4MIdOnly) || (field.GisName.ToLower().IndexOf("imagefile") < 0 && updImagefilesOnly))
                    {
                        continue;
                    }
                    // "imagefile" takes row 0 of the row's Images table and "imagefile2" takes row
                    // 2. If there are fewer rows, or no table, obj stays null.
                    if (field.GisName.ToLower().IndexOf("imagefile") >= 0)
                    {
                        dataTable = (dataRow["Images"] as DataTable);
                        if (dataTable != null)
                        {
                            int num2 = 0;
                            if (field.GisName.ToLower() == "imagefile")
                            {
                                num2 = 0;
                            }
                            else
                            {
                                num2 = int.Parse(field.GisName.ToLower().Replace("imagefile", ""));
                            }
                            if (num2 < dataTable.Rows.Count)
                            {
                                obj = dataTable.Rows[num2]["filename"];
                            }
                        }
                    }
                    else
                    {
                        // A field missing from the row is skipped on updates and for nullable
                        // fields. An insert into a NOT NULL field writes an empty value instead.
                        num = dataRow.Table.Columns.IndexOf(field.G4MName);
                        if (num < 0)
                        {
                            if (field.Nulls || !(rowid == ""))
                            {
                                continue;
                            }
                            obj = "";
                        }
                        else
                        {
                            obj = dataRow[num];
                        }
                    }
                    if (obj == null)
                    {
                        if (field.Nulls)
                        {
                            continue;
                        }
                        text5 = "";
                    }
                    else
                    {
                        text5 = obj.ToString();
                    }
                    // Strings are cut to GisSize when that is positive, and quotes are doubled.
                    // With GisSize 5, "abcdefg" is written as 'abcde', and "O'Neil" becomes
                    // 'O''Neil'.
                    if ((DbType)OleDbType.Char == field.Typ || field.Typ == DbType.String)
                    {
                        if (text5.Length > field.GisSize && field.GisSize > 0)
                        {
                            text5 = text5.Substring(0, field.GisSize);
                        }
                        text5 = text5.Replace("'", "''");
                        columns.Add(field.GisName);
                        values.Add("'" + text5 + "'");
                        text = text + "," + field.GisName + "='" + text5 + "'";
                        continue;
                    }
                    // Only the values 0 and 1, or true and false, are written. Any other text
                    // leaves the column out of the statement.
                    if (field.Typ == DbType.Boolean)
                    {
                        long result = 0L;
                        if (text5.ToLower() == "true")
                        {
                            text5 = "1";
                        }
                        if (text5.ToLower() == "false")
                        {
                            text5 = "0";
                        }
                        if (long.TryParse(text5, out result) && (result == 0 || result == 1))
                        {
                            columns.Add(field.GisName);
                            values.Add(result.ToString());
                            text = text + "," + field.GisName + "=" + result;
                        }
                        continue;
                    }
                    // NUMBER and NUMERIC columns also map to Int32. A value such as "3.5" fails
                    // long.TryParse and the column is left out.
                    if (field.Typ == DbType.Int32)
                    {
                        long result2 = 0L;
                        if (text5.ToLower() == "true")
                        {
                            text5 = "1";
                        }
                        if (text5.ToLower() == "false")
                        {
                            text5 = "0";
                        }
                        if (long.TryParse(text5, out result2))
                        {
                            columns.Add(field.GisName);
                            values.Add(result2.ToString());
                            text = text + "," + field.GisName + "=" + result2;
                        }
                        continue;
                    }
                    if (field.Typ == DbType.Double)
                    {
                        // Parsed in the current culture and written in en-US. For example, 3.5 is
                        // always written as "3.5".
                        double result3 = 0.0;
                        if (double.TryParse(text5, out result3))
                        {
                            columns.Add(field.GisName);
                            values.Add(result3.ToString(us));
                            text = text + "," + field.GisName + "=" + result3.ToString(us);
                        }
                        continue;
                    }
                    if (field.Typ == DbType.DateTime || field.Typ == DbType.Date)
                    {
                        DateTime result4 = DateTime.MinValue;
                        if (DateTime.TryParse(text5, out result4))
                        {
                            text5 = MakeDateSQL(result4);
                            columns.Add(field.GisName);
                            values.Add(text5);
                            text = text + "," + field.GisName + "=" + text5;
                        }
                        continue;
                    }
                }
                // With no qualifying columns no statement runs, and the method still returns 1.
                if (columns.Count > 0)
                {
                    text = text.TrimStart(',');
                    text2 = string.Join("|", columns);
                    text3 = string.Join("|", values);
                    WriteLog(text2);
                    WriteLog(text3);
                    if (rowid.Length > 0)
                    {
                        WriteLog("Update");
                        text = "update ";
                        if (strSchema.Length > 0)
                        {
                            text = text + strSchema + ".";
                        }
                        text = text + Name + " set ";
                        for (num = 0; num < columns.Count; num++)
                        {
                            if (num > 0)
                            {
                                text += ",";
                            }
                            text = text + columns[num] + "=" + values[num];
                        }
                        // Matches the key column against rowid as a quoted literal. When there is
                        // no key column the row's G4MID is used instead, with lower(trim())
                        // applied on the Oracle side.
                        if (UniqColName.Length > 0)
                        {
                            text = text + " where " + UniqColName + "='" + rowid.Replace("'", "''") + "'";
                        }
                        else if (!objDB.ToString().Contains("Ora"))
                        {
                            text = text + " where G4MID='" + dataRow["G4MID"].ToString().ToLower().Replace("'", "''") + "'";
                        }
                        else
                        {
                            text = text + " where lower(trim(G4MID))='" + dataRow["G4MID"].ToString().ToLower().Replace("'", "''") + "'";
                        }
                        // GeoGDOValue and MakeDateSQL write '^' in place of commas inside function
                        // calls. This replace turns every '^' in the statement into ',', including
                        // any inside string values.
                        text = text.Replace('^', ',');
                    }
                    else
                    {
                        WriteLog("Insert");
                        text = "";
                        // Without an identity column, the key becomes MaxUniqVal + 1. For example,
                        // a maximum of 41 gives 42, and 42 is kept for the next insert to build
                        // on. SQL Server also gets SET IDENTITY_INSERT ON in the same batch.
                        if (UniqColName != "" && !UniqColAutoincr)
                        {
                            columns.Add(UniqColName);
                            long num3 = (MaxUniqVal = MaxUniqVal + 1);
                            values.Add(num3.ToString());
                            if (objDB.ConnectionString.Contains("SQLOLEDB"))
                            {
                                text = "SET IDENTITY_INSERT " + Name + " ON;";
                            }
                        }
                        text += "insert into ";
                        if (strSchema.Length > 0)
                        {
                            text = text + strSchema + ".";
                        }
                        text = text + Name + "  ";
                        text = text + "(" + string.Join(",", columns) + ") values (" + string.Join(",", values) + ")";
                        text = text.Replace('^', ',');
                    }
                    WriteLog(text);
                    DbCommand dbCommand = objDB.CreateCommand();
                    dbCommand.CommandText = text;
                    // Only Oracle geometry text contains :G4MGEOM. The parameter then carries
                    // m_GeoWKT, which GeoGDOValue set while this statement was being built.
                    if (text.IndexOf(":G4MGEOM") >= 0)
                    {
                        DbParameter geom = dbCommand.CreateParameter();
                        geom.ParameterName = "G4MGEOM";
                        geom.Value = m_GeoWKT;
                        dbCommand.Parameters.Add(geom);
                    }
                    // Zero affected rows count as a failure. The exception is caught below and the
                    // method returns 0 with the SQL in the message.
                    if (dbCommand.ExecuteNonQuery() == 0)
                    {
                        throw new Exception("Fejl ved update - ingen records opdateret ");
                    }
                    if (objDB.ToString().IndexOf("Ora") >= 0)
                    {
                        // Oracle changes are committed with an explicit COMMIT after each write.
                        text = "COMMIT";
                        WriteLog(text);
                        DbCommand dbCommand2 = objDB.CreateCommand();
                        dbCommand2.CommandText = text;
                        dbCommand2.ExecuteNonQuery();
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                WriteLog("Error " + ex.Message);
                WriteLog("SQL: " + text);
                msg("Error in UpdateByDatarow: " + ex.Message + " at " + text);
                ErrorMsg = "UpdateByRow error: " + ex.Message;
            }
            return 0;
        }

        /// <summary>
        /// Deletes by G4MID, trimmed and lowercased. Oracle applies lower(trim()) to the column as
        /// well, while other databases compare the stored value to the lowercased text. It returns
        /// 0 even when no row matched, and -1 only when the command throws.
        /// </summary>
        public override int DeleteObj(DataRow dr)
        {
            try
            {
                string text = "";
                text = "delete from ";
                if (strSchema.Length > 0)
                {
                    text = text + strSchema + ".";
                }
                text = text + Name + "  ";
                if (objDB.ToString().IndexOf("Ora") < 0)
                {
                    text = text + " where G4MID='" + dr["G4MID"].ToString().Trim().ToLower().Replace("'", "''") + "'";
                }
                else
                {
                    text = text + " where lower(trim(G4MID))='" + dr["G4MID"].ToString().Trim().ToLower().Replace("'", "''") + "'";
                }
                DbCommand dbCommand = objDB.CreateCommand();
                dbCommand.CommandText = text;
                WriteLog(text);
                dbCommand.ExecuteNonQuery();
                return 0;
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Oracle's SQL for the row's geometry, read in WGS84, in the table's SRID; the WKT is
        /// bound as :G4MGEOM.
        /// </summary>
        private string GeoGDOValue(myGeo objGeo)
        {
            m_GeoWKT = objGeo.wkt(2);
            // With SRID "25832" the result is SDO_CS.TRANSFORM(SDO_GEOMETRY(:G4MGEOM^4326)^25832).
            // Its '^' characters become commas once UpdateByDatarowHandler finishes the statement.
            if (SRID == "4326" || SRID == "8307")
            {
                return "SDO_GEOMETRY(:G4MGEOM^" + SRID + ")";
            }
            return "SDO_CS.TRANSFORM(SDO_GEOMETRY(:G4MGEOM^4326)^" + SRID + ")";
        }

        private string MakeDateSQL(DateTime dt)
        {
            // Oracle gets TO_DATE over text in yyyy-MM-dd HH:mm:ss form, with '^' standing for the
            // comma before the format mask. Other databases get the same text quoted.
            if (objDB.ToString().IndexOf("Ora") >= 0)
            {
                return "TO_DATE('" + dt.ToString("yyyy-MM-dd HH:mm:ss") + "'^'YYYY-MM-DD HH24:MI:SS')";
            }
            return "'" + dt.ToString("yyyy-MM-dd HH:mm:ss") + "'";
        }

        /// <summary>
        /// Strips the axis flags from DATASOURCE and sets the axis order of m_InputCRS. It then
        /// reuses objDB while it is open, or connects through ConnectDB and copies the shared
        /// schema. It returns false with ErrorMsg set when no connection results.
        /// </summary>
        public bool ConnectOLEDB()
        {
            try
            {
                // ";swap" is only removed; the traditional order below is chosen whenever
                // ";noswap" is absent. A flag at position 0 is not detected.
                DATASOURCE = DATASOURCE.Replace(";swap", "");
                if (DATASOURCE.IndexOf(";noswap") > 0)
                {
                    DATASOURCE = DATASOURCE.Replace(";noswap", "");
                    // Authority-compliant order reads EPSG 4326 coordinates latitude first.
                    // Traditional GIS order reads them longitude first.
                    m_InputCRS.SetAxisMappingStrategy(OSGeo.OSR.AxisMappingStrategy.OAMS_AUTHORITY_COMPLIANT);
                }
                else
                {
                    m_InputCRS.SetAxisMappingStrategy(OSGeo.OSR.AxisMappingStrategy.OAMS_TRADITIONAL_GIS_ORDER);
                }
                if (objDB != null)
                {
                    if (objDB.State == ConnectionState.Open)
                    {
                        return true;
                    }
                }
                // On success ConnectDB also writes "ORACLE" or "OLEDB" into ErrorMsg. Open clears
                // it once it has finished.
                objDB = ConnectDB(DATASOURCE, out ErrorMsg);
                if (objDB == null)
                {
                    return false;
                }
                strSchema = m_strSchema;
                return true;
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
                objDB = null;
                return false;
            }
        }
    }
}
