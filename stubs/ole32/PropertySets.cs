// Stand-in for OLE property sets (ole32.dll: StgOpenStorageEx, IPropertySetStorage,
// IPropertyStorage and their enumerators), part of the ole32 stand-in (see Ole32.cs). Only compound
// files: StgOpenStorageEx opens the file as StgOpenStorage does, whatever stgfmt asks for. The sets
// are kept in the format Windows writes (MS-OLEPS property set streams), so other OLE tools read
// them: FMTID_SUMMARY in "\u0005SummaryInformation", FMTID_DOCSUMMARY in
// "\u0005DocumentSummaryInformation" and FMTID_USERDEFINED as the second section of that stream.
// A set is read when it is opened and written to the file by Create and Commit. ReadMultiple and
// WriteMultiple take property ids and the types VT_EMPTY, VT_I2, VT_I4, VT_BOOL, VT_FILETIME,
// VT_LPSTR and VT_LPWSTR; values of other types and the names dictionary are written back as they
// were read. Deleting a set, names, times, class ids, Revert, Skip and Clone answer E_NOTIMPL. With
// no COM between caller and stand-in, a member without PreserveSig throws its failure as the
// interop would.
// Releasing the property set storage with Marshal.ReleaseComObject (see Marshal.cs) closes the
// file; a caller outside the part has no COM release, so there the file is closed when the
// caller's objects are collected or the process ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using OpenMcdf;

namespace CompoundDocumentAccess;

internal class Ole32PropertySetStorage : APIImports.IPropertySetStorage
{
    private const int STG_E_FILENOTFOUND = unchecked((int)0x80030002);
    private const int STG_E_FILEALREADYEXISTS = unchecked((int)0x80030050);
    private const int STG_E_INVALIDPARAMETER = unchecked((int)0x80030057);
    private const int PROPSETFLAG_ANSI = 2;
    private const string Summary = "\u0005SummaryInformation";
    private const string DocumentSummary = "\u0005DocumentSummaryInformation";
    private readonly Ole32Storage m_Storage;

    internal Ole32PropertySetStorage(Ole32Storage Storage) => m_Storage = Storage;

    internal void Release() => m_Storage.Release();

    /// <summary>
    /// The stream that keeps the set; the user-defined set is the second section of the document
    /// summary stream.
    /// </summary>
    private static string StreamName(Guid Fmtid)
    {
        if (Fmtid == APIImports.FMTIDs.FMTID_SUMMARY) return Summary;
        if (Fmtid == APIImports.FMTIDs.FMTID_DOCSUMMARY || Fmtid == APIImports.FMTIDs.FMTID_USERDEFINED) return DocumentSummary;
        throw new COMException(null, STG_E_INVALIDPARAMETER);
    }

    /// <summary>
    /// The sections of a property set stream by format id, none where the file lacks the stream.
    /// Header: byte order, version, system id, CLSID, number of sections, then fmtid and offset of each.
    /// </summary>
    private List<KeyValuePair<Guid, byte[]>> ReadSections(string Name)
    {
        var Sections = new List<KeyValuePair<Guid, byte[]>>();
        if (!m_Storage.m_Storage.TryOpenStream(Name, out CfbStream Stream)) return Sections;
        byte[] Data;
        using (Stream) Data = new BinaryReader(Stream).ReadBytes((int)Stream.Length);
        for (int i = 0; i < BitConverter.ToInt32(Data, 24); i++)
        {
            int Offset = BitConverter.ToInt32(Data, 44 + 20 * i);
            Sections.Add(new(new Guid(Data.Skip(28 + 20 * i).Take(16).ToArray()), Data.Skip(Offset).Take(BitConverter.ToInt32(Data, Offset)).ToArray()));
        }
        return Sections;
    }

