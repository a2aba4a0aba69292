using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CompoundDocumentAccess;

public partial class APIImports
{
    // structures needed for p/invokes

    #region Structures

    public struct FMTIDs
    {
        /// <summary>
        /// Format ids of the three standard property sets. These are static fields rather than
        /// constants, so any code can reassign them; they must keep these values for property sets
        /// to open.
        /// </summary>
        public static Guid FMTID_SUMMARY =
            new("F29F85E0-4FF9-1068-AB91-08002B27B3D9");

        public static Guid FMTID_DOCSUMMARY =
            new("D5CDD502-2E9C-101B-9397-08002B2CF9AE");

        public static Guid FMTID_USERDEFINED =
            new("D5CDD505-2E9C-101B-9397-08002B2CF9AE");
    }

    /*
        * Values for PropSpec.ulKind member
        */
    public enum PRPSPEC : uint
    {
        PRSPEC_LPWSTR = 0,
        PRSPEC_PROPID = 1,
        PRSPEC_INVALID = 0xFFFFFFFF
    }

    /// <summary>
    /// The union member is either a numeric property id or a pointer to a UTF-16 name, depending on
    /// ulKind. The pointer is sized as nint so the layout matches on 32- and 64-bit processes.
    /// </summary>
    public struct PROPSPEC
    {
        public PRPSPEC ulKind;
        public nint ID_or_LPWSTR;
    }

    public enum vtTypes : short
    {
        /// <summary>
        ///     Specifies that the type of the property is unknown.
        /// </summary>
        VT_UNDEFINED = -1,
        VT_EMPTY = 0,
        VT_NULL = 1,
        VT_I1 = 16,
        VT_UI1 = 17,
        VT_I2 = 2,
        VT_UI2 = 18,
        VT_I4 = 3,
        VT_UI4 = 19,
        VT_INT = 22,
        VT_UINT = 23,
        VT_I8 = 20,
        VT_UI8 = 21,
        VT_R4 = 4,
        VT_R8 = 5,
        VT_BOOL = 11,
        VT_ERROR = 10,
        VT_CY = 6,
        VT_DATE = 7,
        VT_FILETIME = 64,
        VT_CLSID = 72,
        VT_CF = 71,
        VT_BSTR = 8,
        /// <summary>
        /// Same numeric value as VT_TYPEMASK.
        /// </summary>
        VT_BSTR_BLOB = 0xFFF,
        VT_BLOB = 65,
        VT_BLOBOBJECT = 70,
        VT_LPSTR = 30,
        VT_LPWSTR = 31,
        VT_UNKNOWN = 13,
        VT_DISPATCH = 9,
        VT_STREAM = 66,
        VT_STREAMED_OBJECT = 68,
        VT_STORAGE = 67,
        VT_STORED_OBJECT = 69,
        VT_VERSIONED_STREAM = 73,
        VT_DECIMAL = 14,
        /// <summary>
        /// VT_VECTOR, VT_ARRAY and VT_BYREF are flag bits combined with a base type, for example
        /// VT_VECTOR | VT_LPSTR = 0x101E. Use VT_TYPEMASK to recover the base type.
        /// </summary>
        VT_VECTOR = 0x1000,
        VT_ARRAY = 0x2000,
        VT_BYREF = 0x4000,
        VT_VARIANT = 12,
        VT_TYPEMASK = 0xFFF
    }

    /// <summary>
    /// A 2-byte type, three reserved shorts and the payload, matching the native PROPVARIANT: 16
    /// bytes in a 32-bit process and 24 in a 64-bit one. Strings and vectors keep only pointers in
    /// the payload, so that memory belongs to the property storage and not to this struct.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct PropVariant
    {
        [FieldOffset(0)] public vtTypes Type;
        [FieldOffset(2)] public short Reserved1;
        [FieldOffset(4)] public short Reserved2;
        [FieldOffset(6)] public short Reserved3;
        [FieldOffset(8)] public long Value; // overlapped with Blob
        [FieldOffset(8)] public BLOB Blob; // a vector likewise: element count and pointer to the first element
    }

