// Stand-in for GDAL's C# bindings (OSGeo.OGR): only the members G4MGDAL calls, each handed on
// to Debian's libgdal (libgdal.so.32) through P/Invoke. GDAL owns a data source's layers, their
// definitions and a feature's geometry: those wrappers free nothing. Dispose of what a wrapper
// owns may be called twice.
using System;
using System.Runtime.InteropServices;
using OSGeo.GDAL;
using OSGeo.OSR;

namespace OSGeo.OGR
{
    /// <summary>
    /// This stub's enum holds only the flat and 2.5D classic types, while the bindings' enum also
    /// has curve, surface and measured (M, ZM) types; a layer of such a type comes back here as a
    /// value with no name.
    /// </summary>
    public enum wkbGeometryType
    {
        wkbUnknown = 0,
        wkbPoint = 1,
        wkbLineString = 2,
        wkbPolygon = 3,
        wkbMultiPoint = 4,
        wkbMultiLineString = 5,
        wkbMultiPolygon = 6,
        wkbGeometryCollection = 7,
        wkbNone = 100,
        wkbLinearRing = 101,
        wkbPoint25D = -2147483647,
        wkbLineString25D = -2147483646,
        wkbPolygon25D = -2147483645,
        wkbMultiPoint25D = -2147483644,
        wkbMultiLineString25D = -2147483643,
        wkbMultiPolygon25D = -2147483642,
        wkbGeometryCollection25D = -2147483641
    }

    public enum FieldType
    {
        OFTInteger = 0,
        OFTIntegerList = 1,
        OFTReal = 2,
        OFTRealList = 3,
        OFTString = 4,
        OFTStringList = 5,
        OFTWideString = 6,
        OFTWideStringList = 7,
        OFTBinary = 8,
        OFTDate = 9,
        OFTTime = 10,
        OFTDateTime = 11,
        OFTInteger64 = 12,
        OFTInteger64List = 13
    }

    public static class Ogr
    {
        [DllImport(Gdal.Lib)] static extern void OGRRegisterAll();
        [DllImport(Gdal.Lib)] static extern IntPtr OGRGetDriverByName(string name);
        [DllImport(Gdal.Lib)] static extern IntPtr OGROpen(string path, int update, IntPtr driver);
        [DllImport(Gdal.Lib)] static extern int OGRGetDriverCount();
        [DllImport(Gdal.Lib)] static extern IntPtr OGRGetDriver(int i);
        [DllImport(Gdal.Lib)] static extern int OGR_G_CreateFromWkt(ref IntPtr text, IntPtr srs, out IntPtr geom);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_G_CreateFromGML(string gml);

        public static void RegisterAll() => OGRRegisterAll();
        public static Driver GetDriverByName(string name) => Driver.Wrap(OGRGetDriverByName(name));
        public static DataSource Open(string path, int update) => DataSource.Wrap(OGROpen(path, update, IntPtr.Zero));
        public static int GetDriverCount() => OGRGetDriverCount();
        public static Driver GetDriver(int i) => Driver.Wrap(OGRGetDriver(i));
        public static Geometry CreateGeometryFromGML(string gml) => Geometry.Wrap(OGR_G_CreateFromGML(gml), true);

        public static Geometry CreateGeometryFromWkt(ref string wkt, SpatialReference srs)
        {
            IntPtr text = Marshal.StringToHGlobalAnsi(wkt), cursor = text;
            try
            {
                IntPtr geom;
                OGR_G_CreateFromWkt(ref cursor, SpatialReference.Of(srs), out geom);
                return Geometry.Wrap(geom, true);
            }
            finally
            {
                Marshal.FreeHGlobal(text);
            }
        }
    }

    public class Driver
    {
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_Dr_Open(IntPtr h, string path, int update);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_Dr_CreateDataSource(IntPtr h, string path, string[] options);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_Dr_GetName(IntPtr h);
        [DllImport(Gdal.Lib)] static extern int OGR_Dr_TestCapability(IntPtr h, string cap);

        readonly IntPtr Handle;

        Driver(IntPtr h)
        {
            Handle = h;
        }

        internal static Driver Wrap(IntPtr h) => h == IntPtr.Zero ? null : new Driver(h);

        public string name => Gdal.Str(OGR_Dr_GetName(Handle));
        public DataSource Open(string path, int update) => DataSource.Wrap(OGR_Dr_Open(Handle, path, update));
        public DataSource CreateDataSource(string path, string[] options) => DataSource.Wrap(OGR_Dr_CreateDataSource(Handle, path, DataSource.Terminated(options)));
        public bool TestCapability(string cap) => OGR_Dr_TestCapability(Handle, cap) != 0;
    }

