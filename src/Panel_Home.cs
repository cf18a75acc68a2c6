/*
 * Runs the Paper home menu. On start it sets up audio once, reports the screen to the
 * Android-tagged object, instantiates the home prefab and scales the selection panel to the
 * screen. currentMap tracks the navigation level (-1 home, 0 age select, 1–3 a map), and
 * onButtonBack steps back one level at a time. A map button press that is not swallowed as the end
 * of a scroll stores the chosen number and the scroll offsets in Paper.Exchange, then loads the
 * game scene; when the player returns, init reopens the same map.
 */
using GAF.Core;	
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GAF.Assets;
using DG.Tweening;

public class Panel_Home : MonoBehaviour
{
	public GameObject 					audioInstantiate;
	public GameObject[] 				p;
	public GameObject 					panel_select;
	public GameObject 					panel_map1;
	public GameObject 					panel_map2;
	public GameObject 					panel_map3;
	public GameObject 					content1;
	public GameObject 					content2;
	public GameObject 					content3;

	public GameObject					buttonEffect;
	public GameObject					buttonBG;
	public GameObject 					buttonBack;

	public GameObject 					role1;

	public GameObject[]             	map1Buttons;
	public GameObject[]             	map2Buttons;
	public GameObject[]             	map3Buttons;

	public GameObject 					product;

	public GameObject 					InstantiateHome;
	GameObject 							InstantiateHomeGO;
	/// <summary>
	/// Navigation level: -1 is the home prefab, 0 is age select and 1–3 is the open map.
	/// onButtonBack reads it to decide which step to undo.
	/// </summary>
	private int 						currentMap=-1;


	private string                     currentPayMap = string.Empty;
	/// <summary>
	/// Set by onScrollCallBack and cleared by onPressDown, so a press that ends a drag is ignored
	/// instead of opening a paper.
	/// </summary>
	public bool                        isScroll;
	/// <summary>
	/// Paper number within its map. Example: button 215 gives 15.
	/// </summary>
	private int                        currentPayNum;


	public GAFBakedMovieClip 				gaf;
	public GAFBakedMovieClip 				gaf2;

	public AssetBundle 						ab;


	void Start ()
	{
		setAudio();
		init();
		UIAlignment();
	}
	
	void setAudio()
	{
		// PanelStart sets isFirst before loading this scene, and clearing it here means audio
		// objects are created and sounds loaded only on first entry. Later returns only resume the
		// music and play effect 1.
		if (Paper.Exchange.isFirst) {
			Paper.Exchange.isFirst=false;
			GameObject audios=Instantiate(audioInstantiate) as GameObject;
			Paper.AudioManagerScript.getInstance().init(audios);
			// On this path, music and effect 1 start only once the bundle has loaded, at the end
			// of LoadSoundAssetCommon.
			loadSoundCommon();
		}else{
			Seltetra.AudioManagerScript.getInstance().setBGVolume(0.5f);
			Seltetra.AudioManagerScript.getInstance().playBG(true);
			Paper.AudioManagerScript.getInstance().playEffect(1);
		}
	}


	public void loadSoundCommon() {
		string sytatraFile=string.Empty;
		// Chinese system languages load soundCommonB; every other language loads soundCommonENB.
		if (Application.systemLanguage== SystemLanguage.Chinese ||
			Application.systemLanguage== SystemLanguage.ChineseSimplified ||
			Application.systemLanguage== SystemLanguage.ChineseTraditional)
		{
			if (Application.platform == RuntimePlatform.Android) {
				sytatraFile = Application.streamingAssetsPath  + "/sytatraFiles/Paper/soundCommonB.sytatra";
			}else{
				sytatraFile = "file://" + Application.streamingAssetsPath  + "/sytatraFiles/Paper/soundCommonB.sytatra";
			}
		} else {
			if (Application.platform == RuntimePlatform.Android) {
				sytatraFile = Application.streamingAssetsPath  + "/sytatraFiles/Paper/soundCommonENB.sytatra";
			}else{
				sytatraFile = "file://" + Application.streamingAssetsPath  + "/sytatraFiles/Paper/soundCommonENB.sytatra";
			}
		}
		StartCoroutine(LoadSoundBytesCommon(sytatraFile));
	}
	
