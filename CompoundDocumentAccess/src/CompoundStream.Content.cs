namespace CompoundDocumentAccess
{
	using System;

	public partial class CompoundStream
	{
		/// <summary>
		/// Reads the whole stream from its start.
		/// </summary>
		public byte[] GetContent()
		{
			byte[] Content = new byte[this.Stats.cbSize];
			long ReadCounter = 0;
			GetPartialContent(ref Content, 0, ref ReadCounter);
			return Content;
		}

		public string GetContentString(System.Text.Encoding Encoding)
		{
			return Encoding.GetString(GetContent());
		}
	}
}
