/*
 * Pre-game hint panel. init is called with the object that opened it. It takes key focus,
 * announces the hint screen, fills in three instruction texts and plays a sound after 1.5 seconds.
 * The player-count handlers set playerCount and itemMax together and move the arrow under the
 * chosen button. onStart stores the count, fills StaticValue.questionList with a random draw for
 * the current game type, and loads the game scene. onButtonHome hides this panel, shows the home
 * panel again and gives key focus back to the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PanelHint : MonoBehaviour {
	public GameObject t1;
	public GameObject t2;
	public GameObject t3;
	public GameObject button2;
	public GameObject button3;
	public GameObject button4;
	public GameObject arrow;
	public GameObject hint;
	public GameObject down;
	public GameObject panel_home;

	private GAME_TYPE gameType;
	private GameObject caller;
	private int playerCount = 2;
	/// <summary>
	/// itemMax is the number of questions drawn and always changes together with playerCount: 2
	/// gives 20, 3 gives 30, 4 gives 45.
	/// </summary>
	private int itemMax = 20;

	private static DG.Tweening.TweenCallback ch;

	void Start () {
		UIAlignment();
	}
	
	void Update(){
	}
	
	private void onKeyCode(KeyCode kc){
		if (kc == KeyCode.Escape){
			onButtonHome();
		}
	}
	
	private void UIAlignment(){
		if (UIadaptation.getXY().x >= UIadaptation.getXY().y){
			// The wide branch narrows x by half the shrink, as in PanelChange and PanelDone, and
			// keeps the full factor for y.
			float value = 1 - (1 - UIadaptation.getOnly())*0.5f;
			hint.transform.localScale = new Vector3(value, UIadaptation.getOnly(), 1); 
			// The hint's y position is scaled by the same factor as its height, so its placement
			// keeps its proportion.
			hint.transform.localPosition = new Vector3(0, hint.transform.localPosition.y*UIadaptation.getOnly(), 0);


			down.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(),1); 
			down.transform.localPosition = new Vector3(0, down.transform.localPosition.y*UIadaptation.getOnly(),0);
		}else{
			hint.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(),1); 
			down.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(),1); 
		}
	}
	
	private void init(GameObject caller){
		this.caller = caller;
		keyMonitor.getInstance().CurrentReceiver = this.gameObject;
		GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", Act.TableScreenEnum.ACT_HINT.ToString());

		// The z-scale tween works only as a 1.5-second timer for the sound. DOKill(false) in
		// onStart and onButtonHome removes it without completing it, so the callback does not fire
		// if the user acts first.
		transform.DOScaleZ(1,1.5f).OnComplete(
			
			()=>{Act.AudioManagerScript.getInstance().playEffectCommon(6);});

		// Each time the panel opens, the count is reset to the two-player default.
		playerCount = 2;
		itemMax = 20;
		t1.GetComponent<TextMesh>().text = "1.请将屏幕放在胸前\n或者脸前";
		t2.GetComponent<TextMesh>().text = "2.回答正确时屏幕向\n下翻进入下一题";
		t3.GetComponent<TextMesh>().text = "3.需要跳过时屏幕向\n上翻进入下一题";

	}

	private void onStart(){
		transform.DOKill(false);
		Act.AudioManagerScript.getInstance().stopEffectCommon();

		Act.AudioManagerScript.getInstance().playButton();
		// PanelDone reads StaticValue.playerCount to choose its total. randomList uses itemMax,
		// which was set together with this count.
		StaticValue.playerCount = playerCount;

		randomList();

		Application.LoadLevel("Act_game");

	}
	
	private void onButtonHome(){
		transform.DOKill(false);
		Act.AudioManagerScript.getInstance().playButton();
		this.gameObject.SetActive(false);
		panel_home.SetActive(true);
		// Key focus goes back to the object passed to init, so init must be called before this
		// handler runs.
		keyMonitor.getInstance().CurrentReceiver = caller;
		GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", Act.TableScreenEnum.ACT_HOME.ToString());

		Act.AudioManagerScript.getInstance().playEffectCommon(5);
	}

	private void onButtonPlayerCount2(){
		Act.AudioManagerScript.getInstance().playEffectCommon(8);
		Act.AudioManagerScript.getInstance().playButton();
		playerCount = 2;
		itemMax = 20;
		arrow.transform.parent = button2.transform;
		// The arrow is moved under the chosen button and placed 0.305 below its origin.
		arrow.transform.localPosition = new Vector3(0, -0.305f, 0);
	}
	
	private void onButtonPlayerCount3(){
		Act.AudioManagerScript.getInstance().playEffectCommon(9);
		Act.AudioManagerScript.getInstance().playButton();
		playerCount = 3;
		itemMax = 30;
		arrow.transform.parent = button3.transform;
		arrow.transform.localPosition = new Vector3(0, -0.305f, 0);
	}
	
	private void onButtonPlayerCount4(){
		Act.AudioManagerScript.getInstance().playEffectCommon(10);
		Act.AudioManagerScript.getInstance().playButton();
		playerCount = 4;
		itemMax = 45;
		arrow.transform.parent = button4.transform;
		arrow.transform.localPosition = new Vector3(0, -0.305f, 0);
	}

	private void randomList(){
		// Clearing first keeps a list from an earlier round from carrying over.
		StaticValue.questionList.Clear();

		//根据不同的gameType，进行差异化操作
		if (StaticValue.gameType == GAME_TYPE.ANSWER){
			UnityControl.Statistics("open_act", "ANSWER");
			// The reply is split on ':' and its parts are read in the same order as the names in
			// the request. A missing part throws IndexOutOfRangeException, and a part that is not
			// a number throws FormatException.
			string str = DBControl.getMultiItemCount("miyu:jizhuanwan:xiehouyu");
			string[] strList = str.Split(':');
			int miyu = int.Parse(strList[0]);
			int jizhuanwan = int.Parse(strList[1]);
			int xiehouyu = int.Parse(strList[2]);
			
			Debug.Log(miyu+" "+jizhuanwan+" "+xiehouyu);
			
			// Items are numbered 1..itemCount across the categories laid end to end. With miyu 10,
			// jizhuanwan 5 and xiehouyu 8, the ranges are 1-10, 11-15 and 16-23.
			int itemCount = miyu + jizhuanwan + xiehouyu;
			List<int> numList = new List<int>();
			for (int i=1; i<=itemCount; i++){
				numList.Add(i);
			}
			for (int i=1; i<=itemMax; i++){
				// Integer Random.Range excludes its maximum, so t is always a valid index while
				// the list is not empty. itemCount must be at least itemMax, otherwise the list
				// empties and numList[t] throws.
				int t = Random.Range(0, numList.Count);
				
				int tt = numList[t];
				// A global number maps back to a category and a 1-based index: with the counts
				// above, 13 becomes jizhuanwan 3 and 20 becomes xiehouyu 4.
				if (tt <= miyu){
					StaticValue.questionList.Add(new KeyValuePair<string, int>("miyu", tt));
				}else if (tt > miyu && tt <= jizhuanwan + miyu){
					StaticValue.questionList.Add(new KeyValuePair<string, int>("jizhuanwan", (tt - miyu)));
				}else if (tt > (jizhuanwan + miyu)){
					StaticValue.questionList.Add(new KeyValuePair<string, int>("xiehouyu", (tt - miyu - jizhuanwan)));
					
				}
				// Removing the drawn entry keeps every later draw unique.
				numList.RemoveAt(t);
			}
		}else if (StaticValue.gameType == GAME_TYPE.SOUND){
			UnityControl.Statistics("open_act", "SOUND");
			// Same draw over four categories whose counts come back in the requested order.
			string str = DBControl.getMultiItemCount("renwu:dongwu:shucai:shuiguo");
			string[] strList = str.Split(':');
			int renwu = int.Parse(strList[0]);
			int dongwu = int.Parse(strList[1]);
			int shucai = int.Parse(strList[2]);
			int shuiguo = int.Parse(strList[3]);
			int itemCount = renwu + dongwu + shucai + shuiguo;
			List<int> numList = new List<int>();
			for (int i=1; i<=itemCount; i++){
				numList.Add(i);
			}
			for (int i=1; i<=itemMax; i++){
				int t = Random.Range(0, numList.Count);
				
				int tt = numList[t];
				if (tt <= renwu){
					StaticValue.questionList.Add(new KeyValuePair<string, int>("renwu", tt));
				}else if (tt > renwu && tt <= dongwu + renwu){
					StaticValue.questionList.Add(new KeyValuePair<string, int>("dongwu", (tt - renwu)));
				}else if (tt > (dongwu + renwu) && tt <= (shucai + dongwu + renwu)){
					StaticValue.questionList.Add(new KeyValuePair<string, int>("shucai", (tt - renwu - dongwu)));
				}else if (tt > (shucai + dongwu + renwu)){
					StaticValue.questionList.Add(new KeyValuePair<string, int>("shuiguo", (tt - renwu - dongwu - shucai)));
				}
				numList.RemoveAt(t);
			}
		}else if (StaticValue.gameType == GAME_TYPE.UNSOUND){
			UnityControl.Statistics("open_act", "UNSOUND");
			// Only two categories here, so every number past renwu belongs to dongwu.
			string str = DBControl.getMultiItemCount("renwu:dongwu");
			string[] strList = str.Split(':');
			int renwu = int.Parse(strList[0]);
			int dongwu = int.Parse(strList[1]);
			int itemCount = renwu + dongwu;
			List<int> numList = new List<int>();
			for (int i=1; i<=itemCount; i++){
				numList.Add(i);
			}
			for (int i=1; i<=itemMax; i++){
				int t = Random.Range(0, numList.Count);
				
				int tt = numList[t];
				if (tt <= renwu){
					StaticValue.questionList.Add(new KeyValuePair<string, int>("renwu", tt));
				}else if (tt > renwu){
					StaticValue.questionList.Add(new KeyValuePair<string, int>("dongwu", (tt - renwu)));
				}
				numList.RemoveAt(t);
			}
		}else{
		}
	}
}
