using System;
using System.Linq;
using System.Threading;
using Evdebex.Xml;
using UnityEngine;

namespace Champion.DataTable
{
	/// <summary>
	/// Xml 파일에서 데이터를 읽어 해당 컨테이너에 파싱하는 역할.
	/// </summary>
	public class CustomTableLoader : IDisposable
	{
		#region Constructors

		public CustomTableLoader(IDataTable table, string pathName, string resourceKey, ContainerLoader.OnLoadDone callback = null)
		{
			Table = table;
			filePathName = pathName;
			this.resourceKey = resourceKey;
			// A null callback adds nothing, so Dispose simply skips the notification.
			onDone += callback;
		}

		#endregion

		#region Properties

		/// <summary>
		/// 해당 핸들러가 속해 있는 테이블.
		/// </summary>
		public IDataTable Table { get; private set; }
		public bool Done { get; private set; }
		public Exception Error { get; private set; }
		public string Message {
			get {
				return _message;
			}
		}
		#endregion

		#region Methods

		//저장된 파일에서 데이터를 불러와 Container에 저장한다.
		//병렬 쓰레드로 동작하게 한다.
		public void LoadAsync()
		{
			thread = new Thread(Load);
			// Highest priority to finish the table quickly, at the cost of competing with the main
			// thread.
			thread.Priority = System.Threading.ThreadPriority.Highest;
			thread.Start();
		}
		private string filePathName;//로드할 파일 이름/경로
		private string resourceKey;//복호화 시 필요한 키
		/// <summary>
		/// 저장된 파일에서 컨테이너를 로드한다
		/// </summary>
		public void Load()
		{
      object container = null;
			try {
        // An empty or null key means the file is plain XML; any other key selects the decrypting
        // path.
        if (string.IsNullOrEmpty(resourceKey)) {
          container = XmlUtil.Deserialize(Table.Container, filePathName);
        } else {
          container = XmlUtil.DecryptDeserialize(Table.Container, filePathName, resourceKey);
        }
				Table.Build(ref _message, container, false);
			} catch (Exception e) {
				Error = e;
			} finally {
				// Set in finally so Done becomes true even when loading fails, letting pollers
				// stop waiting.
				Done = true;
			}
		}
		public event ContainerLoader.OnLoadDone onDone = null;

		/// <summary>
		/// 정상적으로 로드된 이후에 호출해준다.
		/// </summary>
		public void Dispose()
		{
			if (thread != null) {
				try {
					if (thread.IsAlive == true) {
						// Blocks the caller until loading finishes, so onDone always runs after
						// Load has completed.
						thread.Join();
					}
				} catch (Exception e) {
					Error = e;
				}

				thread = null;
			}
			
			if (onDone != null) {
				onDone();
			}
		}

		public void Abort()
		{
			if (thread != null) {
				thread.Abort();
				thread = null;
			}
		}
		#endregion
		#region Private Member Variables

		private string _message;
		private Thread thread;
		#endregion
	}
}