	IEnumerator LoadSoundBytesCommon(string path)
	{
		WWW bundle = new WWW (path);
		while (!bundle.isDone)
		{
			// Yielding the WWW itself suspends the coroutine until the download completes.
			yield return bundle;
		}
		// The bytes are read before Dispose releases the request.
		byte[] data = bundle.bytes;
		bundle.Dispose();
		byte[] decryptedData =Decryption(data);
		// Dropping the raw buffer reference lets it be collected while the bundle loads.
		data=null;
		
		StartCoroutine(LoadSoundAssetCommon(decryptedData));
	}
	IEnumerator LoadSoundAssetCommon(byte[] decryptedData)
	{
		AssetBundle bundle = AssetBundle.LoadFromMemory(decryptedData);
		
		Paper.AudioManagerScript.getInstance().setEffectCommon(bundle);
		// Unload(false) frees the bundle but keeps any assets already loaded from it, so whatever
		// setEffectCommon took from it stays usable.
		bundle.Unload(false); // 卸载AssetBundle
		
		Resources.UnloadUnusedAssets(); // 预先清理内存

		// Waits one frame, then makes the same music and effect calls as the non-first path in
		// setAudio.
		yield return bundle;
		Seltetra.AudioManagerScript.getInstance().setBGVolume(0.5f);
		Paper.AudioManagerScript.getInstance().playEffect(1);
		Seltetra.AudioManagerScript.getInstance().playBG(true);
	}


	/// <summary>
	/// Decodes a copy and leaves the caller's array unchanged. XOR is its own inverse, so the same
	/// routine would also encode.
	/// </summary>
	private byte[] Decryption(byte[] data)
	{
		byte[] unpackByte=new byte[data.Length];
		for (int i=0; i<data.Length; i++)
		{
			unpackByte[i]=data[i];
		}
		packXor(unpackByte, unpackByte.Length,Paper.Exchange.all2ToB);
		return unpackByte;
	}


	/// <summary>
	/// XORs _len bytes in place against the key string repeated end to end. Each char is cast to
	/// byte, which keeps only its low 8 bits. Example: with a 3-character key, bytes 0, 3 and 6 all
	/// use key character 0.
	/// </summary>
	private void packXor(byte[] _data, int _len, string _pstr)
	{
		int j = 0;
		for (int k = 0; k < _len; k++)
		{
			if (j >= _pstr.Length)
			{
				j = 0;
			}
			_data[k] ^= (byte)_pstr[j++];
		}
	}
	
	void Update ()
	{
	}

	void init()
	{
		// A nonzero swfName means a paper was chosen earlier, so its map is reopened. Example: 215
		// opens map 2.
		if (Paper.Exchange.swfName != 0) {
			GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowTableScreen(Paper.TableScreenEnum.PAPER_SELECT_PAPER.ToString());
			// Registers for key input here because onShowSelect is not called on this path.
			setCurrentGO();
			// Values up to 199, including those below 100, open map 1. Values 200, 300 and 400 or
			// more open no map, but the home prefab is still created.
			if (Paper.Exchange.swfName <= 199) {
				onButton1();
			} else if (Paper.Exchange.swfName >= 201 && Paper.Exchange.swfName <= 299) {
				onButton2();
			} else if (Paper.Exchange.swfName >= 301 && Paper.Exchange.swfName <= 399) {
				onButton3();
			}
			// Created on both paths and parented here; onButtonBack sends messages to it.
			InstantiateHomeGO=Instantiate(InstantiateHome) as GameObject;
			InstantiateHomeGO.transform.parent=this.transform;
			Seltetra.AudioManagerScript.getInstance().setBGVolume(0.5f);
		} else {
			GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowTableScreen(Paper.TableScreenEnum.PAPER_HOME.ToString());
			InstantiateHomeGO=Instantiate(InstantiateHome) as GameObject;
			InstantiateHomeGO.transform.parent=this.transform;
		}
	}

