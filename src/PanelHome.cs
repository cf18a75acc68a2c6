/*
 * Drives the home menu. On start it takes Escape key input, lays out the backgrounds and buttons
 * for the screen shape, restores the two sound toggles from PlayerPrefs and starts audio. The
 * first visit in a run creates the audio object and loads a XOR-scrambled sound bundle, restored
 * with the key shared through Act.Exchange. Mode buttons store the chosen GAME_TYPE in
 * StaticValue, hide this panel and pass it to the hint panel's init; the video button opens the
 * video panel on top instead. Screen names and ad requests go to the object tagged Android by
 * SendMessage.
 */
using UnityEngine;
using System.Collections;
using Act;

public class PanelHome : MonoBehaviour {
	
	public GameObject audioInstantiate;
	
	public GameObject bgUp;
	public GameObject bgDown;
	
	public GameObject panel_hint;
	public GameObject panel_video;
	
	public GameObject panel_button;
	public GameObject buttonBG;
	public GameObject buttonEffect;
	

	private GAME_TYPE gameType;
	
	private string canvasNum = "1";
	
	// Use this for initialization
	void Start () {
		// setCurrentGO runs first so Escape reaches this panel from the start.
		setCurrentGO();
		UIAlignment();
		init();
		setAudio();
		
		// Reports the home screen to the Android side once setup is done.
		GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen",Act.TableScreenEnum.ACT_HOME.ToString());
	}
	
	void setAudio(){
		if(Act.Exchange.isFirst){
			// isFirst stays false for the rest of the run, so the audio object and bundle are set
			// up only once; later visits just restart music and replay effect 5.
			Act.Exchange.isFirst = false;
			GameObject audio = Instantiate(audioInstantiate) as GameObject;
			AudioManagerScript.getInstance().init(audio);
			
			loadSoundCommon();
		}else{
			Seltetra.AudioManagerScript.getInstance().playBG(true);
			AudioManagerScript.getInstance().playEffectCommon(5);
		}
	}
	
	public void loadSoundCommon(){
		string path=string.Empty;
		if(Application.systemLanguage.Equals(SystemLanguage.ChineseSimplified) || Application.systemLanguage.Equals(SystemLanguage.ChineseTraditional) || Application.systemLanguage.Equals(SystemLanguage.Chinese)){
			if(Application.platform==RuntimePlatform.Android){
				path=Application.streamingAssetsPath+"/sytatraFiles/Act/soundCNB.sytatra";
			}else{
				path="file://"+Application.streamingAssetsPath+"/sytatraFiles/Act/soundCNB.sytatra";
			}
		}else{
			if(Application.platform==RuntimePlatform.Android){
				path=Application.streamingAssetsPath+"/sytatraFiles/Act/soundCNB.sytatra";
			}else{
				path="file://"+Application.streamingAssetsPath+"/sytatraFiles/Act/soundCNB.sytatra";
			}
		}
		StartCoroutine(LoadSoundBytes(path));
	}
	
	IEnumerator LoadSoundBytes(string path) {

		WWW bundle = new WWW ( path ) ;
		while(!bundle.isDone)
			yield return bundle;
		
		byte[] data = bundle.bytes;
		bundle.Dispose();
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
		
		// Ends like the later-visit branch of setAudio, so music and effect 5 start on both paths.
		Seltetra.AudioManagerScript.getInstance().playBG(true);
		AudioManagerScript.getInstance().playEffectCommon(5);
		
    }
	
	/// <summary>
	/// Same XOR restore as in AndroidUnityInteraction, keyed by Act.Exchange.all2ToB, which that
	/// class's Start sets to the same tag as Paper's.
	/// </summary>
	byte[] Decryption(byte[] data){
        byte[] preData = new byte[data.Length];

        for (int i = 0; i < data.Length; i++)
        {
            preData[i] = data[i];
        }
        packXor(preData, preData.Length, Act.Exchange.all2ToB);
		
        return preData;
	}

    /// <summary>
    /// Key characters repeat every _pstr.Length bytes; a two-character key over 5 bytes uses
    /// characters 0,1,0,1,0.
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
	/// Arrives while this object is keyMonitor's CurrentReceiver; Escape leaves for the start
	/// scene.
	/// </summary>
	void onKeyCode(KeyCode kc){
		if(kc==KeyCode.Escape){
			onButtonHome();
		}
	}
	
	void setCurrentGO(){
		keyMonitor.getInstance().CurrentReceiver = this.gameObject;
	}
	
	/// <summary>
	/// When getXY's x is at least its y, the button panel is also pulled in. With getOnly() at 0.8,
	/// bottomPos is 1-(0.2*0.5)=0.9 and bgUp's offset is 40/0.8=50 pixels; otherwise bgUp's offset
	/// is 40*0.8=32.
	/// </summary>
	void UIAlignment() {
		if(UIadaptation.getXY().x>=UIadaptation.getXY().y){
			float bottomPos = 1-(1-UIadaptation.getOnly())*0.5f;
			bgUp.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(0,40/UIadaptation.getOnly());
			bgDown.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(0,140 * UIadaptation.getOnly());
			bgDown.transform.localScale = new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
			panel_button.transform.localPosition = new Vector3(0,panel_button.transform.localPosition.y * bottomPos,0);
			panel_button.transform.localScale = new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
		}else{
			bgUp.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(0,40 * UIadaptation.getOnly());
			bgDown.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(0,140 * UIadaptation.getOnly());
			bgDown.transform.localScale = new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
			panel_button.transform.localScale = new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
		}
  	}
	
