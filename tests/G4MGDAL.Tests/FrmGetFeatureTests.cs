/*
 * Each test writes its settings with TestData.LoadSettings, opens Form1 and gives WithPicker one
 * action for the picker dialog, followed by actions for the windows that come up after it: the
 * PostGIS connection dialog, a file dialog, or CloseIt. Results are checked in Form1's txtLayer,
 * which holds a spec of the form "layer@driver|source", and by opening that spec with
 * GDALFeatureTable. The PostgreSQL tests need the database at TestData.PG.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Gis4MobileGDAL;
using GIS4Mobile;
using OSGeo.OGR;
using Xunit;

namespace G4MGDAL.Tests
{
    /// <summary>The jobs of frmGetFeature, opened from Form1's button as a user opens it.</summary>
    public class FrmGetFeatureTests
    {
        static string NewTable()
        {
            // Gives "t" plus the first 10 hex digits of a new GUID, for example "t3f2a9c01b7", so
            // each run works on a fresh table whose name starts with a letter.
            return "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        static string PickedLayer(Form1 main)
        {
            return TestData.Find<TextBox>(main, "txtLayer").Text;
        }

        static void Click(Form dialog, string button)
        {
            TestData.Find<Button>(dialog, button).PerformClick();
        }

        static bool Opens(string layerSpec)
        {
            GDALFeatureTable tbl = new GDALFeatureTable(layerSpec);
            bool ok = tbl.Open(new SyncLog(s => { }));
            tbl.Close();
            // A spec counts as opening only if Open succeeds and the table has a G4MID field,
            // compared in upper case so "g4mid" also matches.
            return ok && tbl.fields.Any(f => f.GisName.ToUpper() == "G4MID");
        }

        /// <summary>Creates a layer of that name on the create tab, with the EPSG code chosen first.</summary>
        static Action<Form> Create(string name, string epsg)
        {
            return dialog =>
            {
                TestData.Find<TabControl>(dialog, "tabControl1").SelectedIndex = 1;
                ComboBox crs = TestData.Find<ComboBox>(dialog, "cmbCoordsys");
                // The trailing space stops a shorter code from matching a longer one ("EPSG:2583 "
                // does not match "EPSG:25832 …"). If no entry matches, FindIndex gives -1, which
                // leaves the combo box with no selection.
                crs.SelectedIndex = crs.Items.Cast<object>().ToList().FindIndex(i => i.ToString().StartsWith("EPSG:" + epsg + " "));
                TestData.Find<TextBox>(dialog, "txtFeatureName").Text = name;
                Click(dialog, "cmdCreate");
            };
        }

        [Fact]
        public void PickAPostGISLayerThroughTheConnectionDialog()
        {
            string table = NewTable();
            Ogr.RegisterAll();
            // The data source is opened for update (1) so the test can create its point layer
            // before the dialog lists the database's layers.
            TestData.MakePointLayer(Ogr.Open(TestData.PG, 1), table, null, "500000 6200000", "oak");
            TestData.LoadSettings(TestData.NewFolder(), "ogrDriver=PostgreSQL", "Theme=Trees");
            using (Form1 main = new Form1(false, ""))
            {
                main.Show();
                TestData.WithPicker(main, dialog =>
                {
                    // cmdDB brings up the connection dialog, which the second action fills in; the
                    // new table then appears in the list as "name : Point".
                    Click(dialog, "cmdDB");
                    TestData.Find<ListBox>(dialog, "listBox1").SelectedItem = table + " : Point";
                    Click(dialog, "button1");
                }, pg =>
                {
                    TestData.Find<TextBox>(pg, "txtServer").Text = "localhost";
                    TestData.Find<TextBox>(pg, "txtPort").Text = "5432";
                    TestData.Find<TextBox>(pg, "txtDatabase").Text = "g4mtest";
                    TestData.Find<TextBox>(pg, "txtUser").Text = "postgres";
                    TestData.Find<TextBox>(pg, "txtPassword").Text = "postgres";
                    Click(pg, "cmdOK");
                });
                Assert.Equal(table + "@PostgreSQL|" + TestData.PG, PickedLayer(main));
                Assert.True(Opens(PickedLayer(main)));
            }
        }

        [Fact]
        public void CreateAPostGISLayerInTheEpsgCodeChosenNotTheOneSaved()
        {
            string table = NewTable();
            TestData.LoadSettings(TestData.NewFolder(), "ogrDriver=PostgreSQL", "GDALDATASOURCE2=" + TestData.PG,
                "SRS=25833", "Theme=Roads", "GeoType=2");
            using (Form1 main = new Form1(false, ""))
            {
                main.Show();
                TestData.WithPicker(main, dialog =>
                {
                    Create(table, "25832")(dialog);
                    // With GeoType=2 in the settings, the new entry is expected as LineString25D
                    // and selected right after creation.
                    Assert.Equal(table + " : LineString25D", TestData.Find<ListBox>(dialog, "listBox1").Text);
                    Click(dialog, "button1");
                }, TestData.CloseIt);
                Assert.True(Opens(PickedLayer(main)));
            }
            DataSource ds = Ogr.Open(TestData.PG, 0);
            // Reads PostGIS's geometry_columns to see which SRID the new table's geometry column
            // actually got.
            Layer srid = ds.ExecuteSQL("SELECT srid FROM geometry_columns WHERE f_table_name='" + table + "'", null, "");
            Assert.Equal("25832", srid.GetNextFeature().GetFieldAsString(0));
            ds.Dispose();
        }

        [Fact]
        public void ASavedEpsgCodeOfTheListIsSelectedAndKept()
        {
            TestData.LoadSettings(TestData.NewFolder(), "ogrDriver=PostgreSQL", "SRS=7416", "Theme=Roads");
            using (Form1 main = new Form1(false, ""))
            {
                main.Show();
                TestData.WithPicker(main, dialog =>
                {
                    // A saved code that is in the list is preselected, and after leaving through
                    // button2 the SRS setting must still read 7416.
                    Assert.StartsWith("EPSG:7416 ", TestData.Find<ComboBox>(dialog, "cmbCoordsys").Text);
                    Click(dialog, "button2");
                });
            }
            Assert.Equal("7416", Setup.Settings.GetValue("SRS"));
        }

        [Fact]
        public void CreateASQLiteLayerBesideALongerNameSelectsItsOwnEntry()
        {
            string file = Path.Combine(TestData.NewFolder(), "gis.sqlite");
            TestData.LoadSettings(Path.GetDirectoryName(file), "ogrDriver=SQLite", "GDALDATASOURCE4=" + file, "Theme=Roads");
            using (Form1 main = new Form1(false, ""))
            {
                main.Show();
                TestData.WithPicker(main, dialog =>
                {
                    Create("roads2", "25832")(dialog);
                    Create("roads", "25832")(dialog);
                    // "roads2" is created first, so the entry selected after creating "roads" must
                    // be the exact name and not the longer one that starts with it.
                    Assert.Equal("roads : Point25D", TestData.Find<ListBox>(dialog, "listBox1").Text);
                    Click(dialog, "button1");
                }, TestData.CloseIt, TestData.CloseIt);
                Assert.Equal("roads@SQLite|" + file, PickedLayer(main));
                Assert.True(Opens(PickedLayer(main)));
            }
        }

        /// <summary>
        /// With that driver, the button's file dialog chooses file in folder, then OK; the layer
        /// picked is the file's and it opens. more handles the windows that come up after the dialog.
        /// </summary>
        static void PickThroughFileDialog(string driver, string folder, string button, string file, params Action<Form>[] more)
        {
            TestData.LoadSettings(folder, "ogrDriver=" + driver, "Theme=Trees");
            using (Form1 main = new Form1(false, ""))
            {
                main.Show();
                Action<Form> picker = dialog =>
                {
                    Click(dialog, button);
                    Click(dialog, "button1");
                };
                // Actions run in order: the picker clicks the driver's button and then button1,
                // the file dialog chooses the file, and any extra actions handle later windows.
                TestData.WithPicker(main, new[] { picker, TestData.ChooseFile(Path.Combine(folder, file)) }.Concat(more).ToArray());
                // The expected spec is the file name without extension, "@", the driver and "|",
                // then the folder, for example "trees@ESRI Shapefiles|" followed by the folder
                // path.
                Assert.Equal(Path.GetFileNameWithoutExtension(file) + "@" + driver + "|" + folder, PickedLayer(main));
                Assert.True(Opens(PickedLayer(main)));
            }
        }

        [Fact]
        public void PickAShapefileThroughTheOpenDialog()
        {
            string folder = TestData.NewFolder();
            TestData.MakePointLayer(TestData.NewShapeFolder(folder), "trees", null, "500000 6200000", "oak");
            PickThroughFileDialog("ESRI Shapefiles", folder, "cmdOpenShape", "trees.shp");
        }

        [Fact]
        public void CreateANewShapefileInAFolderWithNone()
        {
            string folder = TestData.NewFolder();
            PickThroughFileDialog("ESRI Shapefiles", folder, "cmdNewShape", "Trees.shp", TestData.CloseIt);
            // The file dialog names a file that doesn't exist yet, and the test checks that the
            // shapefile was written to disk under that name.
            Assert.True(File.Exists(Path.Combine(folder, "Trees.shp")));
        }

        [Fact]
        public void CreateANewMapInfoTableFromTheTemplateWithOneEmptyFeature()
        {
            string folder = TestData.NewFolder();
            PickThroughFileDialog("MapInfo File", folder, "cmdNewShape", "Trees.TAB", TestData.CloseIt);
            DataSource ds = Ogr.Open(Path.Combine(folder, "Trees.TAB"), 0);
            // The count is forced (1), and the table made from the template must hold exactly one
            // feature.
            Assert.Equal(1, ds.GetLayerByIndex(0).GetFeatureCount(1));
            ds.Dispose();
        }
    }
}