	void UIAlignment()
	{
		// x >= y holds when the screen is at least as wide as the 1152:768 design, where getXY
		// gives x = 1. Example: at 1920×1080, getOnly is 0.84375, so an is 0.921875.
		if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
		{
			// Lands halfway between getOnly and 1, so the buttons shrink half as much as the
			// vertical squeeze.
			float an=1-(1-UIadaptation.getOnly())/2;

			// panel_select must have children named button1, button2, button3 and role; FindChild
			// returns null for a missing one.
			Transform b1=this.panel_select.transform.FindChild("button1");
			Transform b2=this.panel_select.transform.FindChild("button2");
			Transform b3=this.panel_select.transform.FindChild("button3");
			Transform r=this.panel_select.transform.FindChild("role");

			b1.localScale=new Vector3(an,an,1);
			b2.localScale=new Vector3(an,an,1);
			b3.localScale=new Vector3(an,an,1);

			b1.localPosition=new Vector3(b1.localPosition.x,b1.localPosition.y*UIadaptation.getOnly(),0);
			b2.localPosition=new Vector3(b2.localPosition.x,b2.localPosition.y*UIadaptation.getOnly(),0);
			b3.localPosition=new Vector3(b3.localPosition.x,b3.localPosition.y*UIadaptation.getOnly(),0);
			r.localPosition=new Vector3(r.localPosition.x,r.localPosition.y*UIadaptation.getOnly(),0);
		}
		else
		{
			// On narrower screens only the role's x is pulled in. Example: at 1024×768, getOnly is
			// about 0.889.
			Transform r=this.panel_select.transform.FindChild("role");
			r.localPosition=new Vector3(r.localPosition.x*UIadaptation.getOnly(),r.localPosition.y,0);
		}
	}
	
	void setCurrentGO()
	{
		// Points keyMonitor's current receiver at this object, replacing whichever object held it.
		keyMonitor.getInstance().CurrentReceiver=this.gameObject;
	}
	void setButton()
	{
		// A missing key reads as 0, so both toggles show off until the player enables them.
		if(PlayerPrefs.GetInt("effectSound",0)==0)
		{
			//关闭 
			buttonEffect.GetComponent<tk2dSprite>().SetSprite("10");
		}
		else
		{ 
			//开启 
			buttonEffect.GetComponent<tk2dSprite>().SetSprite("02");
		}
		
		
		if(PlayerPrefs.GetInt("bgSound",0)==0)
		{
			//关闭 
			buttonBG.GetComponent<tk2dSprite>().SetSprite("08");
			// Besides the sprite, this branch also starts or stops the shared background music to
			// match.
			Seltetra.AudioManagerScript.getInstance().playBG(false);
		}
		else
		{
			//开启 
			buttonBG.GetComponent<tk2dSprite>().SetSprite("07");
			Seltetra.AudioManagerScript.getInstance().playBG(true);
		}
	}

	void onKeyCode(KeyCode kc)
	{
		// Escape and A both act as back.
		if(kc==KeyCode.Escape || kc==KeyCode.A)
		{
			onButtonBack();
		}
	}

	
	
	
	void OnEnable()
	{
		
	}
	
	void OnDisable()
	{
	}
	
	void onShowSelect()
	{
		setCurrentGO();
		// Level 0 is age select; back from here returns to the home prefab.
		currentMap=0;
		buttonBack.SetActive(true);
		panel_select.SetActive(true);
	}
	
	
	void onButton1Sound()
	{
		// The Sound variants add the click. init calls the plain onButtonN directly, so restoring
		// a map on return is silent.
		Paper.AudioManagerScript.getInstance().playButton();
		onButton1();
	}
	void onButton2Sound()
	{
		Paper.AudioManagerScript.getInstance().playButton();
		onButton2();
	}
	void onButton3Sound()
	{
		Paper.AudioManagerScript.getInstance().playButton();
		onButton3();
	}
	
	void onButton1()
	{
		GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowTableScreen(Paper.TableScreenEnum.PAPER_SELECT_PAPER.ToString());
		currentMap=1;
		panel_map1.SetActive(true);
		panel_select.SetActive(false);
		buttonBack.SetActive(true);
		// Restores the scroll offset saved when the map was last left or a paper was picked.
		panel_map1.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition=new Vector3(0,Paper.Exchange.map1SavePosY,0);
		for(int i=0;i<=map1Buttons.Length-1;i++)
		{
			// Subscribed on each open and removed by onButtonBack when leaving, one pairing per
			// visit.
			map1Buttons[i].GetComponent<tk2dButton>().ButtonPressedEvent+=onPressMapButton;
			// Any child named lock is hidden, so every paper in the map can be selected.
			Transform t=map1Buttons[i].transform.FindChild("lock");
			if(t!=null)
			{
				t.gameObject.SetActive(false);
			}
		}
	}