    /// <summary>
    /// Puts the section of the set into its stream, the document summary before the user-defined
    /// set (an empty one where the stream has none), and flushes the file.
    /// </summary>
    internal void Write(Guid Fmtid, byte[] Section)
    {
        string Name = StreamName(Fmtid);
        var Sections = ReadSections(Name);
        int Index = Sections.FindIndex(s => s.Key == Fmtid);
        if (Index >= 0) Sections[Index] = new(Fmtid, Section);
        else
        {
            if (Fmtid == APIImports.FMTIDs.FMTID_USERDEFINED && Sections.Count == 0)
                Sections.Add(new(APIImports.FMTIDs.FMTID_DOCSUMMARY, new Ole32PropertyStorage(this, APIImports.FMTIDs.FMTID_DOCSUMMARY, 1200).Section()));
            Sections.Insert(Fmtid == APIImports.FMTIDs.FMTID_USERDEFINED ? Sections.Count : 0, new(Fmtid, Section));
        }

        var Data = new MemoryStream();
        var Writer = new BinaryWriter(Data);
        Writer.Write((ushort)0xFFFE);
        Writer.Write((ushort)0);
        Writer.Write(0x00020006); // system id: Win32, version 6
        Writer.Write(Guid.Empty.ToByteArray());
        Writer.Write(Sections.Count);
        int Offset = 28 + 20 * Sections.Count;
        foreach (var Each in Sections)
        {
            Writer.Write(Each.Key.ToByteArray());
            Writer.Write(Offset);
            Offset += Each.Value.Length;
        }
        foreach (var Each in Sections) Writer.Write(Each.Value);
        OpenMcdf.Storage Storage = m_Storage.m_Storage;
        using (CfbStream Stream = Storage.TryOpenStream(Name, out CfbStream Old) ? Old : Storage.CreateStream(Name))
        {
            Stream.SetLength(0);
            Stream.Write(Data.ToArray(), 0, (int)Data.Length);
        }
        Marshal.ThrowExceptionForHR((int)m_Storage.Commit(0));
    }

    public uint Create(ref Guid rfmtid, nint pclsid, int grfFlags, uint grfMode, out APIImports.IPropertyStorage propertyStorage)
    {
        Guid Fmtid = rfmtid;
        if ((grfMode & APIImports.STGM_CREATION_CREATE) == 0 && ReadSections(StreamName(Fmtid)).Exists(s => s.Key == Fmtid))
            throw new COMException(null, STG_E_FILEALREADYEXISTS);
        var Set = new Ole32PropertyStorage(this, Fmtid, (grfFlags & PROPSETFLAG_ANSI) != 0 ? 1252 : 1200);
        Write(Fmtid, Set.Section());
        propertyStorage = Set;
        return 0;
    }

    public int Open(ref Guid rfmtid, uint grfMode, out APIImports.IPropertyStorage propertyStorage)
    {
        Guid Fmtid = rfmtid;
        byte[] Section = ReadSections(StreamName(Fmtid)).Find(s => s.Key == Fmtid).Value;
        if (Section == null) throw new COMException(null, STG_E_FILENOTFOUND);
        propertyStorage = new Ole32PropertyStorage(this, Fmtid, Section);
        return 0;
    }

    public void Delete(ref Guid rfmtid) => throw new NotImplementedException();

    public void Enum(ref APIImports.IEnumSTATPROPSETSTG ppenum)
    {
        ppenum = new Ole32PropertyEnum(ReadSections(Summary).Concat(ReadSections(DocumentSummary))
            .Select(s => (object)new APIImports.STATPROPSETSTG { fmtid = s.Key }));
    }
}

/// <summary>
/// One property set: each property's type and value as kept in the section, padded to 4 bytes, by
/// property id. Id 1 holds the set's code page, in which VT_LPSTR values are kept.
/// </summary>
internal class Ole32PropertyStorage : APIImports.IPropertyStorage
{
    private const int E_NOTIMPL = unchecked((int)0x80004001);
    private readonly Ole32PropertySetStorage m_Sets;
    private readonly Guid m_Fmtid;
    private readonly SortedDictionary<int, byte[]> m_Properties = new();

    /// <summary>
    /// The byte count of each fixed-size type that is read and written, kept in the low bytes of Value.
    /// </summary>
    private static readonly Dictionary<APIImports.vtTypes, int> Widths = new()
    {
        { APIImports.vtTypes.VT_EMPTY, 0 }, { APIImports.vtTypes.VT_I2, 2 }, { APIImports.vtTypes.VT_BOOL, 2 },
        { APIImports.vtTypes.VT_I4, 4 }, { APIImports.vtTypes.VT_FILETIME, 8 }
    };

    internal Ole32PropertyStorage(Ole32PropertySetStorage Sets, Guid Fmtid, int CodePage)
    {
        m_Sets = Sets;
        m_Fmtid = Fmtid;
        m_Properties[1] = Value(APIImports.vtTypes.VT_I2, BitConverter.GetBytes((short)CodePage));
    }

