// Stand-in for GDAL's C# bindings (OSGeo.GDAL): only the members G4MGDAL calls, each handed on
// to Debian's libgdal (libgdal.so.32) through P/Invoke.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace OSGeo.GDAL
{
    public static class Gdal
    {
        internal const string Lib = "libgdal.so.32";

        [DllImport(Lib)] static extern void CPLSetConfigOption(string key, string value);
        [DllImport(Lib)] static extern IntPtr CPLGetLastErrorMsg();

        public static void SetConfigOption(string key, string value)
        {
            CPLSetConfigOption(key, value);
        }

        // GDAL's strings are UTF-8 and owned by GDAL: copied, never freed here.
        internal static string Str(IntPtr p)
        {
            if (p == IntPtr.Zero) return null;
            int n = 0;
            while (Marshal.ReadByte(p, n) != 0) n++;
            byte[] b = new byte[n];
            Marshal.Copy(p, b, 0, n);
            return Encoding.UTF8.GetString(b);
        }

        internal static IntPtr Check(IntPtr h)
        {
            if (h == IntPtr.Zero) throw new ApplicationException(Str(CPLGetLastErrorMsg()));
            return h;
        }
    }
}
