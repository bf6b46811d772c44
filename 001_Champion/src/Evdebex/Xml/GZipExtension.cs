using System.IO;
using System.IO.Compression;

namespace Evdebex.Xml
{
	/// <summary>Unpacks gzip bytes (the packed client layout tables that XmlContainer reads).</summary>
	public static class GZipExtension
	{
		public static byte[] DecompressGZip(this byte[] data)
		{
			using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
			using (MemoryStream output = new MemoryStream())
			{
				gzip.CopyTo(output);
				return output.ToArray();
			}
		}
	}
}
