/*
 * Exercises CompoundDocument on a compound file in a fresh temporary folder per test. It covers
 * creating, exclusive opening, streams and folders added from bytes and disk, renaming, removal,
 * extraction and Defrag, each checked by releasing and reopening. A child process checks locking
 * across processes, and the raw property-set interfaces of APIImports write and read summary
 * properties on the same file. Each document must be released before the next Open, because an
 * open document holds the file exclusively.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using CompoundDocumentAccess;
using Xunit;

namespace PCDViewer.Tests.CompoundDocumentAccess
{
    public class CompoundDocumentTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cda" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// 5000 bytes cycling through 0 to 255, larger than the 2048 that one test sets as the
        /// chunk size.
        /// </summary>
        private readonly byte[] big = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();

        public CompoundDocumentTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        private string Pcs => Path.Combine(dir, "test.pcs");

        private CompoundDocument Open() => new CompoundDocument(Pcs, true, true);

        private static string Add(CompoundDocument doc, string name, string text)
        {
            // AddFile may change the name to avoid a clash, so the final name is handed back.
            doc.AddFile(ref name, Encoding.UTF8.GetBytes(text));
            return name;
        }

        [Fact]
        public void CreatedFileIsACompoundFileThatOpensExclusively()
        {
            CompoundDocument doc = Open();
            Add(doc, "GUID", "abc");
            // While doc holds the file, a second open must fail.
            Assert.ThrowsAny<Exception>(() => Open());
            doc.ReleaseDocument();

            // The file begins with the eight-byte compound file signature.
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }, File.ReadAllBytes(Pcs).Take(8));
            doc = Open();
            Assert.Equal("abc", doc.Streams["GUID"].GetContentString(Encoding.UTF8));
            doc.ReleaseDocument();

            // A document opened by its path alone reads, writes and holds the file exclusively.
            doc = new CompoundDocument(Pcs);
            Add(doc, "Topic", "x");
            Assert.ThrowsAny<Exception>(() => Open());
            Assert.Equal("abc", doc.Streams["GUID"].GetContentString(Encoding.UTF8));
            doc.ReleaseDocument();
        }

        [Fact]
        public void AFileThatAnotherProcessHoldsIsRefusedUntilItEnds()
        {
            Open().ReleaseDocument();
            // The child loads the part from the build folder, beside OpenMcdf (not from the shadow copy),
            // opens read-only, says so, and keeps the document until its input ends.
            string code = "new CompoundDocumentAccess.CompoundDocument(\\\"" + Pcs + "\\\", true, false); System.Console.WriteLine(1); System.Console.ReadLine();";
            Process p = Process.Start(new ProcessStartInfo("csharp", "-r:\"" + new Uri(typeof(CompoundDocument).Assembly.CodeBase).LocalPath + "\" -e \"" + code + "\"") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            try
            {
                // Waiting for the child's "1" ensures it holds the file before the open is tried.
                Assert.Equal("1", p.StandardOutput.ReadLine());
                // The open fails with this exact HResult while the other process holds the file.
                Assert.Equal(unchecked((int)0x80070020), Assert.ThrowsAny<Exception>(() => Open()).HResult);
            }
            finally
            {
                // Closing the child's input ends its ReadLine, so it exits and frees the file for
                // the final Open.
                p.StandardInput.Close();
                p.WaitForExit();
            }
            Open().ReleaseDocument();
        }

        /// <summary>
        /// Builds property specifiers that address properties by numeric ID rather than by name.
        /// </summary>
        private static APIImports.PROPSPEC[] Ids(params int[] ids) =>
            ids.Select(i => new APIImports.PROPSPEC { ulKind = APIImports.PRPSPEC.PRSPEC_PROPID, ID_or_LPWSTR = i }).ToArray();

        // Outside the part there is no COM release: the file is closed when the objects are collected.
        private static void Collect()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// NoInlining keeps the COM objects of this method in its own frame. Once it returns,
        /// Collect can finalize them and free the file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteSummary()
        {
            Guid summary = APIImports.FMTIDs.FMTID_SUMMARY;
            // Creates the summary property set with exclusive read-write access on the document's
            // file.
            APIImports.GetProperties(Pcs).Create(ref summary, IntPtr.Zero, 2, (uint)(APIImports.STGM_SHARE_EXCLUSIVE | APIImports.STGM_ACCESS_READWRITE), out APIImports.IPropertyStorage set);
            IntPtr title = Marshal.StringToCoTaskMemAnsi("Prüfbericht");
            // The title is passed as a pointer to an ANSI string and the page count as a 4-byte
            // integer. A result of 0 means success.
            Assert.Equal(0, set.WriteMultiple(2, Ids((int)APIImports.pidBasic.PID_TITLE, (int)APIImports.pidBasic.PID_PAGECOUNT), new[]
            {
                new APIImports.PropVariant { Type = APIImports.vtTypes.VT_LPSTR, Value = (long)title },
                new APIImports.PropVariant { Type = APIImports.vtTypes.VT_I4, Value = 7 }
            }, 2));
            Marshal.FreeCoTaskMem(title);
            set.Commit(APIImports.STGC.STGC_DEFAULT);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadSummary()
        {
            APIImports.IPropertySetStorage sets = APIImports.GetProperties(Pcs);
            Guid fmtid = APIImports.FMTIDs.FMTID_SUMMARY;
            sets.Open(ref fmtid, 0, out APIImports.IPropertyStorage set);
            var values = new APIImports.PropVariant[2];
            Assert.Equal(0, set.ReadMultiple(2, Ids((int)APIImports.pidBasic.PID_TITLE, (int)APIImports.pidBasic.PID_PAGECOUNT), values));
            // The string comes back as a pointer in Value and is read as ANSI.
            Assert.Equal("Prüfbericht", Marshal.PtrToStringAnsi((IntPtr)values[0].Value));
            Assert.Equal(7, values[1].Value);
            fmtid = APIImports.FMTIDs.FMTID_DOCSUMMARY;
            // Only the summary set was written, so opening the document summary set must fail with
            // this COM HResult.
            Assert.Equal(unchecked((int)0x80030002), Assert.Throws<COMException>(() => sets.Open(ref fmtid, 0, out set)).HResult);
        }

        [Fact]
        public void SummaryPropertiesAreWrittenAndReadBackThroughGetProperties()
        {
            CompoundDocument doc = Open();
            Add(doc, "GUID", "abc");
            string name = "F";
            doc.AddDirectory(ref name);
            doc.ReleaseDocument();
            // Each property step runs after the document is released and is followed by Collect,
            // since the COM objects hold the file until they are finalized.
            WriteSummary();
            Collect();
            ReadSummary();
            Collect();

            // The streams and folder written before the property set must survive it.
            doc = Open();
            Assert.Equal("abc", doc.Streams["GUID"].ContentString);
            Assert.NotNull(doc.Directories["F"]);
            doc.ReleaseDocument();
        }

        [Fact]
        public void StreamsFromBytesAndDiskReadBackAndChange()
        {
            string src = Path.Combine(dir, "big.bin");
            File.WriteAllBytes(src, big);
            CompoundDocument doc = Open();
            Add(doc, "Text", "Grüße");
            Assert.Equal("Text_2", Add(doc, "Text", "zweiter"));
            string name = "Dir";
            doc.AddDirectory(ref name);
            // ByteArraySize is static, so the old value is restored in finally. 2048 is smaller
            // than the 5000-byte file being imported.
            long chunk = Config.ByteArraySize;
            Config.ByteArraySize = 2048;
            try { doc.Directories["Dir"].AddFileFromFilesystem(src); }
            finally { Config.ByteArraySize = chunk; }
            doc.ReleaseDocument();

            doc = Open();
            // Disposing one stream must leave the other streams of the same document readable.
            doc.Streams["Text_2"].Dispose();
            CompoundStream text = doc.Streams["Text"];
            CompoundStream file = doc.Directories["Dir"].Streams["big.bin"];
            Assert.Equal("Grüße", text.GetContentString(Encoding.UTF8));
            Assert.Equal(big, file.ContentBytes);
            byte[] part = new byte[10];
            long read = 0;
            // From offset 4995 only 5 of the 5000 bytes remain, so read reports 5 although part
            // holds 10.
            file.GetPartialContent(ref part, 4995, ref read);
            Assert.Equal(5, read);
            Assert.Equal(big.Skip(4995), part.Take(5));

            file.SetContent(new byte[] { 1, 2 });
            // SetContent replaces the 5000 bytes with two, and AddContent with true appends,
            // giving 1, 2, 3.
            file.AddContent(new byte[] { 3 }, true);
            text.AddContent(big, true);
            doc.ReleaseDocument();

            doc = Open();
            Assert.Equal(new byte[] { 1, 2, 3 }, doc.Directories["Dir"].Streams["big.bin"].ContentBytes);
            Assert.Equal(Encoding.UTF8.GetBytes("Grüße").Concat(big), doc.Streams["Text"].ContentBytes);
            doc.ReleaseDocument();
        }

        [Fact]
        public void FoldersAreAddedImportedRenamedAndRemoved()
        {
            Directory.CreateDirectory(Path.Combine(dir, "tree", "sub"));
            File.WriteAllText(Path.Combine(dir, "tree", "a.txt"), "A");
            File.WriteAllText(Path.Combine(dir, "tree", "sub", "b.txt"), "B");
            CompoundDocument doc = Open();
            string name = "A";
            doc.AddDirectory(ref name);
            name = "B";
            doc.Directories["A"].AddDirectory(ref name);
            name = "f";
            doc.Directories["A"].Directories["B"].AddFile(ref name, "1");
            // The import keeps the folder's own name and its subfolder, as the checks after
            // reopening show.
            doc.AddDirectoryFromFileSystem(Path.Combine(dir, "tree") + Path.DirectorySeparatorChar);
            doc.Directories["A"].AddDirectoryFromFileSystem(Path.Combine(dir, "tree", "sub") + Path.DirectorySeparatorChar);
            Add(doc, "old", "x");
            Add(doc, "gone", "y");
            name = "Empty";
            doc.AddDirectory(ref name);
            doc.ReleaseDocument();

            doc = Open();
            Assert.Equal("1", doc.Directories["A"].Directories["B"].Streams["f"].ContentString);
            Assert.Equal("A", doc.Directories["tree"].Streams["a.txt"].ContentString);
            Assert.Equal("B", doc.Directories["tree"].Directories["sub"].Streams["b.txt"].ContentString);
            Assert.Equal("B", doc.Directories["A"].Directories["sub"].Streams["b.txt"].ContentString);
            // Renames and removals are written by ReleaseDocument and checked after the next Open.
            doc.Streams["old"].Name = "new";
            doc.Directories["tree"].Name = "baum";
            doc.Streams.Remove(doc.Streams["gone"]);
            doc.Directories.Remove(doc.Directories["Empty"]);
            doc.ReleaseDocument();

            doc = Open();
            Assert.Equal(new[] { "new" }, doc.Streams.Cast<CompoundStream>().Select(s => s.Name));
            // Folder names are sorted before comparing, so only the set of names is checked.
            Assert.Equal(new[] { "A", "baum" }, doc.Directories.Cast<CompoundDirectory>().Select(d => d.Name).OrderBy(n => n));
            Assert.Equal("A", doc.Directories["baum"].Streams["a.txt"].ContentString);
            doc.ReleaseDocument();
        }

        [Fact]
        public void StreamsAndFoldersAreExtractedAndDefragKeepsThem()
        {
            string output = Path.Combine(dir, "out");
            Directory.CreateDirectory(output);
            // A file named s already exists in output, so SaveAsFile must overwrite it.
            File.WriteAllText(Path.Combine(output, "s"), "old");
            CompoundDocument doc = Open();
            Add(doc, "s", "neu");
            Add(doc, "big", new string('x', 100000));
            string name = "F";
            doc.AddDirectory(ref name);
            // name is still "F", so the stream is F/F and is extracted below to out/F/F.
            doc.Directories["F"].AddFile(ref name, big);
            // Removing the 100000-byte stream leaves unused space, which Defrag must reclaim for
            // the size check at the end.
            doc.Streams.Remove(doc.Streams["big"]);
            doc.ReleaseDocument();
            long before = new FileInfo(Pcs).Length;

            doc = Open();
            doc.Defrag();
            doc.Streams["s"].SaveAsFile(output);
            doc.Directories["F"].SaveAsDirectory(output);
            Assert.Equal("neu", File.ReadAllText(Path.Combine(output, "s")));
            Assert.Equal(big, File.ReadAllBytes(Path.Combine(output, "F", "F")));
            doc.ReleaseDocument();
            Assert.True(new FileInfo(Pcs).Length < before);
        }

        [Fact]
        public void PropertySetStructsHaveTheNativeLayout()
        {
            // The native PROPVARIANT is an 8-byte header plus two pointer-sized words: 16 bytes in
            // a 32-bit process and 24 in a 64-bit one.
            Assert.Equal(8 + 2 * IntPtr.Size, Marshal.SizeOf(typeof(APIImports.PropVariant)));
            // Two 16-byte GUIDs and a 4-byte flags field put mtime at 36. Three 8-byte times and a
            // final 4-byte field bring the size to 64.
            Assert.Equal(36, (int)Marshal.OffsetOf(typeof(APIImports.STATPROPSETSTG), "mtime"));
            Assert.Equal(64, Marshal.SizeOf(typeof(APIImports.STATPROPSETSTG)));
        }
    }
}
