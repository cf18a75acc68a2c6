/*
 * Bridges the game and the Android host. At startup it sets shared sound flags and the XOR key,
 * copies the bundled database out of StreamingAssets if it is not already on disk, then loads the
 * start scene. Panels reach it through the object tagged Android, either with SendMessage to its
 * UTA methods or with GetComponent calls to the video, file and dialog wrappers. Most wrappers
 * build a fresh Java object on each call and do nothing, or return a fixed value, off Android.
 * Sound bundles arrive as XOR-scrambled bytes keyed by go's tag, are restored, and are handed to
 * AudioManagerScript.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using SevenZip.Compression.LZMA;
using DG.Tweening;
using System.Collections.Generic;
using Act;

public class AndroidUnityInteraction : MonoBehaviour {
	public GameObject go;
	/// <summary>
	/// When false, the icon, ad-list and pay calls return at once; Start also copies it into
	/// UnityControl.isSDK.
	/// </summary>
	public bool isSDK = false;
	private GameObject callBackGO;
	/// <summary>
	/// Holds the object that gets the next pay result; UTAPay sets it and getThirdPayResult clears
	/// it after one delivery.
	/// </summary>
	private GameObject callBackGOPay;
	int loadIsDone = 0;
	/// <summary>
	/// When true, Start wipes all PlayerPrefs, which resets the saved sound toggles and the
	/// per-video stats that the panels read.
	/// </summary>
	public bool isDeleteData = false;
	
	/// <summary>
	/// Forms the names db_v{n}.zip and db_v{n}.db, so "1" gives db_v1.zip and db_v1.db; a new value
	/// makes copyDBandPNG find no file under the new name and copy again.
	/// </summary>
	public string dbVerison = "1";
	
	void Start() {
		if(isDeleteData){
			PlayerPrefs.DeleteAll();
		}
		UnityControl.isSDK = isSDK;
		Act.Exchange.bgSound = 1;
		Paper.Exchange.bgSound = 1;
		Act.Exchange.effectSound = 1;
		Paper.Exchange.effectSound = 1;
		// Act and Paper Exchange get the same flags and key, so Decryption here (Paper) and
		// PanelHome's (Act) restore bytes with the same tag.
		Act.Exchange.all2ToB = go.tag;
		Paper.Exchange.all2ToB = go.tag;
		Application.targetFrameRate = 60;
		
		// Keeps this object alive across the LoadLevel calls that follow, so panels in later
		// scenes can still find it by its tag.
		DontDestroyOnLoad(this);
		
		// Runs last so the key and flags are already set; the coroutine always ends by loading the
		// start scene.
		StartCoroutine(copyDBandPNG());
	}
	
	public void loadSoundCommon(){
		string path=string.Empty;
		if(Application.systemLanguage.Equals(SystemLanguage.ChineseSimplified) || Application.systemLanguage.Equals(SystemLanguage.ChineseTraditional) || Application.systemLanguage.Equals(SystemLanguage.Chinese)){
			if(Application.platform==RuntimePlatform.Android){
				path=Application.streamingAssetsPath+"/sytatraFiles/soundCommonB.sytatra";
			}else{
				path="file://"+Application.streamingAssetsPath+"/sytatraFiles/soundCommonB.sytatra";
			}
		}else{
			if(Application.platform==RuntimePlatform.Android){
				path=Application.streamingAssetsPath+"/sytatraFiles/soundCommonB.sytatra";
			}else{
				path="file://"+Application.streamingAssetsPath+"/sytatraFiles/soundCommonB.sytatra";
			}
		}
		StartCoroutine(LoadSoundBytes(path));
	}
	
	/// <summary>
	/// Yields until the download completes, restores the bytes with Decryption, then passes them to
	/// LoadSoundAsset.
	/// </summary>
	IEnumerator LoadSoundBytes(string path) {

		WWW bundle = new WWW ( path ) ;
		while(!bundle.isDone)
			yield return bundle;
		
		byte[] data = bundle.bytes;
		byte[] decryptedData = Decryption(data);
		
		data = null;
		LoadSoundAsset(decryptedData);
	}
	
	
	void LoadSoundAsset( byte[] decryptedData ) {
		//load the asset bundle from memory.
		AssetBundle asset = AssetBundle.LoadFromMemory ( decryptedData ) ;
		AudioManagerScript.getInstance().setEffectCommon(asset);
		
		//unload the asset bundle with out unloading all of the loaded objects.
		asset.Unload(false);
		Resources.UnloadUnusedAssets();
		// The bundle has been released by now, and control moves on to the start scene.
		Application.LoadLevel("start");
		
	}
	
	public void UTAshowTableScreen(string e)//方法名
	{
		// PanelHome and PanelVideo send the screen name ACT_HOME here via SendMessage, and it is
		// passed straight to UnityControl.
		UnityControl.SendShowTableScreen(e);
	}
	
	/// <summary>
	/// Looks up the running Unity activity and asks it to show str as a toast; unlike toast()
	/// further down, it has no platform check.
	/// </summary>
	public void UTAshowToast (string str){
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("showToast", str);
	}
	
	public void UTAshowExitAD(string name){
		// The name argument is ignored; only the ad request is forwarded.
		UnityControl.SendShowExitAD();
	}
	
	public void UTAshowIconList(){
		// Icon, icon-list and show-all calls all return early unless isSDK is set, then call the
		// named method on the current activity.
		if(isSDK==false) return;
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("showIconList",string.Empty);
	}
	public void UTAshowIcon(){
		if(isSDK==false) return;
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("showIcon","AndroidAndUnity");
	}
	
	public void UTAshowAll(string name){
		if(isSDK==false) return;
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("ShowAll",string.Empty);
	}
	
	public void UTAPay(GameObject go){
		if(isSDK==false) return;
		// A second UTAPay before any result replaces the earlier caller, which then gets no
		// answer.
		callBackGOPay = go;
		safeCall("showThirdPay", "AndroidAndUnity");
	}
	
	public void getThirdPayResult(string rs){
		// Forwards rs to payCallBack on the stored object once and then clears it, so a later
		// result with no pending caller is dropped.
		if(callBackGOPay!=null){
			callBackGOPay.SendMessage("payCallBack",rs);
			callBackGOPay = null;
		}
	}
	
	/// <summary>
	/// Calls any method on the current activity, passing args through as the Java call's arguments.
	/// </summary>
	public void safeCall(string method, params object[] args)
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call(method, args);
	}
	
	/// <summary>
	/// XORs a copy of data with Paper.Exchange.all2ToB and leaves the input array as it was;
	/// because XOR undoes itself, the same call both scrambles and restores.
	/// </summary>
	byte[] Decryption(byte[] data){
        byte[] preData = new byte[data.Length];

        for (int i = 0; i < data.Length; i++)
        {
            preData[i] = data[i];
        }
        packXor(preData, preData.Length, Paper.Exchange.all2ToB);
		
        return preData;
	}

    /// <summary>
    /// XORs each of the first _len bytes with the key characters in turn, wrapping back to the
    /// first one; with a 3-character key and 7 bytes the key indices run 0,1,2,0,1,2,0. Each
    /// character is cut to its low byte.
    /// </summary>
    private void packXor(byte[] _data, int _len, string _pstr)
    {
        int j = 0;
        for (int i = 0; i < _len; i++)
        {
            if (j >= _pstr.Length)
            {
                j = 0;
            }
            _data[i] ^= (byte)_pstr[j++];
        }
    }
	
	
	/// <summary>
	/// Copies the zipped database only when the .db file is missing. With dbVerison "1", db_v1.zip
	/// is written beside db_v1.db and then decompressed into it. A failed read skips the copy, and
	/// the start scene loads either way.
	/// </summary>
	IEnumerator copyDBandPNG(){
		string appDBPath = Application.streamingAssetsPath+"/db_v"+dbVerison+".zip";
		setDBName("db_v"+dbVerison+".db");
		// On Android the Java Control class, which has just been given the name, supplies the
		// folder; elsewhere it is persistentDataPath.
		string filepathDB = getDBpath("db_v"+dbVerison+".db");
		string filepathZip = getDBpath("db_v"+dbVerison+".zip");
		if(!File.Exists(filepathDB)){
			WWW loadDB = new WWW(appDBPath);
			while (!loadDB.isDone) {
				yield return loadDB;
			}
			if(loadDB.error==null){
				// Gets the folder by cutting the file name off the end of the path, e.g.
				// ".../files/db_v1.db" becomes ".../files/".
				Directory.CreateDirectory(filepathDB.Substring(0,filepathDB.Length-("db_v"+dbVerison+".db").Length));
				File.WriteAllBytes(filepathZip,loadDB.bytes);
				MyZip.DecompressFileLZMA(filepathZip,filepathDB);
			}
			Application.LoadLevel("start");
		}else{
			// Waits one frame so the scene load does not run inside Start, which is still
			// executing when the coroutine begins.
			yield return null;
			Application.LoadLevel("start");
		}
	}
	
	/// <summary>
	/// Reads a raw LZMA file: 5 bytes of coder properties, then an 8-byte uncompressed length that
	/// tells the decoder where to stop, then the compressed stream.
	/// </summary>
	static void DecompressFileLZMA(string inFile, string outFile)
	{
		Decoder decoder=new Decoder();
		
		using FileStream input = new FileStream(inFile, FileMode.Open);
		using FileStream output =new FileStream(outFile, FileMode.Create);
		
		byte[] properties = new byte[5];
		input.Read(properties, 0, 5);
		
		byte[] fileLengthBytes = new byte[8];
		input.Read(fileLengthBytes, 0, 8);
		long fileLength = System.BitConverter.ToInt64(fileLengthBytes, 0);
		
		decoder.SetDecoderProperties(properties);
		decoder.Code(input,output,input.Length,fileLength,null);
		output.Flush();
		output.Close();
		input.Close();
	}
	/////////////////////
	public void setDBName(string dbName){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("setDBName",dbName);
		}else{
		}
	}
	public string getDBpath(string dbName){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			return ua.Call<string>("getDBPath",dbName);
		}else{
			return Application.persistentDataPath+"/"+dbName;
		}
	}
	
	/// <summary>
	/// Each video wrapper creates a new Control object per call and does nothing off Android.
	/// </summary>
	public void startVideo(object[] obs){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("startVideo",obs);
		}else{
		}
	}
	public void stopVideo(){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("stopVideo");
		}else{
		}
	}
	
	public void pauseVideo(){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("pauseVideo");
		}else{
		}
	}
	public void resumeVideo(){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("resumeVideo");
		}else{
		}
	}
	public void deleteVideo(){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("deleteVideo");
		}else{
		}
	}
	
	public void resizeVideo(object[] obs){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("resizeVideo",obs);
		}else{
		}
	}
	
	public void saveVideo(string callerName, string functionName){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("saveVideo",callerName,functionName);
		}else{
		}
	}
	
	public void playVideo(string name){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("playVideo",name);
		}else{
		}
	}
	
	/// <summary>
	/// The state argument is ignored; any call just sets StaticValue.isSaveThumb.
	/// </summary>
	public void saveVideoThumbDone(string state){
		StaticValue.isSaveThumb=true;
	}
	
	public string getThumb(string name){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			return ua.Call<string>("getThumb",name);
		}else{
			// Off Android there is no thumbnail, and callers get null.
			return null;
		}
	}
	/////////////////////
	public string getFilesName(string extension){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			return ua.Call<string>("GetFilesName",extension);
		}else{
			// Off Android it returns a fixed map keyed "1" to "5", which matches the way
			// PanelVideo reads entries by counting up from 1.
			string json = "{\"1\":\"local1.png\",\"2\":\"local2.png\",\"3\":\"local3.png\",\"4\":\"local4.png\",\"5\":\"local5.png\"}";
			return json;
		}
	}
	public string getStorageDirectory(){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			return ua.Call<string>("getExternalStorageDirectory");
		}else{
			// Off Android the result is empty, so PanelVideo's paths begin with "/" followed by
			// the file name.
			return string.Empty;
		}
	}
	public void toast(string str){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("showToast",str);
		}else{
		}
	}
	public void showDialog(string callerName,string functionName){
		// PanelVideo passes its own object name and "onDeleteResult"; that method deletes files
		// only when it receives "ok".
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("showDialog",callerName,functionName);
		}else{
		}
	}
	public void showProgress(bool isShow){
		if(Application.platform==RuntimePlatform.Android){
			AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
			ua.Call("showProgress",isShow);
		}else{
		}
	}
	/////////////////////
	public void gameOver(object[] obs){
		// Unlike startVideo, this creates the Java object with no platform check.
		AndroidJavaObject ua = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
		ua.Call("startVideo",obs);
	}
	///////////////////
}
