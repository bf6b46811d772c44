/*
 * Keeps a local mirror of remote resource files in line with lists published on the server. Check
 * and Sync each run a coroutine on the controller instance. CheckResources reads the saved local
 * list and deletes local files that are unlisted or whose size or MD5 no longer matches. It then
 * fetches and LZMA-decompresses the remote lists and reports how many bytes differ. SyncResources
 * repeats that preparation, then downloads the differing files in bundles, prunes unlisted
 * top-level files, saves the remote lists as the new local list and decompresses what is still
 * compressed. Compressed files live under maldivesDirPath, and their decompressed copies sit under
 * decompressionDirPath with .lzma removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using UnityEngine;
using Evdebex.StringTable;

using TelteRex.LitJson;
using TelteRex.Util;
using TelteRex.Core;

namespace TelteRex {
	/// <summary>
	/// 서버에서 받아온 리소스들을 체크하여 파일을 싱크한다. 
	/// </summary>
	public class MaldivesResources {

		/// <summary>
		/// Root under which every path below is built: Unity's persistent data folder, so the files
		/// outlast a single run of the app.
		/// </summary>
		public static string storagePath
		{
			get
			{
				return Application.persistentDataPath;
			}
		}

		#region maldives static info
		/// <summary>
		/// Callback for RequestResourcesInfo; url and key stay empty strings when the request did
		/// not succeed.
		/// </summary>
		public delegate void OnRequestResourcesInfo(MaldivesResult result, string resourcesUrl, string resourcesKey);

		/// <summary>
		/// These paths are fixed once at type initialization from storagePath. Compressed downloads
		/// go under _maldives_ and their decompressed copies under the ver2 folder; the older
		/// decompression folder is only ever deleted.
		/// </summary>
		public static readonly string maldivesDirPath = string.Format("{0}/_maldives_", storagePath);
		public static readonly string decompressionDirPath = string.Format("{0}/_maldives_decompression_ver2_", storagePath);
		public static readonly string oldDecompressionDirPath = string.Format("{0}/_maldives_decompression_", storagePath);
		public static readonly string facebookImgPath = string.Format("{0}/tempFB.png", maldivesDirPath);
		/// <summary>
		/// Sits beside maldivesDirPath rather than inside it, so the folder scans in
		/// CheckLocalDataFiles and DeleteOldDataFiles never touch it.
		/// </summary>
		public static readonly string listFilePath = string.Format("{0}/_maldives_list_ver2_", storagePath);

		/// <summary>
		/// Folder prefixes on the server: the XML list is always read, and the platform list only
		/// when asset bundles are in use (see ReadServerListFile).
		/// </summary>
		public static readonly string xmlDirName = "XML";
		public static readonly string platformDirName = "Android";
		public static string patchVersion = "6";
		#endregion maldives static info

		/// <summary>
		/// Asks the server for the resource base URL and key that Check and Sync later take as
		/// parameters.
		/// </summary>
		public static void RequestResourcesInfo(OnRequestResourcesInfo result) {
			TelteRexController.Instance.SendPacket("Public/RequestResourcesInfo", null, (request_result, req, ack) => {
				string key = string.Empty, url = string.Empty;
				if (request_result.isSuccess)
				{
					url = (string)ack["RESOURCES_URL"];
					key = (string)ack["RESOURCES_KEY"];
				}
				// On failure url and key stay empty, and the callback still runs so the caller
				// learns the result.
				if (result != null) result(request_result, url, key);
			});
		}



		/// <summary>
		/// Starts the check pass on the controller. An exception thrown inside CheckResources is
		/// handed to the delegate and routed into the OnCheckResult overload of Error, which
		/// reports the failure through the same callback.
		/// </summary>
		public static void Check(string resourceURL, string resourceKey, OnCheckResult callback) {
			MonoBehaviorEx.StartCoroutine(TelteRexController.Instance, CheckResources(TelteRexController.Instance, resourceURL, resourceKey, callback), delegate (Exception e) {
				Error(e, callback);
			});
		}

		/// <summary>
		/// S3에서 file list를 읽어온 뒤 로컬에 있는 리스트와 비교하여 다운로드 필요여부 체크 후 결과 반환
		/// </summary>
		private static IEnumerator CheckResources(MonoBehaviour obj, string resourceUrlParam, string resourceKeyParam, OnCheckResult resultListener) {
			// Runs only the preparation and comparison steps and downloads nothing. The result
			// carries the byte totals that needDownload and needOriginDownload read.
			Dictionary<string, FileData> serverDataList = new Dictionary<string, FileData>();
			Dictionary<string, FileData> localDataList = new Dictionary<string, FileData>();
			Dictionary<string, FileData> diffDataList = new Dictionary<string, FileData>();

			// Raw decompressed list files as fetched; only SyncResources goes on to save them.
			List<byte[]> serverListFileList = new List<byte[]>();

			StringBuilder log = new StringBuilder();
			Exception curException = null;

			// The pre-ver2 decompression folder is removed and stale decompressed copies are
			// pruned before anything else runs. Later existence checks therefore see only copies
			// that still have a compressed counterpart.
			DeleteOldDecompressFiles(oldDecompressionDirPath);

			CleanupDecompressFiles(decompressionDirPath, maldivesDirPath);

			DownloadProgress.curState = State.MakeMaldivesDir;
			yield return MonoBehaviorEx.StartCoroutine(obj, MakeMaldivesDir(log)
				, delegate(Exception eParam) {
					curException = eParam;
				}
			);

			// Each step reports its failure through curException instead of throwing into this
			// coroutine. The exception is rethrown here to stop the pass and reach Error.
			if (curException != null)
				throw curException;


			DownloadProgress.curState = State.ReadLocalListFile;
			yield return MonoBehaviorEx.StartCoroutine(obj, ReadLocalListFile(log, localDataList), delegate (Exception eParam) {
				curException = eParam;
			});

			if (curException != null)
				throw curException;


			DownloadProgress.curState = State.CheckLocalDataFiles;
			yield return MonoBehaviorEx.StartCoroutine(obj, CheckLocalDataFiles(log, localDataList), delegate (Exception eParam) {
				curException = eParam;
			});

			if (curException != null)
				throw curException;


			DownloadProgress.curState = State.ReadServerListFile;
			// Reading the remote lists is retried rather than failed. After the warning popup
			// closes, the read starts again with curException cleared, and ReadServerListFile
			// clears serverDataList itself at the start of each try.
			while (true) {
				yield return MonoBehaviorEx.StartCoroutine(obj, ReadServerListFile(log, resourceUrlParam, serverDataList, serverListFileList)
						, delegate (Exception eParam) {
							curException = eParam;
						}
				);

				if (curException == null) break;
				else {
					yield return obj.StartCoroutine(ShowNetworkWarningPopup(obj));
					curException = null;
				}
			}
				

			// Decompresses compressed files already on disk that lack a decompressed copy, so they
			// get one even when nothing needs downloading.
			DownloadProgress.curState = State.DecompressFiles;
			yield return MonoBehaviorEx.StartCoroutine(obj, DecompressFiles(obj, log, serverDataList), delegate (Exception eParam) {
				curException = eParam;
			});

			if (curException != null)
				throw curException;


			DownloadProgress.curState = State.ListupDiffDataFiles;
			yield return MonoBehaviorEx.StartCoroutine(obj, ListupDiffDataFiles(log, localDataList, serverDataList, diffDataList)
				, delegate (Exception eParam) {
					curException = eParam;
				}
			);

			if (curException != null)
				throw curException;


			long _diffFileTotalSize = 0L;
			long _diffPackTotalSize = 0L;

			// Splits the diff into .pack entries and other entries. A key counts as a pack when
			// .pack appears anywhere in it, not only as its extension.
			foreach (var pair in diffDataList)
			{
				if (pair.Key.Contains(".pack"))
				{
					_diffPackTotalSize += pair.Value.size;
				}
				else
				{
					_diffFileTotalSize += pair.Value.size;
				}
			}

			
			while (true)
			{
				// Required free space is a 50 MB floor plus four times the total diff size. For 10
				// MB of changed files that is 52428800 + 41943040 = 94371840 bytes, shown as 90
				// MB.
				long execMinimuSize = 1024l * 1024l * 50l + (_diffFileTotalSize + _diffPackTotalSize) * 4;
				long space = MaldivesNative.GetFreeDiskspace(storagePath);

				if (space < execMinimuSize)
				{
					// [필요 저장 공간이 부족합니다.]
					// $NUM(!!!STR:STORAGE_SPACE_WARNING_DESC!!!)MB의 저장 공간이 필요합니다. 저장 공간을 확보 후, 다시 시도해 주세요.
					// $NUM1 = 필요공간(MB)

					long size = execMinimuSize / (1024 * 1024);

					// 필요 저장 공간이 50미만일시 50MB로 치환
					size = Math.Max(size, 50);

					string title = StringTable.Instance.GetItem("SYSTEM_POPUP_TITLE_WARNING");
					string desc = StringTable.Instance.Format("STORAGE_SPACE_WARNING_DESC", size);

					bool waitPopup = true;
					// waitPopup is cleared only by the popup's callback, so the loop below holds
					// this coroutine until the popup is answered. Free space is then measured
					// again, and the pass continues only once there is enough.
					UIPopupUtil.ShowCommonPopup(title, desc, true, () => { waitPopup = false; });

					while (waitPopup)
						yield return null;

					yield return YieldInstructionCache.WaitForSeconds(0.5f);
				}
				else break;
			}
			

			// The totals are sizes taken from the server list, not bytes measured on disk.
			ResourcesCheckData checkData = new ResourcesCheckData
			{
				diffFileTotalSize = _diffFileTotalSize,
				diffFileTotalPackSize = _diffPackTotalSize,
				resourceUrl = resourceUrlParam,
				resourceKey = resourceKeyParam
			};
			
			// Success is reported only here; a failure in any step reaches the callback through
			// Error instead.
			if (resultListener != null)
				resultListener(MaldivesResult.CreateSuccess(), checkData);
		}

		/// <summary>
		/// Runs the full download pass with the URL and key kept in checkData. Failures go to the
		/// OnSyncResult overload of Error, which maps them to error codes.
		/// </summary>
		public static void Sync(ResourcesCheckData checkData, OnSyncResult callback) {
			MonoBehaviorEx.StartCoroutine(TelteRexController.Instance, SyncResources(TelteRexController.Instance, checkData, callback), delegate (Exception e) {
				Error(e, callback);
			});
		}

		/// <summary>
		/// Same as Sync but with pack mode on, which keeps only keys containing .pack in the server
		/// list used for diffing, pruning and decompressing. The saved list file still holds the
		/// complete fetched lists, because serverListFileList is filled before that filter.
		/// </summary>
		public static void SyncOrigin(ResourcesCheckData checkData, OnSyncResult callback) {
			MonoBehaviorEx.StartCoroutine(TelteRexController.Instance, SyncResources(TelteRexController.Instance, checkData, callback, true), delegate (Exception e) {
				Error(e, callback);
			});
		}

		/// <summary>
		/// 서버에 있는 데이터 리스트와 현재 로컬 리스트를 비교하여 다운로드 받아야할 리스트를 결정한다.
		/// </summary>
		private static IEnumerator SyncResources(MonoBehaviour obj, ResourcesCheckData checkData, OnSyncResult resultListener, bool bPackMode = false) {
			// The steps run in a fixed order that later steps depend on. The local list is
			// validated before the diff, so damaged files count as missing. The new list file is
			// written only after the download step has finished, so an interrupted sync leaves the
			// old list in place.
			Dictionary<string, FileData> serverDataList = new Dictionary<string , FileData>();
			Dictionary<string, FileData> localDataList = new Dictionary<string , FileData>();
			Dictionary<string, FileData> diffDataList = new Dictionary<string , FileData>();

			List<byte[]> serverListFileList = new List<byte[]>();

			StringBuilder log = new StringBuilder();
			Exception curException = null;

			DownloadProgress.curState = State.MakeMaldivesDir;

			yield return MonoBehaviorEx.StartCoroutine(obj, MakeMaldivesDir(log), delegate(Exception eParam) {
				curException = eParam;
			});

			if(curException != null)
				throw curException;

			DownloadProgress.curState = State.ReadLocalListFile;

			yield return MonoBehaviorEx.StartCoroutine(obj, ReadLocalListFile(log, localDataList), delegate(Exception eParam) {
				curException = eParam;
			});

			if(curException != null)
				throw curException;

			DownloadProgress.curState = State.CheckLocalDataFiles;

			yield return MonoBehaviorEx.StartCoroutine(obj, CheckLocalDataFiles(log, localDataList), delegate(Exception eParam) {
				curException = eParam;
			});

			if(curException != null)
				throw curException;


			DownloadProgress.curState = State.ReadServerListFile;

			while (true) {
				// Network Check!
				yield return MonoBehaviorEx.StartCoroutine(obj, ReadServerListFile(log, checkData.resourceUrl, serverDataList, serverListFileList, bPackMode), delegate (Exception eParam) {
					curException = eParam;
				});

				if (curException == null) break;
				else
				{
					yield return obj.StartCoroutine(ShowNetworkWarningPopup(obj));
					curException = null;
				}
			}

			DownloadProgress.curState = State.ListupDiffDataFiles;

			yield return MonoBehaviorEx.StartCoroutine(obj, ListupDiffDataFiles(log, localDataList, serverDataList, diffDataList)
				, delegate(Exception eParam) {
					curException = eParam;
				}
			);

			if(curException != null)
				throw curException;


			DownloadProgress.curState = State.DownloadDiffDataFiles;

			// The download step is retried as a whole after the warning popup. Files written in a
			// failed try are requested again, because diffDataList is not recomputed.
			while (true) {
				// Network Check!
				yield return MonoBehaviorEx.StartCoroutine(obj, DownloadDiffDataFiles(obj, log, diffDataList, checkData.resourceUrl)
					, delegate(Exception eParam) {
						curException = eParam;
					}
				);

				if (curException == null) break;
				else {
					yield return obj.StartCoroutine(ShowNetworkWarningPopup(obj));
					curException = null;
				}
			}


			// Compares only top-level file names against the server keys, so files inside
			// subfolders are left alone here.
			DownloadProgress.curState = State.DeleteOldDataFiles;

			yield return MonoBehaviorEx.StartCoroutine(obj, DeleteOldDataFiles(log, serverDataList)
				, delegate(Exception eParam) {
					curException = eParam;
				}
			);

			if(curException != null)
				throw curException;


			// Written only after downloads and pruning, so the saved list describes files that are
			// actually present.
			DownloadProgress.curState = State.SaveServerListFile;

			yield return MonoBehaviorEx.StartCoroutine(obj, SaveServerListFile(log, serverListFileList), delegate(Exception eParam) {
				curException = eParam;
			});

			if(curException != null)
				throw curException;


			// Downloads already decompressed each .lzma file they wrote; this pass fills in the
			// copies that are still missing before the state moves to Complete.
			DownloadProgress.curState = State.DecompressFiles;

			yield return MonoBehaviorEx.StartCoroutine(obj, DecompressFiles(obj, log, serverDataList), delegate(Exception eParam) {
				curException = eParam;
			});

			if(curException != null)
				throw curException;

			DownloadProgress.curState = State.Complete;

			GC.Collect();

			if (resultListener!=null)
				resultListener(MaldivesResult.CreateSuccess(), new ResourcesData(maldivesDirPath, checkData.resourceUrl, checkData.resourceKey));
		}

		/// <summary>
		/// Without the list file, the next CheckLocalDataFiles treats every file under _maldives_
		/// as unlisted and deletes it, so the next diff covers every server entry. A failure to
		/// delete is ignored.
		/// </summary>
		public static void DiscardResources()
		{
			try
			{
				if (File.Exists(listFilePath))
					File.Delete(listFilePath);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Result of CheckResources, carried into Sync or SyncOrigin so they reuse its URL and key.
		/// </summary>
		public class ResourcesCheckData
		{
			public ResourcesData resourcesData { get { return new ResourcesData(maldivesDirPath, resourceUrl, resourceKey); } }
			public long diffFileTotalSize;
			public long diffFileTotalPackSize;
			public string resourceUrl;
			public string resourceKey;
			/// <summary>
			/// needDownload looks only at non-pack bytes and needOriginDownload only at pack bytes.
			/// A diff made only of zero-size entries, such as folders, sets neither.
			/// </summary>
			public bool needDownload { get { return diffFileTotalSize > 0; } }
			public bool needOriginDownload { get { return diffFileTotalPackSize > 0; } }
		}

		public class ResourcesData
		{
			public ResourcesData(string path, string resourceUrlParam, string resourceKeyParam) {
				maldivesDirPath = path;
				resourceUrl = resourceUrlParam;
				resourceKey = resourceKeyParam;
			}
			public string maldivesDirPath { get; private set; }
			public string resourceUrl { get; private set; }
			public string resourceKey { get; private set; }
		}

		/// <summary>
		/// One entry of a parsed list. CheckLocalDataFiles compares eTag as text against a quoted
		/// MD5 hex string, and ListupDiffDataFiles compares it against the other list's eTag.
		/// </summary>
		public struct FileData
		{
			public string lastModified;
			public string eTag;
			public long size;

			public override string ToString()
			{
				return string.Format("LastModified : {0}, eTag : {1}, size : {2}, dateLastModified : {3}", lastModified, eTag, size, lastModified);
			}
		}

		/// <summary>
		/// State counters cover the current step (files or bundles), while substate counters cover
		/// the current file or bundle in bytes or entries.
		/// </summary>
		public class ResourceDownloadProgress
		{
			public ResourceDownloadProgress() {
				ResetProgress();
			}

			public State curState { get; set; }
			public long stateProgressValue { get; set; }
			public long stateProgressMax { get; set; }
			public SubState substate { get; set; }
			public long substateProgressValue { get; set; }
			public long substateProgressMax { get; set; }

			/// <summary>
			/// Also called at the start of DeleteOldDataFiles, which sets curState back to Standby
			/// until the next step assigns it.
			/// </summary>
			public void ResetProgress()
			{
				curState = State.Standby;
				stateProgressValue = 0;
				stateProgressMax = 0;

				substate = SubState.NetworkDownload;
				substateProgressMax = 0;
				substateProgressValue = 0;
			}

			public enum SubState {
				NetworkDownload,
				SaveFile,
				Decompress
			}
		}

		/// <summary>
		/// Failure is set by either Error overload, and Complete only at the end of SyncResources.
		/// </summary>
		public enum State {
			Standby,
			/// <summary>
			/// 1. S3 Access
			/// </summary>
			MakeMaldivesDir,
			CheckWorkFile,
			MakeWorkFile,
			/// <summary>
			/// 2. ListupSyncFiles
			/// </summary>
			ReadLocalListFile,
			CheckLocalDataFiles,
			ReadServerListFile,
			DecompressFiles,
			ListupDiffDataFiles,
			DeleteOldDataFiles,
			/// <summary>
			/// 3. DataSync
			/// </summary>
			DownloadDiffDataFiles,
			SaveServerListFile,
			DeleteWorkFile,
			Complete,
			Failure
		}

		/// <summary>
		/// The single progress instance that the outer coroutines stamp with each stage and that
		/// the steps and DecompressFile update.
		/// </summary>
		public static ResourceDownloadProgress DownloadProgress = new ResourceDownloadProgress();

		/// <summary>
		/// S3에서 파일 리스트를 요청
		/// </summary>
		public delegate void OnCheckResult(MaldivesResult result, ResourcesCheckData checkData);

		/// <summary>
		/// 1. S3 Access
		/// 최초 파일의 상태를 체크하여 싱크할 파일 리스트를 뽑아낸다.
		/// </summary>
		public delegate void OnSyncResult(MaldivesResult result, ResourcesData resourceData);


		/// <summary>
		/// 해당 환경에서 오류 발생시 후처리 실패 함수
		/// </summary>
		public static void Error(Exception e, OnCheckResult result) {
			// Any check failure gets the generic code 10010 with null check data, after the stage
			// is set to Failure and the exception is logged.
			DownloadProgress.curState = State.Failure;

			CommonUtil.Log(MaldivesResult.ErrorLevel.FATAL, e.ToString());

			if (result != null) {
				MaldivesResult failResult = MaldivesResult.CreateError(
					MaldivesResult.ErrorLevel.ERROR,
					MaldivesResult.ErrorTag.CLIENT, 10010, e.ToString());
				result(failResult, null);
			}
		}

		public static void Error(Exception e, OnSyncResult result) {
			DownloadProgress.curState = State.Failure;
			CommonUtil.Log(MaldivesResult.ErrorLevel.FATAL, e.ToString());
			if (result != null) {
				// Sync failures are classified by whole-word, case-insensitive matches in the
				// exception's full text, and the first group that matches wins. 403, 404 or
				// Forbidden give 10013; io, eof or disk give 10012; xml, socket or connect give
				// 10011; anything else gives 10010. For example, text containing "404 Not Found"
				// gives 10013 even if it also names a socket.
				if (System.Text.RegularExpressions.Regex.IsMatch(e.ToString(), @"\b403\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
					|| System.Text.RegularExpressions.Regex.IsMatch(e.ToString(), @"\b404\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
					|| System.Text.RegularExpressions.Regex.IsMatch(e.ToString(), @"\bForbidden\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
					) {
					MaldivesResult failResult = MaldivesResult.CreateError(
						MaldivesResult.ErrorLevel.ERROR,
						MaldivesResult.ErrorTag.CLIENT, 10013, e.ToString());
					result(failResult, null);
				}
				else if (System.Text.RegularExpressions.Regex.IsMatch(e.ToString(), @"\bio\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
					|| System.Text.RegularExpressions.Regex.IsMatch(e.ToString(), @"\beof\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
					|| System.Text.RegularExpressions.Regex.IsMatch(e.ToString(), @"\bdisk\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
					) {
					MaldivesResult failResult = MaldivesResult.CreateError(
						MaldivesResult.ErrorLevel.ERROR,
						MaldivesResult.ErrorTag.CLIENT, 10012, e.ToString());
					result(failResult, null);
				}
				else if (System.Text.RegularExpressions.Regex.IsMatch(e.ToString(), @"\bxml\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
					|| System.Text.RegularExpressions.Regex.IsMatch(e.ToString(), @"\bsocket\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
					|| System.Text.RegularExpressions.Regex.IsMatch(e.ToString(), @"\bconnect\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
					) {
					MaldivesResult failResult = MaldivesResult.CreateError(
						MaldivesResult.ErrorLevel.ERROR,
						MaldivesResult.ErrorTag.CLIENT, 10011, e.ToString());
					result(failResult, null);
				}
				else {
					MaldivesResult failResult = MaldivesResult.CreateError(
						MaldivesResult.ErrorLevel.ERROR,
						MaldivesResult.ErrorTag.CLIENT, 10010, e.ToString());
					result(failResult, null);
				}
			}
		}

		/// <summary>
		/// A folder entry is a key ending in '/' whose size is zero.
		/// </summary>
		public static bool IsFolder(string fileName, FileData file) {
			if (file.size == 0 && fileName.LastIndexOf('/') == (fileName.Length - 1)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks only the trailing slash. An empty name also counts as a folder, since LastIndexOf
		/// returns -1 and Length - 1 is -1.
		/// </summary>
		public static bool IsFolder(string fileName) {
			return fileName.LastIndexOf('/') == (fileName.Length - 1);
		}

		/// <summary>
		/// Decompresses LZMA bytes into decompressionDirPath under the key with .lzma removed. For
		/// example, Android/a.pack.lzma is written as Android/a.pack.temp and renamed to
		/// Android/a.pack. When dataFilePath is given and the key contains .pack, the result is
		/// then split into its files in the folder of dataFilePath.
		/// </summary>
		public static IEnumerator DecompressFile(string gzFileName, byte[] bytes, string dataFilePath = null) {
			string unpackDestDir = (dataFilePath == null) ? null : Path.GetDirectoryName(dataFilePath) + "/";
			string tempFilePath = String.Format("{0}/{1}", decompressionDirPath, gzFileName.Replace(".lzma", ".temp"));

			string decompressionFilePath = String.Format("{0}/{1}", decompressionDirPath, gzFileName.Replace(".lzma", string.Empty));
			
			// An existing decompressed file counts as done. That is why output is written under
			// the temp name first and gets its final name only after success.
			if (File.Exists(decompressionFilePath))
				yield break;
			
			string dir = Path.GetDirectoryName(decompressionFilePath);
			if (!Directory.Exists(dir))
				Directory.CreateDirectory(dir);

			if (File.Exists(tempFilePath))
				File.Delete(tempFilePath);

			Exception exception = null;

			// This coroutine polls the decompressor once per frame and publishes bytes consumed
			// against the input length as substate progress.
			using (var inputStream = new MemoryStream(bytes, false)) {
				using (var outputStream = new FileStream(tempFilePath, FileMode.Create)) {
					using (var decompresser = new AsyncLZMADecompresser(inputStream, outputStream)) {
						DownloadProgress.substate = ResourceDownloadProgress.SubState.Decompress;
						DownloadProgress.substateProgressValue = 0;
						DownloadProgress.substateProgressMax = inputStream.Length;

						while (true) {
							if (decompresser.IsDone) 
								break;

							DownloadProgress.substateProgressValue = decompresser.ProgressInSize;

							if (decompresser.Error != null)
							{
								exception = decompresser.Error;
								break;
							}

							yield return null;
						}
					}
				}
			}

			// On failure the temp output is removed and the exception rethrown, so the caller's
			// curException is set and nothing is left under the final name.
			if (exception != null)
			{
				if (File.Exists(gzFileName))
					File.Delete(gzFileName);

				if (File.Exists(tempFilePath))
					File.Delete(tempFilePath);

				throw exception;
			}
			
			// Move gives the finished output its final name; only from then on does the
			// File.Exists check above skip this key.
			tempFilePath.Move(decompressionFilePath);
			DownloadProgress.substate = ResourceDownloadProgress.SubState.Decompress;
			DownloadProgress.substateProgressValue = 0;

			// Unpack yields once per written entry and deletes the decompressed pack when done.
			if (gzFileName.Contains(".pack") && unpackDestDir != null)
			{
				yield return Unpack(decompressionFilePath, unpackDestDir);
			}
		}

		/// <summary>
		/// Pack layout: a 4-byte length, then a BinaryFormatter block of that length holding a
		/// name-to-byte-count dictionary, then the bodies back to back in the dictionary's order.
		/// outputFilePath is a folder path ending in '/', so GetDirectoryName keeps that same
		/// folder and each body lands beside the downloaded file.
		/// </summary>
		private static IEnumerator Unpack(string inputFilePath, string outputFilePath) {

			var len = new byte[4];
			FileStream inputStream = null;
			Dictionary<string, int> packInfo = null;
			string unpackDestDir = Path.GetDirectoryName(outputFilePath) + "/";
			using (inputStream = new FileStream(inputFilePath, FileMode.Open)) {
				// The length uses BitConverter's native byte order, as the list file does.
				inputStream.Read(len, 0, 4);
				int lenInfo = BitConverter.ToInt32(len, 0);
				byte[] info_block = new byte[lenInfo];
				inputStream.Read(info_block, 0, info_block.Length);
				using (var info_block_stream = new MemoryStream(info_block)) {
					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter deserializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					// The binder admits only the dictionary and its parts; any other type in the
					// block raises SerializationException.
					deserializer.Binder = new PackInfoBinder();
					packInfo = (Dictionary<string, int>)deserializer.Deserialize(info_block_stream);
				}

				if (packInfo != null) {
					DownloadProgress.substateProgressMax = packInfo.Count;
					foreach (var packElem in packInfo) {
						// Each entry becomes its own file named by the dictionary key, replacing
						// any existing one. Bodies are read in sequence, so each entry's size must
						// be exact for the following entries to line up.
						using (var outputStream = File.Create(unpackDestDir + packElem.Key)) {
							var bytes = new byte[packElem.Value];
							inputStream.Read(bytes, 0, packElem.Value);
							outputStream.Write(bytes, 0, packElem.Value);
							DownloadProgress.substateProgressValue++;
							yield return null;
						}
					}
				}
			}

			// The decompressed pack is deleted once unpacked, leaving only its extracted files.
			File.Delete(inputFilePath);
		}

		/// <summary>
		/// Creates both working folders if missing; they must exist before files are written into
		/// them.
		/// </summary>
		protected static IEnumerator MakeMaldivesDir(StringBuilder log) {
			var di = new DirectoryInfo(maldivesDirPath);
			if (!di.Exists) di.Create();
			var di2 = new DirectoryInfo(decompressionDirPath);
			if (!di2.Exists) di2.Create();
			yield break;
		}

		/// <summary>
		/// Reads the file that SaveServerListFile writes: a 4-byte count, then for each list a
		/// 4-byte length and that many UTF-8 XML bytes. With no list file, the local list stays
		/// empty.
		/// </summary>
		protected static IEnumerator ReadLocalListFile(StringBuilder log, Dictionary<string, FileData> localDataList) {
			if (!File.Exists(listFilePath))
			{
				yield break;
			}


			using (FileStream listFileStream = new FileStream(listFilePath, FileMode.OpenOrCreate))
			{
				byte[] bytesOffset = new byte[4];
				listFileStream.Read(bytesOffset, 0, bytesOffset.Length);

				int listCount = BitConverter.ToInt32(bytesOffset, 0);

				for (int i = 0; i < listCount; i++)
				{
					listFileStream.Read(bytesOffset, 0, bytesOffset.Length);

					int count = BitConverter.ToInt32(bytesOffset, 0);
					byte[] bytesData = new byte[count];
					listFileStream.Read(bytesData, 0, bytesData.Length);

					XmlFileDataParser localDataParser = new XmlFileDataParser(Encoding.UTF8.GetString(bytesData));

					foreach (var pair in localDataParser.dataList)
					{
						// Entries for other languages are dropped here just as on the server side,
						// so both lists cover the same files. Dictionary.Add throws if a key
						// repeats across lists.
						if (!CheckLanguageFile(pair.Key)) continue;

						localDataList.Add(pair.Key, pair.Value);
					}
				}
			}
		}

		/// <summary>
		/// Makes localDataList describe only files that are really present and intact, working in
		/// two passes.
		/// </summary>
		protected static IEnumerator CheckLocalDataFiles(StringBuilder log, Dictionary<string, FileData> localDataList) {
			{
				// First pass: any file under _maldives_, at any depth, whose relative path is not
				// a listed key is deleted. For example, .../_maldives_/XML/a.xml.lzma becomes
				// XML/a.xml.lzma before the lookup.
				string dataFilePath = Path.Combine(storagePath, "_maldives_");

				if (Directory.Exists(dataFilePath))
				{
					DirectoryInfo di = new DirectoryInfo(dataFilePath);
					FileInfo[] files = di.GetFiles("*.*", SearchOption.AllDirectories);

					for (int i = 0; i < files.Length; ++i)
					{
						string fileName = files[i].FullName.Replace(di.FullName, string.Empty).Replace('\\', '/').Trim(new char[] { '/' });

						if (!localDataList.ContainsKey(fileName))
						{
							File.Delete(files[i].FullName);

							log.AppendFormat("Delete file : {0}\n", fileName);
						}
					}
				}
			}
			// The second pass iterates a copy, because entries are removed from localDataList
			// inside the loop.
			Dictionary<string, FileData> temp = new Dictionary<string, FileData>(localDataList);
			foreach (var pair in temp)
			{
				string dataFilePath = string.Format("{0}/_maldives_/{1}", storagePath, pair.Key);

				if (File.Exists(dataFilePath) == false)
				{
					// A missing file drops out of the list, so the diff treats it as new.
					localDataList.Remove(pair.Key);
				}
				else
				{
					FileInfo fi = new FileInfo(dataFilePath);

					// A size mismatch deletes both the compressed file and its decompressed copy,
					// so neither is reused.
					if (fi.Length != pair.Value.size)
					{
						File.Delete(dataFilePath);
						localDataList.Remove(pair.Key);

						string dataFilePath2 = string.Format("{0}/{1}", decompressionDirPath, pair.Key.Replace(".lzma", string.Empty));

						if (File.Exists(dataFilePath2) == true)
							File.Delete(dataFilePath2);
					}
					else
					{
						// Polling yields a frame only after more than 0.1 s of real time has
						// passed since the last yield.
						double lastTime = TimeEx.realtimeSinceStartup;
						string eTag;
						using (var inputStream = fi.OpenRead())
						{
							using (var md5Computer = new AsyncMd5Computer(inputStream))
							{
								while (!md5Computer.IsDone)
								{
									if (md5Computer.Error != null)
										break;

									if (TimeEx.realtimeSinceStartup - lastTime > 0.1)
									{
										lastTime = TimeEx.realtimeSinceStartup;
										yield return null;
									}
								}
								// The hash is wrapped in double quotes to match the quoted eTag
								// text. Any textual difference, including letter case, counts as
								// changed.
								eTag = string.Format("\"{0}\"", md5Computer.Md5);
							}
						}

						if (pair.Value.eTag != eTag)
						{
							File.Delete(dataFilePath);
							localDataList.Remove(pair.Key);


							string dataFilePath2 = string.Format("{0}/{1}", decompressionDirPath, pair.Key.Replace(".lzma", string.Empty));

							if (File.Exists(dataFilePath2) == true)
								File.Delete(dataFilePath2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Fetches and parses the remote list files. In a local build it returns at once and leaves
		/// serverDataList untouched.
		/// </summary>
		protected static IEnumerator ReadServerListFile(StringBuilder log, string resourceUrlParam, Dictionary<string, FileData> serverDataList, List<byte[]> serverListFileList, bool bFilterPack = false) {
			if (ContainerLoader.isLocalBuild)
				yield break;

			serverDataList.Clear();

			WWW www = null;
			var prefixes = new List<string>();
			prefixes.Add(xmlDirName);
			if (Champion.Util.Configuration.useAssetBundle)
				prefixes.Add(platformDirName);
			foreach (var prefix in prefixes)
			{
				// One list per prefix, e.g. <resourceUrl>/XML/filelist.ffs.lzma.
				string url = string.Format("{0}/{1}/filelist.ffs.lzma", resourceUrlParam, prefix);
				
				if (www != null) {
					www.Dispose();
					www = null;
				}

				www = new WWW(url);

				while (true)
				{
					// Polls the request once per frame until it finishes or reports an error.
					if (www.isDone || www.error != null)
						break;

					yield return null;
				}

				// A request error is rethrown with its text, and the caller's retry loop answers
				// it with the warning popup.
				if (www.error != null)
				{
					string tempBuff = www.error;

					www.Dispose();
					www = null;

					throw new Exception(tempBuff);
				}

				byte[] bytesData;
				// The list arrives LZMA-compressed and is decompressed fully in memory. A
				// decompressor error only stops the loop, and whatever output exists is then
				// parsed.
				using (var inputStream = new MemoryStream(www.bytes, false))
				{
					using (var outputStream = new MemoryStream())
					{
						using (var decompresser = new AsyncLZMADecompresser(inputStream, outputStream))
						{
							while (true)
							{
								if (decompresser.IsDone)
									break;

								DownloadProgress.substateProgressValue = decompresser.ProgressInSize;

								if (decompresser.Error != null)
									break;

								yield return null;
							}

							bytesData = outputStream.ToArray();
						}
					}
				}

				if (www != null) {
					www.Dispose();
					www = null;
				}

				// The decompressed bytes are kept unchanged, so SaveServerListFile can store them
				// in the form ReadLocalListFile expects.
				serverListFileList.Add(bytesData);

				string strData = Encoding.UTF8.GetString(bytesData);

				XmlFileDataParser localDataParser = new XmlFileDataParser(strData);

				foreach (var pair in localDataParser.dataList)
				{
					if (!CheckLanguageFile(pair.Key)) continue;
					
					// With bFilterPack set, only keys containing .pack are kept. A key present in
					// both prefixes' lists throws on Add.
					if (bFilterPack)
					{
						if (pair.Key.Contains(".pack"))
						{
							serverDataList.Add(pair.Key, pair.Value);
						}
					}
					else
					{
						serverDataList.Add(pair.Key, pair.Value);
					}
				}


				yield return null;
			}
		}
		
		/// <summary>
		/// Decompresses each listed .lzma file that exists under maldivesDirPath but has no copy
		/// under decompressionDirPath. Candidates are gathered first, so stateProgressMax is known
		/// before any work starts.
		/// </summary>
		protected static IEnumerator DecompressFiles(MonoBehaviour obj, StringBuilder log, Dictionary<string, FileData> serverDataList) {
			Dictionary<string, string> compressFileNames = new Dictionary<string, string>();

			foreach (var fileData in serverDataList) 
			{
				bool bIsFolder = IsFolder(fileData.Key);
				
				if (bIsFolder)
				{
					continue;
				}

				if (fileData.Key.LastIndexOf(".lzma") == -1) continue;

				string srcFilePath = string.Format("{0}/{1}", maldivesDirPath, fileData.Key);
				string destFilePath = string.Format("{0}/{1}", decompressionDirPath, fileData.Key.Replace(".lzma", string.Empty));

				if (File.Exists(srcFilePath) && File.Exists(destFilePath) == false)
				{
					compressFileNames.Add(fileData.Key, srcFilePath);
				}
			}

			DownloadProgress.substate = ResourceDownloadProgress.SubState.Decompress;
			DownloadProgress.stateProgressValue = 0;
			DownloadProgress.stateProgressMax = compressFileNames.Count;

			foreach (var pair in compressFileNames)
			{
				DownloadProgress.stateProgressValue++;

				Exception curException = null;

				// No dataFilePath is passed, so packs are decompressed but not unpacked here. The
				// whole compressed file is read into memory first.
				yield return MonoBehaviorEx.StartCoroutine(obj, DecompressFile(pair.Key, File.ReadAllBytes(pair.Value)), delegate(Exception eParam) { curException = eParam; });

				if(curException != null)
					throw curException;
			}

			DownloadProgress.stateProgressValue = 0;
			DownloadProgress.stateProgressMax = 0;
		}
		
		/// <summary>
		/// A server entry goes into the diff when it is absent locally or its eTag or size differs.
		/// Unchanged entries are skipped, and entries that exist only locally never appear.
		/// </summary>
		protected static IEnumerator ListupDiffDataFiles(StringBuilder log, Dictionary<string, FileData> localDataList, Dictionary<string, FileData> serverDataList, Dictionary<string, FileData> diffDataList) {
			foreach (var serverFile in serverDataList) {
				FileData tempFileData;
				if (localDataList.TryGetValue(serverFile.Key, out tempFileData)) {
					if (tempFileData.eTag != serverFile.Value.eTag || tempFileData.size != serverFile.Value.size) {
						diffDataList.Add(serverFile.Key, serverFile.Value);

						// For a changed entry, the stale compressed file and its decompressed copy
						// are removed now, so the old version does not remain under the same name.
						string dataFilePath = string.Format("{0}/_maldives_/{1}", storagePath, serverFile.Key);

						if (File.Exists(dataFilePath) == true)
						{
							File.Delete(dataFilePath);

							string dataFilePath2 = string.Format("{0}/{1}", decompressionDirPath, serverFile.Key.Replace(".lzma", string.Empty));

							if (File.Exists(dataFilePath2) == true)
								File.Delete(dataFilePath2);
						}
					}
				} else {
					diffDataList.Add(serverFile.Key, serverFile.Value);
				}
			}
			yield break;
		}
		
		/// <summary>
		/// Creates folders for folder keys and groups file keys into bundles. It then downloads
		/// each bundle, writes its files and decompresses the .lzma ones before moving on to the
		/// next bundle.
		/// </summary>
		protected static IEnumerator DownloadDiffDataFiles(MonoBehaviour obj, StringBuilder log, Dictionary<string, FileData> diffDataList, string resourceUrl) {
			DownloadProgress.stateProgressValue = 0;
			DownloadProgress.stateProgressMax = 0;

			yield return null;

			List<DownloadFileBundle> bundleList = new List<DownloadFileBundle>();

			// The first bundle is added before the loop, so with no file entries the list holds
			// one empty bundle. It finishes at once, because IsFinish compares zero done requests
			// against zero requests.
			DownloadFileBundle bundle = new DownloadFileBundle();

			bundleList.Add(bundle);

			foreach (var pair in diffDataList)
			{
				bool bIsFolder = MaldivesResources.IsFolder(pair.Key);

				string dataFilePath = string.Format("{0}/{1}", maldivesDirPath, pair.Key);

				if (bIsFolder)
				{
					if (!System.IO.Directory.Exists(dataFilePath))
					{
						System.IO.Directory.CreateDirectory(dataFilePath);
					}

					string dataFilePath2 = string.Format("{0}/{1}", decompressionDirPath, pair.Key);
					if (!System.IO.Directory.Exists(dataFilePath2))
					{
						System.IO.Directory.CreateDirectory(dataFilePath2);
					}

					continue;
				}
				else
				{
					// A key with a folder part gets that folder in both trees.
					if (pair.Key.IndexOf('/') != -1)
					{
						string dir = System.IO.Path.GetDirectoryName(pair.Key);

						string subDir = string.Format("{0}/{1}", maldivesDirPath, dir);
						if (!System.IO.Directory.Exists(subDir))
						{
							System.IO.Directory.CreateDirectory(subDir);
						}

						string subDir2 = string.Format("{0}/{1}", decompressionDirPath, dir);
						if (!System.IO.Directory.Exists(subDir2))
						{
							System.IO.Directory.CreateDirectory(subDir2);
						}
					}

					// Fullness is checked before adding, so a bundle can end up over 10 MB. With
					// files of 6 MB and 6 MB, the first bundle holds both at 12 MB, and the next
					// file starts a new bundle.
					if (bundle.IsFull())
					{
						bundleList.Add(bundle = new DownloadFileBundle());
					}

					bundle.AddFile(pair.Key, pair.Value);
				}
			}

			DownloadProgress.stateProgressValue = 0;
			DownloadProgress.stateProgressMax = bundleList.Count;

			foreach (var curBundle in bundleList)
			{
				DownloadProgress.substate = ResourceDownloadProgress.SubState.NetworkDownload;
				DownloadProgress.substateProgressValue = 0;
				DownloadProgress.substateProgressMax = curBundle.totalSize;

				// Every file in the bundle is requested at once.
				curBundle.Download(resourceUrl);

				while (true)
				{
					bool isError;
					long downloadedSize;

					// Polled once per frame. When a request has failed, IsFinish has already
					// restarted it, and the warning popup is shown before polling goes on.
					if (curBundle.IsFinish(out downloadedSize, out isError))
					{
						DownloadProgress.substateProgressValue = downloadedSize;
						break;
					}
					else
					{
						if (isError) {
							yield return obj.StartCoroutine(ShowNetworkWarningPopup(obj));
						} else {
							DownloadProgress.substateProgressValue = downloadedSize;
						}
					}

					yield return null;
				}

				// Files are written only after the whole bundle has finished downloading.
				foreach (var pair in curBundle.wwwList)
				{
					string dataFilePath = string.Format("{0}/{1}", maldivesDirPath, pair.Key);

					if (pair.Value.error != null) {
						throw new Exception(pair.Value.error);
					}

					// The old file is removed first. The copier then writes the downloaded bytes
					// in 0x10000-byte (64 KB) chunks while this coroutine polls it once per frame.
					File.Delete(dataFilePath);

					using (var inputStream = new MemoryStream(pair.Value.bytes))
					{
						using (var outputStream = new FileStream(dataFilePath, FileMode.Create))
						{
							using (var bufferWriter = new AsyncStreamCopier(inputStream, outputStream, 0x10000))
							{
								DownloadProgress.substate = ResourceDownloadProgress.SubState.SaveFile;
								DownloadProgress.substateProgressValue = 0;
								DownloadProgress.substateProgressMax = outputStream.Length;

								while (true)
								{
									if (bufferWriter.IsDone)
										break;

									DownloadProgress.substateProgressValue = bufferWriter.ProgressInSize;

									yield return null;
								}
							}
						}
					}

					// Compressed files are decompressed right after saving, with dataFilePath
					// given so that .pack keys are also unpacked beside them.
					if (pair.Key.LastIndexOf(".lzma") != -1)
					{
						Exception curException = null;

						yield return MonoBehaviorEx.StartCoroutine(obj, DecompressFile(pair.Key, pair.Value.bytes, dataFilePath), delegate(Exception eParam) { curException = eParam; });

						if(curException != null)
							throw curException;
					}
				}

				// stateProgressValue counts finished bundles against the bundle count set above.
				DownloadProgress.stateProgressValue++;

				GC.Collect();

				yield return null;
			}
		}

		/// <summary>
		/// Deletes files directly in maldivesDirPath whose name is not a server key.
		/// </summary>
		protected static IEnumerator DeleteOldDataFiles(StringBuilder log, Dictionary<string, FileData> serverDataList) {
			DownloadProgress.ResetProgress();

			DirectoryInfo di = new DirectoryInfo(maldivesDirPath);
			FileInfo[] fis = di.GetFiles();

			if (fis != null)
			{
				for (int i = 0; i < fis.Length; i++)
				{
					FileInfo fi = fis[i];

					FileData temp;

					if (!serverDataList.TryGetValue(fi.Name, out temp))
					{
						File.Delete(fi.FullName);
					}
				}
			}
			
			yield break;
		}

		/// <summary>
		/// Writes the count of lists, then each decompressed list prefixed by its length, all as
		/// 4-byte BitConverter integers. For two lists of 100 and 250 bytes, the file is 4 + 4 +
		/// 100 + 4 + 250 = 362 bytes.
		/// </summary>
		protected static IEnumerator SaveServerListFile(StringBuilder log, List<byte[]> serverListFileBinaryList) {
			if (File.Exists(listFilePath))
			{
				File.Delete(listFilePath);
			}

			// The old file is deleted first because FileMode.CreateNew throws if the file still
			// exists.
			using (FileStream listFileStream = new FileStream(listFilePath, FileMode.CreateNew))
			{
				byte[] bytesOffset = BitConverter.GetBytes(serverListFileBinaryList.Count);
				listFileStream.Write(bytesOffset, 0, bytesOffset.Length);

				for (int i = 0; i < serverListFileBinaryList.Count; i++)
				{
					byte[] bytesData = serverListFileBinaryList[i];

					bytesOffset = BitConverter.GetBytes(bytesData.Length);
					listFileStream.Write(bytesOffset, 0, bytesOffset.Length);
					listFileStream.Write(bytesData, 0, bytesData.Length);
				}
			}

			yield break;
		}

		/// <summary>
		/// Walks decompressionDirPath alongside maldivesDirPath. A whole subtree is deleted when
		/// its compressed counterpart folder is missing. A file stays only if the same name plus
		/// .lzma sits in the matching folder; for example, XML/a.xml needs
		/// _maldives_/XML/a.xml.lzma.
		/// </summary>
		protected static void CleanupDecompressFiles(string srcDir, string diffDir) {
			if (!Directory.Exists(srcDir))
				return;

			if (!Directory.Exists(diffDir))
			{
				Directory.Delete(srcDir, true);
				return;
			}

			string[] srcFiles = Directory.GetFiles(srcDir);

			foreach (var srcFile in srcFiles)
			{
				var diffFile = Path.Combine(diffDir, Path.GetFileName(srcFile) + ".lzma");
				if (!File.Exists(diffFile))
				{
					File.Delete(srcFile); // 쓸모 없음.
				}
			}

			string[] srcDirs = Directory.GetDirectories(srcDir);

			foreach (var srcDirPath in srcDirs)
			{
				// Uses the last path segment, so recursion keeps both trees at the same relative
				// depth.
				string[] buffer = srcDirPath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

				if (buffer.Length > 0)
				{
					string lastDirName = buffer[buffer.Length - 1];
					CleanupDecompressFiles(Path.Combine(srcDir, lastDirName), Path.Combine(diffDir, lastDirName));
				}
			}
		}

		protected static void DeleteOldDecompressFiles(string dir)
		{
			if (!Directory.Exists(dir))
				return;

			Directory.Delete(dir, true);
		}

		/// <summary>
		/// Returns false when the name contains the enum text of any language other than the
		/// current one, Dummy and BitFlag_ALL; a name that mentions no such language passes. It is
		/// a substring test, so matching text anywhere in the name filters it out.
		/// </summary>
		protected static bool CheckLanguageFile(string fileName)
		{
			LangId[] langVals = EnumUtil<LangId>.Instance.EnumValues;

			for (int i = 0; i < langVals.Length; i++)
			{
				if (StringTable.Language == langVals[i] || LangId.Dummy == langVals[i] || LangId.BitFlag_ALL == langVals[i])
					continue;

				if (fileName.IndexOf(EnumUtil<LangId>.Instance.GetEnumString(langVals[i])) != -1)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Groups up to ten files, or about 10 MB, for simultaneous download and keeps each file's
		/// size so byte progress can be reported.
		/// </summary>
		public class DownloadFileBundle
		{
			public const int downloadCountMax = 10;
			public const long downloadSizeMax = 1024 * 1024 * 10;   // 10MB

			public DownloadFileBundle() {
			}

			private Dictionary<string, long> _fileList = new Dictionary<string, long>();
			private Dictionary<string, WWW> _wwwList = new Dictionary<string, WWW>();

			public Dictionary<string, long> fileList { get { return _fileList; } }
			public Dictionary<string, WWW> wwwList { get { return _wwwList; } }
			public long totalSize { get; set; }

			public void AddFile(string fileName, FileData fileData) {
				_fileList.Add(fileName, fileData.size);
				totalSize += fileData.size;
			}

			public bool IsFull() {
				return fileList.Count >= downloadCountMax || totalSize >= downloadSizeMax;
			}

			public void Download(string resourcesUrl) {
				foreach (var file in _fileList) {
					// Escapes the key for the URL, then turns the escaped slash back into '/', so
					// folders in the key stay as path segments.
					var myWWW = new WWW(string.Format("{0}/{1}", resourcesUrl, WWW.EscapeURL(file.Key).Replace("%2f", "/")));
					_wwwList.Add(file.Key, myWWW);
				}
			}

			/// <summary>
			/// Returns true only when every request is done without error. downloadedSize adds the
			/// full size for finished requests, and progress times size, capped at size, for the
			/// rest.
			/// </summary>
			public bool IsFinish(out long downloadedSize, out bool isError) 
			{
				int downloadedCount = 0;
				downloadedSize = 0;

				var errorFileList = new List<string>();

				foreach (var pair in _wwwList) 
				{
					long size = _fileList[pair.Key];

					if (pair.Value.error != null)
					{
						errorFileList.Add(pair.Key);
					}

					if (pair.Value.error == null && pair.Value.isDone)
					{
						downloadedCount++;
						downloadedSize += size;
					}
					else
					{
						// For a 1000-byte file at progress 0.25, this adds 250 bytes.
						long fileDownloadedSize = (long)(pair.Value.progress * size);

						downloadedSize += System.Math.Min(fileDownloadedSize, size);
					}
				}

				if (errorFileList.Count == 0)
				{
					isError = false;
				}
				else
				{
					// 패킷 받은게 에러일 경우 
					// 모두 에러 재다운 받아야 한다. 
					isError = true;
					
					// Each failed request is disposed and replaced by a new one for the same URL,
					// so the next poll waits on the retry; requests still running are left alone.
					foreach (var key in errorFileList) 
					{
						string url = _wwwList[key].url;
						_wwwList[key].Dispose();
						_wwwList.Remove(key);
						_wwwList.Add(key, new WWW(url));
					}
				}


				return downloadedCount == _wwwList.Count;
			}
		}

		/// <summary>
		/// Reads list XML into a key-to-FileData map, with one entry per Contents element.
		/// </summary>
		public class XmlFileDataParser
		{
			public XmlFileDataParser(string xmlString) {
				dataList = ParseListXml(xmlString);
			}

			public Dictionary<string, FileData> dataList { get; private set; }

			private static Dictionary<string, FileData> ParseListXml(string str) {
				Dictionary<string, FileData> fileDatas = new Dictionary<string, FileData>();

				using (var stringReader = new StringReader(str)) {
					using (var reader = System.Xml.XmlReader.Create(stringReader)) {
						while (reader.Read()) {
							switch (reader.NodeType) {
								case XmlNodeType.Element:
									// Only Contents elements matter; ParseContentsXml consumes the
									// reader up to the matching end tag.
									if ("Contents" == reader.Name) {
										ParseContentsXml(reader, fileDatas);
									}
									break;
							}
						}
					}
				}

				return fileDatas;
			}

			/// <summary>
			/// Text is assigned according to the most recent start tag's name, so Key,
			/// LastModified, ETag and Size may appear in any order. Missing ones keep their
			/// defaults, including an empty key.
			/// </summary>
			private static void ParseContentsXml(XmlReader reader, Dictionary<string, FileData> fileDatas) {
				string key = string.Empty;
				FileData fileData = new FileData();
				string lastReaderName = string.Empty;

				while (reader.Read()) {
					switch (reader.NodeType) {
						case XmlNodeType.Element:
							lastReaderName = reader.Name;
							break;
						case XmlNodeType.Text:
							if ("Key" == lastReaderName) {
								key = reader.Value;
							} else if ("LastModified" == lastReaderName) {
								fileData.lastModified = reader.Value;
							} else if ("ETag" == lastReaderName) {
								fileData.eTag = reader.Value;
							} else if ("Size" == lastReaderName) {
								// An unparsable size becomes 0, since TryParse writes 0 on
								// failure.
								long.TryParse(reader.Value, out fileData.size);
							}
							break;

						case XmlNodeType.EndElement:
							if ("Contents" == reader.Name) {
								// Dictionary.Add throws on a duplicate key, which fails the whole
								// parse.
								fileDatas.Add(key, fileData);
								return;
							}
							break;
					}
				}
			}
		}
	
		/// <summary>
		/// Shows the retry popup and waits until no popup remains open.
		/// </summary>
		private static IEnumerator ShowNetworkWarningPopup(MonoBehaviour obj)
		{
			string title = StringTable.Instance.GetItem("DOWNLOAD_RETRY_TITLE");
			string contents = StringTable.Instance.GetItem("DOWNLOAD_RETRY_DESC");

			// The popup's click action does not resume the caller. It stops every coroutine on
			// obj, including the waiting sync, and starts GameManager.SystemReset.
			UIPopupActivity.OnClickAction onClick = delegate () {
				obj.StopAllCoroutines();
				obj.StartCoroutine(GameManager.SystemReset());
			};
			UIPopupUtil.ShowCommonPopup(title, contents, true, onClick);

			while (MonoSingleton<UIPopupManager>.instance.Count > 0)
				yield return null;
		}

		/// <summary>
		/// Lets a pack's info block hold only its name-to-length dictionary, so downloaded bytes
		/// make no other type.
		/// </summary>
		private sealed class PackInfoBinder : System.Runtime.Serialization.SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Accepts only Dictionary<string,int>, KeyValuePair<string,int> and core-library
				// types implementing IEqualityComparer<string>, the comparer a dictionary
				// serializes with it. A name that does not resolve gives a null type and is
				// rejected like any other.
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == typeof(Dictionary<string, int>) || type == typeof(KeyValuePair<string, int>)
					|| (type != null && type.Assembly == typeof(object).Assembly && typeof(IEqualityComparer<string>).IsAssignableFrom(type)))
					return type;
				throw new System.Runtime.Serialization.SerializationException("Unexpected type in pack info: " + typeName);
			}
		}
	}
}
