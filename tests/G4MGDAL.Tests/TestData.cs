using System;
using System.IO;
using System.Windows.Forms;
using OSGeo.OGR;
using OSGeo.OSR;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace G4MGDAL.Tests
{
    /// <summary>
    /// Folders, settings files and layers that the tests make, and a way through modal dialogs.
    /// </summary>
    static class TestData
    {
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "g4mtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A settings file with these key=value lines, loaded as the program's settings.</summary>
        public static string LoadSettings(string dir, params string[] lines)
        {
            string file = Path.Combine(dir, "job.cfg");
            File.WriteAllLines(file, lines);
            Setup.Settings.Load(file);
            return file;
        }

        /// <summary>
        /// A point layer in EPSG:25832 in ds with fields name, imagefile and G4MID (and LASTEDITED
        /// holding lastEdited on every row, unless that is null), one row per point ("x y") and name.
        /// </summary>
        public static void MakePointLayer(DataSource ds, string name, string lastEdited, params string[] pointAndName)
        {
            SpatialReference srs = new SpatialReference("");
            srs.ImportFromEPSG(25832);
            Layer l = ds.CreateLayer(name, srs, wkbGeometryType.wkbPoint, null);
            foreach (string field in new[] { "name", "imagefile", "G4MID" })
                l.CreateField(new FieldDefn(field, FieldType.OFTString), 1);
            if (lastEdited != null) l.CreateField(new FieldDefn("LASTEDITED", FieldType.OFTDate), 1);
            for (int i = 0; i < pointAndName.Length; i += 2)
            {
                Feature f = new Feature(l.GetLayerDefn());
                f.SetField(f.GetFieldIndex("name"), pointAndName[i + 1]);
                if (lastEdited != null)
                {
                    DateTime d = DateTime.Parse(lastEdited);
                    f.SetField(f.GetFieldIndex("LASTEDITED"), d.Year, d.Month, d.Day, 0, 0, 0f, 0);
                }
                string wkt = "POINT (" + pointAndName[i] + ")";
                f.SetGeometry(Ogr.CreateGeometryFromWkt(ref wkt, srs));
                l.CreateFeature(f);
                f.Dispose();
            }
            ds.Dispose();
        }

        public static DataSource NewShapeFolder(string folder)
        {
            Ogr.RegisterAll();
            return Ogr.GetDriverByName("ESRI Shapefile").CreateDataSource(folder, null);
        }

        /// <summary>
        /// Runs open, which shows a modal dialog, and hands that dialog to handle once it is up;
        /// handle must close it.
        /// </summary>
        public static void WithDialog(Form owner, Action open, Action<Form> handle)
        {
            Timer t = new Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f == owner || !f.Visible) continue;
                    t.Stop();
                    handle(f);
                    return;
                }
            };
            t.Start();
            open();
            t.Dispose();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }
    }
}
