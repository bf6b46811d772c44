using System.IO;

namespace TelteRex.Zlib
{
	/// <summary>Gzip over the framework's System.IO.Compression, under the names WWWUtil uses.</summary>
	public class GZipStream : System.IO.Compression.GZipStream
	{
		public GZipStream(Stream stream, CompressionMode mode, bool leaveOpen = false)
			: base(stream, mode == CompressionMode.Compress ? System.IO.Compression.CompressionMode.Compress : System.IO.Compression.CompressionMode.Decompress, leaveOpen)
		{
		}
	}
}
