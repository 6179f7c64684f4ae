/*
 * Tests how GDALFeatureTable reads a point layer into a DataTable and writes edited or new
 * DataRows back through UpdateByDatarowHandler. Each test builds a small layer with TestData,
 * opens the table, reads it with GetDataset, changes rows, then reads the layer again to see what
 * was stored. Read geometries come back as myGeo in WGS84 with latitude first. Open must come
 * before GetDataset or any update, and Close comes last.
 */
using System;
using System.Data;
using System.Linq;
using GIS4Mobile;
using OSGeo.OGR;
using Xunit;

namespace G4MGDAL.Tests
{
    public class GDALFeatureTableTests
    {
        /// <summary>
        /// Coordinates 500000 6200000 in either projection must come out at the same latitude and
        /// longitude to three places.
        /// </summary>
        [Theory]
        [InlineData(25832)]
        [InlineData(32632)]
        public void GetDatasetGivesTheLayersPointsInWGS84(int epsg)
        {
            string dir = TestData.NewFolder();
            TestData.MakePointLayer(TestData.NewShapeFolder(dir), epsg, "trees", null, "500000 6200000", "oak");
            // The spec is the layer name, then the driver name after "@", then the folder after
            // "|".
            GDALFeatureTable tbl = new GDALFeatureTable("trees@ESRI Shapefiles|" + dir);
            Assert.True(tbl.Open(new SyncLog(s => { })), tbl.ErrorMsg);
            DataTable dt = new DataTable();
            Assert.Equal(1, tbl.GetDataset(dt, p => { }, s => { }));
            tbl.Close();

            Assert.Equal("oak", dt.Rows[0]["name"]);
            // ROWID holds the feature id as a string, and the first feature written gets "0".
            Assert.Equal("0", dt.Rows[0]["ROWID"]);
            // The point comes back as "POINT (lat lon)", so the first number is the latitude and
            // the second the longitude.
            string[] latLon = ((myGeo)dt.Rows[0]["Geom"]).wkt(2).Replace("POINT (", "").TrimEnd(')').Split(' ');
            Assert.Equal(55.9454, double.Parse(latLon[0], System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal(9.0, double.Parse(latLon[1], System.Globalization.CultureInfo.InvariantCulture), 3);
        }

        /// <summary>A shapefile layer trees with the oak, opened and read into dt.</summary>
        static GDALFeatureTable OpenTrees(DataTable dt)
        {
            string dir = TestData.NewFolder();
            // The overload without an EPSG code uses 25832. A null date leaves out the LASTEDITED
            // field.
            TestData.MakePointLayer(TestData.NewShapeFolder(dir), "trees", null, "500000 6200000", "oak");
            GDALFeatureTable tbl = new GDALFeatureTable("trees@ESRI Shapefiles|" + dir);
            tbl.Open(new SyncLog(s => { }));
            // The table stays open so the caller can update through it and then call ReadAndClose.
            tbl.GetDataset(dt, p => { }, s => { });
            return tbl;
        }

        static DataTable ReadAndClose(GDALFeatureTable tbl)
        {
            // Reading into a fresh table shows what the layer now holds, not the edits still
            // sitting in the caller's rows.
            DataTable after = new DataTable();
            tbl.GetDataset(after, p => { }, s => { });
            tbl.Close();
            return after;
        }

        [Fact]
        public void UpdateByDatarowHandlerCutsAStringToTheFieldWidth()
        {
            DataTable dt = new DataTable();
            GDALFeatureTable tbl = OpenTrees(dt);
            // The name field is 10 wide, so only the first 10 of these 12 characters can be
            // stored.
            dt.Rows[0]["name"] = "abcdefghijkl";
            // The "0" argument is the ROWID of the oak, and the result counts the rows written.
            Assert.Equal(1, tbl.UpdateByDatarowHandler(dt.Rows[0], false, false, "0", s => { }));
            Assert.Equal("abcdefghij", ReadAndClose(tbl).Rows[0]["name"]);
        }

        [Fact]
        public void UpdateByDatarowHandlerLeavesANumberWithNoValueEmpty()
        {
            DataTable dt = new DataTable();
            GDALFeatureTable tbl = OpenTrees(dt);
            // The new row has no height value, and the insert must leave that integer field empty
            // rather than storing 0.
            DataRow birch = dt.NewRow();
            birch["name"] = "birch";
            myGeo geo = null;
            // The WKT is given latitude first, the same way GetDataset returns it.
            util.GetGeoFromGMLOrWKT("POINT (55.95 9.05)", ref geo);
            birch["Geom"] = geo;
            // An empty ROWID makes the row a new feature instead of an update.
            Assert.Equal(1, tbl.UpdateByDatarowHandler(birch, false, false, "", s => { }));
            Assert.Equal("", ReadAndClose(tbl).Rows.Cast<DataRow>().Single(r => r["name"].ToString() == "birch")["height"]);
        }

        [Fact]
        public void UpdateByDatarowHandlerGivesZeroWhenTheLayerRefusesTheRow()
        {
            // A random suffix keeps each run's table apart in the shared test database.
            string table = "trees_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Ogr.RegisterAll();
            TestData.MakePointLayer(Ogr.Open(TestData.PG, 1), table, null, "500000 6200000", "oak");
            DataSource ds = Ogr.Open(TestData.PG, 1);
            // The database now refuses any name shorter than 3 characters, so the "ok" below makes
            // the update fail.
            ds.ExecuteSQL("ALTER TABLE " + table + " ADD CHECK (char_length(name) >= 3)", null, "");
            ds.Dispose();
            GDALFeatureTable tbl = new GDALFeatureTable(table + "@PostgreSQL|" + TestData.PG);
            tbl.Open(new SyncLog(s => { }));
            DataTable dt = new DataTable();
            tbl.GetDataset(dt, p => { }, s => { });
            dt.Rows[0]["name"] = "ok";
            Assert.Equal(0, tbl.UpdateByDatarowHandler(dt.Rows[0], false, false, dt.Rows[0]["ROWID"].ToString(), s => { }));
            tbl.Close();
            // ErrorMsg is checked after Close, so the failure message must outlive closing the
            // table.
            Assert.NotEqual("", tbl.ErrorMsg);
        }
    }
}
