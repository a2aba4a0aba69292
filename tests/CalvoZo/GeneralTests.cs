/*
 * Checks the CalvoZo helpers for cloning, bit tests, array resizing, the shared random source, the
 * serialization helpers and the internal gzip class, which the Gzip helper reaches by reflection.
 * Kunde routes binary serialization through Tools.GetObjectData and Tools.FillObject. Kontakt is a
 * plain class, used both for cloning and as a mismatched target for FillObject.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using CalvoZo;
using CalvoZo.Serialization;
using Xunit;

namespace PCDViewer.Tests.CalvoZo
{
    public class GeneralTests
    {
        public class Kontakt
        {
            public string Name { get; set; }
            public int Nummer { get; set; }
        }

        [Serializable]
        public class Kunde : ISerializable
        {
            public string Name;
            private int m_Nummer;
            /// <summary>
            /// Marked NonSerialized and set only by the public constructor, so the deserialized
            /// copy must hold 0.
            /// </summary>
            [NonSerialized] public int Cache;

            public Kunde(string name, int nummer) { Name = name; m_Nummer = nummer; Cache = 7; }
            protected Kunde(SerializationInfo info, StreamingContext context) { Tools.FillObject(this, info); }
            public int Nummer { get { return m_Nummer; } }
            public void GetObjectData(SerializationInfo info, StreamingContext context) { Tools.GetObjectData(info, this); }
        }

        [Fact]
        public void CloneBitTestsAndRedim()
        {
            Kontakt a = new Kontakt { Name = "Meier", Nummer = 4 };
            Kontakt b = (Kontakt)General.Clone(a);
            Assert.NotSame(a, b);
            Assert.Equal("Meier", b.Name);
            Assert.Equal(4, b.Nummer);

            // 10 is binary 1010, so bit 3 (value 8) is set and bit 2 (value 4) is not.
            Assert.True(General.IsBitSet(10, 3));
            Assert.False(General.IsBitSet(10, 2));
            // AreBitsSet takes a mask: 11 is 1011 and holds both bits of 3 (0011), while 9 is 1001
            // and lacks bit 1.
            Assert.True(General.AreBitsSet(11, 3));
            Assert.False(General.AreBitsSet(9, 3));
            // A negative bit index surfaces as IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => General.IsBitSet(1, -1));

            // The old elements are kept and the added slot holds the default 0. The result comes
            // back as Array and needs the cast.
            Assert.Equal(new[] { 1, 2, 0 }, (int[])General.RedimPreserveArray(new[] { 1, 2 }, 3));
        }

        [Fact]
        public void StaticRandomStaysWithinItsBounds()
        {
            byte[] buffer = new byte[64];
            StaticRandom.NextBytes(buffer);
            Assert.Contains(buffer, x => x != 0);
            for (int i = 0; i < 1000; i++)
            {
                // InRange is inclusive, so Next must stay within 0 to int.MaxValue - 1.
                Assert.InRange(StaticRandom.Next(), 0, int.MaxValue - 1);
                double d = StaticRandom.NextDouble();
                Assert.True(d >= 0 && d < 1);
            }
        }

        [Fact]
        public void SerializationToolsRoundTripAnISerializableObject()
        {
            BinaryFormatter f = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            f.Serialize(ms, new Kunde("Müller", 42));
            ms.Position = 0;
            Kunde k = (Kunde)f.Deserialize(ms);
            Assert.Equal("Müller", k.Name);
            Assert.Equal(42, k.Nummer);
            Assert.Equal(0, k.Cache);

            // A SerializationInfo recorded for Kunde must be refused when it is applied to a
            // Kontakt.
            SerializationInfo info = new SerializationInfo(typeof(Kunde), new FormatterConverter());
            Tools.GetObjectData(info, new Kunde("x", 1));
            Assert.Throws<SerializationTypeMismatchException>(() => Tools.FillObject(new Kontakt(), info));
        }

        // Compression is internal to CalvoZo.
        static void Gzip(string method, params object[] args)
        {
            // The overload is chosen by argument types: two strings select the file-path version
            // and anything else the Stream version. A null target makes the call static.
            typeof(General).Assembly.GetType("CalvoZo.Compression").GetMethod(method, args.Select(a => a.GetType() == typeof(string) ? typeof(string) : typeof(Stream)).ToArray()).Invoke(null, args);
        }

        [Fact]
        public void CompressionWritesAndReadsPlainGzip()
        {
            foreach (string text in new[] { "Hallo", string.Concat(Enumerable.Repeat("Grüße aus Köln. ", 100)) })
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                MemoryStream packed = new MemoryStream(), unpacked = new MemoryStream();
                // Reading the output back with the framework's GZipStream shows it is standard
                // gzip.
                Gzip("Compress", new MemoryStream(data), packed);
                MemoryStream check = new MemoryStream();
                // leaveOpen true keeps packed open for the Decompress call below.
                new GZipStream(packed, CompressionMode.Decompress, true).CopyTo(check);
                Assert.Equal(data, check.ToArray());
                Gzip("Decompress", packed, unpacked);
                Assert.Equal(data, unpacked.ToArray());
            }
        }

        [Fact]
        public void CompressionReplacesALongerDestinationFile()
        {
            string src = Path.GetTempFileName(), dest = Path.GetTempFileName();
            try
            {
                File.WriteAllText(src, "Hallo");
                // dest starts out longer than the packed output, and src is refilled with 5000
                // characters before Decompress. Reading exactly "Hallo" back therefore shows that
                // each destination file is replaced, not overwritten in place with old bytes left
                // at its end.
                File.WriteAllText(dest, new string('x', 5000));
                Gzip("Compress", src, dest);
                File.WriteAllText(src, new string('x', 5000));
                Gzip("Decompress", dest, src);
                Assert.Equal("Hallo", File.ReadAllText(src));
            }
            finally
            {
                File.Delete(src);
                File.Delete(dest);
            }
        }
    }
}
