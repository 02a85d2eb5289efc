/*
 * Wraps one BestHTTP download in a coroutine-friendly object with WWW-style accessors; MoveNext
 * stays true until the request finishes, so a coroutine can yield on it. The constructor resolves
 * the host through HTTPDNS, picks a mode from the file name, reconciles any earlier partial
 * download and sends the request. DownloadFile then receives every state change. In cache mode the
 * response streams into a .tmp file, while the byte count and total length are kept in
 * PlayerPrefs, so a later instance can resume with a Range request. On success the file is read
 * into memory and deleted.
 */
using System;
using System.Collections;
using UnityEngine;
using BestHTTP;
using System.Text;
using System.IO;
using System.Collections.Generic;


public sealed class WWWBestHttp : IEnumerator,IDisposable,IEnumerator<HTTPRequest>//WWW
{
	/// <summary>
	/// Keys, the temp file and the mode all derive from the last URL segment only, so two URLs with
	/// the same file name share one cache entry.
	/// </summary>
	private const string PlayerPrefsKey_DownProg="Downloaded_";
	private const string PlayerPrefsKey_DownLength="DownloadLength_";
	private const string cacheFileExt=".tmp";

	private enum DownloadMode{
		DM_HTTP_Cache=0,//HTTP带缓存下载
		DM_HTTP_NoCache=1, //HTTP不带缓存下载（version） 严格限制：1.必须基于HTTP,2.Mime-Type必须为"text/plain"
	}

	private HTTPRequest request;
	private Uri uri;
	private byte[] Data;
	private string dataAsText;
	private Texture2D dataAsTexture2D;

	DownloadMode downloadMode;
	string _error;
	private int _downloaded;
	private int _downloadLength;
	private string KeyDownProg;
	private string KeyDownLength;
	private string downFileName;
	public WWWBestHttp(string url):this(url,true){
	}
		
	private int fragmentSize=4096; //4*1024 = 4k

	public WWWBestHttp(string _url,bool useCache)
	{
		//域名解析
		string downloadUrl, hostsName;
		// downloadUrl is the address actually requested, and the Host header carries hostsName.
		UnityToLua.GetIpByHTTPDNSAsync(_url, out downloadUrl, out hostsName);

		downFileName = getDownFileName(downloadUrl);
		KeyDownProg = getPlayerPrefsKey_DownProg();
		KeyDownLength = getPlayerPrefsKey_DownLength();
		Debug.LogWarning("WWWBestHttp download:"+_url+", downFileName:"+downFileName);
		// The mode must be chosen before checkCacheFile, which does nothing outside cache mode,
		// and the Range offset below relies on the key that checkCacheFile leaves behind.
		AutoChooseDownloadMode(useCache);
		checkCacheFile();

		_error = string.Empty;
		Data = null;
		
		uri = new Uri (downloadUrl);
		request = new HTTPRequest (uri, DownloadFile);
		
		request.AddHeader("Host", hostsName); //添加域名
		//不知道为什么，webgl平台下Timeout不为MaxValue的话，取值会出错，变成System.TimeSpan类型，因此变为MaxValue保证至少不会发生这种情况。
		request.Timeout = TimeSpan.MaxValue;
		request.IsKeepAlive = true;
		// Used only in no-cache mode; in cache mode, progress comes from ProcessFragments and
		// counts from the resumed offset.
		request.OnProgress = (_request, _downloaded, _downloadLength)=>{
			if(downloadMode == DownloadMode.DM_HTTP_NoCache){
				this._downloaded = _downloaded;
				this._downloadLength = _downloadLength;
				_progress=_downloadLength==0?
					0:
					(float)_downloaded/_downloadLength;
			}
		};

		if(downloadMode == DownloadMode.DM_HTTP_Cache){
			if(PlayerPrefs.HasKey(KeyDownProg)){ //HTTP_Cache
				// The key survives checkCacheFile only when it matches a valid partial file, so
				// the request resumes from that many bytes; otherwise it starts at 0.
				request.SetRangeHeader(PlayerPrefs.GetInt(KeyDownProg));
			}else{
				PlayerPrefs.SetInt(KeyDownProg,0);
			}

			// The .tmp file serves as the cache, so BestHTTP's own cache is off and data arrives
			// as fragments of fragmentSize bytes.
			request.DisableCache=true;
			request.UseStreaming=true;
			request.StreamFragmentSize=fragmentSize;
		}else{
			request.DisableCache = false;
			request.UseStreaming=false;
		}
		request.Send();
	}
	//IEnumerator<HTTPRequest> Implementation
	HTTPRequest IEnumerator<HTTPRequest>.Current {
		get { return request; }
	}