	void onButton2()
	{
		GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowTableScreen(Paper.TableScreenEnum.PAPER_SELECT_PAPER.ToString());
		currentMap=2;
		panel_map2.SetActive(true);
		panel_select.SetActive(false);
		buttonBack.SetActive(true);
		panel_map2.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition=new Vector3(0,Paper.Exchange.map2SavePosY,0);
		for(int i=0;i<=map2Buttons.Length-1;i++)
		{
			map2Buttons[i].GetComponent<tk2dButton>().ButtonPressedEvent+=onPressMapButton;
			Transform t=map2Buttons[i].transform.FindChild("lock");
			if(t!=null)
			{
				t.gameObject.SetActive(false);
			}
		}
	}
	
	void onButton3()
	{
		GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowTableScreen(Paper.TableScreenEnum.PAPER_SELECT_PAPER.ToString());
		currentMap=3;
		panel_map3.SetActive(true);
		panel_select.SetActive(false);
		buttonBack.SetActive(true);
		panel_map3.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition=new Vector3(0,Paper.Exchange.map3SavePosY,0);
		for(int i=0;i<=map3Buttons.Length-1;i++)
		{
			map3Buttons[i].GetComponent<tk2dButton>().ButtonPressedEvent+=onPressMapButton;
			Transform t=map3Buttons[i].transform.FindChild("lock");
			if(t!=null)
			{
				t.gameObject.SetActive(false);
			}
		}
	}
	
	void onButtonBG()
	{
		Paper.AudioManagerScript.getInstance().playButton();
		// Flips the stored bgSound flag between 0 and 1 and applies it at once to the sprite and
		// the shared background music.
		if(PlayerPrefs.GetInt("bgSound",0)==0)
		{
			//开启
			PlayerPrefs.SetInt("bgSound",1);
			buttonBG.GetComponent<tk2dSprite>().SetSprite("07");
			Seltetra.AudioManagerScript.getInstance().playBG(true);
		}
		else
		{
			//关闭
			PlayerPrefs.SetInt("bgSound",0);
			buttonBG.GetComponent<tk2dSprite>().SetSprite("08");
			Seltetra.AudioManagerScript.getInstance().playBG(false);
		}
	}
	
	void onProduct()
	{
		GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowIconList();
	}
	
	void onButtonEffect()
	{
		Paper.AudioManagerScript.getInstance().playButton();
		// Mirrors the toggle into Paper.Exchange.effectSound. When switching off, it also stops
		// the effect already playing.
		if(PlayerPrefs.GetInt("effectSound",0)==0)
		{
			//开启
			PlayerPrefs.SetInt("effectSound",1);
			Paper.Exchange.effectSound=1;
			buttonEffect.GetComponent<tk2dSprite>().SetSprite("02");
		}
		else
		{
			//关闭
			PlayerPrefs.SetInt("effectSound",0);
			Paper.Exchange.effectSound=0;
			Paper.AudioManagerScript.getInstance().stopEffect();
			buttonEffect.GetComponent<tk2dSprite>().SetSprite("10");
		}
	}
	
	void onButtonBack()
	{
		// At the home level, the back press is passed to the home prefab as onMenu.
		if(currentMap==-1)
		{
			InstantiateHomeGO.SendMessage("onMenu");
		}
		else if(currentMap==0)
		{
			// From age select, returns home: reports PAPER_HOME, hides the panel and sends
			// comeBack to the home prefab.
			Seltetra.AudioManagerScript.getInstance().playButton();
			currentMap=-1;
			GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowTableScreen(Paper.TableScreenEnum.PAPER_HOME.ToString());
			panel_select.SetActive(false);
			InstantiateHomeGO.SendMessage("comeBack");
		}
		else if(currentMap==1)
		{
			// Leaving map 1 removes the handlers added on open, shows age select and saves the
			// scroll offset, so reopening starts there. Maps 2 and 3 below follow the same steps.
			Seltetra.AudioManagerScript.getInstance().playButton();
			GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowTableScreen(Paper.TableScreenEnum.PAPER_SELECT_AGE.ToString());
			currentMap=0;
			for(int i=0;i<=map1Buttons.Length-1;i++)
			{
				map1Buttons[i].GetComponent<tk2dButton>().ButtonPressedEvent-=onPressMapButton;
			}
			panel_map1.SetActive(false);
			buttonBack.SetActive(true);
			panel_select.SetActive(true);
			Paper.Exchange.map1SavePosY=panel_map1.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
		}
		else if(currentMap==2)
		{
			Seltetra.AudioManagerScript.getInstance().playButton();
			GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowTableScreen(Paper.TableScreenEnum.PAPER_SELECT_AGE.ToString());
			currentMap=0;
			for(int i=0;i<=map2Buttons.Length-1;i++)
			{
				map2Buttons[i].GetComponent<tk2dButton>().ButtonPressedEvent-=onPressMapButton;
			}
			panel_map2.SetActive(false);
			buttonBack.SetActive(true);
			panel_select.SetActive(true);
			Paper.Exchange.map2SavePosY=panel_map2.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
		}
		else if(currentMap==3)
		{
			Seltetra.AudioManagerScript.getInstance().playButton();
			GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowTableScreen(Paper.TableScreenEnum.PAPER_SELECT_AGE.ToString());
			currentMap=0;
			for(int i=0;i<=map3Buttons.Length-1;i++)
			{
				map3Buttons[i].GetComponent<tk2dButton>().ButtonPressedEvent-=onPressMapButton;
			}
			panel_map3.SetActive(false);
			buttonBack.SetActive(true);
			panel_select.SetActive(true);
			Paper.Exchange.map3SavePosY=panel_map3.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
		}
	}
	
