using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TelteRex.Util
{
	/// <summary>MD5 of a stream, in lower-case hex as the patch server's ETags give it, computed in the background.</summary>
	public class AsyncMd5Computer : AsyncStreamJob
	{
		private readonly Stream _input;

		public string Md5 { get; private set; }

		public AsyncMd5Computer(Stream input)
		{
			_input = input;
			Start();
		}

		protected override void Run()
		{
			using (MD5 md5 = MD5.Create())
			{
				StringBuilder hex = new StringBuilder();
				foreach (byte b in md5.ComputeHash(_input))
					hex.Append(b.ToString("x2"));
				AddProgress(_input.CanSeek ? _input.Length : 0);
				Md5 = hex.ToString();
			}
		}
	}
}