	private void AutoChooseDownloadMode(bool useCache){
		//切换 -> 无扩展名或.ini、.txt文件不用缓存
		bool hasExtention=downFileName.Contains(".") && !downFileName.Contains(".ini") && !downFileName.Contains(".txt");
		if(!hasExtention){
			downloadMode=DownloadMode.DM_HTTP_NoCache;
		}else{
			downloadMode=useCache?DownloadMode.DM_HTTP_Cache:DownloadMode.DM_HTTP_NoCache;
		}
	}

	
	
	//析构函数
	~WWWBestHttp(){
		Dispose();
	}
	


	private bool _isDone;
	//return Completed or Error
	public bool isDone{
		get{ 
			// A disposed object has no request and counts as done.
			if(request == null)
				return true;
			return _isDone;
		}
	}
	public string url{
		get{return uri.AbsoluteUri;}
	}
	public string hostname{
		get{ return uri.DnsSafeHost;}
	}
	public string error{
		// An empty error becomes null, so callers can test for null.
		get{ return string.IsNullOrEmpty (_error) ? null : _error; }
	}
	private float _progress;
	public float progress{
		get{
			return _progress;
		}
	}
	public int downloaded{get { return _downloaded;} }
	public int downloadLength{ get { return _downloadLength;} }
	public string text{
		get {
			if(Data==null)
				return string.Empty;
			if (! string.IsNullOrEmpty (dataAsText)) {
				return dataAsText;
			}
			// Decoded as UTF-8 once and cached; without data, the result is an empty string.
			return dataAsText = Encoding.UTF8.GetString (Data, 0, Data.Length);
		}
	}
	public Texture2D texture{
		get{
			if(Data == null)
				return null;
			if (dataAsTexture2D != null)
				return (dataAsTexture2D);
			
			// LoadImage resizes this 0×0 texture to the image; the texture is created once and
			// then reused.
			dataAsTexture2D = new Texture2D (0, 0, TextureFormat.ARGB32, false);
			dataAsTexture2D.LoadImage (Data);
			return dataAsTexture2D;
		}
	}
	public byte[] bytes{
		get{return Data;}
	}
	public int size{
		get {
			return Data != null ? Data.Length : 0;
		}
	}
	//clean data
	public void Dispose(){
		// After Dispose the request is null, so isDone is true and later callbacks are ignored.
		if (request == null) 
			return;
		Data = null;
		request.Dispose();
		request = null;
	}
	
