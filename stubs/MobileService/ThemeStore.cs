// Stand-in for the mobile service, the other side of the sync, which can't be had here: it keeps
// each theme's objects as an XML file (DataTable.WriteXml with its schema, so it can be edited by
// hand) in a folder. One row an object: the columns of the table the sync reads, Geom as WKT,
// and Images, the object's photo file names separated by ';'.
using System;
using System.Data;
using System.IO;
using GIS4Mobile;

namespace MobileService
{
    public class ThemeStore
    {
        private readonly string m_folder;

        public ThemeStore(string folder)
        {
            m_folder = folder;
        }

        private string FileOf(string theme)
        {
            return Path.Combine(m_folder, theme + ".xml");
        }

        /// <summary>
        /// The theme's rows as the sync reads them: Geom as myGeo, Images as a table with a
        /// filename column; null when the theme has no file yet.
        /// </summary>
        public DataTable Read(string theme)
        {
            if (!File.Exists(FileOf(theme))) return null;
            DataTable stored = new DataTable();
            stored.ReadXml(FileOf(theme));
            DataTable dt = stored.Clone();
            dt.Columns["Geom"].DataType = typeof(object);
            dt.Columns["Images"].DataType = typeof(object);
            foreach (DataRow row in stored.Rows)
            {
                DataRow dr = dt.NewRow();
                dr.ItemArray = row.ItemArray;
                myGeo geo = null;
                util.GetGeoFromGMLOrWKT(row["Geom"].ToString(), ref geo);
                dr["Geom"] = geo;
                DataTable images = new DataTable("Images");
                images.Columns.Add("filename");
                foreach (string name in row["Images"].ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    images.Rows.Add(name.Trim());
                }
                dr["Images"] = images;
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Keeps the rows read from the GIS layer as the theme's objects.
        /// </summary>
        public void Save(string theme, DataTable gis)
        {
            DataTable dt = new DataTable("Theme");
            foreach (DataColumn c in gis.Columns)
            {
                dt.Columns.Add(c.ColumnName, c.ColumnName == "Geom" ? typeof(string) : c.DataType);
            }
            dt.Columns.Add("Images", typeof(string));
            foreach (DataRow row in gis.Rows)
            {
                DataRow dr = dt.NewRow();
                foreach (DataColumn c in gis.Columns)
                {
                    dr[c.ColumnName] = c.ColumnName == "Geom" ? ((myGeo)row[c]).wkt(3) : row[c];
                }
                dr["Images"] = "";
                dt.Rows.Add(dr);
            }
            Directory.CreateDirectory(m_folder);
            dt.WriteXml(FileOf(theme), XmlWriteMode.WriteSchema);
        }
    }
}