	void onScrollCallBack(tk2dUIScrollableArea source)
	{
		// Any scroll marks the gesture as a drag, so the next button press is ignored.
		isScroll=true;
		// Clamps content y to the range 0 through ContentLength − VisibleAreaLength. Example: 2000
		// and 768 give a limit of 1232, so 1300 becomes 1232 and -5 becomes 0. When the content is
		// shorter than the view, the y <= 0 check wins first.
		if(source.contentContainer.transform.localPosition.y<=0)
		{
			source.contentContainer.transform.localPosition=new Vector3(0,0,0);
		}
		else if(source.contentContainer.transform.localPosition.y>=source.ContentLength-source.VisibleAreaLength)
		{
			source.contentContainer.transform.localPosition=new Vector3(0,source.ContentLength-source.VisibleAreaLength,0);
		}
	}
	
	void onPressMapButton(tk2dButton source)
	{
		// Swallows exactly one press after a drag, then resets.
		if(isScroll)
		{
			isScroll=false;
			return;
		}


		Paper.AudioManagerScript.getInstance().playButton();
		
		// Button names must be integers such as 215, because int.Parse throws otherwise.
		int num=int.Parse(source.gameObject.name);
		Debug.Log(num);
		// Example: 215 falls in 201–299, giving map2, currentPayNum 15 and the statistic
		// age6_12_p15. Names 200, 300 or 400 and above skip all three branches but still load the
		// game.
		if(num<=199)
		{
			currentPayMap="map1";
			currentPayNum=num-100;
			UnityControl.Statistics("open_paper", "age2_5_p"+currentPayNum);
		}
		else if(num>=201 && num<=299)
		{
			currentPayMap="map2";
			currentPayNum=num-200;
			UnityControl.Statistics("open_paper", "age6_12_p"+currentPayNum);
		}
		else if(num>=301 && num<=399)
		{
			currentPayMap="map3";
			currentPayNum=num-300;
			UnityControl.Statistics("open_paper", "age13_18_p"+currentPayNum);
		}

		// swfName makes init reopen this map on return. All three scroll offsets are saved so that
		// each map keeps its place.
		Paper.Exchange.swfName=num;
		Paper.Exchange.map1SavePosY=panel_map1.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
		Paper.Exchange.map2SavePosY=panel_map2.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
		Paper.Exchange.map3SavePosY=panel_map3.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
		Application.LoadLevel("Paper_game");
	}
	void onPressDown(tk2dUIItem source)
	{
		// Each new touch clears the drag flag, so only scrolling after this press blocks the tap.
		isScroll=false;
	}
	void onCompleteRole(tk2dSpriteAnimator s,tk2dSpriteAnimationClip c)
	{
		// Clears the handler first so later clips do not trigger it, then plays normal.
		role1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted=null;
		role1.GetComponent<tk2dSpriteAnimator>().Play("normal");
	}
	void onRole()
	{
		Paper.AudioManagerScript.getInstance().playRoleSmile();
		role1.GetComponent<tk2dSpriteAnimator>().Play("smile");
		// Set after Play; onCompleteRole clears it and switches back to normal.
		role1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted=onCompleteRole;
	}
}
