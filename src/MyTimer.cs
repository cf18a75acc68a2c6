/*
 * Runs a turn clock shown on a TextMesh and driven by Messenger events registered in Start. A
 * coutdown event plays an animated 3-2-1 intro through InvokeRepeating, after which start unpauses
 * the clock and broadcasts start. Update subtracts frame time from startTime, draws it as
 * minutes:seconds:hundredths, and broadcasts timeOut at zero. Pause, stop, gameOver and
 * changePlayer halt it through the shared isPause flag.
 */
using UnityEngine;
using DG.Tweening;

public class MyTimer : MonoBehaviour {
	public TextMesh textMesh; 
	private bool isPause = true;
	private bool isCountdown;
	public GameObject coutDownPic;

	private int second;
	private float minute;
	private float mileSecond;

	/// <summary>
	/// Remaining seconds; stays 70 unless init finds 2 to 4 players, which get playerTime.
	/// </summary>
	private float startTime = 70f;

	private string secondStr = string.Empty;
	private string minuteStr = string.Empty;
	private string mileSecondStr = string.Empty;

	/// <summary>
	/// countDowning shows 3, 2 and 1 on its first three ticks and starts the clock on the fourth.
	/// </summary>
	private int repeatCount = 4;

	private float playerTime = 30;
	private Vector3 posSave;

	void Start () {
		Messenger.AddListener("coutdown",coutdown);
		Messenger.AddListener ("pause", pause);
		Messenger.AddListener ("stop", stop);
		Messenger.AddListener ("resume", resume);
		Messenger.AddListener ("changePlayer", changePlayer);
		Messenger.AddListener ("changePlayerDone", changePlayerDone);
		Messenger.AddListener<object[]> ("gameOver", gameOver);
		init ();

	}

	void Update () {
		if (!isPause && !isCountdown) {

			startTime -= Time.deltaTime; 
			if (startTime <= 0) {
				// Pausing first makes this branch, and the timeOut broadcast, run once until
				// something unpauses.
				isPause = true;
				textMesh.text = "00:00:00";
				Messenger.Broadcast ("timeOut");
				textMesh.text = "00:00:00";
			} else {
				setTime ();
				textMesh.text =  minuteStr + ":" + secondStr + ":" + mileSecondStr;
			}
		} 
	}


	/// <summary>
	/// For startTime 65.5: minute 1, second 5, mileSecond 50, giving "01:05:50"; values under 10
	/// get a leading zero.
	/// </summary>
	void setTime () {
		minute = (int)(startTime / 60);
		second = (int)(startTime % 60);
		mileSecond = (int)((startTime - (int)startTime) * 100);
		if (minute <= 9f) {
			minuteStr = "0" + minute.ToString ();
		} else {
			minuteStr = minute.ToString ();
		}

		if (second <= 9f) {
			secondStr = "0" + second.ToString ();
		} else {
			secondStr = second.ToString ();
		}

		if (mileSecond <= 9f) {
			mileSecondStr = "0" + mileSecond.ToString ();
		} else {
			mileSecondStr = mileSecond.ToString ();
		}
	}

	void countDowning () {
		repeatCount--;
		if(repeatCount == 0) {
			isCountdown = false;
			CancelInvoke("countDowning");
			coutDownPic.transform.parent.gameObject.SetActive(false);
			start ();
		} else {
			if(repeatCount == 3) {
				Act.AudioManagerScript.getInstance ().playEffectCommon (11);
			} else if(repeatCount == 2) {
				Act.AudioManagerScript.getInstance().playEffectCommon(12);
			} else if(repeatCount == 1) {
				Act.AudioManagerScript.getInstance().playEffectCommon(13);
			}
			coutDownPic.GetComponent<tk2dSprite> ().SetSprite(repeatCount.ToString());
			coutDownPic.transform.localScale = new Vector3(0f, 0f, 1f);
			coutDownPic.transform.DOScale(new Vector3(1f, 1f, 1f), 0.6f);
		}
	}

	void init () {
		if(StaticValue.playerCount == 2)
		{
			startTime = playerTime;
		}
		else if(StaticValue.playerCount == 3)
		{
			startTime = playerTime;
		}
		else if(StaticValue.playerCount == 4)
		{
			startTime = playerTime;
		}
		coutDownPic.SetActive (false);
		textMesh.text = string.Empty;
	}

	public void coutdown () {
		isCountdown = true;
		coutDownPic.SetActive (true);
		coutDownPic.transform.localScale = new Vector3 (0f, 0f, 1f);
		// First tick after 0.4 s, then every second, so the clock starts about 3.4 s after this
		// call.
		InvokeRepeating ("countDowning", 0.4f, 1f);
	}

	public void start () {
		isPause = false;
		this.gameObject.transform.localScale = new Vector3(0.08f, 0.08f, 1f);
		Messenger.Broadcast ("start");
		if (StaticValue.gameType == GAME_TYPE.UNSOUND) {
			// A deactivated object gets no Update calls, so the clock stops counting here.
			this.gameObject.SetActive(false);
		}
	}

	public void pause () {
		isPause = true;
	}

	public void stop () {
		isPause = true;
	}

	public void resume () {
		isPause = false;
	}

	public void changePlayer() {
		isPause = true;
		startTime = playerTime;
		// Only rebuilds the strings; Update redraws the text once the clock is unpaused.
		setTime ();
	}

	public void changePlayerDone () {
		startTime = playerTime;
		isPause = false;
		this.gameObject.transform.localScale = new Vector3(0.08f, 0.08f, 1f);
	}

	/// <summary>
	/// The arguments are not read.
	/// </summary>
	public void gameOver(object[] args) {
		stop();
	}
}
