using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace TelteRex.Util
{
	/// <summary>
	/// Unpacks an .lzma file (5 bytes of coder properties, the unpacked size as 8 bytes little
	/// endian, -1 when unknown, then the data) in the background; the SharpCompress package decodes.
	/// </summary>
	public class AsyncLZMADecompresser : AsyncStreamJob
	{
		private readonly Stream _input;
		private readonly Stream _output;

		public AsyncLZMADecompresser(Stream input, Stream output)
		{
			_input = input;
			_output = output;
			Start();
		}

		protected override void Run()
		{
			byte[] properties = ReadExactly(5);
			long size = BitConverter.ToInt64(ReadExactly(8), 0);
			long start = _input.Position;
			using (LzmaStream lzma = LzmaStream.Create(properties, _input, _input.Length - start, size, true))
				Copy(lzma, _output, 0x10000, () => _input.Position);
		}

		private byte[] ReadExactly(int count)
		{
			byte[] bytes = new byte[count];
			for (int done = 0, read; done < count; done += read)
				if ((read = _input.Read(bytes, done, count - done)) == 0)
					throw new EndOfStreamException("lzma header cut short");
			return bytes;
		}
	}
}
