namespace GeoSite
{
    /// <summary>
    /// Connection to PostgreSQL/PostGIS in GDAL's form: PG:host=... port=... dbname=... user=... password=...
    /// </summary>
    public class frmPG : frmConnect
    {
        public frmPG() : base("PostgreSQL", "PG:", ' ', new string[] { "host", "port", "dbname", "user", "password" })
        {
        }
    }
}