	void init(){
		// A missing key reads as 1, so both sounds are on until the player turns them off.
		if(PlayerPrefs.GetInt("effectSound",1) == 1){
			Act.Exchange.effectSound = 1;
			(buttonEffect.GetComponent("tk2dSprite") as tk2dSprite).SetSprite("0777");
		}else{
			Act.Exchange.effectSound = 0;
			(buttonEffect.GetComponent("tk2dSprite") as tk2dSprite).SetSprite("0777a");
		}
		if(PlayerPrefs.GetInt("bgSound",1) == 1){
			Act.Exchange.bgSound = 1;
			// Only music is started here; for effects the flag just records the choice.
			Seltetra.AudioManagerScript.getInstance().playBG(true);
			(buttonBG.GetComponent("tk2dSprite") as tk2dSprite).SetSprite("02");
		}else{
			Act.Exchange.bgSound = 0;
			(buttonBG.GetComponent("tk2dSprite") as tk2dSprite).SetSprite("02a");
		}
	}
	
	void onQuit(){
		// The Android object ignores the string argument and only forwards the exit ad request.
		GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowExitAD",string.Empty);
	}
	
	void onButtonHome(){
		// Destroys the tagged audio_act object and stops this panel's coroutines, such as a
		// pending sound load, before the start scene loads.
		Seltetra.AudioManagerScript.getInstance().playButton();
		Destroy(GameObject.FindGameObjectWithTag("audio_act"));
		StopAllCoroutines();
		Application.LoadLevel("start");
	}
	
	void onButtonSound(){
		// The three mode buttons share one pattern: record the mode in StaticValue, hide home,
		// open the hint panel with this object as its caller, then play that mode's effect (1, 2
		// or 3).
		gameType = GAME_TYPE.SOUND;
		StaticValue.gameType = gameType;
		this.gameObject.SetActive(false);
		
		panel_hint.SetActive(true);
		panel_hint.SendMessage("init",this.gameObject);
		AudioManagerScript.getInstance().playButton();
		AudioManagerScript.getInstance().playEffectCommon(1);
	}
	
	void onButtonInsane(){
		// Opens the video list without hiding home; PanelVideo hides only itself when it returns.
		panel_video.SetActive(true);
		panel_video.SendMessage("init",this.gameObject);
		AudioManagerScript.getInstance().playButton();
		AudioManagerScript.getInstance().playEffectCommon(4);
	}
	
	void onButtonUnsound(){
		gameType = GAME_TYPE.UNSOUND;
		StaticValue.gameType = gameType;
		this.gameObject.SetActive(false);
		
		panel_hint.SetActive(true);
		panel_hint.SendMessage("init",this.gameObject);
		AudioManagerScript.getInstance().playButton();
		AudioManagerScript.getInstance().playEffectCommon(2);
	}
	
	void onButtonAnswer(){
		gameType = GAME_TYPE.ANSWER;
		StaticValue.gameType = gameType;
		this.gameObject.SetActive(false);
		
		panel_hint.SetActive(true);
		panel_hint.SendMessage("init",this.gameObject);
		AudioManagerScript.getInstance().playButton();
		AudioManagerScript.getInstance().playEffectCommon(3);
	}
	
	void onButtonBG(){
		AudioManagerScript.getInstance().playButton();
		// Each toggle flips the flag, saves it so init restores it next time, and swaps the sprite
		// between the plain name and the one ending in "a".
		if(Act.Exchange.bgSound == 1){
			Act.Exchange.bgSound = 0;
			PlayerPrefs.SetInt("bgSound",0);
			Seltetra.AudioManagerScript.getInstance().playBG(false);
			(buttonBG.GetComponent("tk2dSprite") as tk2dSprite).SetSprite("02a");
		}else{
			Act.Exchange.bgSound = 1;
			PlayerPrefs.SetInt("bgSound",1);
			Seltetra.AudioManagerScript.getInstance().playBG(true);
			(buttonBG.GetComponent("tk2dSprite") as tk2dSprite).SetSprite("02");
		}
	}
	
	void onButtonEffect(){
		AudioManagerScript.getInstance().playButton();
		if(Act.Exchange.effectSound == 1){
			// Stops any effect already playing before the flag is muted.
			AudioManagerScript.getInstance().stopEffectCommon();
			Act.Exchange.effectSound = 0;
			PlayerPrefs.SetInt("effectSound",0);
			(buttonEffect.GetComponent("tk2dSprite") as tk2dSprite).SetSprite("0777a");
		}else{
			Act.Exchange.effectSound = 1;
			PlayerPrefs.SetInt("effectSound",1);
			(buttonEffect.GetComponent("tk2dSprite") as tk2dSprite).SetSprite("0777");
		}
	}
	void onProduct(){//产品推荐
		// The icon list appears only when the Android object's isSDK is true.
		GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowIconList");
	}
}
