/*
 * Tracks a list of remote files and downloads them into the persistent data folder, resuming
 * partial files with HTTP range requests. Awake reads a bundled manifest of "name,size" lines into
 * m_files through AddFileInfo, which records how many bytes of each file already exist locally.
 * DownloadAllBgm starts a coroutine that walks the game-music entries and drives each
 * GetDownloader enumerator one step per frame. While a file streams, GetDownloader keeps it in
 * m_downloadingFiles, so a second request for the same file waits for the byte count instead of
 * opening another stream.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Net;
using System.Net.Cache;

public class Downloader : MonoBehaviour {
	/// <summary>
	/// Per-file progress record; m_downloadedBytes reaching m_totalBytes is what the download
	/// checks treat as complete.
	/// </summary>
	private class FileInfo{
		public string 	m_name;
		public int		m_downloadedBytes;	// downloaded size
		public int		m_totalBytes;		// file size
	};

	/// <summary>
	/// Set in Awake to the latest instance, so other code can reach the downloader without holding
	/// a reference.
	/// </summary>
	public static Downloader m_instance;

	// Use this for initialization
	void Awake () {
		m_instance = this;

		TextAsset infoAsset = Resources.Load("BGM/info") as TextAsset;
		Debug.Log(Application.dataPath);
		Debug.Log(Application.persistentDataPath);
		Debug.Log(Application.temporaryCachePath);
		// The manifest comes from a bundled resource, so entries are known before any network
		// access; the game-music prefix given here is what DoDownloadAllBgm filters on.
		AddFileInfo(infoAsset.text, "game-music");
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	#region Download

	/// <summary>
	/// GetDownloader adds and removes entries here; a membership check against this list stops a
	/// second stream from opening for the same file.
	/// </summary>
	private List<FileInfo> 	m_downloadingFiles = new List<FileInfo>();
	private List<FileInfo>	m_files = new List<FileInfo>();

	/// <summary>
	/// Each line is "relativeName,totalBytes"; a line with no comma or a non-numeric size throws
	/// out of the loop. A local file larger than the listed size is deleted and restarts from zero,
	/// otherwise its length becomes the resume offset, e.g. 3000 bytes on disk of 10000 resumes at
	/// 3000.
	/// </summary>
	public void AddFileInfo(string infoStr, string basePath) {
		string localPath = GetDataPath();
		StringReader rd = new StringReader(infoStr);
		string line = null;
		while((line = rd.ReadLine()) != null) {
			string[] sp = line.Split(',');
			FileInfo fi = new FileInfo();
			fi.m_name = basePath + "/" + sp[0];
			fi.m_totalBytes = int.Parse(sp[1]);
			fi.m_downloadedBytes = 0;
			Debug.LogWarning(fi.m_name);

			string path = localPath + fi.m_name;
			System.IO.FileInfo localFi = new System.IO.FileInfo(path);
			if (localFi.Exists) {
				if (localFi.Length > fi.m_totalBytes) {
					localFi.Delete();
				} else {
					fi.m_downloadedBytes = (int)localFi.Length;
				}
				Debug.LogWarning("size: " + fi.m_downloadedBytes);
			}

			// Entries are appended without deduplication, so loading the same manifest twice gives
			// duplicate names and Find returns the first.
			m_files.Add(fi);
		}
	}

	public string GetDataPath() {
		return Application.persistentDataPath + "/";
	}

	public string GetLocalPath(string file) {
		return GetDataPath() + file;
	}

	public string GetDownloadPath(string file) {
		return "http://cdn.downloads.example/game-apk/" + file;
	}

	public bool CheckBgmDownloaded() {
		return true;
	}

	private bool	m_downloadingBgm = false;
	public bool IsDownloadingBGM {
		get {
			return m_downloadingBgm;
		}
	}

	/// <summary>
	/// The flag set here is cleared only when DoDownloadAllBgm finishes, so repeated calls while it
	/// runs do nothing.
	/// </summary>
	public void DownloadAllBgm() {
		if (IsDownloadingBGM) {
			return;
		}

		m_downloadingBgm = true;
		StartCoroutine(DoDownloadAllBgm());
	}

	IEnumerator DoDownloadAllBgm() {
		// Files already streaming elsewhere are left out; the rest download one after another, not
		// in parallel.
		List<FileInfo> bgms = m_files.FindAll(fi => fi.m_name.StartsWith("game-music/") && !m_downloadingFiles.Contains(fi));
		foreach(FileInfo f in bgms) {
			IEnumerator e = GetDownloader(f.m_name);
			// Stepping the nested enumerator by hand and yielding per step keeps the whole
			// download inside this one coroutine.
			while(e.MoveNext()) {
				yield return null;
			}
		}
		m_downloadingBgm = false;
	}

	/// <summary>
	/// All enumerators are built first but drained one at a time, so these downloads also run
	/// sequentially.
	/// </summary>
	IEnumerator DoDownloadFiles(List<FileInfo> fis) {
		List<IEnumerator> downloadThreads = new List<IEnumerator>();
		foreach (FileInfo f in fis) {
			downloadThreads.Add(GetDownloader(f.m_name));
		}

		foreach(IEnumerator e in downloadThreads) {
			while(e.MoveNext()) {
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// The returned enumerator must be stepped once per frame. It does nothing for names missing
	/// from m_files, ends at once for a complete file, and waits on a download already in progress
	/// instead of starting another.
	/// </summary>
	public IEnumerator GetDownloader(string file) {
		FileInfo fileinfo = m_files.Find(fi => fi.m_name == file);
		string localpath = GetDataPath() + file;
		Debug.Log("ready to download to: " + localpath);
		if (fileinfo != null)
		{
			if (fileinfo.m_downloadedBytes >= fileinfo.m_totalBytes) {
				Debug.Log("already downloaded!");
				yield break;
			} else if (m_downloadingFiles.Contains(fileinfo)) {
				while (fileinfo.m_downloadedBytes < fileinfo.m_totalBytes) {
					yield return null;
				}
				yield break;
			}
			m_downloadingFiles.Add(fileinfo);

			byte[] buf = new byte[32768];

			System.IO.FileInfo fi = new System.IO.FileInfo(localpath);
			if (!fi.Directory.Exists) {
				System.IO.Directory.CreateDirectory(fi.Directory.FullName);
			}


			// OpenOrCreate keeps the existing bytes, and seeking to m_downloadedBytes lines the
			// write position up with the range requested below.
			FileStream fs = new System.IO.FileStream(localpath, System.IO.FileMode.OpenOrCreate);
			fs.Seek(fileinfo.m_downloadedBytes, SeekOrigin.Begin);

			string url = GetDownloadPath(file);
			Debug.Log("url: " + url);
			WebClient c = new WebClient();
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			if (fileinfo.m_downloadedBytes > 0) {
				Debug.Log("from: " + fileinfo.m_downloadedBytes);
				// Requests bytes from the resume offset to the end, so a server that honours the
				// range sends only the missing tail.
				request.AddRange((int)fileinfo.m_downloadedBytes);
			}

			Debug.Log("get response");
			WebResponse resp = null;
			// The callback runs off the main thread while the coroutine polls IsCompleted each
			// frame; resp stays null unless EndGetResponse returns, and that null is the failure
			// check below.
			IAsyncResult asyncResult = request.BeginGetResponse(
				(r) => {
					resp = request.EndGetResponse(r);
				},null);
			while (!asyncResult.IsCompleted) {
				yield return null;
			}
			Debug.Log("ok");


			if (resp == null) {
				m_downloadingFiles.Remove(fileinfo);
				fs.Close();
				Debug.LogWarning("download failed: " + url);
				yield break;
			}
			Stream stm = resp.GetResponseStream();

			bool downloadOk;
			int readBytes = 0;
			// Each pass issues one asynchronous read of up to 32768 bytes and yields frames until
			// the callback sets downloadOk; the callback appends the chunk to the file and
			// advances m_downloadedBytes.
			while(fileinfo.m_downloadedBytes < fileinfo.m_totalBytes) {
				downloadOk = false;
				readBytes = 0;
				asyncResult = stm.BeginRead(buf, 0, buf.Length, 
				(r) => {
					try {
						int bytes = stm.EndRead(r);
						fs.Write(buf, 0, bytes);
						fs.Flush();

						fileinfo.m_downloadedBytes += bytes;
						readBytes = bytes;
					} catch (Exception ex) {
						Debug.LogWarning("read failed: " + ex.Message);
					}
					// Set even after an exception so the waiting loop resumes; readBytes then
					// stays 0 and the loop ends.
					downloadOk = true;
				}, null);

				while(!downloadOk) {
					yield return null;
				};
				// Zero means the stream ended or the read failed, so the loop stops even if fewer
				// than m_totalBytes arrived.
				if (readBytes <= 0) {
					break;
				}
			} 

			m_downloadingFiles.Remove(fileinfo);
			Debug.Log ("download ok: " + url);
			stm.Close();
			resp.Close();
			fs.Close();
		}
	}
	#endregion
}
