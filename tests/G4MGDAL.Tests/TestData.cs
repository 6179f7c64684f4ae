using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Gis4MobileGDAL;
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
        // A table that fails to open says so in its ErrorMsg, not in a message box that would wait.
        static TestData()
        {
            Setup.Settings.batchMode = true;
        }

        public static readonly string PG = "PG:host=localhost port=5432 dbname=g4mtest user=postgres password=postgres";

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

        public static void MakePointLayer(DataSource ds, string name, string lastEdited, params string[] pointAndName)
        {
            MakePointLayer(ds, 25832, name, lastEdited, pointAndName);
        }

        /// <summary>
        /// A point layer in that EPSG code in ds with fields name (10 wide), imagefile, G4MID and height (and
        /// LASTEDITED holding lastEdited on every row, unless that is null), one row per point ("x y") and name.
        /// </summary>
        public static void MakePointLayer(DataSource ds, int epsg, string name, string lastEdited, params string[] pointAndName)
        {
            SpatialReference srs = new SpatialReference("");
            srs.ImportFromEPSG(epsg);
            Layer l = ds.CreateLayer(name, srs, wkbGeometryType.wkbPoint, null);
            FieldDefn nameField = new FieldDefn("name", FieldType.OFTString);
            nameField.SetWidth(10);
            l.CreateField(nameField, 1);
            foreach (string field in new[] { "imagefile", "G4MID" })
                l.CreateField(new FieldDefn(field, FieldType.OFTString), 1);
            l.CreateField(new FieldDefn("height", FieldType.OFTInteger), 1);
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
        /// Runs open, which shows a modal window, while a timer hands each window that comes up, in
        /// turn, to the next step; a step must close its window, and may open more on the way.
        /// </summary>
        public static void WithDialogs(Form owner, Action open, params Action<Form>[] steps)
        {
            HashSet<Form> seen = new HashSet<Form> { owner };
            int next = 0;
            Exception error = null;
            DateTime end = DateTime.Now.AddSeconds(60);
            Timer t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                if (DateTime.Now > end)
                {
                    error = error ?? new TimeoutException("Windows still open: " + string.Join(", ", seen.Select(x => x.GetType().Name)));
                    foreach (Form x in Application.OpenForms.Cast<Form>().Where(x => x != owner).Reverse().ToList()) x.Close();
                    return;
                }
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && !seen.Contains(x));
                if (f == null) return;
                seen.Add(f);
                Action<Form> step = next < steps.Length ? steps[next++] : x => { throw new Exception("Unexpected window " + x.GetType().Name + " " + x.Text); };
                f.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        step(f);
                    }
                    catch (Exception ex)
                    {
                        error = error ?? ex;
                        foreach (Form x in seen.Where(x => x != owner).Reverse().ToList()) x.Close();
                    }
                }));
            };
            t.Start();
            open();
            t.Dispose();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            Assert.Equal(steps.Length, next);
        }

        /// <summary>Opens frmGetFeature from Form1's button and runs the steps on it and what it opens.</summary>
        public static void WithPicker(Form1 main, params Action<Form>[] steps)
        {
            WithDialogs(main, () => Find<Button>(main, "cmdGetFeature").PerformClick(), steps);
        }

        /// <summary>A file dialog: the file name typed, then its accept button.</summary>
        public static Action<Form> ChooseFile(string file)
        {
            return dialog =>
            {
                dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                ((Button)dialog.AcceptButton).PerformClick();
            };
        }

        public static readonly Action<Form> CloseIt = f => f.Close();

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }
    }
}
