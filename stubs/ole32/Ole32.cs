// Stand-in for OLE structured storage (ole32.dll: StgCreateDocfile, StgOpenStorage, IStorage,
// IEnumSTATSTG, IStream), which Mono does not have; StgOpenStorageEx and the property sets are in
// PropertySets.cs. It keeps the compound files in the real
// format through the OpenMcdf package. The file is opened with no sharing, as the code always
// asks for STGM_SHARE_EXCLUSIVE, and locked with flock, as Mono keeps FileShare.None only within
// one process: a file that another process holds, read-only or read-write, is refused with the
// share violation (0x80070020). A Commit writes everything to disk, and releasing the root
// storage (Marshal.ReleaseComObject, see Marshal.cs) closes the file and with it the lock, as
// does the end of the process. A rename is a copy plus a
// delete. The access and share flags of nested elements are not checked. Only the root is kept
// open: OpenMcdf writes a storage's or stream's whole directory entry back as it was read, so a
// nested element is opened afresh by name for each call, and later additions beside it survive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using OpenMcdf;

namespace CompoundDocumentAccess;

public partial class APIImports
{
    private static partial int StgOpenStorage(string wcsName, IStorage pstgPriority, int grfMode,
        nint snbExclude, int reserved, out IStorage storage)
    {
        return Ole32Storage.Open(wcsName, grfMode, FileMode.Open, out storage);
    }

    private static partial int StgCreateDocfile(string wcsName, int grfMode, int reserved, out IStorage storage)
    {
        return Ole32Storage.Open(wcsName, grfMode, FileMode.CreateNew, out storage);
    }

    private static partial int StgOpenStorageEx(string pwcsName, int grfMode, int stgfmt, int grfAttrs,
        nint pStgOptions, nint reserved2, ref Guid riid, out object ppObjectOpen)
    {
        int Result = Ole32Storage.Open(pwcsName, grfMode, FileMode.Open, out IStorage Storage);
        ppObjectOpen = Result == 0 ? new Ole32PropertySetStorage((Ole32Storage)Storage) : null;
        return Result;
    }
}

internal class Ole32Storage : APIImports.IStorage
{
    private const uint E_NOTIMPL = 0x80004001;
    private readonly Ole32Storage m_Parent;
    private readonly string m_Name;
    private readonly RootStorage m_Root;

    private Ole32Storage(Ole32Storage Parent, string Name, RootStorage Root)
    {
        m_Parent = Parent;
        m_Name = Name;
        m_Root = Root;
    }

    private const int LOCK_EX = 2;
    private const int LOCK_NB = 4;

    [DllImport("libc")]
    private static extern int flock(int fd, int operation);

    internal OpenMcdf.Storage m_Storage => m_Parent == null ? m_Root : m_Parent.m_Storage.OpenStorage(m_Name);

    internal static int Open(string Name, int grfMode, FileMode Mode, out APIImports.IStorage Storage)
    {
        Storage = null;
        FileStream File = null;
        try
        {
            // OpenMcdf reads while it writes, so write-only access opens the file read-write.
            File = new FileStream(Name, Mode, (grfMode & 3) == APIImports.STGM_ACCESS_READ ? FileAccess.Read : FileAccess.ReadWrite, FileShare.None);
            if (flock((int)File.SafeFileHandle.DangerousGetHandle(), LOCK_EX | LOCK_NB) != 0)
                throw new IOException(null, unchecked((int)0x80070020));
            RootStorage Root = Mode == FileMode.CreateNew ? RootStorage.Create(File, OpenMcdf.Version.V3, StorageModeFlags.None) : RootStorage.Open(File, StorageModeFlags.None);
            Storage = new Ole32Storage(null, null, Root);
            return 0;
        }
        catch (Exception e)
        {
            File?.Close();
            return e.HResult;
        }
    }

    /// <summary>
    /// Runs an IStorage method and turns an exception into its failure HRESULT.
    /// </summary>
    private static uint Call(Action Action)
    {
        try
        {
            Action();
            return 0;
        }
        catch (Exception e)
        {
            return (uint)e.HResult;
        }
    }