    public struct BLOB
    {
        public int cbSize;
        public nint pBlobData;
    }

    public struct STATPROPSTG
    {
        public nint lpwstrName;
        public int propid;
        public short vt;
    }

    /// <summary>
    /// The three times are FILETIME values held as 64-bit integers, packed to 4 bytes as the
    /// native FILETIME is, so mtime sits at offset 36.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct STATPROPSETSTG
    {
        public Guid fmtid;
        public Guid clsid;
        public int grfFlags;
        public long mtime;
        public long ctime;
        public long atime;
        public int dwOSVersion;
    }

    /// <summary>
    /// The property ids overlap between pidBasic and pidDocSum, for example 0x0002 is a title in
    /// one and a category in the other. An id only has meaning together with the format id of its
    /// set.
    /// </summary>
    public enum pidBasic : short
    {
        PID_TITLE = 0x0002, /* VT_LPSTR */
        PID_SUBJECT = 0x0003, /* VT_LPSTR */
        PID_AUTHOR = 0x0004, /* VT_LPSTR */
        PID_KEYWORDS = 0x0005, /* VT_LPSTR */
        PID_COMMENTS = 0x0006, /* VT_LPSTR */
        PID_TEMPLATE = 0x0007, /* VT_LPSTR */
        PID_LASTAUTHOR = 0x0008, /* VT_LPSTR */
        PID_REVNUMBER = 0x0009, /* VT_LPSTR */
        PID_EDITTIME = 0x000a, /* VT_FILETIME (UTC) */
        PID_LASTPRINTED = 0x000b, /* VT_FILETIME (UTC) */
        PID_CREATE_DTM = 0x000c, /* VT_FILETIME (UTC) */
        PID_LASTSAVE_DTM = 0x000d, /* VT_FILETIME (UTC) */
        PID_PAGECOUNT = 0x000e, /* VT_I4 */
        PID_WORDCOUNT = 0x000f, /* VT_I4 */
        PID_CHARCOUNT = 0x0010, /* VT_I4 */
        PID_THUMBNAIL = 0x0011, /* VT_CF */
        PID_APPNAME = 0x0012, /* VT_LPSTR */
        PID_SECURITY = 0x0013 /* VT_I4 */
    }

    public enum pidDocSum : short
    {
        PID_CATEGORY = 0x0002,
        PID_PRESFORMAT = 0x0003,
        PID_BYTECOUNT = 0x0004,
        PID_LINECOUNT = 0x0005,
        PID_PARCOUNT = 0x0006,
        PID_SLIDECOUNT = 0x0007,
        PID_NOTECOUNT = 0x0008,
        PID_HIDDENCOUNT = 0x0009,
        PID_MMCLIPCOUNT = 0x000A,
        PID_SCALE = 0x000B,
        PID_HEADINGPAIR = 0x000C,
        PID_DOCPARTS = 0x000D,
        PID_MANAGER = 0x000E,
        PID_COMPANY = 0x000F,
        PID_LINKSDIRTY = 0x0010,
        PID_CHARCOUNT2 = 0x0011
    }

    public enum STGTY
    {
        STGTY_STORAGE = 1,
        STGTY_STREAM = 2,
        STGTY_LOCKBYTES = 3,
        STGTY_PROPERTY = 4
    }

    #endregion

    // API imports

    #region Storage API

    private static partial int StgOpenStorage(
        [MarshalAs(UnmanagedType.LPWStr)] string wcsName,
        IStorage pstgPriority,
        int grfMode,
        nint snbExclude,
        int reserved,
        out IStorage storage
    );

    private static partial int StgCreateDocfile(
        [MarshalAs(UnmanagedType.LPWStr)] string wcsName,
        int grfMode,
        int reserved,
        out IStorage storage
    );