    public class DataSource : IDisposable
    {
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_DS_GetDriver(IntPtr h);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_DS_ExecuteSQL(IntPtr h, string sql, IntPtr filter, string dialect);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_DS_GetLayerByName(IntPtr h, string name);
        [DllImport(Gdal.Lib)] static extern int OGR_DS_GetLayerCount(IntPtr h);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_DS_GetLayer(IntPtr h, int i);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_DS_CreateLayer(IntPtr h, string name, IntPtr srs, wkbGeometryType type, string[] options);
        [DllImport(Gdal.Lib)] static extern void OGR_DS_Destroy(IntPtr h);

        IntPtr Handle;

        DataSource(IntPtr h)
        {
            Handle = h;
        }

        internal static DataSource Wrap(IntPtr h) => h == IntPtr.Zero ? null : new DataSource(h);

        public Driver GetDriver() => Driver.Wrap(OGR_DS_GetDriver(Handle));
        /// <summary>
        /// A result layer of ExecuteSQL can't be released in this stub, since Layer.Dispose frees
        /// nothing and there is no ReleaseResultSet; in the bindings such a layer is handed back
        /// through the data source's ReleaseResultSet.
        /// </summary>
        public Layer ExecuteSQL(string sql, Geometry filter, string dialect) => Layer.Wrap(OGR_DS_ExecuteSQL(Handle, sql, Geometry.Of(filter), dialect));
        public Layer GetLayerByName(string name) => Layer.Wrap(OGR_DS_GetLayerByName(Handle, name));
        public int GetLayerCount() => OGR_DS_GetLayerCount(Handle);
        public Layer GetLayerByIndex(int i) => Layer.Wrap(OGR_DS_GetLayer(Handle, i));

        public Layer CreateLayer(string name, SpatialReference srs, wkbGeometryType type, string[] options)
        {
            return Layer.Wrap(OGR_DS_CreateLayer(Handle, name, SpatialReference.Of(srs), type, Terminated(options)));
        }

