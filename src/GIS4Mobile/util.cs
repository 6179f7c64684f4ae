using OSGeo.OGR;

namespace GIS4Mobile
{
    public static class util
    {
        /// <summary>
        /// GML (text starting with '&lt;') or WKT to a myGeo; geo is null when the text can't be read.
        /// </summary>
        public static void GetGeoFromGMLOrWKT(string text, ref myGeo geo)
        {
            geo = null;
            if (string.IsNullOrEmpty(text)) return;
            text = text.Trim();
            Geometry g = text.StartsWith("<") ? Ogr.CreateGeometryFromGML(text) : Ogr.CreateGeometryFromWkt(ref text, null);
            if (g != null) geo = new myGeo(g);
        }
    }
}