    /// <summary>
    /// Section: size, number of properties, then id and offset of each; a value runs to the next
    /// value or to the end of the section.
    /// </summary>
    internal Ole32PropertyStorage(Ole32PropertySetStorage Sets, Guid Fmtid, byte[] Section)
    {
        m_Sets = Sets;
        m_Fmtid = Fmtid;
        int Count = BitConverter.ToInt32(Section, 4);
        var Offsets = Enumerable.Range(0, Count).Select(i => BitConverter.ToInt32(Section, 12 + 8 * i)).ToList();
        for (int i = 0; i < Count; i++)
        {
            int End = Offsets.Where(o => o > Offsets[i]).DefaultIfEmpty(Section.Length).Min();
            m_Properties[BitConverter.ToInt32(Section, 8 + 8 * i)] = Section.Skip(Offsets[i]).Take(End - Offsets[i]).ToArray();
        }
    }

    private Encoding CodePage => Encoding.GetEncoding((ushort)BitConverter.ToInt16(m_Properties[1], 4));

    private static byte[] Value(APIImports.vtTypes Type, byte[] Data)
    {
        byte[] Result = new byte[4 + (Data.Length + 3) / 4 * 4];
        BitConverter.GetBytes((short)Type).CopyTo(Result, 0);
        Data.CopyTo(Result, 4);
        return Result;
    }

    /// <summary>
    /// A string: its length in units of Size (bytes or UTF-16 characters), then the units.
    /// </summary>
    private static byte[] Counted(int Size, byte[] Bytes) => BitConverter.GetBytes(Bytes.Length / Size).Concat(Bytes).ToArray();

    internal byte[] Section()
    {
        var Data = new MemoryStream();
        var Writer = new BinaryWriter(Data);
        int Offset = 8 + 8 * m_Properties.Count;
        Writer.Write(Offset + m_Properties.Values.Sum(v => v.Length));
        Writer.Write(m_Properties.Count);
        foreach (var Property in m_Properties)
        {
            Writer.Write(Property.Key);
            Writer.Write(Offset);
            Offset += Property.Value.Length;
        }
        foreach (byte[] Each in m_Properties.Values) Writer.Write(Each);
        return Data.ToArray();
    }

    /// <summary>
    /// Strings are handed out in CoTaskMem that the caller frees. Returns 1 (S_FALSE) when the set
    /// holds none of the properties.
    /// </summary>
    public int ReadMultiple(int count, APIImports.PROPSPEC[] specs, APIImports.PropVariant[] variant)
    {
        int Found = 0;
        for (int i = 0; i < count; i++)
        {
            if (specs[i].ulKind != APIImports.PRPSPEC.PRSPEC_PROPID) return E_NOTIMPL;
            variant[i] = new APIImports.PropVariant();
            if (!m_Properties.TryGetValue((int)specs[i].ID_or_LPWSTR, out byte[] Data)) continue;
            Found++;
            variant[i].Type = (APIImports.vtTypes)BitConverter.ToInt16(Data, 0);
            if (Widths.TryGetValue(variant[i].Type, out int Width))
                variant[i].Value = BitConverter.ToInt64(Data.Skip(4).Take(Width).Concat(new byte[8]).Take(8).ToArray(), 0);
            else if (variant[i].Type == APIImports.vtTypes.VT_LPSTR)
                variant[i].Value = (long)System.Runtime.InteropServices.Marshal.StringToCoTaskMemAnsi(CodePage.GetString(Data, 8, BitConverter.ToInt32(Data, 4)).TrimEnd('\0'));
            else if (variant[i].Type == APIImports.vtTypes.VT_LPWSTR)
                variant[i].Value = (long)System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni(Encoding.Unicode.GetString(Data, 8, 2 * BitConverter.ToInt32(Data, 4)).TrimEnd('\0'));
            else return E_NOTIMPL;
        }
        return Found == 0 ? 1 : 0;
    }

