/*
 * Builds a folder with one shapefile point layer "trees" and points GDALDATASOURCE0 at it with the
 * Shapefiles driver. It then opens Form1 and lets WithPicker run the layer picker, copying
 * listBox1's entries before closing it. The single layer must be listed as "trees : Point", its
 * name followed by its geometry type.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Gis4MobileGDAL;
using Xunit;

namespace G4MGDAL.Tests
{
    public class Form1Tests
    {
        [Fact]
        public void Form1OpensfrmGetFeatureWithTheLayersOfAShapefileFolder()
        {
            string dir = TestData.NewFolder();
            string shapes = System.IO.Path.Combine(dir, "shapes");
            TestData.MakePointLayer(TestData.NewShapeFolder(shapes), "trees", null, "550000 6200000", "oak");
            TestData.LoadSettings(dir, "ogrDriver=ESRI Shapefiles", "GDALDATASOURCE0=" + shapes, "Theme=Trees");
            List<string> listed = new List<string>();
            using (Form1 main = new Form1(false, ""))
            {
                main.Show();
                TestData.WithPicker(main, dialog =>
                {
                    foreach (object item in TestData.Find<ListBox>(dialog, "listBox1").Items) listed.Add(item.ToString());
                    dialog.Close();
                });
            }
            Assert.Equal(new[] { "trees : Point" }, listed);
        }
    }
}
