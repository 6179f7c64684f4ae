/*
 * Runs the full sync end to end by starting G4MGDAL.exe in batch mode under mono against a config
 * file. The first run builds a theme XML from a layer. The test then edits that file and runs the
 * sync again. After the second run it checks that inserts, newer updates, deletes and rows gone
 * from the GIS layer all reach both sides. A layer date sets which edits win, and the PostGIS test
 * shows that an update still goes through when the layer has no date field.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using GIS4Mobile;
using MobileService;
using OSGeo.OGR;
using Xunit;

namespace G4MGDAL.Tests
{
    public class SyncTests
    {
        /// <summary>Runs the program as a scheduled job: G4MGDAL.exe -g -f=cfg.</summary>
        static int RunBatch(string cfg)
        {
            // The exe is expected next to the test assembly.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "G4MGDAL.exe");
            using (Process p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" -g -f=" + cfg) { UseShellExecute = false }))
            {
                // Waits up to 120000 ms, which is two minutes. A process that is still running is
                // killed, and -1 is returned if it hasn't exited.
                if (!p.WaitForExit(120000)) p.Kill();
                return p.HasExited ? p.ExitCode : -1;
            }
        }

        static void EditTheme(string file, Action<DataTable> edit)
        {
            DataTable dt = new DataTable();
            dt.ReadXml(file);
            edit(dt);
            // Writing the schema lets the next ReadXml and the program get the column types back.
            dt.WriteXml(file, XmlWriteMode.WriteSchema);
        }

        static DataRow Row(DataTable dt, string name)
        {
            // Single throws unless exactly one row has this name.
            return dt.Rows.Cast<DataRow>().Single(r => r["name"].ToString() == name);
        }

        static double[] LatLon(DataRow row)
        {
            string wkt = ((myGeo)row["Geom"]).wkt(2);
            // Takes the numbers between the brackets, read with the invariant culture since WKT
            // uses a decimal point.
            return wkt.Substring(wkt.IndexOf('(') + 1).TrimEnd(')').Split(' ').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        [Fact]
        public void BatchSyncOfAShapefileGivesIdsThenInsertsUpdatesAndDeletes()
        {
            string dir = TestData.NewFolder(), shapes = Path.Combine(dir, "shapes"), themes = Path.Combine(dir, "themes");
            // Three points whose LASTEDITED is 2024-01-01, the date theme edits are compared
            // against.
            TestData.MakePointLayer(TestData.NewShapeFolder(shapes), "trees", "2024-01-01",
                "500000 6200000", "oak", "501000 6201000", "elm", "502000 6202000", "ash");
            string cfg = TestData.LoadSettings(dir, "Theme=Trees", "GeoType=1",
                "LayerSpec=trees@ESRI Shapefiles|" + shapes, "ThemeFolder=" + themes);

            Assert.Equal(0, RunBatch(cfg));
            DataTable theme = new ThemeStore(themes).Read("Trees");
            Assert.Equal(3, theme.Rows.Count);
            // Every row must get its own 36-character G4MID, the length of a GUID string with
            // hyphens.
            Assert.Equal(3, theme.Rows.Cast<DataRow>().Select(r => r["G4MID"].ToString()).Where(id => id.Length == 36).Distinct().Count());
            Assert.Equal(55.9454, LatLon(Row(theme, "oak"))[0], 3);
            Assert.Equal(9.0, LatLon(Row(theme, "oak"))[1], 3);
            string ashId = Row(theme, "ash")["G4MID"].ToString();

            string file = Path.Combine(themes, "Trees.xml");
            EditTheme(file, dt =>
            {
                DataRow elm = Row(dt, "elm");
                elm["name"] = "elm2";
                // 2025 is later than the layer's 2024 date, so the elm edits win. The oak rename
                // carries no newer date, so the layer's name stays.
                elm["LastEdited"] = new DateTime(2025, 6, 1);
                // Geometry is stored in the theme file as WKT text, latitude first.
                elm["Geom"] = "POINT (56.0 9.1)";
                // The Images column ends up in the layer's imagefile field.
                elm["Images"] = "photo1.jpg";
                Row(dt, "oak")["name"] = "not newer";
                Row(dt, "ash").Delete();
                // The birch has no ROWID, so the sync inserts it as a new feature.
                DataRow birch = dt.Rows.Add();
                birch["G4MID"] = Guid.NewGuid().ToString();
                birch["name"] = "birch";
                birch["Geom"] = "POINT (55.95 9.05)";
                DataRow gone = dt.Rows.Add();
                // The layer only has ids 0 to 2, so a row pointing at 17 counts as deleted in the
                // GIS and drops out of the theme.
                gone["ROWID"] = "17";
                gone["G4MID"] = Guid.NewGuid().ToString();
                gone["name"] = "deleted in GIS";
                gone["Geom"] = "POINT (55.9 9.0)";
            });

            Assert.Equal(0, RunBatch(cfg));
            theme = new ThemeStore(themes).Read("Trees");
            // Ash is deleted, oak keeps its name, and "deleted in GIS" is gone. That leaves
            // exactly these three names.
            Assert.Equal(new[] { "birch", "elm2", "oak" }, theme.Rows.Cast<DataRow>().Select(r => r["name"].ToString()).OrderBy(n => n));
            Assert.DoesNotContain(theme.Rows.Cast<DataRow>(), r => r["G4MID"].ToString() == ashId);
            DataRow updated = Row(theme, "elm2");
            Assert.Equal(new DateTime(2025, 6, 1), updated["LastEdited"]);
            Assert.Equal("photo1.jpg", updated["imagefile"]);
            Assert.Equal(56.0, LatLon(updated)[0], 6);
            Assert.Equal(9.1, LatLon(updated)[1], 6);
            Assert.Equal(55.95, LatLon(Row(theme, "birch"))[0], 6);
            Assert.Equal(36, Row(theme, "birch")["G4MID"].ToString().Length);
        }

        [Fact]
        public void BatchSyncOfAPostGISLayerUpdatesARowWhoseLayerDateIsEmpty()
        {
            string pg = TestData.PG;
            string dir = TestData.NewFolder(), themes = Path.Combine(dir, "themes");
            string table = "trees_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Ogr.RegisterAll();
            // The null date means this layer has no LASTEDITED field, so the theme edit has no
            // layer date to be compared with.
            TestData.MakePointLayer(Ogr.Open(pg, 1), table, null, "500000 6200000", "oak", "501000 6201000", "elm");
            string cfg = TestData.LoadSettings(dir, "Theme=Trees", "LayerSpec=" + table + "@PostgreSQL|" + pg, "ThemeFolder=" + themes);

            Assert.Equal(0, RunBatch(cfg));
            string file = Path.Combine(themes, "Trees.xml");
            EditTheme(file, dt =>
            {
                DataRow elm = Row(dt, "elm");
                elm["name"] = "elm2";
                elm["LastEdited"] = new DateTime(2025, 6, 1);
            });
            Assert.Equal(0, RunBatch(cfg));

            DataTable theme = new ThemeStore(themes).Read("Trees");
            Assert.Equal(new[] { "elm2", "oak" }, theme.Rows.Cast<DataRow>().Select(r => r["name"].ToString()).OrderBy(n => n));
            // Both rows get a 36-character G4MID even though the PostGIS table started with none.
            Assert.All(theme.Rows.Cast<DataRow>(), r => Assert.Equal(36, r["G4MID"].ToString().Length));
            Assert.Equal(55.9454, LatLon(Row(theme, "oak"))[0], 3);
        }
    }
}
