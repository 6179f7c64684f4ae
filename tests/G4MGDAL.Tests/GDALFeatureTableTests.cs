using System.Data;
using GIS4Mobile;
using Xunit;

namespace G4MGDAL.Tests
{
    public class GDALFeatureTableTests
    {
        [Fact]
        public void GetDatasetGivesTheLayersPointsInWGS84()
        {
            string dir = TestData.NewFolder();
            TestData.MakePointLayer(TestData.NewShapeFolder(dir), "trees", null, "500000 6200000", "oak");
            GDALFeatureTable tbl = new GDALFeatureTable("trees@ESRI Shapefiles|" + dir);
            Assert.True(tbl.Open(new SyncLog(s => { })), tbl.ErrorMsg);
            DataTable dt = new DataTable();
            Assert.Equal(1, tbl.GetDataset(dt, p => { }, s => { }));
            tbl.Close();

            Assert.Equal("oak", dt.Rows[0]["name"]);
            Assert.Equal("0", dt.Rows[0]["ROWID"]);
            string[] latLon = ((myGeo)dt.Rows[0]["Geom"]).wkt(2).Replace("POINT (", "").TrimEnd(')').Split(' ');
            Assert.Equal(55.9454, double.Parse(latLon[0], System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal(9.0, double.Parse(latLon[1], System.Globalization.CultureInfo.InvariantCulture), 3);
        }

        [Fact]
        public void UpdateByDatarowHandlerCutsAStringToTheFieldWidth()
        {
            string dir = TestData.NewFolder();
            TestData.MakePointLayer(TestData.NewShapeFolder(dir), "trees", null, "500000 6200000", "oak");
            GDALFeatureTable tbl = new GDALFeatureTable("trees@ESRI Shapefiles|" + dir);
            tbl.Open(new SyncLog(s => { }));
            DataTable dt = new DataTable();
            tbl.GetDataset(dt, p => { }, s => { });
            dt.Rows[0]["name"] = "abcdefghijkl";
            Assert.Equal(1, tbl.UpdateByDatarowHandler(dt.Rows[0], false, false, "0", s => { }));
            DataTable after = new DataTable();
            tbl.GetDataset(after, p => { }, s => { });
            tbl.Close();
            Assert.Equal("abcdefghij", after.Rows[0]["name"]);
        }
    }
}
