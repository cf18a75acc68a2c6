/*
 * In-game control bar. It announces the game screen to the "Android" object, takes key focus and
 * follows Messenger events so that isStart and isPause match the game. The pause button is
 * disabled on "coutdown" and enabled on "start". After that it toggles between broadcasting
 * "pause" and "resume". "changePlayer", "timeOut" and "gameOver" each mark the game as paused.
 */
using UnityEngine;

public class PanelControl : MonoBehaviour {

	public GameObject video;
	public GameObject timer;
	public GameObject acceleration;
	public GameObject panelChange;
	public GameObject panelDone;
	public GameObject buttonPause;

	private bool isVideo = false;
	/// <summary>
	/// Starts true but is not read until "start" sets isStart, so pause presses before the game
	/// starts do nothing.
	/// </summary>
	private bool isPause = true;
	private bool isStart = false;
	private GAME_TYPE gameType;

	void Start () {
		GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", Act.TableScreenEnum.ACT_GAME.ToString());

		setCurrentGO();
		UIAlignment();
		init();

		Messenger.AddListener("coutdown", coutdown);
		Messenger.AddListener("start", start);
		Messenger.AddListener("timeOut", timeOut);
		Messenger.AddListener("changePlayer", changePlayer);
		Messenger.AddListener("changePlayerDone", setCurrentGO);
		Messenger.AddListener<object[]>("gameOver", gameOver);
	}

	private void onKeyCode(KeyCode kc){
		if (kc == KeyCode.Escape){
			onButtonHome();
		}
	}

	private void setCurrentGO(){
		keyMonitor.getInstance().CurrentReceiver = this.gameObject;
	}

	private void UIAlignment(){
		if (UIadaptation.getXY().x < UIadaptation.getXY().y) {

		}else{
			// Only when x >= y is the video's height scaled by getOnly(); the tall case leaves it
			// unchanged.
			video.transform.localScale = new Vector3(video.transform.localScale.x, video.transform.localScale.y*UIadaptation.getOnly(),1); 

		}


	}

	private void init(){
		gameType = StaticValue.gameType;
	}


	void Update () {

	}

	private void onButtonHome(){

		Act.AudioManagerScript.getInstance().playButton();
		// Recording is stopped before the home scene loads.
		GameObject.FindGameObjectWithTag("Android").SendMessage("stopVideo");
		Application.LoadLevel("Act_home");
	}

	private void onButtonPause(){
		
		Act.AudioManagerScript.getInstance().playButton();
		// Because changePlayer, timeOut and gameOver set isPause to true, the next press after any
		// of them broadcasts "resume".
		if (isStart) {
			if (!isPause) {
				isPause = true;
				Messenger.Broadcast("pause");
			}else{
				isPause = false;
				Messenger.Broadcast("resume");
			}
		}
	}

	private void onButtonChangePlayer(){
	}

	private void timeOut(){
		isPause = true;
	}

	private void coutdown(){
		buttonPause.GetComponent<tk2dButton>().enabled = false;
	}

	private void start(){
		buttonPause.GetComponent<tk2dButton>().enabled = true;
		isStart = true;
		isPause = false;
	}

	private void changePlayer(){
		isPause = true;
		panelChange.SetActive(true);
	}

	private void gameOver(object[] args){
		isPause = true;
	}
}