    internal static STATSTG GetStat(EntryInfo Info)
    {
        STATSTG Stat = new STATSTG();
        Stat.pwcsName = Info.Name;
        Stat.type = Info.Type == EntryType.Storage ? (int)APIImports.STGTY.STGTY_STORAGE : (int)APIImports.STGTY.STGTY_STREAM;
        Stat.cbSize = Info.Length;
        Stat.clsid = Info.CLSID;
        return Stat;
    }

    /// <summary>
    /// Closes the file when the root storage is released; nested storages hold nothing.
    /// </summary>
    internal void Release()
    {
        if (m_Parent == null)
        {
            m_Root.Dispose();
        }
    }

    public uint CreateStream(string pwcsName, int grfMode, int reserved1, int reserved2, out UCOMIStream ppstm)
    {
        UCOMIStream Result = null;
        uint hr = Call(() => { m_Storage.CreateStream(pwcsName).Dispose(); Result = new Ole32Stream(this, pwcsName, m_Root); });
        ppstm = Result;
        return hr;
    }

    public uint OpenStream(string pwcsName, nint reserved1, int grfMode, int reserved2, out UCOMIStream ppstm)
    {
        UCOMIStream Result = null;
        uint hr = Call(() => { m_Storage.OpenStream(pwcsName).Dispose(); Result = new Ole32Stream(this, pwcsName, m_Root); });
        ppstm = Result;
        return hr;
    }

    public uint CreateStorage(string pwcsName, int grfMode, int reserved1, int reserved2, out APIImports.IStorage ppstg)
    {
        APIImports.IStorage Result = null;
        uint hr = Call(() => { m_Storage.CreateStorage(pwcsName); Result = new Ole32Storage(this, pwcsName, m_Root); });
        ppstg = Result;
        return hr;
    }

    public uint OpenStorage(string pwcsName, APIImports.IStorage pstgPriority, int grfMode, string[] snbExclude,
        int reserved, out APIImports.IStorage ppstg)
    {
        APIImports.IStorage Result = null;
        uint hr = Call(() => { m_Storage.OpenStorage(pwcsName); Result = new Ole32Storage(this, pwcsName, m_Root); });
        ppstg = Result;
        return hr;
    }

    public uint CopyTo(int ciidExclude, Guid[] rgiidExclude, string[] snbExclude, APIImports.IStorage pstgDest)
    {
        return Call(() => m_Storage.CopyTo(((Ole32Storage)pstgDest).m_Storage));
    }

    public uint MoveElementTo(string pwcsName, APIImports.IStorage pstgDest, string pwcsNewName, int grfFlags)
    {
        return E_NOTIMPL;
    }

    public uint Commit(int grfCommitFlags)
    {
        return Call(() => m_Root.Flush(false));
    }

    public uint Revert()
    {
        return E_NOTIMPL;
    }

    public uint EnumElements(int reserved1, nint reserved2, int reserved3, out APIImports.IEnumSTATSTG ppenum)
    {
        ppenum = new Ole32Enum(new List<EntryInfo>(m_Storage.EnumerateEntries()).GetEnumerator());
        return 0;
    }

    public uint DestroyElement(string pwcsName)
    {
        return Call(() => m_Storage.Delete(pwcsName));
    }

    public uint RenameElement(string pwcsOldName, string pwcsNewName)
    {
        return Call(() =>
        {
            if (m_Storage.TryOpenStream(pwcsOldName, out CfbStream Source))
            {
                using CfbStream Target = m_Storage.CreateStream(pwcsNewName);
                Source.CopyTo(Target);
                Source.Dispose();
            }
            else
            {
                m_Storage.OpenStorage(pwcsOldName).CopyTo(m_Storage.CreateStorage(pwcsNewName));
            }
            m_Storage.Delete(pwcsOldName);
        });
    }

    public uint SetElementTimes(string pwcsName, ref FILETIME pctime, ref FILETIME patime, ref FILETIME pmtime)
    {
        return E_NOTIMPL;
    }

    public uint SetClass(ref Guid clsid)
    {
        return E_NOTIMPL;
    }

    public uint SetStateBits(uint grfStateBits, uint grfMask)
    {
        return E_NOTIMPL;
    }

