/*
 * Checks that ExportDocument contents survive a save and reopen. Each test builds test.pcs in its
 * own temporary folder and changes it through ExportDocument, ExportDirectory, ExportFile and
 * PropertyCollection. It then releases the file, opens it again and asserts on what was read back.
 * Reopen releases the held document before opening a new instance, because a second open of a file
 * still held throws. The folder is made in the constructor and deleted with all its contents in
 * Dispose. One test edits the compound file directly to build a nameless file and a duplicate
 * name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using CalvoZo;
using CompoundDocumentAccess;
using CompoundDocumentExport;
using CustomerInformationLib;
using Xunit;

namespace PCDViewer.Tests.CompoundDocumentExport
{
    public class ExportDocumentTests : IDisposable
    {
        /// <summary>
        /// Holds a new GUID per instance, and xUnit creates an instance for each test, so two tests
        /// never share a folder or a test.pcs.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cde" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds 5000 bytes counting 0 to 255 over and over, since the byte cast wraps. That is
        /// more than twice the 2048-byte chunk set in the file test, so reading it takes several
        /// chunks.
        /// </summary>
        private readonly byte[] big = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();

        public ExportDocumentTests() { Directory.CreateDirectory(dir); }

        /// <summary>
        /// Every test ends with ReleaseDocument, so the document file is no longer held when the
        /// folder is removed here.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        private string Pcs => Path.Combine(dir, "test.pcs");

        /// <summary>
        /// Opens a fresh instance after releasing, so later asserts see only what was written to
        /// disk and no state left in memory.
        /// </summary>
        private ExportDocument Reopen(ExportDocument doc)
        {
            doc.ReleaseDocument();
            return new ExportDocument(Pcs);
        }

        private static byte[] Bytes(string text) => Encoding.UTF8.GetBytes(text);

        /// <summary>
        /// Creates any folders in the name, such as src/sub, before writing the text, and returns
        /// the full path for import calls.
        /// </summary>
        private string Disk(string name, string text)
        {
            string path = Path.Combine(dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private static CustomerMember Member(int id, string first, string last) =>
            new CustomerMember { ID = id, FirstName = first, Surname = last };

        [Fact]
        public void BlankDmsKeepsTreesAndFlagsAfterReopen()
        {
            TRTree ssb = new TRTree();
            ssb.Nodes.Add("SSB");
            TRTree dcc = new TRTree();
            dcc.Nodes.Add(new[] { "DCC", "Elektro" });
            // Both trees and the system id end up as custom properties. After reopening, the test
            // expects ProjectID to be -1 and the topic to be built as DMS_DCC_SSB.
            ExportDocument doc = ExportDocument.CreateBlankDMS(Pcs, ssb, dcc, 7);
            string guid = doc.GUID;
            doc.Comment = "Kommentar";
            doc.AllowDelete = false;
            doc.AllowAdd = false;
            doc.IsBlankFile = false;
            doc.AddDirectory("Ordner").AllowAdd = false;
            ExportFile file = doc.AddFile(Bytes("x"), "x.txt", new PropertyCollection());
            file.AllowOverwrite = false;
            file.Comment = "Notiz";
            // Opening the same path a second time must fail while doc still holds the file.
            Assert.ThrowsAny<Exception>(() => new ExportDocument(Pcs));

            doc = Reopen(doc);
            Assert.Equal(guid, doc.GUID);
            Assert.Equal("DMS_DCC_SSB", doc.Topic);
            Assert.Equal("Kommentar", doc.Comment);
            Assert.False(doc.IsBlankFile);
            // AllowModify was never set here and is expected to stay true.
            Assert.Equal(new[] { false, false, true }, new[] { doc.AllowDelete, doc.AllowAdd, doc.AllowModify });
            Assert.False(doc.Directories["Ordner"].AllowAdd);
            Assert.False(doc.Files["x.txt"].AllowOverwrite);
            Assert.Equal("Notiz", doc.Files["x.txt"].Comment);
            Assert.Equal("SSB", ((TRTree)doc.CustomProperties["SSBTree"].Value).Nodes[0].Text);
            // The DCC tree was filled from a two-element array and counts two nodes after the
            // round trip.
            Assert.Equal(2, ((TRTree)doc.CustomProperties["DCCTree"].Value).GetNodeCount());
            Assert.Equal(7, doc.CustomProperties["SystemID"].Value);
            Assert.Equal(-1, doc.CustomProperties["ProjectID"].Value);
            doc.ReleaseDocument();
        }

        [Fact]
        public void FilesFromBytesAndDiskAreReadBackAndExtracted()
        {
            string src = Path.Combine(dir, "big.bin");
            File.WriteAllBytes(src, big);
            string output = Path.Combine(dir, "out");
            var progress = new List<int>();
            ExportDocument doc = new ExportDocument(Pcs);
            doc.FileAdding += (name, percent) => progress.Add(percent);
            // Config is static, so the old chunk size is saved and then restored in finally,
            // keeping it from leaking into other tests.
            long chunk = Config.ByteArraySize;
            Config.ByteArraySize = 2048;
            try { doc.AddFile(src, new PropertyCollection()); }
            finally { Config.ByteArraySize = chunk; }
            // The extended-properties text must come back exactly as written from
            // GetExtendedFileProperties after extraction.
            string props = "SummaryProperties\nTitle=Bericht\nCustomProperties\nProjekt=4711\n";
            doc.AddFile(Bytes("Grüße"), "a.txt", new PropertyCollection(), props).Redlining = "<rml/>";
            doc.AddDirectory("Ordner").AddFile(Bytes("B"), "b.txt", new PropertyCollection());
            // Progress comes as an integer percent per chunk: 2048/5000 gives 40, 4096/5000 gives
            // 81, and the end gives 100. The two byte-array additions add no entries.
            Assert.Equal(new[] { 40, 81, 100 }, progress);

            doc = Reopen(doc);
            // Target folders are passed with a trailing backslash.
            doc.Files["big.bin"].SaveAsFile(output + "\\");
            doc.Files["a.txt"].SaveAsFile(output + "\\");
            doc.Directories["Ordner"].SaveAsDirectory(output + "\\");
            Assert.Equal(big, File.ReadAllBytes(Path.Combine(output, "big.bin")));
            Assert.Equal("Grüße", File.ReadAllText(Path.Combine(output, "a.txt")));
            // The redlining text is extracted next to the file as a companion with the .rml
            // extension.
            Assert.Equal("<rml/>", File.ReadAllText(Path.Combine(output, "a.txt.rml")));
            Assert.Equal(props, Tools.GetExtendedFileProperties(Path.Combine(output, "a.txt")));
            Assert.Equal("B", File.ReadAllText(Path.Combine(output, "Ordner", "b.txt")));
            doc.ReleaseDocument();
        }

        [Fact]
        public void DirectoriesAreImportedRenamedAndRemoved()
        {
            Disk("src/a.txt", "A");
            Disk("src/sub/b.txt", "B");
            ExportDocument doc = new ExportDocument(Pcs);
            // A null name keeps the disk name src, and the nested sub folder and its file come
            // along.
            doc.AddDirectory(Path.Combine(dir, "src"), null, new PropertyCollection());
            ExportDirectory alt = doc.AddDirectory("Alt");
            // An empty name also keeps the disk name, so Alt gets a child called sub.
            alt.AddDirectory(Path.Combine(dir, "src", "sub"), "", new PropertyCollection());
            doc.AddDirectory("Weg");
            doc.AddFile(Bytes("x"), "x.txt", new PropertyCollection());
            doc.AddFile(Bytes("w"), "weg.txt", new PropertyCollection());

            // The rename re-keys the folder at once: the next line already finds it as Neu, before
            // any reopen.
            alt.DisplayText = "Neu";
            doc.Directories["Neu"].AddFile(Bytes("i"), "in.txt", new PropertyCollection());
            // Renaming and both removals must be written, so that only y.txt and the folders Neu
            // and src remain.
            doc.Files["x.txt"].Filename = "y.txt";
            doc.RemoveFile("weg.txt");
            doc.RemoveDirectory("Weg");

            doc = Reopen(doc);
            Assert.Equal(new[] { "Neu", "src" }, doc.Directories.Cast<ExportDirectory>().Select(d => d.DisplayText).OrderBy(n => n));
            Assert.Equal(new[] { "y.txt" }, doc.Files.Cast<ExportFile>().Select(f => f.Filename));
            Assert.NotNull(doc.Directories["src"].Files["a.txt"]);
            Assert.NotNull(doc.Directories["src"].Directories["sub"].Files["b.txt"]);
            Assert.NotNull(doc.Directories["Neu"].Directories["sub"].Files["b.txt"]);
            Assert.NotNull(doc.Directories["Neu"].Files["in.txt"]);
            doc.ReleaseDocument();
        }

        [Fact]
        public void FolderContentsAreImportedIntoAFolderWithProgress()
        {
            Disk("src/a.txt", "A");
            Disk("src/sub/b.txt", "B");
            var names = new List<string>();
            ExportDocument doc = new ExportDocument(Pcs);
            ExportDirectory folder = doc.AddDirectory("Ordner");
            folder.FileAdding += (name, percent) => names.Add(name);
            // Only the contents of src go into Ordner, not a folder called src. The folder's
            // FileAdding event reports nested files too, by their bare name.
            folder.AddItemsFromDirectory(Path.Combine(dir, "src"));
            // The expected order puts the top-level file before the one in sub.
            Assert.Equal(new[] { "a.txt", "b.txt" }, names);

            doc = Reopen(doc);
            Assert.NotNull(doc.Directories["Ordner"].Files["a.txt"]);
            Assert.NotNull(doc.Directories["Ordner"].Directories["sub"].Files["b.txt"]);
            doc.ReleaseDocument();
        }

        [Fact]
        public void CustomPropertiesTemplatesAndReceiversSurviveReopening()
        {
            ExportDocument doc = new ExportDocument(Pcs);
            // A CustomerMember value has to be stored inside the document and rebuilt on reopen.
            doc.CustomProperties.Add("Sender", "Absender", Member(1, "Max", "Muster"), true, "Mail");
            CustomerMemberCollection receivers = new CustomerMemberCollection();
            receivers.Add(Member(2, "Eva", "Beispiel"));
            receivers.Add(Member(3, "Jan", "Probe"));
            doc.CustomProperties.Add("Receivers", "Empfänger", receivers, true, "Mail");
            doc.CustomProperties.Add("Nr", "Nummer", 1, true, "Mail");
            // The value set after Add is the one that is saved.
            doc.CustomProperties["Nr"].Value = 42;
            doc.PropertyTemplates.Add("Betreff", "Betreff", "", true, "Mail");
            doc.AddDirectory("Ordner").CustomProperties.Add("Stand", "", "entwurf", false, "");
            doc.AddFile(Bytes("x"), "x.txt", new PropertyCollection()).CustomProperties.Add("Seiten", "", 3, false, "");

            doc = Reopen(doc);
            // FillTemplate replaces each <Name> with the property value. A member is rendered as
            // first name and surname.
            Assert.Equal("Max Muster schreibt Nr 42", doc.FillTemplate("<Sender> schreibt Nr <Nr>"));
            CustomerMemberCollection back = (CustomerMemberCollection)doc.CustomProperties["Receivers"].Value;
            Assert.Equal(new[] { "Eva", "Jan" }, back.Cast<CustomerMember>().Select(m => m.FirstName));
            // Templates are indexed by category, then display name.
            Assert.Equal("Mail", doc.PropertyTemplates["Mail", "Betreff"].Category);
            Assert.Equal("entwurf", doc.Directories["Ordner"].CustomProperties["Stand"].Value);
            Assert.Equal(3, doc.Files["x.txt"].CustomProperties["Seiten"].Value);
            doc.ReleaseDocument();
        }

        [Fact]
        public void FrontpagesKeepTextAndBitmap()
        {
            ExportDocument doc = new ExportDocument(Pcs);
            doc.CustomProperties.Add("Kunde", "", "Muster AG", true, "");
            // The text frontpage keeps its filename, and its value after reopening is the template
            // filled from the document's Kunde property.
            doc.Frontpage = new Frontpage("deckblatt.txt", "Für <Kunde>");
            ExportDirectory folder = doc.AddDirectory("Ordner");
            folder.CustomProperties.Add("Kunde", "", "Probe GmbH", true, "");
            Bitmap black = new Bitmap(120, 60);
            using (Graphics g = Graphics.FromImage(black)) g.Clear(Color.Black);
            folder.Frontpage = new Frontpage("bild.png", black, "<Kunde>", new Point(2, 2));
            Assert.NotNull(folder.Frontpage.Value);
            // The source bitmap stays all black after Value is read, so rendering the template
            // does not draw onto the image passed in.
            Assert.DoesNotContain(Enumerable.Range(0, 120 * 60), i => black.GetPixel(i % 120, i / 120).R > 128);

            doc = Reopen(doc);
            Assert.Equal("Für Muster AG", doc.Frontpage.Value);
            Assert.Equal("deckblatt.txt", doc.Frontpage.Filename);
            Bitmap shown = (Bitmap)doc.Directories["Ordner"].Frontpage.Value;
            Assert.Equal(new Size(120, 60), shown.Size);
            // The stored image keeps its 120 by 60 size, and at least one bright pixel shows that
            // the template text was drawn onto it.
            Assert.Contains(Enumerable.Range(0, 120 * 60), i => shown.GetPixel(i % 120, i / 120).R > 128);
            doc.ReleaseDocument();
        }

        [Fact]
        public void StreamsHoldingTypesThatNoDocumentHoldsAreRefused()
        {
            PropertyCollection props = new PropertyCollection();
            props.Add("Version", "", new Version(1, 2), true, "");
            // A Version value is a type the document does not hold. Deserializing the collection
            // then returns null, while Frontpage.Deserialize throws instead.
            Assert.Null(PropertyCollection.Deserialize(props.Serialize()));
            Assert.Throws<SerializationException>(() => Frontpage.Deserialize(new Frontpage("v", new Version(1, 2)).Serialize()));
        }

        [Fact]
        public void ReplacedAndRemovedPropertiesAreFoundByNameAndSaved()
        {
            ExportDocument doc = new ExportDocument(Pcs);
            PropertyCollection props = doc.CustomProperties;
            props.Add("A", "Alt", 1, true, "K");
            props.Add("B", "Bee", 2, true, "K");
            props.Add("C", "Cee", 3, true, "K");
            // The twin matches C in name, display name and category. After adding and removing it,
            // both kinds of lookup must still give the original value 3.
            Property twin = new Property("C", "Cee", 4, true, "K");
            props.Add(twin);
            props.Remove(twin);
            Assert.Equal(new object[] { 3, 3 }, new[] { props["C"], props["K", "Cee"] }.Select(p => p.Value));
            // Each assignment, whether by name, by category and display name, or by index,
            // replaces the entry. The new property's name and display name become its keys.
            props["A"] = new Property("A", "Neu", 10, true, "K");
            props["K", "Bee"] = new Property("B2", "Bee", 20, true, "K");
            // Index 2 is C, the third entry, since the twin was removed again.
            props[2] = new Property("C3", "Cee", 30, true, "K");
            Assert.Equal(new object[] { 10, 20, 30, 30 }, new[] { props["K", "Neu"], props["B2"], props["C3"], props["K", "Cee"] }.Select(p => p.Value));
            // Each old key, the display name Alt and the names B and C, must now miss; the ??
            // chain is null only if all three do.
            Assert.Null(props["K", "Alt"] ?? props["B"] ?? props["C"]);
            // A value changed on a replacing property is still saved.
            props["A"].Value = 11;

            doc = Reopen(doc);
            Assert.Equal(11, doc.CustomProperties["A"].Value);
            doc.ReleaseDocument();
        }

        [Fact]
        public void NamelessAndTwinFoldersAndFilesKeepTheKeysOfTheOthers()
        {
            ExportDocument doc = new ExportDocument(Pcs);
            // Two folders with empty names share a key and must not disturb the lookups of the
            // other entries.
            doc.AddDirectory("");
            doc.AddDirectory("");
            ExportDirectory folder = doc.AddDirectory("A");
            folder.DisplayText = "A";
            foreach (string name in new[] { "ohne", "b", "zwilling" })
                doc.AddFile(Bytes(name), name, new PropertyCollection());
            doc.ReleaseDocument();
            // A file without a stored name and a second "b", as documents from elsewhere may hold them.
            CompoundDocument raw = new CompoundDocument(Pcs, true, true);
            // The test treats DMSDocument_0 and DMSDocument_2 as the first and third file. The
            // first loses its stored name and the third is given the second's name b.
            raw.Directories["DMSDocument_0"].Streams["Filename"].Remove();
            raw.Directories["DMSDocument_2"].Streams["Filename"].SetContent("b");
            raw.ReleaseDocument();

            doc = new ExportDocument(Pcs);
            ExportFile[] files = new ExportFile[3];
            // CopyTo returns the entries in the order they were added, so folders[2] is the folder
            // named A.
            doc.Files.CopyTo(files, 0);
            ExportDirectory[] folders = new ExportDirectory[3];
            doc.Directories.CopyTo(folders, 0);
            Assert.Equal("A", folders[2].DisplayText);
            // The renames must re-key only these entries, even though another entry also has the
            // name b.
            folders[2].DisplayText = "B";
            files[1].Filename = "b";
            // Disposing an ExportFile removes it from the document. The second file is then the
            // only one left, and it is the same instance found under b.
            files[2].Dispose();
            files[0].Dispose();
            Assert.Equal(new[] { "b" }, doc.Files.Cast<ExportFile>().Select(f => f.Filename));
            Assert.Same(files[1], doc.Files["b"]);
            Assert.Same(folders[2], doc.Directories["B"]);

            doc = Reopen(doc);
            Assert.Equal(new[] { "b" }, doc.Files.Cast<ExportFile>().Select(f => f.Filename));
            doc.ReleaseDocument();
        }

        [Fact]
        public void DatabaseIsStoredAndSavedAndDefragKeepsEverything()
        {
            string db = Path.Combine(dir, "cis.mdb");
            File.WriteAllBytes(db, big.Take(3000).ToArray());
            string output = Path.Combine(dir, "out");
            ExportDocument doc = new ExportDocument(Pcs);
            // The path overload replaces the 5000-byte array just set, so only the 3000 bytes read
            // from cis.mdb come back.
            doc.SetDatabase(big);
            doc.SetDatabase(db);
            doc.Topic = "Thema";
            doc.AddDirectory("Ordner").AddFile(Bytes("B"), "b.txt", new PropertyCollection());
            doc.AddFile(big, "weg.bin", new PropertyCollection());
            doc = Reopen(doc);
            doc.SaveDatabase(output, "db.mdb");
            Assert.Equal(big.Take(3000), File.ReadAllBytes(Path.Combine(output, "db.mdb")));

            // Removing the 5000-byte file is saved before the size is measured, so the drop after
            // Defrag shows that the space is reclaimed.
            doc.RemoveFile("weg.bin");
            doc = Reopen(doc);
            long before = new FileInfo(Pcs).Length;
            // Defrag rewrites the file. The topic, the folder with its file and the database must
            // all survive it.
            doc.Defrag();
            doc = Reopen(doc);
            Assert.True(new FileInfo(Pcs).Length < before);
            Assert.Equal("Thema", doc.Topic);
            Assert.Empty(doc.Files);
            doc.Directories["Ordner"].Files["b.txt"].SaveAsFile(output + "\\");
            doc.SaveDatabase(output, "db2.mdb");
            Assert.Equal("B", File.ReadAllText(Path.Combine(output, "b.txt")));
            Assert.Equal(big.Take(3000), File.ReadAllBytes(Path.Combine(output, "db2.mdb")));
            doc.ReleaseDocument();
        }
    }
}
