// Stand-in for the COM reference release of the ole32 stand-in (see Ole32.cs): the part's code
// closes storages with Marshal.ReleaseComObject, which accepts only COM objects; releasing a root
// storage or a property set storage closes the file. Inside the
// CompoundDocumentAccess namespace this class takes the place of
// System.Runtime.InteropServices.Marshal: it releases the stand-in's objects and hands every
// other call on to the real Marshal.
using System;

namespace CompoundDocumentAccess;

internal static class Marshal
{
    public static int ReleaseComObject(object o)
    {
        if (o is Ole32Storage || o is Ole32Stream || o is Ole32Enum || o is Ole32PropertySetStorage || o is Ole32PropertyStorage || o is Ole32PropertyEnum)
        {
            (o as Ole32Storage)?.Release();
            (o as Ole32PropertySetStorage)?.Release();
            return 0;
        }
        return System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
    }

    public static IntPtr AllocCoTaskMem(int cb) => System.Runtime.InteropServices.Marshal.AllocCoTaskMem(cb);

    public static void FreeCoTaskMem(IntPtr ptr) => System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptr);

    public static int SizeOf(Type t) => System.Runtime.InteropServices.Marshal.SizeOf(t);

    public static int ReadInt32(IntPtr ptr) => System.Runtime.InteropServices.Marshal.ReadInt32(ptr);

    public static void ThrowExceptionForHR(int errorCode)
    {
        // Mono gives the share violation (the file is open elsewhere) an empty message.
        if (errorCode == unchecked((int)0x80070020))
            throw new System.Runtime.InteropServices.COMException("The process cannot access the file because it is being used by another process.", errorCode);
        System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(errorCode);
    }
}
