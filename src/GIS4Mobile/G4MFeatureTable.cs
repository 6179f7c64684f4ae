using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace GIS4Mobile
{
    /// <summary>
    /// A GIS table that the sync reads and writes, row by row, with the theme of the mobile service.
    /// </summary>
    public abstract class G4MFeatureTable
    {
        public string Name = "";
        public string ErrorMsg = "";
        public int ErrorCode = 0;
        public int ImgFieldnameCount = 0;
        public List<myField> fields = new List<myField>();
        private SyncLog m_log = null;

        public virtual bool Open(SyncLog sync)
        {
            m_log = sync;
            fields.Clear();
            ImgFieldnameCount = 0;
            ErrorMsg = "";
            ErrorCode = 0;
            return true;
        }

        public virtual void Close()
        {
            WriteLog("Closed " + Name);
        }

        public abstract int IsGeographic();

        /// <summary>
        /// Adds the columns that the subclasses fill, when missing: ROWID, G4MID, Geom (a myGeo),
        /// LastEdited, CreateDT, then one column per field by its GIS name.
        /// </summary>
        public virtual int GetDataset(DataTable dt, Action<int> percentage, Action<string> msg)
        {
            AddColumn(dt, "ROWID", typeof(string));
            AddColumn(dt, "G4MID", typeof(string));
            AddColumn(dt, "Geom", typeof(object));
            AddColumn(dt, "LastEdited", typeof(DateTime));
            AddColumn(dt, "CreateDT", typeof(DateTime));
            foreach (myField fld in fields)
            {
                if (fld.GisName.Length > 0) AddColumn(dt, fld.GisName, typeof(string));
            }
            return dt.Rows.Count;
        }

        private static void AddColumn(DataTable dt, string name, Type typ)
        {
            if (!dt.Columns.Contains(name)) dt.Columns.Add(name, typ);
        }

        public abstract int UpdateByDatarowHandler(Object dr, bool updImagefilesOnly, bool updIdOnly, string rowid, Action<string> msg);

        public abstract int DeleteObj(DataRow dr);

        public myField AddFieldDef(string name, DbType typ, int size, int ordinal)
        {
            myField fld = new myField(name, typ, size);
            fld.ordinal = ordinal;
            fields.Add(fld);
            return fld;
        }

        /// <summary>
        /// A field without a theme name of its own is known in the theme by its GIS name.
        /// </summary>
        public void SetG4MFields()
        {
            foreach (myField fld in fields)
            {
                if (string.IsNullOrEmpty(fld.G4MName)) fld.G4MName = fld.GisName;
            }
        }

        public void WriteLog(string txt)
        {
            if (m_log != null) m_log.Add(txt);
        }

        /// <summary>
        /// Number text with '.' or ',' as decimal mark; 0 when it is no number.
        /// </summary>
        public double MyParse(string txt)
        {
            double d = 0;
            if (txt == null || !double.TryParse(txt.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return 0;
            return d;
        }
    }
}