	////
	private void DownloadFile(HTTPRequest req, HTTPResponse resp){
		// Ignores callbacks once a result or error has been recorded, or after Dispose.
		if (isDone)
			return;

		switch (req.State) {
			// Streaming is still in progress, get the current chunk streamed in abckground. Can happen multiple times.
			case HTTPRequestStates.Processing:
				if(downloadMode ==DownloadMode.DM_HTTP_Cache){
					// The total is stored only when none is saved yet. On a resumed request,
					// content-length counts only the remaining range, so the saved full size is
					// kept.
					if(!PlayerPrefs.HasKey(KeyDownLength)){
						string downloadLength = resp.GetFirstHeaderValue("content-length");
						if(!string.IsNullOrEmpty(downloadLength)){
							_downloadLength=int.Parse(downloadLength);
							PlayerPrefs.SetInt(KeyDownLength,_downloadLength);
						}
					}
					
					ProcessFragments (resp.GetStreamedFragments ());
					if(resp.IsStreamingFinished){
						Debug.LogWarning("===DownloadSuccess while Processing With Cache ---:"+resp.IsSuccess+"\n url:" + this.url);
					}
				}
				break;
				
				// The request finished without any problem.
			case HTTPRequestStates.Finished:
				if(resp.IsSuccess) {
					bool downSuccess=false;
					if(downloadMode == DownloadMode.DM_HTTP_Cache){
						/***流模式下数据只能通过Fragment获得
						 **/
						ProcessFragments (resp.GetStreamedFragments ()); //断点续传分片文件传输 时会也会进这里
						// In cache mode, success also requires the stream to be complete;
						// otherwise the download is reported as an error.
						if(resp.IsStreamingFinished){
							downSuccess=true;
						}
					}else{
						downSuccess=true;
					}
					if(downSuccess){
						AfterDownloadSuccess ();
					}else{
						_error = string.Format("Download:{0} Finished, DownMode:{1}, but status is no OK.",downFileName,downloadMode);
						Debug.LogError(_error);
					}
				}else{
					_error = string.Concat ("Download ",downFileName," Fail, State:",req.State,", prog:",downloaded,"/"
				                        ,downloadLength,"\nIsSuccess:"
				                        ,req.Response!=null?req.Response.IsSuccess+", code="+req.Response.StatusCode+"\n":"No Response"
				                        	  , req.Exception != null ? req.Exception.Message +"\n"+req.Exception.StackTrace : "No Exception");
					Debug.LogError (_error);
				}
				// Every terminal state below also sets _isDone, which makes MoveNext return false.
				_isDone=true;
				break;
				// Ok, request finished with error. Some kind of network error occurred.
			case HTTPRequestStates.Error:
				_error = "Request Finished with Error! "+(req.Exception != null ? (req.Exception.Message+"\n"+req.Exception.StackTrace) : "No Exception");
				Debug.LogError(_error);
				_isDone=true;
				break;
				
				// The request was aborted.
			case HTTPRequestStates.Aborted:
				_error="Request Aborted!";
				Debug.LogWarning(_error);
				_isDone=true;
				break;
				
				// Connecting to the server is timed out.
			case HTTPRequestStates.ConnectionTimedOut:
				_error="Connection Timed Out!";
				Debug.LogError(_error);
				_isDone=true;
				break;
				// The request didn't finished in the given time.
			case HTTPRequestStates.TimedOut:
				_error="Processing the request Timed Out!";
				Debug.LogError(_error);
				_isDone=true;
				break;
			// Other states are only logged and leave the download running.
			default:
				Debug.Log("status:"+req.State);
				break;
		}
	}
	
	private void ProcessFragments(List<byte[]> fragments)	{
		if(fragments != null && fragments.Count > 0)	{
			string filePath=getDownFileCacheFullPath();
			// Fragments are appended in arrival order, and the count is saved after each batch so
			// a restart can resume from what is on disk; 4096 of 10000 bytes gives progress
			// 0.4096.
			using (var fs =new FileStream(filePath, FileMode.Append)){
                for(int i = 0; i < fragments.Count; ++i)
                {
                    fs.Write(fragments[i], 0, fragments[i].Length);
					_downloaded+=fragments[i].Length;
                }
            }
			PlayerPrefs.SetInt(KeyDownProg,_downloaded);
			PlayerPrefs.Save();
			// Progress stays 0 while the total length is unknown.
			_progress=_downloadLength==0?
				0:
				(float)_downloaded/_downloadLength;
		}
	}

