/*
 * Drives the startup update flow for a Unity game. It copies packaged asset bundles into a
 * writable folder on first run, asks a version server for the current package and asset versions,
 * then downloads an INI asset list. From that list it either prompts for a new app package or
 * downloads changed bundles, checking each against its MD5. Finally it loads every bundle into
 * AssetsDic and starts Lua. Control passes across frames through static flags: CheckFiles sets
 * needConnectUpdateServer, FixedUpdate contacts the server, CheckVersion sets GetVersion, and
 * Update reacts to it. Downloads share the downloaded/downloadLength counters, the Rtype state and
 * PlayerPrefs keys that let a streamed download resume.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.UI;
using BestHTTP;
using System;
using System.Collections.Generic;

public class AssetsBundleControl : MonoBehaviour {
	/// <summary>
	/// Static copy of the inspector value publishPlatform_, assigned in Start; it is the index into
	/// Cf and updateApp_web.
	/// </summary>
	public static PublishPlatformType PublishPlatform = PublishPlatformType.外网_lanbevio;

	[Header("******************************")]
	public PublishPlatformType publishPlatform_ = PublishPlatformType.外网_lanbevio;
	[Header("******************************")]
	public bool   IsChinese = true;
	public bool   isGovernment = false;
	public static bool useHTTPDNS = true;
	public static bool isInBriveBexCenter = false;

	/// <summary>
	/// When true, any version-server reply is consumed by loading the bundles listed in the local
	/// Version.txt, and no INI or asset download starts.
	/// </summary>
	public bool NotUpdate = true;
	/// <summary>
	/// Loaded bundles keyed by bundle name without extension, shared statically so other code can
	/// reach them through GetAssetBundle.
	/// </summary>
	public static Dictionary<string,AssetBundle> AssetsDic = new Dictionary<string, AssetBundle>();
	/// <summary>
	/// DM_HTTP streams fragments into a .tmp file and can resume through a Range header. Any other
	/// mode keeps the whole response in memory and writes it when done.
	/// </summary>
	public  DownloadMode downloadMode = DownloadMode.DM_HTTP_NoCache;
	public UnityToLua UTL;
	public Slider progressSlider;
	public Text progressMes;
	public Text progressValue;
	public GameObject askPanel;

	private HTTPRequest requestDownload;
	/// <summary>
	/// Bytes received so far and expected total for the current download. The progress callback,
	/// ProcessFragments, checkCacheFile and Update all read or write these.
	/// </summary>
	private int downloaded = 0;
	private int downloadLength = 0;
	/// <summary>
	/// Size in bytes of each streamed fragment in DM_HTTP mode (4 * 1024 = 4096).
	/// </summary>
	private int fragmentSize = 4 * 1024;
	private string downFileName;
	private string status;
	/// <summary>
	/// While true, an existing bundle whose MD5 differs from the list triggers a prompt. JumpOrQuit
	/// sets it false so existing files are kept without checking.
	/// </summary>
	private bool AskUpdate = true;
	private string inifileStrs = string.Empty;
	/// <summary>
	/// Base URL for the platform folder, later extended to an AssetsList_N.ini address and then
	/// replaced by the INI's own AssetsUrl value.
	/// </summary>
	public static string assetsUrl=string.Empty;
	/// <summary>
	/// Integer part of Application.version, set in Start; compared against the server's BigVersion
	/// and the stored GameVersion.
	/// </summary>
	public static int myBigVersion = 1;
	public static int myAssetsVersion = 1;
    public string OriBundleID = "com.example.dds";
    private string apkName;

	private string AssetsPath;
	public  string assetsUrl_1=string.Empty;
	private string versionUrl=string.Empty;
	private string publicpath=string.Empty;
	private string inipath=string.Empty;
	private string versionpath=string.Empty;
	private string FilesPath=string.Empty;
	private int myPlatformID = 1;//默认为1 android

	private static string[] web_sg;
	/// <summary>
	/// Indexed by (int)PublishPlatform in GetCurrentConfig, initPath and FixedUpdate, so entry
	/// order must follow the PublishPlatformType values.
	/// </summary>
	public static Config[] Cf = 
	{
		new Config("内网_程序", "https://dev-d.update.example/Downloads/dadishu/", "192.168.7.8", 9999, 117,10000),
		new Config("内网_测试", "https://test-d.update.example/downloads/dadishu/", "192.168.3.2", 8688, 117,10000),
        new Config("外网_lanbevio", "https://d.update.example/download/update/dadishu/", "g1.gameserver.example", 8688, 117,10000),
		new Config("priterel", "http://203.0.113.89/Update/M/dds/", "203.0.113.89", 8688, 117,10000),
		new Config("冠通_发布", "http://update1.partner.example/Update/M/dds/", "syupdate.partner.example", 8557, 117,10000),
		new Config("外网_马甲包", "http://d.update.example/download/update/dadishu/", "g1.gameserver.example", 8688, 117,20001)
	};
	//与Cf对应
	public static  string[] updateApp_web={
		"http://192.168.1.223:40002/api/",//内网_程序
		"http://192.168.1.223:40002/api/",//内网_测试
		"https://syver-api.gameserver.example/api/",	//外网亲朋棋牌
		"http://203.0.113.93:801/api/", //priterel
		"http://sy.partner.example/api/", //priterel
		"https://syver-api.gameserver.example/api/", //外网亲朋棋牌_马甲包
	};
	/// <summary>
	/// Set by CheckFiles once local files are ready; FixedUpdate clears it and contacts the update
	/// server exactly once per set.
	/// </summary>
	private static bool needConnectUpdateServer = false;
	/// <summary>
	/// Reply flag written by CheckVersion and read by Update: 1 means versions were received, -1
	/// means the server gave none, 0 means nothing pending.
	/// </summary>
	private static int GetVersion = 0;
	/// <summary>
	/// Logs an error when no value has been set, but still returns the null array to the caller.
	/// </summary>
	public  static string[] getWebSg()
    {
		if (web_sg == null) {
			Debug.LogError ("Assetbundlecontrol  web_sg==null");
		}
		return web_sg;
	}

	public  static void setWebSg(string[] value){
		web_sg = value;
	}


    private bool bCheckFiles = false;
	private static int BigVersion = 0;
	private static int AssetsVersion = 0;
	private static int ApkSize = 0;
	public static int nCurAVersion = 11;
	private WWW updatewww;
    private bool hotUpdate = true;
	/// <summary>
	/// Picks the Cf entry that matches the static PublishPlatform, not the inspector field.
	/// </summary>
	public static Config GetCurrentConfig()
	{
		int index = ((int)PublishPlatform);
		return Cf[index];
	}

	void OnDestroy()
	{
		AbortDownload ();
	}

	/// <summary>
	/// Callbacks are cleared before Abort so neither DownloadLargeFile nor the progress lambda runs
	/// on this object after it is destroyed. Requests that are already finished are left alone.
	/// </summary>
	private void AbortDownload()
	{
		if (requestDownload != null && requestDownload.State < HTTPRequestStates.Finished) {
			requestDownload.OnProgress = null;
			requestDownload.Callback = null;
			requestDownload.Abort ();
		}
	}

	/// <summary>
	/// Chooses what Retry and Cancel do and, through getDownFilePath and getDownFileName, where a
	/// download is saved and how its name is cut.
	/// </summary>
	private enum RetryType:int
	{
		reConnect = 0,
		dowloadVersion = 1,
		installApk = 2,
		dowloadAssets = 3,
	}

	private enum TipEnum
	{
		EXTRACT = 0,
		CHECK = 1,
		DOWNLOAD = 2,
		DOWNLOAD_ASSETS = 3,
		INSTALL = 4,
		NEWVERSION = 5,
		NEWASSETS = 6,
		LOADERROR = 7,
		ERROR = 8,
	}
	//个位是小版本更新，十位是大版本更新
	private static int m_isJump_v = 0;
	private List<string> luaFiles = new List<string>();
	/// <summary>
	/// Must be set before CreateLargeFileHTTPRequest is called, because the file name and folder
	/// for the download are derived from it.
	/// </summary>
	private RetryType Rtype;
	/// <summary>
	/// Format strings keyed by TipEnum.ToString(), picked by GetMessageTip according to IsChinese;
	/// the placeholders must match the arguments passed at each call.
	/// </summary>
	private Dictionary<string,string> ChineseTip = new Dictionary<string, string>()
	{
		{TipEnum.EXTRACT.ToString(),"正在解压资源：{0}"},
		{TipEnum.CHECK.ToString(),"正在检查资源完整性:{0}"},
		{TipEnum.DOWNLOAD.ToString(),"正在下载：{0}\n {1}KB"},
		{TipEnum.DOWNLOAD_ASSETS.ToString(),"正在下载[{0}/{1}]：{2}"},
		{TipEnum.INSTALL.ToString(),"安装包已存在，请安装"},
		{TipEnum.NEWVERSION.ToString(),"有新版本，请更新。\n({0}->{1})  {2}KB"},
		{TipEnum.NEWASSETS.ToString(),"有新资源，是否更新？"},
		{TipEnum.LOADERROR.ToString(),"资源加载出错:{0}"},
		{TipEnum.ERROR.ToString(),"错误：{0}"}
	};
	
	private Dictionary<string,string> EnglishTip = new Dictionary<string, string>()
	{
		{TipEnum.EXTRACT.ToString(),"Extracting Assets:{0}"},
		{TipEnum.CHECK.ToString(),"Checking Assets:{0}"},
		{TipEnum.DOWNLOAD.ToString(),"DownLoading:{0}\n {1}KB"},
		{TipEnum.DOWNLOAD_ASSETS.ToString(),"DownLoading:{0}/{1}：{2}"},
		{TipEnum.INSTALL.ToString(),"Package has been in existence,Please install"},
		{TipEnum.NEWVERSION.ToString(),"There is a new version,Please update.\n({0}->{1})  {2}KB"},
		{TipEnum.NEWASSETS.ToString(),"There is a new Assets,Whether or not to update?"},
		{TipEnum.LOADERROR.ToString(),"Assets Load Error:{0}"},
		{TipEnum.ERROR.ToString(),"Error:{0}"}
	};

	// Use this for initialization
	void Start () {
		// Copied first because initPath and every later Cf lookup read the static field.
		PublishPlatform = publishPlatform_;
		// Only the integer part is kept; a version string of "3.7" gives 3.
		myBigVersion = (int)(float.Parse (Application.version));
		// initPath must run before CheckFiles so AssetsPath and versionpath are set.
		initPath ();
		if (!Directory.Exists (AssetsPath)) {
			Directory.CreateDirectory (AssetsPath); 
		}
		StartCoroutine(CheckFiles());	//获取Version.txt文件

	}
	public static string appPath = string.Empty;
	/// <summary>
	/// Sets every per-platform path and the platform ID sent to the update server. It is also
	/// called again from Update to reset assetsUrl when the saved INI has no AssetsUrl.
	/// </summary>
	private void initPath() {
		int index = ((int)PublishPlatform);
		appPath = MethodLibrary.ApplicationPath() + "/";
		// On Android streaming assets sit inside the package, so FilesPath is a jar: URL that only
		// WWW can read, and bundles go to persistentDataPath.
		if (Application.platform == RuntimePlatform.Android) {
			FilesPath = "jar:file://" + Application.dataPath + "!/assets/";
			publicpath = "/mnt/sdcard/qp.game.cache";
			AssetsPath = Application.persistentDataPath + "/AssetsFiles";
			assetsUrl = Cf [index].DefaultURL + "Android/";
			myPlatformID = 2;
		} else if (Application.platform == RuntimePlatform.OSXEditor) {
			FilesPath = "File:///" + Application.streamingAssetsPath + "/";
			publicpath = "C:/mnt/sdcard/qp.game.cache";
			AssetsPath = Application.dataPath + "/AssetsFiles";
			assetsUrl = Cf [index].DefaultURL + "IOS/";
			myPlatformID = 3;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			FilesPath = Application.dataPath + "/Raw/";
			publicpath = "C:/mnt/sdcard/qp.game.cache";
			AssetsPath = Application.persistentDataPath + "/AssetsFiles";
			assetsUrl = Cf [index].DefaultURL + "IOS/";
			myPlatformID = 1;
		} else {
			FilesPath = "File:///" + Application.streamingAssetsPath + "/";
			publicpath = "C:/mnt/sdcard/qp.game.cache";
			AssetsPath = Application.dataPath + "/AssetsFiles";
			assetsUrl = Cf [index].DefaultURL + "Android/";
			myPlatformID = 2;
		}
		// Keeps the platform base URL before Update rewrites assetsUrl into an INI address;
		// DownLoadUpdateFile reads this copy.
		assetsUrl_1 = assetsUrl;
		inipath = AssetsPath + "/AssetsList.ini";
		versionpath = AssetsPath + "/Version.txt";
	}
	/// <summary>
	/// Copies the packaged Version.txt and every file it lists into AssetsPath, but only when the
	/// package version is newer than the stored GameVersion. Either way it then raises
	/// needConnectUpdateServer.
	/// </summary>
	IEnumerator CheckFiles()//Version.txt及其列出的文件拷贝到AssetsPath目录下
    {
		string[] FilesLists = null;
		int LocalGameVersion = PlayerPrefs.GetInt ("GameVersion");
		int newGameVersion = myBigVersion;	//-1 once a file fails to copy, so the next start copies again
		UIDebug.Log ("包版本号为：" + myBigVersion + "本地版本号为：" + LocalGameVersion);

        // A fresh install stores GameVersion 0, so any package version of 1 or more copies the
        // files.
        if (myBigVersion > LocalGameVersion) {
            switch (Application.platform) {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsPlayer:
                // Desktop and iOS can read StreamingAssets directly, so the copy is synchronous
                // File.Copy with overwrite.
                FilesLists = File.ReadAllLines (Application.streamingAssetsPath + "/Version.txt");
                Debug.Log ("Version.txt=" + MethodLibrary.ArrayToString (FilesLists));
                for (int i = 0; i < FilesLists.Length; i++) {
                    try {
                        if (string.IsNullOrEmpty (FilesLists [i])) {
                            continue;
                        }
                        // Each line is name=md5=size; only the part before the first '=' is used
                        // as the file name.
                        string[] value = FilesLists [i].Split (new char[] { '=' });
                        if (progressMes != null) {
                            progressMes.text = string.Format (GetMessageTip (TipEnum.EXTRACT), value [0]);
                        }
                        File.Copy (Application.streamingAssetsPath + "/" + value [0], AssetsPath + "/" + value [0], true);
                    } catch (Exception e) {
                        newGameVersion = -1;
                        UIDebug.LogError ("version.txt Error:" + e.ToString ());
                    }
                }

				// The copied list becomes the local Version.txt, which Update and InitStartGame
				// read later.
				File.WriteAllText (versionpath, MethodLibrary.ArrayToString (FilesLists));
                PlayerPrefs.SetInt ("GameVersion", newGameVersion);
                break;
            case RuntimePlatform.Android:
                // Android reads through WWW, yielding one frame sequence per file.
                WWW inifilewww = new WWW (FilesPath + "Version.txt");    //streamingAssetsPath
                yield return inifilewww;

                if (inifilewww.isDone && string.IsNullOrEmpty(inifilewww.error))
                {
                    Debug.Log("Version.txt:\n" + inifilewww.text);
                    // Trim drops the trailing newline so no empty final entry is produced; empty
                    // lines are still skipped below.
                    FilesLists = inifilewww.text.Trim().Split('\n');
                    inifilewww.Dispose();
                    inifilewww = null;
                    for (int i = 0; i < FilesLists.Length; i++)
                    {
                        if (string.IsNullOrEmpty(FilesLists[i]))
                        {
                            continue;
                        }

                        string[] value = FilesLists[i].Split(new char[] { '=' });
                        inifilewww = new WWW(FilesPath + value[0]);
                        if (progressMes != null)
                        {
                            progressMes.text = string.Format(GetMessageTip(TipEnum.EXTRACT), value[0]);
                        }

                        yield return inifilewww;
                        try
                        {
                            if (inifilewww.isDone && string.IsNullOrEmpty(inifilewww.error))
                            {
                                File.WriteAllBytes(AssetsPath + "/" + value[0], inifilewww.bytes);
                            }
                            else
                            {
                                newGameVersion = -1;
                                UIDebug.LogError(inifilewww.error);
                            }
                        }
                        catch (Exception e)
                        {
                            newGameVersion = -1;
                            UIDebug.LogError(e.ToString());
                        }
                        inifilewww.Dispose();
                        inifilewww = null;
                    }

                    File.WriteAllText(versionpath, MethodLibrary.ArrayToString(FilesLists));
                    PlayerPrefs.SetInt("GameVersion", newGameVersion);
                }
                else
                {
                    // If Version.txt itself cannot be read, GameVersion -1 forces the copy again
                    // on the next start.
                    PlayerPrefs.SetInt("GameVersion", -1);
                    UIDebug.LogError("version.txt Error:" + inifilewww.error);
                }
                break;
            default:
                break;
            }
        }			
		// Raised even when nothing was copied, so FixedUpdate always contacts the server after
		// this coroutine.
		needConnectUpdateServer = true;
		yield return new WaitForFixedUpdate();
		yield break;
	}

	/// <summary>
	/// Encodes both choices as one number, tens digit for a skippable big update and ones digit for
	/// skippable assets. setIsJump(true, false) gives 10, so Cancel lets the user skip a new
	/// package but quits on new assets.
	/// </summary>
	public static void setIsJump(bool isbigjump, bool ishotJump)
	{
		m_isJump_v = 0;
		if (isbigjump == true) {
			m_isJump_v = m_isJump_v + 10;
		}
		if (ishotJump == true) {
			m_isJump_v = m_isJump_v + 1;
		}
	}

	/// <summary>
	/// Called with the server's reply. Only when both versions are zero or less is it treated as a
	/// failure (GetVersion -1); otherwise the values are stored for Update.
	/// </summary>
	public static void CheckVersion(int BVersion, int AVersion, int apksize)
	{
		UIDebug.Log (string.Format ("版本服务器。。。。。返回BigVersion={0}\tAssetsVersion={1}", BVersion, AVersion));
		if (BVersion <= 0 && AVersion <= 0) {
			GetVersion = -1;
			return;
		}

		BigVersion = BVersion;
		AssetsVersion = AVersion;
		ApkSize = apksize;
		GetVersion = 1;
	}
	/// <summary>
	/// Refreshes the progress widgets each frame and acts once on a pending GetVersion, resetting
	/// it to 0 before doing work so the branch does not repeat.
	/// </summary>
	void Update () {
		if (requestDownload != null) 
        {
			// With 51200 of 102400 bytes the text reads "50.00KB/100.00KB 50.00%".
			float value = (float)downloaded / downloadLength;
			if (progressSlider != null) 
            {
				progressSlider.value = value;
			}

			if (progressValue != null) 
            {
				progressValue.text = string.Format ("{0:f2}KB/{1:f2}KB {2:P2}", downloaded / 1024f, downloadLength / 1024f, value);
			}
		}
		try
        {
            // Clears GetVersion first, so the online and offline branches below do not run in the
            // same frame.
            if (NotUpdate == true && GetVersion != 0)
            {
				GetVersion = 0;
				if (File.Exists (versionpath)) {
					string[] lines = File.ReadAllLines (versionpath);
					for (int i = 0; i < lines.Length; i++) {
						if (string.IsNullOrEmpty (lines [i])) {
							continue;
						}
						string[] values = lines [i].Split (new char[]{ '=' });
						// A Version.txt entry "ui.u3d=..." gives asset name "ui" and path
						// AssetsPath/ui.u3d.
						int JLastIndex = values [0].LastIndexOf ('.');
						string assetName = values [0].Substring (0, JLastIndex);
						string assetsFilePath = string.Format ("{0}/{1}.u3d", AssetsPath, assetName);
						if (AssetsDic.ContainsKey (assetName)) {
							// Each bundle is first tried from the bytes returned by
							// EncryptionFile.LoadEncryption, then loaded as a plain file if that
							// returns null.
							AssetBundle AB = AssetBundle.LoadFromMemory (EncryptionFile.LoadEncryption (assetsFilePath));
							if (AB != null) {
								AssetsDic [assetName] = AB;
							} else {
								AssetsDic [assetName] = AssetBundle.LoadFromFile (assetsFilePath);
							}
						} else {
							AssetBundle AB = AssetBundle.LoadFromMemory (EncryptionFile.LoadEncryption (assetsFilePath));
							if (AB != null) {
								AssetsDic.Add (assetName, AB);
							} else {
								AssetsDic.Add (assetName, AssetBundle.LoadFromFile (assetsFilePath));
							}
						}
					}
					InitStartGame ();
				} else {
					UIDebug.Log ("未找到version.txt文件");
				}
			}
            // A server reply was received: the asset list URL is built and CheckAssets starts the
            // INI download.
            if (GetVersion == 1)//联网成功
            {
				// A stored value of 0 means no asset download has finished yet, so the server's
				// AssetsVersion is used instead.
				myAssetsVersion = PlayerPrefs.GetInt ("AssetsVersion");
				if (myAssetsVersion == 0) {
					myAssetsVersion = AssetsVersion;
				}
				GetVersion = 0;
				Debug.Log (string.Format ("服务器资源版本号：{0}.{1} 本地资源版本号为：{2}.{3}", 
					BigVersion, AssetsVersion, myBigVersion, myAssetsVersion));
				// A saved AssetsList.ini supplies the base URL; an empty AssetsUrl inside it
				// causes initPath to reset assetsUrl and a fresh address to be built below.
				bool needSetAssetsUrl = !File.Exists (inipath);
				if (!needSetAssetsUrl)
                {
					inifileStrs = File.ReadAllText (inipath);
					MyIniFile.GetSectionsValue (inifileStrs, "Option", "AssetsUrl", ref assetsUrl);
					if (string.IsNullOrEmpty (assetsUrl)) {
						Debug.LogWarning ("本地存在下载失败的ini文件， 重新下载");
						needSetAssetsUrl = true;
						initPath ();
					} else {
						assetsUrl = string.Format ("{0}AssetsList_{1}.ini", assetsUrl, AssetsVersion);
					}
				}
				// The EndsWith test stops a second AssetsList suffix being added. The larger of
				// the server asset version and the package version is used: AssetsVersion 3 with
				// myBigVersion 2 gives AssetsList_3.ini.
				if (needSetAssetsUrl && !assetsUrl.EndsWith (".ini")) {
					if (AssetsVersion >= myBigVersion)
                    {
						assetsUrl = string.Format ("{0}AssetsList_{1}.ini", assetsUrl, AssetsVersion);
					} else {
						assetsUrl = string.Format ("{0}AssetsList_{1}.ini", assetsUrl, myBigVersion);
					}
				}
				Debug.Log ("获取版本信息成功，资源文件URL：" + assetsUrl);
				CheckAssets ();
			}
			// No server versions were received: the asset version stored in the saved INI is used,
			// defaulting to "1", or the package version if there is no INI.
			if (GetVersion == -1)//联网失败
            {
				myAssetsVersion = PlayerPrefs.GetInt ("AssetsVersion");
				if (myAssetsVersion == 0) {
					myAssetsVersion = AssetsVersion;
				}
				GetVersion = 0;
				if (File.Exists (inipath)) {
					inifileStrs = File.ReadAllText (inipath);
					string version = "1";
					MyIniFile.GetSectionsValue (inifileStrs, "Option", "AssetsVersion", ref version);
					assetsUrl = string.Format ("{0}AssetsList_{1}.ini", assetsUrl, version);
				} else {
					assetsUrl = string.Format ("{0}AssetsList_{1}.ini", assetsUrl, myBigVersion);
				}
				Debug.Log ("获取版本信息失败，资源文件URL：" + assetsUrl);
				CheckAssets ();
			}
		}
        catch (Exception e)
        {
			
			Debug.Log ("Update:" + e.ToString ());
		}
	}

	/// <summary>
	/// Runs the update-server connection on the main thread once CheckFiles has raised the flag,
	/// passing the current Cf entry and the matching updateApp_web address.
	/// </summary>
	void FixedUpdate()
	{
		if (needConnectUpdateServer == true) {
			needConnectUpdateServer = false;
			int index = ((int)PublishPlatform);
			ConnectUpdate.Instance.ConnectUpdateServer (Cf [index].AssetsServerIP, Cf [index].AssetsServerPort, Cf [index].GameID, myPlatformID, updateApp_web [index]);
		}
	}

	/// <summary>
	/// INI and asset downloads only start while hotUpdate is true.
	/// </summary>
	void CheckAssets()
	{
		if (hotUpdate) {
			StartCoroutine (DownLoadIniFile ());
		}
	}

	/// <summary>
	/// Fetches update.txt from the platform base URL into persistentDataPath, and does nothing if
	/// the request fails.
	/// </summary>
	IEnumerator DownLoadUpdateFile()
	{
		Debug.Log ("DownLoadUpdateFile======" + assetsUrl_1);
		updatewww = new WWW (assetsUrl_1 + "update.txt");
		yield return updatewww;
		if (updatewww.isDone && string.IsNullOrEmpty (updatewww.error)) {
			File.WriteAllBytes (Application.persistentDataPath + "/update.txt", updatewww.bytes);
			Debug.Log ("DownLoadUpdateFile====2==" + Application.persistentDataPath);
		}
		updatewww.Dispose ();
		updatewww = null;
	}

	/// <summary>
	/// Downloads the asset list INI and decides the next step. A newer package leads to an install
	/// or download prompt; if the INI fails and there is no saved copy, a reconnect prompt is
	/// shown. Otherwise DownLoadAssets starts.
	/// </summary>
	IEnumerator DownLoadIniFile()
	{
		UnityToLua.monitor.Start (PerfMonitor.FaultID.INFO_UPDATE_CHECK,
			string.Format ("更新过程校验-ini:连接地址={0}, 版本号={1}, ", assetsUrl, myBigVersion + "." + myAssetsVersion),
			string.Empty, 0);
		string newAssetsUrl, hostname;
		// The URL is rewritten through UnityToLua.GetIpByHTTPDNSAsync, and the returned hostname
		// is sent as the Host header so the server still sees the original name.
		UnityToLua.GetIpByHTTPDNSAsync (assetsUrl, out newAssetsUrl, out hostname);
		Uri uri = new Uri (newAssetsUrl);
		HTTPRequest request = new HTTPRequest (uri);
		request.AddHeader ("Host", hostname);
		request.Send ();
		
		yield return StartCoroutine (request);
		if (request.State == HTTPRequestStates.Finished && request.Response.IsSuccess) {
			UnityToLua.monitor.End (PerfMonitor.FaultID.INFO_UPDATE_CHECK, string.Empty, false, string.Empty);

			string inifile = request.Response.DataAsText;
			Debug.Log ("Download ini OK:" + inifile);
			// A downloaded INI without VersionUrl is not saved; the previously saved text in
			// inifileStrs is used instead, and the coroutine stops if that has none either.
			MyIniFile.GetSectionsValue (inifile, "Option", "VersionUrl", ref versionUrl);
			if (string.IsNullOrEmpty (versionUrl)) {
				askPanel.SetActive (true);
				askPanel.transform.FindChild ("Message").GetComponent<Text> ().text = string.Format (GetMessageTip (TipEnum.ERROR), assetsUrl);
				Debug.LogError ("下载ini出错，使用本地ini");
				MyIniFile.GetSectionsValue (inifileStrs, "Option", "VersionUrl", ref versionUrl);
				if (string.IsNullOrEmpty (versionUrl)) {
					Debug.LogError ("本地ini读取出错，结束游戏， 或重新下载ini文件");
					request.Dispose ();
					yield break;
				}
			} else {
				File.WriteAllBytes (inipath, Encoding.UTF8.GetBytes (inifile));
				inifileStrs = inifile;
			}
			// The package file name comes from the last URL segment with the server version
			// inserted before the extension: "game.apk" with BigVersion 5 gives "game_5.apk" and
			// prefix "game".
			int lastIndex = versionUrl.LastIndexOf ("/") + 1;
			apkName = versionUrl.Substring (lastIndex, versionUrl.Length - lastIndex);
            int lastindexversion = apkName.LastIndexOf(".");
            string apkPrefix = apkName.Substring(0, lastindexversion);
            apkName = apkName.Insert(lastindexversion, "_" + BigVersion);
            if (Application.platform == RuntimePlatform.Android
				||Application.platform == RuntimePlatform.WindowsEditor) 
            {
				// An already downloaded package for the new version is offered for install,
				// skipping the download. Otherwise the saved download length, or ApkSize in KB
				// times 1024, is used for the prompt.
				if (myBigVersion < BigVersion)
                {
					if (File.Exists (publicpath + "/" + apkName)) {
						Rtype = RetryType.installApk;
						askPanel.SetActive (true);
						askPanel.transform.FindChild ("Message").GetComponent<Text> ().text = GetMessageTip (TipEnum.INSTALL);
						Debug.LogWarning ("安装APK包");
						request.Dispose ();
						yield break;
					}
					Rtype = RetryType.dowloadVersion;
					//记住文件size
					if (PlayerPrefs.HasKey(PlayerPrefsKey_DownLength))
                    {
						downloadLength = PlayerPrefs.GetInt(PlayerPrefsKey_DownLength);
					}
                    else
                    {
						downloadLength = ApkSize * 1024;
					}
					Debug.Log ("===downloadLength APK:" + downloadLength);
					askPanel.SetActive (true);
					askPanel.transform.FindChild ("Message").GetComponent<Text> ().text = string.Format (GetMessageTip (TipEnum.NEWVERSION), myBigVersion, BigVersion, ApkSize);
					Debug.LogWarning ("更新版本");
					request.Dispose ();
					yield break;
				} else {//已是最新版本，删除本游戏的旧APK
					// When up to date, every file matching prefix*.apk in publicpath is deleted,
					// which includes older downloaded versions.
					Debug.LogWarning ("删除旧APK版本, 除最新版以外的其它本游戏APK");
					if (!Directory.Exists (publicpath)) {
						Directory.CreateDirectory (publicpath);
					} 
					string[] apkFiles = Directory.GetFiles (publicpath,apkPrefix + "*.apk");
					foreach (var filePath in apkFiles) {
						Debug.Log ("Delete old version APK:" + filePath);
						File.Delete (filePath);
					}
				}
			}
            else if (Application.platform == RuntimePlatform.IPhonePlayer) 
            {
				// iOS cannot install a package here, so the prompt only leads Retry to open the
				// store page.
				if(myBigVersion < BigVersion)
				{
					UIDebug.Log ("有大版本更新!");
					string strTips = string.Format (GetMessageTip (TipEnum.NEWVERSION), myBigVersion, BigVersion, ApkSize);
					Rtype = RetryType.dowloadVersion;
					askPanel.SetActive(true);
					askPanel.transform.FindChild ("Message").GetComponent<Text> ().text = strTips;
					request.Dispose ();
					yield break;
				}
			}
		} else {
			if (request.State == HTTPRequestStates.Finished) {
				status = string.Format ("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
					request.Response.StatusCode, request.Response.Message, request.Response.DataAsText);
				Debug.LogWarning (status);
			} else {
				status = "ini下载错误, " + request.State + "\n" + (request.Response != null ? request.Response.IsSuccess + "\n" : string.Empty) +
				(request.Exception != null ? request.Exception.Message + "\n" + request.Exception.StackTrace : "No Exception");
				Debug.LogError (status);
			}
			UnityToLua.monitor.End (PerfMonitor.FaultID.INFO_UPDATE_CHECK,
				string.Format ("描述={0}, ", status),
				true, string.Empty);
			// A failed INI download continues with the saved INI when one exists; only without it
			// does the reconnect prompt appear.
			if (!File.Exists (inipath)) {
				progressSlider.value = 0;
				Rtype = RetryType.reConnect;
				askPanel.SetActive (true);
				askPanel.transform.FindChild ("Message").GetComponent<Text> ().text = string.Format (GetMessageTip (TipEnum.ERROR), assetsUrl);
				Debug.LogError ("下载出错，结束游戏");
				request.Dispose ();
				yield break;
			}
		}

		//下载完成
		request.Dispose ();
		request = null;
		if (progressSlider) {
			progressSlider.value = 1;
		}

		Debug.Log (inifileStrs);
		// Reached only when no version prompt stopped the flow; inifileStrs now holds either the
		// new or the saved INI.
		StartCoroutine (DownLoadAssets ());
	}

	/// <summary>
	/// Downloads the new package into publicpath after the user accepts the prompt, using the
	/// resumable large-file request.
	/// </summary>
	IEnumerator DownloadVersion()  //BestHTTP库	
	{
		int lastIndexName = versionUrl.LastIndexOf("/") +1 ;
		// The version is inserted before the last '.', unless "_" plus the version already appears
		// in the URL.
		if (!versionUrl.Contains ("_" + BigVersion)) {
            int lastindexversion = versionUrl.LastIndexOf(".");
			versionUrl = versionUrl.Insert (lastindexversion, "_" + BigVersion);
		}
		string newVersionUrl, hostname;

		UnityToLua.GetIpByHTTPDNSAsync (versionUrl, out newVersionUrl, out hostname);
		Debug.Log ("APK url=" + versionUrl + ", new versionUrl=" + newVersionUrl);

		askPanel.SetActive (false);
		UnityToLua.monitor.Start (PerfMonitor.FaultID.INFO_UPDATE_CHECK,
			string.Format ("更新过程校验-大版本:连接地址={0}, 版本号={1}, 包大小={2}KB, ", versionUrl, myBigVersion + "." + myAssetsVersion, ApkSize), string.Empty, ApkSize + 2000);
		if (progressMes != null) {
			progressMes.text = string.Format (GetMessageTip (TipEnum.DOWNLOAD), apkName, downloadLength / 1024);
		}
		// CreateLargeFileHTTPRequest also stores the request in requestDownload, which Update and
		// isDownloadSuccess rely on.
		requestDownload = CreateLargeFileHTTPRequest (newVersionUrl, hostname);
		requestDownload.Send ();
		yield return StartCoroutine (requestDownload);

		// On an aborted request no error prompt is shown; other failures show the error panel, and
		// in both cases the coroutine ends.
		if (requestDownload.State != HTTPRequestStates.Finished || !requestDownload.Response.IsSuccess) {
			if (requestDownload.State != HTTPRequestStates.Aborted) {
				UnityToLua.monitor.End (PerfMonitor.FaultID.INFO_UPDATE_CHECK,
					string.Format ("描述={0}, ", status), true, string.Empty);
				askPanel.SetActive (true);
				askPanel.transform.FindChild ("Message").GetComponent<Text> ().text = string.Format (GetMessageTip (TipEnum.ERROR), downFileName, "="+BigVersion);
			}
			yield break;
		}

		// Waits up to ten tries of 0.1 seconds for the stream or counters to report completion,
		// then carries on even if they do not.
		int nCount = 0;
		while (isDownloadSuccess () == false && nCount < 10) {
			nCount++;
			yield return new WaitForSeconds (0.1f);
		}
		Debug.Log ("Down APK:" + downFileName + ", " + requestDownload.State + ", Count:"+nCount);
		AfterDownloadSuccess ();
		
		UnityToLua.monitor.End (PerfMonitor.FaultID.INFO_UPDATE_CHECK,
			string.Empty, false, string.Empty);
		requestDownload.Dispose ();//释放资源
		requestDownload = null;
	}

	/// <summary>
	/// Walks the Assets section of the INI. Each bundle is downloaded when missing or changed,
	/// checked against its listed MD5 and loaded into AssetsDic. Any error stops the walk before
	/// InitStartGame.
	/// </summary>
	IEnumerator DownLoadAssets()
	{
		// All loaded bundles are unloaded first so each one can be loaded again from the file on
		// disk.
		foreach (var key in AssetsDic.Keys) {
			AssetsDic [key].Unload (true);
		}
		AssetsDic.Clear ();
		UIDebug.Log ("Assets Clear. versionpath:"+versionpath);
		// From here assetsUrl is the asset base URL stored in the INI; each key is appended to it
		// to form a download address.
		MyIniFile.GetSectionsValue (inifileStrs, "Option", "AssetsUrl", ref assetsUrl);
		Dictionary<string, string> sectionDic = new Dictionary<string, string> ();
		MyIniFile.GetAllSectionsItems (inifileStrs, "Assets",ref sectionDic);
		string newAssetsUrl, hostname;
		UnityToLua.GetIpByHTTPDNSAsync (assetsUrl, out newAssetsUrl, out hostname);
		Debug.Log ("DownLoadAssets URL=" + assetsUrl+ ", new assetsUrl=" + newAssetsUrl);
		bool haderror = false;
        int count = 0;
        UIDebug.Log("步凑3  资源个数：" + sectionDic.Count);
		foreach (string key in sectionDic.Keys) {
			// A key such as "ui_5.u3d" gives asset name "ui"; its value is "md5,size".
			int index = key.LastIndexOf ('_');
			string assetsName = key.Substring (0, index);
			count++;
            string assetsFilePath = string.Format("{0}/{1}.u3d", AssetsPath, assetsName);
		
			string[] md5strs = sectionDic [key].Split (new char[]{ ',' });

			// The listed size becomes the expected length for this download before the request
			// reports its own.
			downloadLength = int.Parse (md5strs [1]); //size
			int needDownloadOrUpdate = 0;
            // Result codes: 1 = missing file, 2 = MD5 differs, 3 = MD5 matches, 0 = not checked
            // (AskUpdate off or the package is newer than the server's).
            if (!File.Exists (assetsFilePath))
            {
				Rtype = RetryType.dowloadAssets;
				needDownloadOrUpdate = 1;
            }
            else if (AskUpdate)
            {
				string nowMd5 = md5strs [0];
				string oldMd5 = MethodLibrary.Md5EncryptFromFile (assetsFilePath, true);
				if (myBigVersion > BigVersion) {
					needDownloadOrUpdate = 0;
				} else if (false == nowMd5.Equals (oldMd5)) {
					needDownloadOrUpdate = 2;

					// The first changed file stops the walk with a prompt. After Retry or Cancel
					// the walk restarts with Rtype already set, so changed files download without
					// asking again.
					if (Rtype != RetryType.dowloadAssets) {
						Rtype = RetryType.dowloadAssets;
						askPanel.SetActive (true);
						askPanel.transform.FindChild ("Message").GetComponent<Text> ().text = GetMessageTip (TipEnum.NEWASSETS);
						yield break;
					}
				} else {
					needDownloadOrUpdate = 3;
				}
			}

			if (needDownloadOrUpdate == 1 || needDownloadOrUpdate == 2) {
				if (progressMes != null) {
					progressMes.text = string.Format (GetMessageTip (TipEnum.DOWNLOAD_ASSETS),count, sectionDic.Count, key);
				}

				UnityToLua.monitor.Start (PerfMonitor.FaultID.INFO_UPDATE_CHECK, 
					string.Format("更新过程校验-{0}:连接地址={1}, 版本号={2}, 包大小={3}Bytes, ", 
						assetsName + ".u3d", assetsUrl + key, myBigVersion + "." + myAssetsVersion, downloadLength),
					string.Empty, downloadLength/1024 + 2000);
				// Rtype is dowloadAssets on both download paths, so the file lands in AssetsPath
				// without its version suffix.
				requestDownload = CreateLargeFileHTTPRequest(newAssetsUrl + key, hostname);
				
				requestDownload.Send ();					
				
				yield return StartCoroutine (requestDownload);
				
				// Only an unfinished request stops the walk here; server error codes are caught by
				// the MD5 check below.
				if (requestDownload.State != HTTPRequestStates.Finished) {
					UnityToLua.monitor.End (PerfMonitor.FaultID.INFO_UPDATE_CHECK,
						string.Format ("描述={0}, ", status), true, string.Empty);
					yield break;
				}
                int nCount = 0;
                while (isDownloadSuccess() == false && nCount < 10) {
                    nCount++;
                    yield return new WaitForSeconds(0.1f);
                }

                Debug.Log((needDownloadOrUpdate == 1 ? "Down Assets:" : "Update Assets:") + downFileName + ", " + requestDownload.State + ", Count:" + nCount);
				AfterDownloadSuccess();
				
				requestDownload.Dispose ();
				requestDownload = null;
				
				UnityToLua.monitor.End (PerfMonitor.FaultID.INFO_UPDATE_CHECK,
					string.Empty, false, string.Empty);
				
				// A downloaded file whose MD5 does not match the list is deleted and the walk
				// stops, so a bad copy is not loaded.
				string fileFullPath = getDownFileFullPath();
				string md5 = MethodLibrary.Md5EncryptFromFile(fileFullPath, true);
				if (false == md5strs[0].Equals(md5)) {
					Debug.LogError ("Download Assets MD5 diff:" + md5strs [0] + " - " + md5);
					if (File.Exists (fileFullPath)) {
						File.Delete (fileFullPath);
					}
					if (progressMes != null) {
						progressMes.text = string.Format (GetMessageTip (TipEnum.LOADERROR), key);
					}
					yield break;
				}
			}else if (needDownloadOrUpdate == 3 && progressMes != null) {
				progressMes.text = string.Format (GetMessageTip (TipEnum.CHECK), key);
			}

			// Every listed bundle is loaded, downloaded or not; a null result or an exception
			// marks an error and ends the loop.
			try
            {
				AssetBundle AB = AssetBundle.LoadFromMemory (EncryptionFile.LoadEncryption (assetsFilePath));
				UIDebug.Log ("=== LoadFromMemory：" + assetsName + ", AB is null:" + (AB == null));
				if (AB == null) {
					AB = AssetBundle.LoadFromFile (assetsFilePath);
					UIDebug.Log ("=== LoadFromFile：" + assetsName + ", AB is null:" + (AB == null));
				}
				if (AB != null) {
					if (AssetsDic.ContainsKey (assetsName)) {
						AssetsDic [assetsName] = AB;
					} else {
						AssetsDic.Add (assetsName, AB);
					}
				} else {
					haderror = true;
				}
			} catch(Exception e) {
				Debug.Log ("AssetsDic Error:" + e.ToString ());
				haderror = true;
			}

			// Shows which key failed and leaves the loop; InitStartGame is then skipped.
			if (haderror) {
				if (progressMes != null) {
					progressMes.text = string.Format (GetMessageTip (TipEnum.LOADERROR), key);
				}
				break;
			}
			yield return new WaitForSeconds (0.01f);
		}
			
		if (haderror) {
			yield break;
		}

		InitStartGame();
	}

	/// <summary>
	/// Builds a BestHTTP request for a large file. It sets downFileName and restores or clears the
	/// resume state before creating the request, and stores the request in requestDownload.
	/// </summary>
	HTTPRequest CreateLargeFileHTTPRequest(string url, string hostname) {
		this.downFileName = getDownFileName (url);
		Debug.LogWarning ("Download Large File:" + url + ", downFileName:" + downFileName);
		checkCacheFile (this.downFileName);

		// DownloadLargeFile gets streamed fragments in DM_HTTP mode and the final state in every
		// mode.
		requestDownload = new HTTPRequest(new Uri(url), DownloadLargeFile);
		requestDownload.AddHeader ("Host", hostname);
		requestDownload.Timeout = TimeSpan.MaxValue; //设置的太小后下载过大资源会失败。暂时设为MaxValue
		requestDownload.IsKeepAlive = true;
		// In the in-memory mode progress comes from this callback; in DM_HTTP ProcessFragments
		// counts the bytes instead.
		requestDownload.OnProgress = (req, ldownloaded, ldownloadLength) => {
			if (downloadMode == DownloadMode.DM_HTTP_NoCache) {
				downloaded = ldownloaded;
				downloadLength = ldownloadLength;
				if (progressSlider != null) {
					progressSlider.value = (float)downloaded / downloadLength;
				}
			}
		};

		// A saved byte count is sent as a Range start so the server continues after the bytes
		// already in the .tmp file; without one the count is set to 0.
		if (downloadMode == DownloadMode.DM_HTTP) {
			if (PlayerPrefs.HasKey(PlayerPrefsKey_DownProg)) {
				requestDownload.SetRangeHeader(PlayerPrefs.GetInt(PlayerPrefsKey_DownProg));
			} else {
				PlayerPrefs.SetInt(PlayerPrefsKey_DownProg, 0);
			}
			requestDownload.DisableCache = true;
			requestDownload.UseStreaming = true;
			requestDownload.StreamFragmentSize = fragmentSize;
		} else {
			requestDownload.DisableCache = false;
			requestDownload.UseStreaming = false;
		}
		return requestDownload;
	}

	/// <summary>
	/// BestHTTP callback: while processing it records the total length once and appends fragments;
	/// on a final state it writes a description into status for the coroutines to report.
	/// </summary>
	private void DownloadLargeFile(HTTPRequest req, HTTPResponse resp)
	{
		switch (req.State)
		{
		// The request is currently processed. You can only receive this in the Progress callback.
		case HTTPRequestStates.Processing:
			// We want to read the fragments only
			if (!PlayerPrefs.HasKey(PlayerPrefsKey_DownLength)) {
				// Stored only when no length is saved, so a resumed request keeps the length
				// recorded by the first attempt.
				string length = resp.GetFirstHeaderValue("content-length");
				if (!string.IsNullOrEmpty (length)) {
					downloadLength = int.Parse (length);
					PlayerPrefs.SetInt(PlayerPrefsKey_DownLength, downloadLength);
				}
			}
			// Streamed fragments are appended to the .tmp file as they arrive.
			ProcessFragments(resp.GetStreamedFragments());
			break;
		// The request finished without any problem.
		case HTTPRequestStates.Finished:
			if (resp.IsSuccess)
			{
				if (resp.IsStreamingFinished) {
					status = "Download " + downFileName + " StreamingFinished.";
					Debug.Log (status);
				} else {
					status = "Download " + downFileName + " Success.";
					Debug.Log (status);
				}
			}
			else
			{
				status = "Download " + downFileName + " Fail, " + req.State + "\n" + (req.Response != null ? req.Response.IsSuccess + "\n" : string.Empty) +
					(req.Exception != null ? req.Exception.Message + "\n" + req.Exception.StackTrace : "No Exception");
				Debug.LogError(status);
			}
			break;			
		// There was an error during the request
		case HTTPRequestStates.Error:
			status = "Request Finished with Error! " + (req.Exception != null ? req.Exception.Message + "\n" + req.Exception.StackTrace : "No Exception");
			Debug.LogError(status);
			break;

		// The request aborted, initiated by the user.
		case HTTPRequestStates.Aborted:
			status = "Request Aborted!";
			Debug.LogWarning(status);
			break;

		// Connecting to the server is timed out.
		case HTTPRequestStates.ConnectionTimedOut:
			status = "Connection Timed Out!";
			Debug.LogError(status);
			break;

		// The request didn't finished in the given time.
		case HTTPRequestStates.TimedOut:
			status = "Processing the request Timed Out!";
			Debug.LogError(status);
			break;
		}
	}
	
	/// <summary>
	/// Appends fragments to the .tmp file and saves the new byte count after every batch, so a
	/// restart can resume from that point.
	/// </summary>
	private void ProcessFragments(List<byte[]> fragments)
	{
        if (fragments != null && fragments.Count > 0) {
			string downFileCacheFullPath = getDownFileCacheFullPath();
			using (FileStream fs = new FileStream(downFileCacheFullPath, FileMode.Append))
			{
				for (int i = 0; i < fragments.Count; ++i)
				{					
					fs.Write(fragments[i], 0, fragments[i].Length);
					downloaded += fragments[i].Length;
				}
			}
			// PlayerPrefs.Save writes the count to disk at once, so it survives the app being
			// killed.
			PlayerPrefs.SetInt(PlayerPrefsKey_DownProg, downloaded);
			PlayerPrefs.Save ();

			float value = (float)downloaded / downloadLength;
			if (progressSlider != null) {
				progressSlider.value = value;
			}
		}
	}

	/// <summary>
	/// Finishes a download by moving the .tmp file into place (DM_HTTP) or writing the in-memory
	/// response. After a package download it switches to the install prompt.
	/// </summary>
	private void AfterDownloadSuccess()
	{
		Debug.Log ("AfterDownloadSucces: " + downFileName);
		string downFilePath = getDownFilePath ();
		string downFileFullPath = getDownFileFullPath ();
		string downFileCacheFullPath = getDownFileCacheFullPath ();
		if (downloadMode == DownloadMode.DM_HTTP) {
			if (PlayerPrefs.HasKey (PlayerPrefsKey_DownProg)) {
				PlayerPrefs.DeleteKey (PlayerPrefsKey_DownProg);
                PlayerPrefs.DeleteKey(PlayerPrefsKey_DownLength);
                PlayerPrefs.Save ();
			}
			// The old file is removed first because File.Move does not overwrite an existing
			// target.
			File.Delete(downFileFullPath);
			File.Move(downFileCacheFullPath, downFileFullPath);
		} else {
			if (!Directory.Exists (downFilePath)) {
				Directory.CreateDirectory (downFilePath);
			}
			// Response.Data holds the whole body only in the non-streaming mode.
			File.WriteAllBytes (downFileFullPath, requestDownload.Response.Data);
		}
		Debug.Log ("CHECK FILE:" + File.Exists (downFileFullPath) + ", " + downFileFullPath);
		// Asset downloads leave Rtype unchanged; only a package download changes the next Retry
		// into an install.
		if (Rtype == RetryType.dowloadVersion) {
			Rtype = RetryType.installApk;
			askPanel.SetActive(true);
			askPanel.transform.FindChild("Message").GetComponent<Text>().text = GetMessageTip(TipEnum.INSTALL);
		}
	}

	/// <summary>
	/// Returns the last URL segment. For asset downloads the part from the last '_' up to the
	/// extension is dropped: "ui_5.u3d" becomes "ui.u3d".
	/// </summary>
	private string getDownFileName(string url)
	{        
		int lastIndex = url.LastIndexOf ("/") + 1;
		string downFileTempName = url.Substring (lastIndex, url.Length - lastIndex);
		if (Rtype == RetryType.dowloadAssets) {
			int indexm = downFileTempName.LastIndexOf ("_");
			int indexPoint = downFileTempName.LastIndexOf (".");
			string assetsName = downFileTempName.Substring (0, indexm);
			string fileType = downFileTempName.Substring (indexPoint);
			downFileTempName = assetsName + fileType;
		}
		return downFileTempName;
	}

	/// <summary>
	/// Package downloads go to publicpath and assets to AssetsPath; any other Rtype gives an empty
	/// folder.
	/// </summary>
	private string getDownFilePath()
	{
		string downFilePath = string.Empty;
		if (Rtype == RetryType.dowloadVersion) {
			downFilePath = publicpath + "/";
		} else if (Rtype == RetryType.dowloadAssets) {
			downFilePath = AssetsPath + "/";
		}
		return downFilePath;
	}

	private string getDownFileFullPath()
	{
		return getDownFilePath() + downFileName;
	}

	private string getDownFileCacheFullPath()
	{
		return getDownFileFullPath () + cacheFileExt;
	}

	/// <summary>
	/// The .tmp suffix marks a partial download; the two keys hold the resume byte count and the
	/// full length.
	/// </summary>
	private const string cacheFileExt = ".tmp";
	private const string PlayerPrefsKey_DownProg = "Downloaded";
	private const string PlayerPrefsKey_DownLength = "DownloadLength";
	// return true: Cache Ok, Need Continue Download; return false: no cache or cache error, delete it.
	private bool checkCacheFile(string _downFileName)
	{
		// Decides whether a partial download can resume. A cache file is kept only when both it
		// and the saved count exist; otherwise both keys and the file are cleared and counting
		// restarts at 0.
		if (downloadMode != DownloadMode.DM_HTTP) {
			return false;
		}

		string downFileCacheFullPath = getDownFileCacheFullPath ();
		bool hasKey = PlayerPrefs.HasKey (PlayerPrefsKey_DownProg);
		bool hasCache = File.Exists (downFileCacheFullPath);
		if (hasKey && hasCache) {
			downloaded = PlayerPrefs.GetInt(PlayerPrefsKey_DownProg);

			FileInfo fileInfo = new FileInfo (downFileCacheFullPath);
			Debug.Log ("FIND CACHE!!! " + downFileCacheFullPath + ", " + downloaded + "," + fileInfo.Length);
			// The file length takes priority over the saved count: saved 40960 with a 36864-byte
			// file resets downloaded to 36864, and that value is the one sent as the Range start.
			if (downloaded != fileInfo.Length) {
				Debug.LogError ("CACHE SIZE ERROR " + downloaded + " -> " + fileInfo.Length);
				downloaded = (int)fileInfo.Length;
				PlayerPrefs.SetInt (PlayerPrefsKey_DownProg, downloaded);
			}
			return true;
		} else {
			downloaded = 0;
			Debug.Log ("Delete CACHE!!! " + downFileCacheFullPath + ", " + hasKey + ", " + hasCache);
			PlayerPrefs.DeleteKey (PlayerPrefsKey_DownProg);
            PlayerPrefs.DeleteKey(PlayerPrefsKey_DownLength);
            if (hasCache) {
				File.Delete (downFileCacheFullPath);
			}
			return false;
		}
	}

	/// <summary>
	/// Returns true only for a finished, successful request. Streaming mode checks the finished
	/// stream; in-memory mode compares the byte counters. A failed status is logged into status.
	/// </summary>
	private bool isDownloadSuccess()
	{
		if (requestDownload == null) 
			return false;	
		if (requestDownload.State != HTTPRequestStates.Finished)
			return false;
		if (requestDownload.Response.IsSuccess) {
			if (downloadMode == DownloadMode.DM_HTTP) {
				// Fragments still pending at completion are appended here before the finish check.
				ProcessFragments (requestDownload.Response.GetStreamedFragments ());
				return requestDownload.Response.IsStreamingFinished;
			} else {
				// Both counters come from the progress callback, so the comparison holds once the
				// last progress report arrives.
				return (downloaded == downloadLength);
			}
		} else {
			status = string.Format ("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
				requestDownload.Response.StatusCode,
				requestDownload.Response.Message,
				requestDownload.Response.DataAsText);
			Debug.LogWarning (status);
		}
		return false;
	}
	/// <summary>
	/// Writes each text asset in the bundle under appPath, with the folder taken from a fixed
	/// offset past the first slash up to the last slash, and renames it to a .lua file. The bundle
	/// is unloaded afterwards.
	/// </summary>
	private void UnPack(AssetBundle AB)
	{
		string[] assetPaths = AB.GetAllAssetNames ();
		for (int i = 0; i < assetPaths.Length; i++) {
			// An existing .lua target is deleted first because File.Move does not overwrite.
			int FirstIndex = assetPaths [i].IndexOf ("/") + 9;
			int Lastindex = assetPaths [i].LastIndexOf ("/");
			string fileName = assetPaths [i].Substring (Lastindex + 1, assetPaths [i].Length - Lastindex - 1);
			string fileDirectory = appPath + assetPaths [i].Substring (FirstIndex + 2, Lastindex - FirstIndex - 1);
			if (!Directory.Exists (fileDirectory)) {
				Directory.CreateDirectory (fileDirectory);
			}
			string saveLocal = fileDirectory + fileName.Remove (fileName.IndexOf (".")) + ".lua";

			if (File.Exists (saveLocal)) {
				File.Delete (saveLocal);
			}
			TextAsset result = AB.LoadAsset (fileName, typeof(TextAsset)) as TextAsset;
			string tolua = fileDirectory + fileName;
			File.WriteAllBytes (tolua, result.bytes);
			File.Move (tolua, saveLocal);
		}
		AB.Unload (true);
	}

    /// <summary>
    /// Writes every text asset in the bundle directly into appPath under its file name, then
    /// unloads the bundle; it returns true whenever no exception is thrown.
    /// </summary>
    private bool UnPackTag(AssetBundle AB)
    {
		string[] assetPaths = AB.GetAllAssetNames ();
		for (int i = 0; i < assetPaths.Length; i++) {
			int Lastindex = assetPaths [i].LastIndexOf ("/");
			string fileName = assetPaths [i].Substring (Lastindex + 1, assetPaths [i].Length - Lastindex - 1);
			TextAsset result = AB.LoadAsset (fileName, typeof(TextAsset)) as TextAsset;
			File.WriteAllBytes (appPath + fileName, result.bytes);
		}
		AB.Unload (true);
		return true;
	}

	/// <summary>
	/// Called from the prompt's accept button; the action depends on the Rtype left by the step
	/// that raised the prompt.
	/// </summary>
	public void Retry()
	{
		Debug.Log("ReTry:" + Rtype);
		switch (Rtype) {
		case RetryType.reConnect:
			askPanel.SetActive (false);
			CheckAssets ();
			break;
		case RetryType.dowloadVersion:
			if (Application.platform == RuntimePlatform.Android) {
				StartCoroutine (DownloadVersion ());
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				// Package updates on iOS go through the store page instead of a download.
				Application.OpenURL ("https://itunes.apple.com/cn/app/shuang-fan-da-de-shu/idAPP_STORE_ID?mt=8");
			}
			break;
		case RetryType.installApk:
        
			UnityToLua.InstallAPK (publicpath + "/" + apkName);
			break;
		case RetryType.dowloadAssets:
			AskUpdate = true;
			askPanel.SetActive (false);
			StartCoroutine (DownLoadAssets ());
			break;
		}
	}
	/// <summary>
	/// true hides the prompt and reruns the asset walk without MD5 prompts; false quits the
	/// application.
	/// </summary>
	void JumpOrQuit(bool isjump)
	{
		if (isjump == true) {
			AskUpdate = false;
			askPanel.SetActive (false);
			StartCoroutine (DownLoadAssets ());
		} else {
			Application.Quit ();
		}
	}

	/// <summary>
	/// Called from the prompt's cancel button. Skipping is allowed only when the matching digit of
	/// m_isJump_v is set; every other Rtype quits.
	/// </summary>
	public void Cancel()
	{
		Debug.Log ("Cancel" + Application.platform);
		switch (Rtype) 
		{
		case RetryType.dowloadVersion:
			if (m_isJump_v / 10 >= 1) {
				JumpOrQuit (true);
			} else {
				JumpOrQuit (false);
			}
			break;
		case RetryType.dowloadAssets:
			if (m_isJump_v % 10 >= 1) {
				JumpOrQuit (true);
			} else {
				JumpOrQuit (false);
			}
			break;
		default:
			JumpOrQuit (false);
			break;
		}
	}

	/// <summary>
	/// Ends the update flow and starts Lua. After an accepted asset download it first saves the
	/// asset version and rewrites Version.txt from the files on disk.
	/// </summary>
	private void InitStartGame()
	{
		// Only a walk that actually downloaded assets with checks on rewrites the version data.
		if (Rtype == RetryType.dowloadAssets && AskUpdate == true) {
			string assetsVersion = "1";
			MyIniFile.GetSectionsValue (inifileStrs, "Option", "AssetsVersion", ref assetsVersion);
			// The INI value is parsed as a float and truncated, so "3.0" is stored as 3.
			PlayerPrefs.SetInt ("AssetsVersion", (int)(float.Parse (assetsVersion)));
            Dictionary<string, string> sectionDic = new Dictionary<string, string>();
			MyIniFile.GetAllSectionsItems (inifileStrs, "Assets",ref sectionDic);
			string versionStr = string.Empty;
			foreach (string key in sectionDic.Keys) {
				int index = key.LastIndexOf ('_');
				string assetsName = key.Substring (0, index) + ".u3d";
				string assetsFilePath = string.Format ("{0}/{1}", AssetsPath, assetsName);
				if (File.Exists (assetsFilePath)) {
					FileInfo info = new FileInfo (assetsFilePath);
					string md5 = MethodLibrary.Md5EncryptFromFile (assetsFilePath, true);
					versionStr = versionStr + assetsName + "=" + md5 + "=" + info.Length + "\n";
				}
			}
			//生成Version.txt
			File.WriteAllText (versionpath, versionStr);
		}
		myAssetsVersion = PlayerPrefs.GetInt ("AssetsVersion");
		// The progress bar's parent object is removed one second later, taking the loading UI with
		// it.
		Destroy (this.progressSlider.transform.parent.gameObject, 1f);
		if (MethodLibrary.GetPlaform () == RuntimePlatform.OSXEditor || MethodLibrary.GetPlaform () == RuntimePlatform.WindowsEditor) {
			UIDebug.Log ("编辑器模式！！！！");
			UTL.InitLua ();
		} else {
			UIDebug.Log ("真机模式！！！！");
            UIDebug.Log("AssetsDic=" + AssetsDic.Count);
			// On a device the messagetag bundle is unpacked and the luascripts bundle, plus
			// tolualua if it loads, is registered with LuaFileUtils before InitLua. A missing
			// dictionary entry throws, and the exception is only logged, so InitLua is not
			// reached.
			try {
				UnPackTag (AssetsDic ["messagetag"]);
				LuaInterface.LuaFileUtils.Instance.AddSearchBundle(AssetsDic ["luascripts"]);
				AssetBundle toluaAssetBundle = GetAssetBundle ("tolualua");
				if (toluaAssetBundle != null) {
					LuaInterface.LuaFileUtils.Instance.AddSearchBundle (toluaAssetBundle);
				}
                UTL.InitLua ();
			} catch (Exception e) {
				UIDebug.Log ("真机出错：" + e.ToString ());
			}
		}    
	}
	/// <summary>
	/// Returns the cached bundle or loads it from AssetsPath, trying the LoadEncryption bytes first
	/// and then the plain file. The result is stored in AssetsDic even when both loads return null,
	/// and exceptions are logged with null returned.
	/// </summary>
	public AssetBundle GetAssetBundle(string assetsName)
	{
		AssetBundle AB = null;
		try{
			if (!AssetsDic.TryGetValue (assetsName, out AB) || AB == null) {
				UIDebug.Log ("LoadAssetBundle Local:" + assetsName);
				string assetsFilePath = string.Format ("{0}/{1}.u3d", AssetsPath, assetsName);
				AB = AssetBundle.LoadFromMemory (EncryptionFile.LoadEncryption (assetsFilePath));
				if (AB == null) {
					AB = AssetBundle.LoadFromFile (assetsFilePath);
				}
				if (AssetsDic.ContainsKey (assetsName)) {
					AssetsDic [assetsName] = AB;
				} else {
					AssetsDic.Add (assetsName, AB);
				}
			}
		}catch(Exception e)
		{
			UIDebug.Log(string.Format("TryGetAssetBundle, assetsName={0}, Exception：{1}",assetsName, e.ToString()));
		}
		return AB;
	}

	/// <summary>
	/// Looks up the format string for the current language; each TipEnum value has an entry in both
	/// dictionaries.
	/// </summary>
	private string GetMessageTip(TipEnum key)
	{
		string tip = string.Empty;
		if (IsChinese) {
			tip = ChineseTip [key.ToString ()];
		} else {
			tip = EnglishTip [key.ToString ()];
		}
		return tip;
	}
}
