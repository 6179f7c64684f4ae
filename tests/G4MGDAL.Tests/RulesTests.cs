/*
 * Tests smaller helpers. These are the key=value Settings file, the repair of Danish letters,
 * geometry parsing from WKT or GML, and MyParse's number reading. Settings are global, so each
 * test loads its own file first.
 */
using System.IO;
using System.Text;
using GIS4Mobile;
using ObveTia;
using OSGeo.OGR;
using Setup;
using Xunit;

namespace G4MGDAL.Tests
{
    public class RulesTests
    {
        [Fact]
        public void SettingsKeepKeyValuesInTheFileThatWasLoaded()
        {
            string dir = TestData.NewFolder();
            // LoadSettings writes job.cfg with these lines and loads it as the current settings.
            string file = TestData.LoadSettings(dir, "LayerSpec=a@PostgreSQL|PG:host=x user=y", "SRS=25832");
            Assert.Equal("a@PostgreSQL|PG:host=x user=y", Settings.GetValue("LayerSpec"));
            Assert.Equal("", Settings.GetValue("Missing"));
            Assert.Equal(25832, Settings.GetIntValue("SRS", 1));
            // A value that isn't a number falls back to the given default.
            Assert.Equal(1, Settings.GetIntValue("LayerSpec", 1));

            Settings.AddValue("Theme", "Træer");
            // Save writes back to job.cfg, the last file loaded. Loading another file drops Theme,
            // and reloading job.cfg brings it back.
            Settings.Save();
            Settings.Load(Path.Combine(TestData.NewFolder(), "other.cfg"));
            Assert.Equal("", Settings.GetValue("Theme"));
            Settings.Load(file);
            Assert.Equal("Træer", Settings.GetValue("Theme"));
            // A value read as an integer above is still returned as the text it was stored as.
            Assert.Equal("25832", Settings.GetValue("SRS"));
        }

        [Fact]
        public void DanishTxtMendsUtf8ReadAsLatinAndLeavesOtherText()
        {
            // The UTF-8 bytes decoded as ISO-8859-1 give the garbled form that DanishTxt has to
            // mend.
            string misread = Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.UTF8.GetBytes("Ærø Åløb æøå ÆØÅ"));
            Assert.Equal("Ærø Åløb æøå ÆØÅ", ToolsQ.DanishTxt(misread));
            // Text that already holds the right letters must come back unchanged.
            Assert.Equal("Ærø", ToolsQ.DanishTxt("Ærø"));
            Assert.Equal("road 12", ToolsQ.DanishTxt("road 12"));
            Assert.Equal("", ToolsQ.DanishTxt(""));
        }

        [Fact]
        public void GetGeoFromGMLOrWKTReadsBothAndGivesNullForOtherText()
        {
            Ogr.RegisterAll();
            myGeo geo = null;
            // A 3D point, where wkt(2) drops the Z value and wkt(3) keeps it.
            util.GetGeoFromGMLOrWKT("POINT (55.5 9.5 12)", ref geo);
            Assert.Equal("POINT (55.5 9.5)", geo.wkt(2));
            Assert.Equal("POINT (55.5 9.5 12)", geo.wkt(3));

            // GML coordinates are "x,y" pairs separated by spaces.
            util.GetGeoFromGMLOrWKT("<gml:LineString><gml:coordinates>1,2 3,4</gml:coordinates></gml:LineString>", ref geo);
            Assert.Equal(wkbGeometryType.wkbLineString, geo.geoType);
            Assert.Equal("LINESTRING (1 2,3 4)", geo.wkt(2));

            // Text that is neither WKT nor GML sets geo back to null.
            util.GetGeoFromGMLOrWKT("no geometry", ref geo);
            Assert.Null(geo);
        }

        [Fact]
        public void MyParseTakesPointOrCommaAndGivesZeroForNoNumber()
        {
            // MyParse works on a table that was never opened, so "x" needs to be no real layer.
            GDALFeatureTable tbl = new GDALFeatureTable("x");
            // A comma is taken as the decimal mark as well as a point, and surrounding spaces are
            // ignored.
            Assert.Equal(12.5, tbl.MyParse("12,5"));
            Assert.Equal(12.5, tbl.MyParse(" 12.5 "));
            Assert.Equal(-3, tbl.MyParse("-3"));
            // Text that isn't a number, and empty text, both give 0.
            Assert.Equal(0, tbl.MyParse("tolv"));
            Assert.Equal(0, tbl.MyParse(""));
        }
    }
}
