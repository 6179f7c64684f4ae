using System.Data;

namespace GIS4Mobile
{
    /// <summary>
    /// A field of a GIS table: its name there and in the theme, its type and size.
    /// </summary>
    public class myField
    {
        public string GisName = "";
        public string G4MName = "";
        public DbType Typ;
        public int GisSize;
        public int ordinal;
        public bool Nulls = true;

        public myField(string name, DbType typ, int size)
        {
            GisName = name;
            Typ = typ;
            GisSize = size;
        }
    }
}
