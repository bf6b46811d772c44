/*
 * Picks a gzip stream's direction; GZipStream maps it onto System.IO.Compression's mode.
 */
namespace TelteRex.Zlib
{
	public enum CompressionMode
	{
		Compress,
		Decompress,
	}
}
