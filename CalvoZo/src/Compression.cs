using System;
using System.IO;
using System.IO.Compression;

namespace CalvoZo
{
    /// <summary>
    /// Gzip helpers that work on whole files or streams.
    /// </summary>
    static class Compression
    {
        /// <summary>
        /// Ininternal performs data object compression.
        /// </summary>
        /// <param name="source">The file what that must be compressed.</param>
        /// <param name="destination">The file after operation completed.</param>
        /// <param name="mode">The operation mode.</param>
        private static void Work(Stream source, Stream destination,
                                        CompressionMode mode)
        {
            // The caller's source position is restored at the end, and the destination is always
            // cut to the data written and left rewound to 0.
            long position = source.Position;

            // The buffer is sized to source.Length, so the source must be seekable; to compress,
            // the whole source is read into it and must fit in memory.
            byte[] buffer = new byte[source.Length];

            source.Position = 0;
            destination.Position = 0;

            if (mode == CompressionMode.Compress)
            {
                GZipStream gz = new GZipStream(destination, mode, true);
               

                source.Read(buffer, 0, buffer.Length);
                gz.Write(buffer, 0, buffer.Length);

                // Close writes the final block and the gzip trailer into the destination, which
                // stays open, before its position is reset.
                gz.Close(); 
            }
            else
            {
                GZipStream gz = new GZipStream(source, mode);

                // The data is read to its end, whatever its size against the compressed length,
                // and only the bytes read are written.
                gz.CopyTo(destination);
            }
            source.Position = position;
            destination.SetLength(destination.Position);
            destination.Position = 0;
        }

        /// <summary>
        /// Performs files compression, given their paths.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="destinationPath">The destination path.</param>
        /// <param name="mode">The operation mode.</param>
        /// <example>
        /// This example compress "c:\csharp.doc" to "c:\csharp.doc.cmp".
        /// <code>
        ///   string sourcePath = @"c:\csharp.doc";
        ///   string destinationPath = @"c:\csharp.doc.cmp";
        ///
        ///   Compression.Compress(sourcePath, destinationPath); 
        /// </code> 
        /// </example>
        /// <seealso cref="Decompress(string, string)"/>
        /// <seealso cref="Compress(Stream, Stream)"/>
        /// <seealso cref="Decompress(Stream, Stream)"/>
        private static void Work(string sourcePath, string destinationPath, CompressionMode mode)
        {
            // Both files are opened before any data is processed. They are closed only if Work
            // returns normally.
            FileStream source = File.OpenRead(sourcePath),
                       destination = File.OpenWrite(destinationPath);

            Work(source, destination, mode);

            source.Close();
            destination.Close();
        }

        /// <summary>
        /// Perform file compression, given their paths (full).
        /// </summary>
        /// <param name="sourcePath">The POSITIVE string path for file what that
        /// must be compressed.</param>
        /// <param name="destinationPath">The POSITIVE string path for file after
        /// operation completed.</param>
        public static void Compress(string sourcePath, string destinationPath)
        {
            Work(sourcePath, destinationPath, CompressionMode.Compress);
        }

        /// <summary>
        /// Performs file decompression, given their paths (full).
        /// </summary>
        /// <param name="sourcePath">The POSITIVE string path for file what that
        /// must be compressed.</param>
        /// <param name="destinationPath">The POSITIVE string path for file after
        /// operation completed.</param>
        public static void Decompress(string sourcePath, string destinationPath)
        {
            Work(sourcePath, destinationPath, CompressionMode.Decompress);
        }

        /// <summary>
        /// Performs object data compression.
        /// </summary>
        /// <param name="source">The object what implement the "Stream".
        /// Thats he file wich must be compressed.</param>
        /// <param name="destination">Implements the "Stream" interface
        /// after the operation get completed.</param>
        public static void Compress(System.IO.Stream source, System.IO.Stream destination)
        {
            Work(source, destination, CompressionMode.Compress);
        }

        /// <summary>
        /// Performs object data decompression.
        /// </summary>
        /// <param name="source">The object what implement the "Stream"
        /// interface.Thats he file wich must be decompressed.</param>
        /// <param name="destination">Implements the "Stream" interface after
        /// the operation get completed.</param>
        public static void Decompress(Stream source, Stream destination)
        {
            Work(source, destination, CompressionMode.Decompress);
        }
    }
}