        // A GDAL string list ends with a null entry.
        internal static string[] Terminated(string[] list)
        {
            if (list == null) return null;
            string[] t = new string[list.Length + 1];
            list.CopyTo(t, 0);
            return t;
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero) OGR_DS_Destroy(Handle);
            Handle = IntPtr.Zero;
        }
    }

    public class Layer : IDisposable
    {
        [DllImport(Gdal.Lib)] static extern wkbGeometryType OGR_L_GetGeomType(IntPtr h);
        [DllImport(Gdal.Lib)] static extern int OGR_L_SyncToDisk(IntPtr h);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_L_GetLayerDefn(IntPtr h);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_L_GetSpatialRef(IntPtr h);
        [DllImport(Gdal.Lib)] static extern long OGR_L_GetFeatureCount(IntPtr h, int force);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_L_GetName(IntPtr h);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_L_GetFeature(IntPtr h, long fid);
        [DllImport(Gdal.Lib)] static extern int OGR_L_DeleteFeature(IntPtr h, long fid);
        [DllImport(Gdal.Lib)] static extern void OGR_L_ResetReading(IntPtr h);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_L_GetNextFeature(IntPtr h);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_L_GetFIDColumn(IntPtr h);
        [DllImport(Gdal.Lib)] static extern int OGR_L_SetFeature(IntPtr h, IntPtr feature);
        [DllImport(Gdal.Lib)] static extern int OGR_L_CreateFeature(IntPtr h, IntPtr feature);
        [DllImport(Gdal.Lib)] static extern int OGR_L_CreateField(IntPtr h, IntPtr field, int approxOK);

        readonly IntPtr Handle;

        Layer(IntPtr h)
        {
            Handle = h;
        }

        internal static Layer Wrap(IntPtr h) => h == IntPtr.Zero ? null : new Layer(h);

        public wkbGeometryType GetGeomType() => OGR_L_GetGeomType(Handle);
        public int SyncToDisk() => OGR_L_SyncToDisk(Handle);
        public FeatureDefn GetLayerDefn() => new FeatureDefn(OGR_L_GetLayerDefn(Handle));
        public long GetFeatureCount(int force) => OGR_L_GetFeatureCount(Handle, force);
        public string GetName() => Gdal.Str(OGR_L_GetName(Handle));
        public Feature GetFeature(long fid) => Feature.Wrap(OGR_L_GetFeature(Handle, fid));
        public int DeleteFeature(long fid) => OGR_L_DeleteFeature(Handle, fid);
        public void ResetReading() => OGR_L_ResetReading(Handle);
        public Feature GetNextFeature() => Feature.Wrap(OGR_L_GetNextFeature(Handle));
        public string GetFIDColumn() => Gdal.Str(OGR_L_GetFIDColumn(Handle));
        public int SetFeature(Feature f) => OGR_L_SetFeature(Handle, f.Handle);
        public int CreateFeature(Feature f) => OGR_L_CreateFeature(Handle, f.Handle);
        public int CreateField(FieldDefn f, int approxOK) => OGR_L_CreateField(Handle, f.Handle, approxOK);

        public SpatialReference GetSpatialRef()
        {
            IntPtr h = OGR_L_GetSpatialRef(Handle);
            return h == IntPtr.Zero ? null : new SpatialReference(h);
        }

        // The data source owns its layers.
        public void Dispose()
        {
        }
    }

    public class FeatureDefn : IDisposable
    {
        [DllImport(Gdal.Lib)] static extern int OGR_FD_GetFieldCount(IntPtr h);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_FD_GetFieldDefn(IntPtr h, int i);

        internal readonly IntPtr Handle;

        internal FeatureDefn(IntPtr h)
        {
            Handle = h;
        }

        public int GetFieldCount() => OGR_FD_GetFieldCount(Handle);
        public FieldDefn GetFieldDefn(int i) => new FieldDefn(OGR_FD_GetFieldDefn(Handle, i), false);

        // The layer owns its definition.
        public void Dispose()
        {
        }
    }

    public class FieldDefn : IDisposable
    {
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_Fld_Create(string name, FieldType type);
        [DllImport(Gdal.Lib)] static extern void OGR_Fld_Destroy(IntPtr h);
        [DllImport(Gdal.Lib)] static extern FieldType OGR_Fld_GetType(IntPtr h);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_GetFieldTypeName(FieldType type);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_Fld_GetNameRef(IntPtr h);
        [DllImport(Gdal.Lib)] static extern int OGR_Fld_GetWidth(IntPtr h);
        [DllImport(Gdal.Lib)] static extern void OGR_Fld_SetWidth(IntPtr h, int width);
        [DllImport(Gdal.Lib)] static extern int OGR_Fld_IsNullable(IntPtr h);

        internal IntPtr Handle;
        readonly bool owned;

        internal FieldDefn(IntPtr h, bool own)
        {
            Handle = h;
            owned = own;
        }

        public FieldDefn(string name, FieldType type) : this(Gdal.Check(OGR_Fld_Create(name, type)), true)
        {
        }

        public string GetTypeName() => Gdal.Str(OGR_GetFieldTypeName(OGR_Fld_GetType(Handle)));
        public string GetName() => Gdal.Str(OGR_Fld_GetNameRef(Handle));
        public int GetWidth() => OGR_Fld_GetWidth(Handle);
        public void SetWidth(int width) => OGR_Fld_SetWidth(Handle, width);
        public int IsNullable() => OGR_Fld_IsNullable(Handle);

        public void Dispose()
        {
            if (owned && Handle != IntPtr.Zero) OGR_Fld_Destroy(Handle);
            Handle = IntPtr.Zero;
        }
    }

    public class Feature : IDisposable
    {
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_F_Create(IntPtr defn);
        [DllImport(Gdal.Lib)] static extern void OGR_F_Destroy(IntPtr h);
        [DllImport(Gdal.Lib)] static extern long OGR_F_GetFID(IntPtr h);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_F_GetFieldAsString(IntPtr h, int i);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_F_GetGeometryRef(IntPtr h);
        [DllImport(Gdal.Lib)] static extern int OGR_F_GetFieldIndex(IntPtr h, string name);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_F_GetFieldDefnRef(IntPtr h, int i);
        [DllImport(Gdal.Lib)] static extern void OGR_F_SetFieldString(IntPtr h, int i, string value);
        [DllImport(Gdal.Lib)] static extern void OGR_F_SetFieldNull(IntPtr h, int i);
        [DllImport(Gdal.Lib)] static extern void OGR_F_SetFieldInteger(IntPtr h, int i, int value);
        [DllImport(Gdal.Lib)] static extern void OGR_F_SetFieldDouble(IntPtr h, int i, double value);
        [DllImport(Gdal.Lib)] static extern void OGR_F_SetFieldDateTimeEx(IntPtr h, int i, int y, int m, int d, int hour, int min, float s, int tz);
        [DllImport(Gdal.Lib)] static extern int OGR_F_SetGeometry(IntPtr h, IntPtr geom);

        internal IntPtr Handle;

        Feature(IntPtr h)
        {
            Handle = h;
        }

        public Feature(FeatureDefn defn) : this(Gdal.Check(OGR_F_Create(defn.Handle)))
        {
        }

        internal static Feature Wrap(IntPtr h) => h == IntPtr.Zero ? null : new Feature(h);

        public long GetFID() => OGR_F_GetFID(Handle);
        public string GetFieldAsString(int i) => Gdal.Str(OGR_F_GetFieldAsString(Handle, i));
        public Geometry GetGeometryRef() => Geometry.Wrap(OGR_F_GetGeometryRef(Handle), false);
        public int GetFieldIndex(string name) => OGR_F_GetFieldIndex(Handle, name);
        public FieldDefn GetFieldDefnRef(int i) => new FieldDefn(OGR_F_GetFieldDefnRef(Handle, i), false);
        public void SetField(int i, int value) => OGR_F_SetFieldInteger(Handle, i, value);
        public void SetField(int i, double value) => OGR_F_SetFieldDouble(Handle, i, value);
        public int SetGeometry(Geometry g) => OGR_F_SetGeometry(Handle, Geometry.Of(g));

        public void SetField(int i, string value)
        {
            if (value == null) OGR_F_SetFieldNull(Handle, i);
            else OGR_F_SetFieldString(Handle, i, value);
        }

        public void SetField(int i, int year, int month, int day, int hour, int minute, float second, int tzflag)
        {
            OGR_F_SetFieldDateTimeEx(Handle, i, year, month, day, hour, minute, second, tzflag);
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero) OGR_F_Destroy(Handle);
            Handle = IntPtr.Zero;
        }
    }

    public class Geometry : IDisposable
    {
        [DllImport(Gdal.Lib)] static extern void OGR_G_DestroyGeometry(IntPtr h);
        [DllImport(Gdal.Lib)] static extern int OGR_G_IsEmpty(IntPtr h);
        [DllImport(Gdal.Lib)] static extern int OGR_G_IsValid(IntPtr h);
        [DllImport(Gdal.Lib)] static extern int OGR_G_GetPointCount(IntPtr h);
        [DllImport(Gdal.Lib)] static extern wkbGeometryType OGR_G_GetGeometryType(IntPtr h);
        [DllImport(Gdal.Lib)] static extern int OGR_G_Transform(IntPtr h, IntPtr ct);
        [DllImport(Gdal.Lib)] static extern int OGR_G_TransformTo(IntPtr h, IntPtr srs);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_G_SimplifyPreserveTopology(IntPtr h, double tolerance);
        [DllImport(Gdal.Lib)] static extern IntPtr OGR_G_Clone(IntPtr h);
        [DllImport(Gdal.Lib)] static extern void OGR_G_FlattenTo2D(IntPtr h);
        [DllImport(Gdal.Lib)] static extern int OGR_G_ExportToWkt(IntPtr h, out IntPtr wkt);
        [DllImport(Gdal.Lib)] static extern void VSIFree(IntPtr p);

        IntPtr Handle;
        readonly bool owned;

        Geometry(IntPtr h, bool own)
        {
            Handle = h;
            owned = own;
        }

        internal static Geometry Wrap(IntPtr h, bool own) => h == IntPtr.Zero ? null : new Geometry(h, own);
        internal static IntPtr Of(Geometry g) => g == null ? IntPtr.Zero : g.Handle;

        public bool IsEmpty() => OGR_G_IsEmpty(Handle) != 0;
        public bool IsValid() => OGR_G_IsValid(Handle) != 0;
        public int GetPointCount() => OGR_G_GetPointCount(Handle);
        public wkbGeometryType GetGeometryType() => OGR_G_GetGeometryType(Handle);
        public int Transform(CoordinateTransformation ct) => OGR_G_Transform(Handle, ct.Handle);
        public int TransformTo(SpatialReference srs) => OGR_G_TransformTo(Handle, SpatialReference.Of(srs));
        public Geometry SimplifyPreserveTopology(double tolerance) => Wrap(OGR_G_SimplifyPreserveTopology(Handle, tolerance), true);
        public Geometry Clone() => Wrap(OGR_G_Clone(Handle), true);
        public void FlattenTo2D() => OGR_G_FlattenTo2D(Handle);

        public int ExportToWkt(out string wkt)
        {
            IntPtr p;
            int err = OGR_G_ExportToWkt(Handle, out p);
            wkt = Gdal.Str(p);
            VSIFree(p);
            return err;
        }

        public void Dispose()
        {
            if (owned && Handle != IntPtr.Zero) OGR_G_DestroyGeometry(Handle);
            Handle = IntPtr.Zero;
        }
    }
}
