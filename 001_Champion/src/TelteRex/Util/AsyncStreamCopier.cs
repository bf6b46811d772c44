/*
 * Copies all of input into output on a background thread started by the constructor, in buffers of
 * bufferSize bytes, counting bytes read as progress.
 */
using System.IO;

namespace TelteRex.Util
{
	/// <summary>Copies a stream into another in the background.</summary>
	public class AsyncStreamCopier : AsyncStreamJob
	{
		private readonly Stream _input;
		private readonly Stream _output;
		private readonly int _bufferSize;

		public AsyncStreamCopier(Stream input, Stream output, int bufferSize)
		{
			_input = input;
			_output = output;
			_bufferSize = bufferSize;
			Start();
		}

		protected override void Run()
		{
			Copy(_input, _output, _bufferSize, null);
		}
	}
}