    public uint Stat(out STATSTG pstatstg, uint grfStatFlag)
    {
        pstatstg = GetStat(m_Storage.EntryInfo);
        return 0;
    }
}

internal class Ole32Enum : APIImports.IEnumSTATSTG
{
    private readonly IEnumerator<EntryInfo> m_Entries;

    internal Ole32Enum(IEnumerator<EntryInfo> Entries)
    {
        m_Entries = Entries;
    }

    /// <summary>
    /// Returns 0 (S_OK) when all celt entries were filled, else 1 (S_FALSE).
    /// </summary>
    public uint Next(uint celt, STATSTG[] rgelt, out uint pceltFetched)
    {
        pceltFetched = 0;
        while (pceltFetched < celt && m_Entries.MoveNext())
        {
            rgelt[pceltFetched++] = Ole32Storage.GetStat(m_Entries.Current);
        }
        return pceltFetched == celt ? 0u : 1u;
    }

    public void Skip(uint celt)
    {
        throw new NotImplementedException();
    }

    public void Reset()
    {
        throw new NotImplementedException();
    }

    public APIImports.IEnumSTATSTG Clone()
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// A stream in direct mode: every write reaches the file's directory at once, and Commit flushes
/// the whole file to disk. Each call opens the stream at the seek position kept here, and closing
/// it writes its directory entry.
/// </summary>
internal class Ole32Stream : UCOMIStream
{
    private readonly Ole32Storage m_Parent;
    private readonly string m_Name;
    private readonly RootStorage m_Root;
    private long m_Position;

    internal Ole32Stream(Ole32Storage Parent, string Name, RootStorage Root)
    {
        m_Parent = Parent;
        m_Name = Name;
        m_Root = Root;
    }

    private long Use(Func<CfbStream, long> Action)
    {
        using CfbStream Stream = m_Parent.m_Storage.OpenStream(m_Name);
        Stream.Position = m_Position;
        long Result = Action(Stream);
        m_Position = Stream.Position;
        return Result;
    }

    public void Read(byte[] pv, int cb, IntPtr pcbRead)
    {
        int Count = 0;
        Use(Stream =>
        {
            int Last;
            while (Count < cb && (Last = Stream.Read(pv, Count, cb - Count)) > 0)
            {
                Count += Last;
            }
            return Count;
        });
        if (pcbRead != IntPtr.Zero)
        {
            System.Runtime.InteropServices.Marshal.WriteInt32(pcbRead, Count);
        }
    }

    public void Write(byte[] pv, int cb, IntPtr pcbWritten)
    {
        Use(Stream => { Stream.Write(pv, 0, cb); return cb; });
        if (pcbWritten != IntPtr.Zero)
        {
            System.Runtime.InteropServices.Marshal.WriteInt32(pcbWritten, cb);
        }
    }

    public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
    {
        long Position = Use(Stream => Stream.Seek(dlibMove, (SeekOrigin)dwOrigin));
        if (plibNewPosition != IntPtr.Zero)
        {
            System.Runtime.InteropServices.Marshal.WriteInt64(plibNewPosition, Position);
        }
    }

    public void SetSize(long libNewSize)
    {
        Use(Stream => { Stream.SetLength(libNewSize); return libNewSize; });
    }

    public void CopyTo(UCOMIStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
    {
        throw new NotImplementedException();
    }

    public void Commit(int grfCommitFlags)
    {
        m_Root.Flush(false);
    }

    public void Revert()
    {
        throw new NotImplementedException();
    }

    public void LockRegion(long libOffset, long cb, int dwLockType)
    {
        throw new NotImplementedException();
    }

    public void UnlockRegion(long libOffset, long cb, int dwLockType)
    {
        throw new NotImplementedException();
    }

    public void Stat(out STATSTG pstatstg, int grfStatFlag)
    {
        STATSTG Stat = new STATSTG();
        Use(Stream => { Stat = Ole32Storage.GetStat(Stream.EntryInfo); return Stat.cbSize = Stream.Length; });
        pstatstg = Stat;
    }

    public void Clone(out UCOMIStream ppstm)
    {
        throw new NotImplementedException();
    }
}
