using System;

namespace CompoundDocumentAccess
{
	public partial class CompoundDirectory
	{
		/// <summary>
		/// Adds a disk file as a stream named after the file, copying its content in chunks of at
		/// most Config.ByteArraySize bytes.
		/// </summary>
		public void AddFileFromFilesystem(string Path)
		{
			string Name = System.IO.Path.GetFileName(Path);
			AddFile(ref Name);
			CompoundStream NewStream = Streams[Name];
			System.IO.FileStream Reader = System.IO.File.OpenRead(Path);
			byte[] Buffer = new byte[Reader.Length > Config.ByteArraySize ? Config.ByteArraySize : Reader.Length];
			int Count;
			while ((Count = Reader.Read(Buffer, 0, Buffer.Length)) != 0)
			{
				if (Count < Buffer.Length)
				{
					Array.Resize(ref Buffer, Count);
				}
				NewStream.AddContent(Buffer, false);
			}
			Reader.Close();
			NewStream.Stream.Commit((int)APIImports.STGC.STGC_DEFAULT);
		}
	}
}