	private bool checkCacheFile(){
		if(downloadMode==DownloadMode.DM_HTTP_Cache){
			string filePath=getDownFilePath();
			if(!Directory.Exists(filePath)){
				Directory.CreateDirectory(filePath);
			}

			bool doDelete=false,
			prefsExist=PlayerPrefs.HasKey(KeyDownProg),
			fileExist=File.Exists(getDownFileCacheFullPath());
			//让prefs（downloaded、downloadLength）和文件一定保持绑定关系
			if(prefsExist && fileExist){
				_downloaded=PlayerPrefs.GetInt(KeyDownProg);
				_downloadLength=PlayerPrefs.GetInt(KeyDownLength);
				FileInfo fi = new FileInfo(getDownFileCacheFullPath());
				Debug.Log("FIND CACHE!!! "+getDownFileCacheFullPath()+", "+_downloaded+","+fi.Length+"/"+_downloadLength );
				if(_downloaded != fi.Length ){
					Debug.LogWarning("CACHE SIZE ERROR "+_downloaded+" -> "+fi.Length);
					_downloaded=(int)fi.Length;
					PlayerPrefs.SetInt(KeyDownProg,_downloaded);
				}
				if(_downloaded >= downloadLength){
					Debug.LogWarning("CACHE SIZE ERROR: redownload "+_downloaded+" -> "+_downloadLength);
					doDelete=true;
				}
			}else{
				doDelete=true;
			}

			// Discarding clears both keys and the file, so a fresh download starts at byte 0.
			if(doDelete){
				_downloaded=0;
				Debug.Log("Delete CACHE!!! "+getDownFileCacheFullPath()+", "+prefsExist+", "+fileExist);
				PlayerPrefs.DeleteKey(KeyDownProg);
				PlayerPrefs.DeleteKey(KeyDownLength);

				if(fileExist)
					File.Delete(getDownFileCacheFullPath());
			}
			// Returns true only when a partial file is kept for resuming.
			return !doDelete;
		}
		else
			return false;
	}

	private void AfterDownloadSuccess(){
		if(downloadMode==DownloadMode.DM_HTTP_Cache){
			string filePath = getDownFileCacheFullPath ();

			// The keys are cleared before the file is read and deleted, so a later instance starts
			// a new download.
			if(PlayerPrefs.HasKey(KeyDownProg)){
				PlayerPrefs.DeleteKey(KeyDownProg);
				PlayerPrefs.DeleteKey(KeyDownLength);
				PlayerPrefs.Save();
			}

			//读取临时文件后删除临时文件
			Data=File.ReadAllBytes(filePath);		
			File.Delete (filePath);
		}else {
			// No-cache mode takes the body that BestHTTP held in memory.
			Data = request.Response.Data;
		}
		Debug.Log("AfterDownloadSucces 2: size:"+ Data.Length+"\n url:"+url);
	} 
	
	
	
	////路径获取
	private string getDownFileName(string url){
		// Takes everything after the last '/', including any query string; a URL ending in '/'
		// gives an empty name, which selects no-cache mode.
		int fileNameIndex = url.LastIndexOf ("/") + 1;// 字符串截取
		return url.Substring(fileNameIndex,url.Length-fileNameIndex);
	}
	private string getDownFilePath(){
		return MethodLibrary.ApplicationPath ();
	}
	/**文件真实全路径*/
	private string getDownFileFullPath(){
		return getDownFilePath()+downFileName;
	}
	/**缓存全路径*/
	private string getDownFileCacheFullPath(){
		// The temp file path is MethodLibrary.ApplicationPath() followed directly by the file name
		// and .tmp.
		return getDownFileFullPath()+cacheFileExt;
	}
	///**真实信息对应的KEY*/
	private string getPlayerPrefsKey_DownProg(){
		return PlayerPrefsKey_DownProg+downFileName;
	}
	private string getPlayerPrefsKey_DownLength(){
		return PlayerPrefsKey_DownLength+downFileName;
	}


	#region IEnumerable implementation

	public object Current {
		get {
			// Yields nothing; the coroutine only polls MoveNext until the download is done.
			return null;
		}
	}

	public bool MoveNext ()
	{
		return !_isDone;
	}

	public void Reset ()
	{
		// The enumeration cannot start over.
		throw new NotSupportedException ();
	}

	#endregion
}
