using OSGeo.OGR;

namespace GIS4Mobile
{
    /// <summary>
    /// The geometry of a row.
    /// </summary>
    public class myGeo
    {
        public Geometry objGeo;

        public myGeo(Geometry geo)
        {
            objGeo = geo;
        }

        public wkbGeometryType geoType
        {
            get { return objGeo.GetGeometryType(); }
        }

        /// <summary>
        /// The geometry as WKT; with dim 2 any Z is dropped.
        /// </summary>
        public string wkt(int dim)
        {
            Geometry g = objGeo;
            if (dim == 2)
            {
                g = objGeo.Clone();
                g.FlattenTo2D();
            }
            string txt = "";
            g.ExportToWkt(out txt);
            if (g != objGeo) g.Dispose();
            return txt;
        }
    }
}
