using System;
using System.IO;
using System.Threading;

namespace TelteRex.Util
{
	/// <summary>
	/// Work on a stream done on a background thread, polled each frame: IsDone, Error (the
	/// exception that ended it) and ProgressInSize (bytes of input handled). Dispose waits for it.
	/// </summary>
	public abstract class AsyncStreamJob : IDisposable
	{
		private readonly Thread _thread;
		private long _progress;

		public bool IsDone { get; private set; }
		public Exception Error { get; private set; }
		public long ProgressInSize { get { return Interlocked.Read(ref _progress); } }

		protected AsyncStreamJob()
		{
			_thread = new Thread(() =>
			{
				try { Run(); }
				catch (Exception e) { Error = e; }
				finally { IsDone = true; }
			});
			_thread.IsBackground = true;
		}

		/// <summary>Called by the subclass's constructor once its fields are set.</summary>
		protected void Start()
		{
			_thread.Start();
		}

		protected abstract void Run();

		protected void AddProgress(long bytes)
		{
			Interlocked.Add(ref _progress, bytes);
		}

		/// <summary>Copies all of from into to in buffers of the given size, counting input bytes.</summary>
		protected void Copy(Stream from, Stream to, int bufferSize, Func<long> position)
		{
			byte[] buffer = new byte[bufferSize];
			int read;
			while ((read = from.Read(buffer, 0, buffer.Length)) > 0)
			{
				to.Write(buffer, 0, read);
				Interlocked.Exchange(ref _progress, position != null ? position() : _progress + read);
			}
			to.Flush();
		}

		public void Dispose()
		{
			if (_thread.IsAlive)
				_thread.Join();
		}
	}
}
