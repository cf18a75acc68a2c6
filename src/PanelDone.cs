/*
 * Results panel, shown on "gameOver". It fills in the counts and stores them as a JSON string in
 * PlayerPrefs under the video name. Update then waits for StaticValue.isSaveThumb and loads the
 * thumbnail from the path the "Android" object returns. Saving goes through the "Android" object's
 * AndroidUnityInteraction component, and combinationDone then sets isSave. isSave decides which
 * file name play requests and whether leaving deletes the stats and the video.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;

public class PanelDone : MonoBehaviour {
	public GameObject video;
	public TextMesh allText;
	public TextMesh rightText;
	public TextMesh overtimeText;
	public TextMesh skipText;
	public GameObject kuang;
	public GameObject crown;
	public GameObject p1;
	public GameObject p4;
	public GameObject centerGo;
	public GameObject content;
	public GameObject bg;
	public GameObject buttonPlay;
	public GameObject buttonSave;
	public GameObject buttonShare;
	
	private bool isSave = false;
	private bool isCheck = false;
	
	void Start ()
	{
		UIAlignment();
		Messenger.AddListener<object[]>("gameOver", gameOver);

		init();
	}
	
	void Update ()
	{
		// isCheck is set only by gameOver, so the thumbnail loads once per game, only after the
		// results are shown. Both flags are cleared before setThumb so the load does not repeat.
		if (isCheck && StaticValue.isSaveThumb){
			StaticValue.isSaveThumb = false;
			isCheck = false;
			setThumb();
		}
	}

	private void UIAlignment(){
		if (UIadaptation.getXY().x >= UIadaptation.getXY().y){

			float value = 1 - (1 - UIadaptation.getOnly())*0.5f;
			content.transform.localScale = new Vector3(value, UIadaptation.getOnly(),1); 
			buttonPlay.transform.localScale = new Vector3(UIadaptation.getOnly()/value, 1,1);

		}else{
			float value = 1 - (1 - UIadaptation.getOnly())*0.5f;

			content.transform.localScale = new Vector3(value, value,1); 

		}
	}
	
	private void onKeyCode(KeyCode kc){
		if (kc == KeyCode.Escape){
			onButtonHome();
		}
	}

	private void setCurrentGO(){
		keyMonitor.getInstance().CurrentReceiver = this.gameObject;
	}
	
	private void init(){
		content.gameObject.SetActive(false);
		bg.gameObject.SetActive(false);
	}

	private IEnumerator setThumb(string path){
		WWW www = new WWW("file://" + path);

		
		while(!www.isDone){
			// Yielding the WWW makes the coroutine wait until the load finishes.
			yield return www;
		}
		if(www.error == null){
			Texture2D texture2d = www.texture;
			Sprite sp = Sprite.Create(texture2d, new Rect(0,0,texture2d.width,texture2d.height), new Vector2(0.5f,0.5f));
			video.GetComponent<SpriteRenderer>().sprite = sp;

			float t = kuang.GetComponent<tk2dSlicedSprite>().dimensions.x;
			// The frame is resized to the image plus a 40 by 30 margin, then scaled evenly so its
			// width returns to the old width t. For example, with t at 300 and a 460-wide image,
			// the frame is 500 wide and the scale is 0.6.
			kuang.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(texture2d.width + 40, texture2d.height + 30);
			kuang.transform.localScale = new Vector3(t/(texture2d.width + 40), t/(texture2d.width + 40), 1);


			// The crown's height is the frame height divided by 200; a 230-high frame puts it at
			// 1.15.
			crown.transform.localPosition = new Vector3(crown.transform.localPosition.x, (texture2d.height + 30f) / 200f, 0);
			crown.transform.localEulerAngles = Vector3.zero;

		}else{
			Debug.Log(www.error);
		}
		www.Dispose();
	}
	
	private void onButtonShare(){
		Act.AudioManagerScript.getInstance().playButton();
	}

	private void onButtonSave(){
		Act.AudioManagerScript.getInstance().playButton();
		GameObject ua = GameObject.FindGameObjectWithTag("Android");
		ua.SendMessage("showProgress", true);
		// This object's name and the name "combinationDone" are passed to saveVideo. The public
		// method combinationDone below takes a string state.
		ua.GetComponent<AndroidUnityInteraction>().saveVideo(this.gameObject.name, "combinationDone");
	}

	public void combinationDone(string state){
		isSave = true;
		GameObject ua = GameObject.FindGameObjectWithTag("Android");
		ua.SendMessage("toast", "保存成功");
		ua.SendMessage("showProgress", false);
		buttonSave.SetActive(false);
		buttonShare.transform.DOLocalMoveX(-2.29f, 0.3f);
	}

	private void onButtonHome(){
		Act.AudioManagerScript.getInstance().playButton();
		StaticValue.isSaveThumb = false;
		// When the video was not saved, its PlayerPrefs results are removed and the "Android"
		// object is told to delete the video.
		if (isSave) {
			Application.LoadLevel("Act_home");
		}else{
			PlayerPrefs.DeleteKey(StaticValue.videoName);
			GameObject.FindGameObjectWithTag("Android").SendMessage("deleteVideo");
			Application.LoadLevel("Act_home");
		}
	}

	private void onButtonPlay(){
		Act.AudioManagerScript.getInstance().playButton();
		// Before saving, the name with the "_1" suffix is requested; after saving, the bare video
		// name.
		if (isSave) {
			GameObject.FindGameObjectWithTag("Android").SendMessage("playVideo", StaticValue.videoName);
		}else{
			GameObject.FindGameObjectWithTag("Android").SendMessage("playVideo", StaticValue.videoName + "_1");
		}
	}

	private void setThumb(){
		string path = GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().getThumb(StaticValue.videoName + ".png");
		// If the path is null, no coroutine starts, and because isCheck is already cleared the
		// thumbnail is not tried again.
		if (path != null)
		StartCoroutine(setThumb(path));
	}

	private void gameOver(object[] args){
		Act.AudioManagerScript.getInstance().playWin();	

		GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", Act.TableScreenEnum.ACT_DONE.ToString());

		setCurrentGO();
		// The argument order is overtime, right, skip. Each is unboxed as int, so a boxed value of
		// another type throws InvalidCastException.
		int right = (int)args[1];
		int overtime = (int)args[0];
		int skip = (int)args[2];
		int all = 0;
		// The total follows the player count, as in PanelHint: 2 gives 20, 3 gives 30, 4 gives 45.
		// Any other count leaves 0.
		int cc = StaticValue.playerCount;
		if (cc == 2){
			all = 20;
		}else if (cc == 3){
			all = 30;
		}else if (cc == 4){
			all = 45;
		} 
		content.gameObject.SetActive(true);
		bg.gameObject.SetActive(true);
		rightText.text = right.ToString();
		overtimeText.text = overtime.ToString();
		skipText.text = skip.ToString();
		allText.text = all.ToString();

		// The JSON is built by hand with the numbers as strings, for example
		// {"allNum":"20","right":"12","overtime":"3","skip":"5"}.
		string info = "{\"allNum\":\"" + all.ToString() + "\",\"right\":\"" + right.ToString() + "\",\"overtime\":\"" + overtime.ToString() + "\",\"skip\":\"" + skip.ToString() + "\"}" ;
		PlayerPrefs.SetString(StaticValue.videoName, info);

		isCheck = true;

		if (StaticValue.gameType == GAME_TYPE.UNSOUND){
			UnityControl.Statistics("finish_act", "UNSOUND");
		}else if (StaticValue.gameType == GAME_TYPE.SOUND){
			UnityControl.Statistics("finish_act", "SOUND");
		}else if (StaticValue.gameType == GAME_TYPE.ANSWER){
			UnityControl.Statistics("finish_act", "ANSWER");
		}

	}
}
