// Stand-in for GDAL's C# bindings (OSGeo.OSR): only the members G4MGDAL calls, each handed on
// to Debian's libgdal (libgdal.so.32) through P/Invoke.
using System;
using System.Runtime.InteropServices;
using OSGeo.GDAL;

namespace OSGeo.OSR
{
    public enum AxisMappingStrategy
    {
        OAMS_TRADITIONAL_GIS_ORDER = 0,
        OAMS_AUTHORITY_COMPLIANT = 1,
        OAMS_CUSTOM = 2
    }

    /// <summary>
    /// Unlike the bindings' class, this one is not IDisposable, so a reference made from WKT is
    /// never destroyed either.
    /// </summary>
    public class SpatialReference
    {
        [DllImport(Gdal.Lib)] static extern IntPtr OSRNewSpatialReference(string wkt);
        [DllImport(Gdal.Lib)] static extern int OSRImportFromEPSG(IntPtr h, int code);
        [DllImport(Gdal.Lib)] static extern void OSRSetAxisMappingStrategy(IntPtr h, AxisMappingStrategy s);
        [DllImport(Gdal.Lib)] static extern int OSRIsGeographic(IntPtr h);
        [DllImport(Gdal.Lib)] static extern int OSRIsSameGeogCS(IntPtr h, IntPtr other);
        [DllImport(Gdal.Lib)] static extern int OSRDemoteTo2D(IntPtr h, string name);

        // A layer's spatial reference stays GDAL's: nothing here frees one.
        internal IntPtr Handle;

        internal SpatialReference(IntPtr h)
        {
            Handle = h;
        }

        public SpatialReference(string wkt) : this(Gdal.Check(OSRNewSpatialReference(wkt)))
        {
        }

        internal static IntPtr Of(SpatialReference s) => s == null ? IntPtr.Zero : s.Handle;

        public int ImportFromEPSG(int code) => OSRImportFromEPSG(Handle, code);
        public void SetAxisMappingStrategy(AxisMappingStrategy s) => OSRSetAxisMappingStrategy(Handle, s);
        public int IsGeographic() => OSRIsGeographic(Handle);
        public int IsSameGeogCS(SpatialReference other) => OSRIsSameGeogCS(Handle, Of(other));
        public int DemoteTo2D(string name) => OSRDemoteTo2D(Handle, name == "" ? null : name);
    }

    public class CoordinateTransformationOptions
    {
        [DllImport(Gdal.Lib)] static extern IntPtr OCTNewCoordinateTransformationOptions();
        [DllImport(Gdal.Lib)] static extern int OCTCoordinateTransformationOptionsSetOperation(IntPtr h, string op, int reverse);

        internal IntPtr Handle = Gdal.Check(OCTNewCoordinateTransformationOptions());

        public bool SetOperation(string operation) => OCTCoordinateTransformationOptionsSetOperation(Handle, operation, 0) != 0;
    }

    /// <summary>
    /// The bindings' class is disposable; here the transformation handle is never destroyed.
    /// </summary>
    public class CoordinateTransformation
    {
        [DllImport(Gdal.Lib)] static extern IntPtr OCTNewCoordinateTransformation(IntPtr src, IntPtr dst);
        [DllImport(Gdal.Lib)] static extern IntPtr OCTNewCoordinateTransformationEx(IntPtr src, IntPtr dst, IntPtr options);

        internal IntPtr Handle;

        public CoordinateTransformation(SpatialReference src, SpatialReference dst)
        {
            Handle = Gdal.Check(OCTNewCoordinateTransformation(SpatialReference.Of(src), SpatialReference.Of(dst)));
        }

        public CoordinateTransformation(SpatialReference src, SpatialReference dst, CoordinateTransformationOptions options)
        {
            Handle = Gdal.Check(OCTNewCoordinateTransformationEx(SpatialReference.Of(src), SpatialReference.Of(dst), options.Handle));
        }
    }
}