    public int WriteMultiple(int count, APIImports.PROPSPEC[] specs, APIImports.PropVariant[] variants, int nameFirstId)
    {
        var Values = new byte[count][];
        for (int i = 0; i < count; i++)
        {
            long Given = variants[i].Value;
            byte[] Data;
            if (specs[i].ulKind != APIImports.PRPSPEC.PRSPEC_PROPID) return E_NOTIMPL;
            if (Widths.TryGetValue(variants[i].Type, out int Width))
                Data = BitConverter.GetBytes(Given).Take(Width).ToArray();
            else if (variants[i].Type == APIImports.vtTypes.VT_LPSTR)
                Data = Counted(1, CodePage.GetBytes(System.Runtime.InteropServices.Marshal.PtrToStringAnsi((IntPtr)Given) + "\0"));
            else if (variants[i].Type == APIImports.vtTypes.VT_LPWSTR)
                Data = Counted(2, Encoding.Unicode.GetBytes(System.Runtime.InteropServices.Marshal.PtrToStringUni((IntPtr)Given) + "\0"));
            else return E_NOTIMPL;
            Values[i] = Value(variants[i].Type, Data);
        }
        for (int i = 0; i < count; i++) m_Properties[(int)specs[i].ID_or_LPWSTR] = Values[i];
        return 0;
    }

    public void DeleteMultiple(int cpspec, ref APIImports.PROPSPEC rgpspec)
    {
        if (rgpspec.ulKind != APIImports.PRPSPEC.PRSPEC_PROPID) throw new NotImplementedException();
        m_Properties.Remove((int)rgpspec.ID_or_LPWSTR);
    }

    public void ReadPropertyNames(int cpropid, ref int rgpropidp, out string rglpwstrName) => throw new NotImplementedException();
    public void WritePropertyNames(int cpropid, ref int rgpropid, ref string rglpwstrName) => throw new NotImplementedException();
    public void DeletePropertyNames(int cpropid, ref int rgpropid) => throw new NotImplementedException();
    public void Revert() => throw new NotImplementedException();
    public void SetTimes(ref long pctime, ref long patime, ref long pmtime) => throw new NotImplementedException();
    public void SetClass(ref Guid clsid) => throw new NotImplementedException();

    public void Commit(APIImports.STGC grfCommitFlags) => m_Sets.Write(m_Fmtid, Section());

    /// <summary>
    /// As on Windows, the dictionary (0), the code page (1) and the other special ids are not listed.
    /// </summary>
    public void Enum(ref APIImports.IEnumSTATPROPSTG ppenum)
    {
        ppenum = new Ole32PropertyEnum(m_Properties.Where(p => p.Key > 1)
            .Select(p => (object)new APIImports.STATPROPSTG { propid = p.Key, vt = BitConverter.ToInt16(p.Value, 0) }));
    }

    public void Stat(out APIImports.STATPROPSETSTG pstatpsstg) => pstatpsstg = new APIImports.STATPROPSETSTG { fmtid = m_Fmtid };
}

/// <summary>
/// Lists the sets of a file or the properties of a set; the caller hands in one element, so Next
/// fills at most one and returns 0 (S_OK) when it filled celt, else 1 (S_FALSE).
/// </summary>
internal class Ole32PropertyEnum : APIImports.IEnumSTATPROPSETSTG, APIImports.IEnumSTATPROPSTG
{
    private readonly Queue<object> m_Items;

    internal Ole32PropertyEnum(IEnumerable<object> Items) => m_Items = new Queue<object>(Items);

    private int Next<T>(int celt, ref T Item, out int pceltFetched)
    {
        pceltFetched = 0;
        if (celt > 0 && m_Items.Count > 0)
        {
            Item = (T)m_Items.Dequeue();
            pceltFetched = 1;
        }
        return pceltFetched == celt ? 0 : 1;
    }

    public int Next(int celt, ref APIImports.STATPROPSETSTG pSTATPROPSETSTG, out int pceltFetched) => Next<APIImports.STATPROPSETSTG>(celt, ref pSTATPROPSETSTG, out pceltFetched);
    public int Next(int celt, ref APIImports.STATPROPSTG pSTATPROPSTG, out int pceltFetched) => Next<APIImports.STATPROPSTG>(celt, ref pSTATPROPSTG, out pceltFetched);

    public void Skip(int celt) => throw new NotImplementedException();
    public void Reset() => throw new NotImplementedException();
    public void Clone(ref APIImports.IEnumSTATPROPSETSTG ppenum) => throw new NotImplementedException();
    public void Clone(ref APIImports.IEnumSTATPROPSTG ppenum) => throw new NotImplementedException();
}
