namespace GeoSite
{
    /// <summary>
    /// Connection to SQL Server in GDAL's form: MSSQL:server=...;database=...;uid=...;pwd=...
    /// </summary>
    public class frmSQL : frmConnect
    {
        public frmSQL() : base("MSSQLSpatial", "MSSQL:", ';', new string[] { "server", "", "database", "uid", "pwd" })
        {
        }
    }
}