    private static partial int StgOpenStorageEx(
        [MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
        int grfMode,
        int stgfmt,
        int grfAttrs,
        nint pStgOptions,
        nint reserved2,
        ref Guid riid,
        [MarshalAs(UnmanagedType.IUnknown)] out object ppObjectOpen
    );

    /// <summary>
    /// The access, share, creation and transaction values are bit flags that are OR-ed into a
    /// single grfMode. Zero-valued entries such as READ, FAILIFTHERE and DIRECT are the default,
    /// and OR-ing them in has no effect.
    /// </summary>
    public static int STGM_ACCESS_READ = 0x00000000;
    public static int STGM_ACCESS_WRITE = 0x00000001;
    public static int STGM_ACCESS_READWRITE = 0x00000002;

    public static int STGM_SHARE_DENY_NONE = 0x00000040;
    public static int STGM_SHARE_DENY_READ = 0x00000030;
    public static int STGM_SHARE_DENY_WRITE = 0x00000020;
    public static int STGM_SHARE_EXCLUSIVE = 0x00000010;
    public static int STGM_SHARE_PRIORITY = 0x00040000;

    public static int STGM_CREATION_CREATE = 0x00001000;
    public static int STGM_CREATION_CONVERT = 0x00020000;
    public static int STGM_CREATION_FAILIFTHERE = 0x00000000;

    public static int STGM_TRANSACTIONING_DIRECT = 0x00000000;
    public static int STGM_TRANSACTIONING_TRANSACTED = 0x00010000;
    public static int STGM_TRANSACTIONING_PERFORMANCE_NOSCRATCH = 0x00100000;
    public static int STGM_TRANSACTIONING_PERFORMANCE_NOSNAPSHOT = 0x00200000;

    public static int STGM_SWMRSIMPLE_SIMPLE = 0x08000000;
    public static int STGM_SWMRSIMPLE_DIRECTSWMR = 0x00400000;

    public static int STGM_DELETEONRELEASE = 0x04000000;

    /// <summary>
    /// Passed as stgfmt to StgOpenStorageEx, and separate from the grfMode flags.
    /// </summary>
    public static int STGFMT_STORAGE = 0;
    public static int STGFMT_FILE = 3;
    public static int STGFMT_ANY = 4;
    public static int STGFMT_DOCFILE = 5;

    /// <summary>
    /// The Commit method on IStorage takes these as a plain int, and IPropertyStorage.Commit
    /// takes them by value as well.
    /// </summary>
    [Flags]
    public enum STGC : int
    {
        STGC_DEFAULT = 0,

        /// <summary>The implementation must use extra memory to ensure success.</summary>
        STGC_OVERWRITE = 1,

        /// <summary>The commit operation succeeds only if changes have been made since the last time the storage was committed.</summary>
        STGC_ONLYIFCURRENT = 2,

        /// <summary>Windows does not use this value.</summary>
        STGC_DANGEROUSLYCOMMITMERELYTODISKCACHE = 4,

        /// <summary>
        ///     If the storage object is a copy created by the IStorage.BeginMonitor method, the
        ///     commit changes are consolidated into a single storage unit.
        /// </summary>
        STGC_CONSOLIDATE = 8
    }

    public struct STGOPTIONS
    {
        public ushort usVersion;
        public ushort reserved;
        /// <summary>
        /// The size must be a power of two and at least 4.
        /// </summary>
        public ulong ulVectorSize; // must be power of 2, >= 4.
        public string pwcsTemplateFile;
    }

    [
        ComImport,
        Guid("0000013A-0000-0000-C000-000000000046"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface IPropertySetStorage
    {
        /// <summary>
        /// Create, Open, Delete and Enum must stay in the same order as the native vtable. Moving or
        /// inserting any method in these ComImport interfaces shifts the slots and calls the wrong
        /// native function.
        /// </summary>
        uint Create(
            [MarshalAs(UnmanagedType.Struct)] ref Guid rfmtid,
            nint pclsid,
            int grfFlags,
            uint grfMode,
            out IPropertyStorage propertyStorage
        );

        /// <summary>
        /// Without PreserveSig, interop turns a failing HRESULT into an exception, so the int
        /// return carries no failure code.
        /// </summary>
        int Open(
            [MarshalAs(UnmanagedType.Struct)] ref Guid rfmtid,
            uint  grfMode,
            out IPropertyStorage propertyStorage
        );

        void Delete([MarshalAs(UnmanagedType.Struct)] ref Guid rfmtid);

        void Enum(ref IEnumSTATPROPSETSTG ppenum);
    }

    /// <summary>
    ///     Represents a set of properties with various data types exposed by enhanced storage objects.
    ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380986(v=vs.85).aspx
    /// </summary>
    [
        ComImport,
        Guid("00000138-0000-0000-C000-000000000046"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface IPropertyStorage
    {
        /// <summary>
        /// With PreserveSig, the HRESULT is returned as-is and never thrown. Callers must check it,
        /// and count must not exceed the length of either array.
        /// </summary>
        [PreserveSig]
        int ReadMultiple(
            [MarshalAs(UnmanagedType.I4)] int count,
            [In] [MarshalAs(UnmanagedType.LPArray)]
            PROPSPEC[] specs,
            [Out] [MarshalAs(UnmanagedType.LPArray)]
            PropVariant[] variant
        );

        [PreserveSig]
        int WriteMultiple(
            [MarshalAs(UnmanagedType.I4)] int count,
            [In] [MarshalAs(UnmanagedType.LPArray)]
            PROPSPEC[] specs,
            [In] [MarshalAs(UnmanagedType.LPArray)]
            PropVariant[] variants,
            [MarshalAs(UnmanagedType.I4)] int nameFirstId
        );

        // Deletes an array of property identifiers and their accompanying names from the property set.

        void DeleteMultiple(
            int cpspec,
            ref PROPSPEC rgpspec
        );

        // Reads up to cpropid property names from the property set.

        void ReadPropertyNames(
            int cpropid,
            [In] ref int rgpropidp,
            [Out] [MarshalAs(UnmanagedType.LPWStr)]
            out string rglpwstrName
        );

        // Assigns names to a set of property identifiers (IDs).

        void WritePropertyNames(
            int cpropid,
            ref int rgpropid,
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            ref string rglpwstrName
        );

        // Removes the specified property name mappings.

        void DeletePropertyNames(
            int cpropid,
            [In] ref int rgpropid
        );

        // use:
        // [IN] STGC.STGC_DEFAULT (0) for simple level property sets and IStorage_Commit(0) for nested property sets
        // [IN] STGC.STGC_OVERWRITE (1) - the implementation must use extra memory to ensure success
        // [IN] STGC_ONLYIFCURRENT (2) - commit operation succeeds only if there were changes made since the last commit
        // [IN] STGC_DANGEROUSLYCOMMITMERELYTODISKCACHE (4) - with debugging purposes only

        void Commit(
            STGC grfCommitFlags
        );

        void Revert();

        void Enum(ref IEnumSTATPROPSTG ppenum);

        // Sets the time members of the STATPROPSETSTG structure.

        void SetTimes(
            [In] ref long pctime,
            [In] ref long patime,
            [In] ref long pmtime
        );

        void SetClass(
            ref Guid clsid
        );

        void Stat(
            out STATPROPSETSTG pstatpsstg
        );
    }

    /// <summary>
    ///     Enumerates the set of
    ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380986(v=vs.85).aspx.
    /// </summary>
    [
        ComImport,
        Guid("0000013B-0000-0000-C000-000000000046"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface IEnumSTATPROPSETSTG
    {
        /// <summary>
        /// Returns the HRESULT instead of throwing. A success code other than zero marks the end of
        /// the enumeration, so pceltFetched has to be checked as well.
        /// </summary>
        [PreserveSig]
        int Next(
            int celt,
            ref STATPROPSETSTG pSTATPROPSETSTG,
            out int pceltFetched
        );

        void Skip(int celt);

        void Reset();

        void Clone(ref IEnumSTATPROPSETSTG ppenum);
    }

    /// <summary>Enumerates the set of IPropertyStorage.</summary>
    [
        ComImport,
        Guid("00000139-0000-0000-C000-000000000046"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface IEnumSTATPROPSTG
    {
        /// <summary>
        /// Returns the HRESULT instead of throwing; pceltFetched reports how many entries were
        /// actually filled.
        /// </summary>
        [PreserveSig]
        int Next(
            int celt,
            ref STATPROPSTG pSTATPROPSTG,
            out int pceltFetched
        );

        void Skip(int celt);

        void Reset();

        void Clone(ref IEnumSTATPROPSTG ppenum);
    }


    /// <summary>
    ///     Implements the IUnknown interface
    /// </summary>
    [
        ComImport,
        Guid("00000000-0000-0000-C000-000000000046"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface IUnknown
    {
        nint QueryInterface(Guid riid, [Out] nint ppvObject);

        [PreserveSig]
        uint AddRef();

        [PreserveSig]
        uint Release();
    }


    /// <summary>
    ///     Exposes methods for creating and managing subordinate storage and stream objects.
    ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380985(v=vs.85).aspx
    /// </summary>
    [
        ComImport,
        Guid("0000000b-0000-0000-C000-000000000046"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
        ComVisible(true)
    ]
    public interface IStorage
    {
        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380771(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint CreateStream
        (
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwcsName,
            [In] int grfMode,
            [In] int reserved1,
            [In] int reserved2,
            [Out] out UCOMIStream ppstm
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380785(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint OpenStream
        (
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwcsName,
            [In] nint reserved1,
            [In] int grfMode,
            [In] int reserved2,
            [Out] out UCOMIStream ppstm
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380771(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint CreateStorage
        (
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwcsName,
            [In] int grfMode,
            [In] int reserved1,
            [In] int reserved2,
            [Out] out IStorage ppstg
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380774(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint OpenStorage
        (
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwcsName,
            [In] [MarshalAs(UnmanagedType.Interface)]
            IStorage pstgPriority,
            [In] int grfMode,
            [In] string[] snbExclude,
            [In] int reserved,
            [Out] out IStorage ppstg
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380765(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint CopyTo
        (
            [In] int ciidExclude,
            [In] Guid[] rgiidExclude,
            [In] string[] snbExclude,
            [In] [MarshalAs(UnmanagedType.Interface)]
            IStorage pstgDest
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380772(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint MoveElementTo
        (
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwcsName,
            [In] [MarshalAs(UnmanagedType.Interface)]
            IStorage pstgDest,
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwcsNewName,
            [In] int grfFlags
        );


        /// <summary>
        ///     Ensures that any changes made to a storage object open in transacted mode are reflected
        ///     in the parent storage.
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380769(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint Commit
        (
            [In] int grfCommitFlags
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380779(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint Revert();


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380773(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint EnumElements
        (
            [In] int reserved1,
            [In] nint reserved2,
            [In] int reserved3,
            [Out] out IEnumSTATSTG ppenum
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380765(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint DestroyElement
        (
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwcsName
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380781(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint RenameElement
        (
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwcsOldName,
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwcsNewName
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380782(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint SetElementTimes
        (
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwcsName,
            [In] ref FILETIME pctime,
            [In] ref FILETIME patime,
            [In] ref FILETIME pmtime
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380782(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint SetClass
        (
            [In] ref Guid clsid
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380782(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint SetStateBits
        (
            [In] uint grfStateBits,
            [In] uint grfMask
        );


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380782(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        [return:
            MarshalAs(UnmanagedType.Error)]
        uint Stat
        (
            [Out] out STATSTG pstatstg,
            [In] uint grfStatFlag
        );
    }

    /// <summary>
    ///     Represents an http://msdn.microsoft.com/en-us/library/windows/desktop/aa380785(v=vs.85).aspx enumerator.
    ///     You should not implement this interface yourself.
    /// </summary>
    [
        ComImport,
        Guid("0000000d-0000-0000-C000-000000000046"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface IEnumSTATSTG
    {
        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380781(v=vs.85).aspx
        /// </summary>
        [PreserveSig]
        uint Next(uint celt,
            [Out] [MarshalAs(UnmanagedType.LPArray)]
            STATSTG[] rgelt,
            out uint pceltFetched);


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380776(v=vs.85).aspx
        /// </summary>
        void Skip(uint celt);


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380777(v=vs.85).aspx
        /// </summary>
        void Reset();


        /// <summary>
        ///     http://msdn.microsoft.com/en-us/library/windows/desktop/aa380767(v=vs.85).aspx
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumSTATSTG Clone();
    }

    #endregion

    #region Procedures

    /// <summary>
    /// Opens the file as a property-set storage through StgOpenStorageEx with exclusive read-write
    /// access, so the call fails while another handle holds the file. STGFMT_ANY lets the system
    /// pick the storage format instead of demanding a compound file. A nonzero HRESULT is turned
    /// into an exception, so callers get either a usable interface or a throw.
    /// </summary>
    public static IPropertySetStorage GetProperties(string Path)
    {
        object propertySetStorage = null;
        var status = StgOpenStorageEx(
            Path,
            STGM_SHARE_EXCLUSIVE | STGM_ACCESS_READWRITE,
            STGFMT_ANY,
            0, // attributes
            IntPtr.Zero, // STGOPTIONS
            IntPtr.Zero, // reserved
            ref guidIPropertySetStorage,
            out propertySetStorage
        );
        if (status == 0) return (IPropertySetStorage) propertySetStorage;
        Marshal.ThrowExceptionForHR(status);

        // Reached only if ThrowExceptionForHR does not throw, which happens for HRESULTs that are
        // not failure codes, such as a positive success code other than zero.
        return null;
    }

    /// <summary>
    /// Same interface id as on IPropertySetStorage; StgOpenStorageEx takes it by ref, which is why
    /// it is a field and not a constant.
    /// </summary>
    public static Guid guidIPropertySetStorage = new("0000013A-0000-0000-C000-000000000046");

    /// <summary>
    /// Read and Write choose one access mode; with both false nothing is opened and null comes back
    /// without an exception. The share mode is always exclusive, so a second open of the same file
    /// fails until the first storage is released.
    /// </summary>
    public static IStorage OpenStorage
        (string Path, bool Read, bool Write)
    {
        IStorage storage = null;
        var Mode = 0;
        int status;

        // STGM_ACCESS_READ is zero, so the read-only branch leaves Mode unchanged; read is simply
        // the absence of the write bits.
        if (Read && !Write) Mode = Mode | STGM_ACCESS_READ;
        else if (!Read && Write) Mode = Mode | STGM_ACCESS_WRITE;
        else if (Read && Write) Mode = Mode | STGM_ACCESS_READWRITE;
        else return null;

        Mode = Mode | STGM_SHARE_EXCLUSIVE;

        // Null priority storage and a zero exclude pointer mean a plain open with nothing skipped;
        // reserved must be zero.
        status = StgOpenStorage(Path, null, Mode, IntPtr.Zero, 0, out storage);

        if (status == 0) return storage;
        Marshal.ThrowExceptionForHR(status);
        // Reached only for a nonzero status that ThrowExceptionForHR does not treat as a failure.
        return null;
    }

    /// <summary>
    /// Opens for both reading and writing, which is the common case for editing metadata.
    /// </summary>
    public static IStorage OpenStorage(string Path)
    {
        return OpenStorage(Path, true, true);
    }

    /// <summary>
    /// Same access rules as OpenStorage, but no creation flag is added. STGM_CREATION_FAILIFTHERE
    /// is zero, so creating over an existing file returns a failure HRESULT and throws instead of
    /// replacing it.
    /// </summary>
    public static IStorage CreateStorage
        (string Path, bool Read, bool Write)
    {
        IStorage storage = null;
        var Mode = 0;
        int status;

        if (Read && !Write) Mode |= STGM_ACCESS_READ;
        else if (!Read && Write) Mode |= STGM_ACCESS_WRITE;
        else if (Read && Write) Mode |= STGM_ACCESS_READWRITE;
        else return null;

        Mode |= STGM_SHARE_EXCLUSIVE;

        // The reserved argument must be zero.
        status = StgCreateDocfile(Path, Mode, 0, out storage);

        if (status == 0) return storage;
        Marshal.ThrowExceptionForHR(status);
        return null;
    }

    /// <summary>
    /// Creates the file for both reading and writing.
    /// </summary>
    public static IStorage CreateStorage(string Path)
    {
        return CreateStorage(Path, true, true);
    }

    #endregion
}
